/*
 * A map pickup that waits in standby while counting down mShowTime, and triggers when the battle
 * role comes within mActiveDistance. If the countdown runs out first, it plays "die" and
 * actionComplete destroys it. On trigger it plays "bomb". The rotate-shoot type then switches to
 * the destory state, where bufferUpdate spawns a turning ring of "Prefabs/bfshoot" projectiles
 * until mRotateShootNum have left. Every other type damages and/or pauses monsters within
 * mDamageRadius on the Spine "bomb" event, then destroys itself when that animation completes.
 */
using UnityEngine;
using Spine.Unity;

/// <summary>
/// Only bufferItemType_Rotateshoot is tested by name; every other value, bufferItemType_END
/// included, takes the explosion path.
/// </summary>
public enum bufferItemType {
	bufferItemType_XUANYUN,
	bufferItemType_DAMAGE,
	bufferItemType_Rotateshoot,
	bufferItemType_END,
}


/** 
 *  @描述    	这是游戏内的一个简单的 buffete消耗品 比如雷 等 算是一个主动触发型消耗品
 *  @创建时间  	2017/12/7
 */
public class GameBufferItem : MonoBehaviour {
	// 消耗品的类型
	[Tooltip("道具类型")]
	public bufferItemType mBufType;

	/// <summary>
	/// Decremented only while in the standby state, so once triggered it no longer counts down.
	/// </summary>
	[Tooltip("道具存在的时间")]
	public float mShowTime = 10.0f;

	[Tooltip("触发距离")]
	public float mActiveDistance = 0.2f;

	[Tooltip("伤害大小")]
	public float mDamage;

	[Tooltip("眩晕时间")]
	public float mXuanYunShijian;

	SkeletonAnimation mSkeleton;

	bool isdismiss = false;

	protected spineActionState mActionState = spineActionState.spineActionState_standby;

	GameObject mRole;

	[Tooltip("旋转发射的间隔")]
	public float mRotateShootDelta = 0.01f;

	/// <summary>
	/// Compared against the integer shot count, so 20 means exactly 20 shots.
	/// </summary>
	[Tooltip("旋转发射的数量")]
	public float mRotateShootNum = 20.0f;
	float mRotateShootTiming;
	int mShootedNum;

	[Tooltip("攻击范围半径")]
	public float mDamageRadius = 2.7f;
	// Use this for initialization
	void Start () {
		mSkeleton = GetComponent<SkeletonAnimation>();
		mSkeleton.state.Complete += actionComplete;
		mSkeleton.state.Event += actionEvent;
		mRole = GameObject.Find (Config.mcurBattleRoleObjectName);
		// Starting the timer at a full interval lets the first projectile spawn on the first
		// bufferUpdate after the rotate-shoot state begins.
		mRotateShootTiming = mRotateShootDelta;
	}
	
	// Update is called once per frame
	void Update () {
		bufferUpdate (Time.deltaTime);
	}

	/// <summary>
	/// Update passes Time.deltaTime here; nothing advances while the game is not running.
	/// </summary>
	public virtual void bufferUpdate(float Deltatime) {
		if (Config.mGameState != Game_State.Game_State_Runing) {
			return;
		}
		if (mActionState == spineActionState.spineActionState_standby) {
			mShowTime -= Deltatime;
			// isdismiss makes the die animation start only once; actionComplete then destroys the
			// item because mShowTime is at or below 0. An expired item no longer triggers.
			if (mShowTime <= 0 && !isdismiss) { //马上消散 但还没消散
				isdismiss = true;
				mSkeleton.state.SetAnimation(0, "die", false);
				return;
			}
			if (isdismiss) {
				return;
			}

			Vector2 role_pos = mRole.transform.position;
			Vector2 me_pos = transform.position;

			float dis = Vector2.Distance(role_pos, me_pos);
			// Distance is 2D, so the item triggers when the role's centre is within 0.2 units by
			// default.
			if (dis <= mActiveDistance) {// 触发啦
				mActionState = spineActionState.spineActionState_actived;
				// Clearing the tracks drops the standby loop before the one-shot "bomb" is set.
				mSkeleton.state.ClearTracks();
				mSkeleton.state.SetAnimation(0, "bomb", false);

				// Only rotate-shoot changes state here, so the destory block below starts spawning
				// in this same call. Other types stay in the actived state until "bomb" completes.
				bufActived();
			}
		}
		if (mActionState == spineActionState.spineActionState_destory) {
			if (mBufType == bufferItemType.bufferItemType_Rotateshoot) {
				mRotateShootTiming = mRotateShootTiming + Deltatime;
				if (mRotateShootTiming >= mRotateShootDelta) {
					// Reset to 0 rather than reduced, so at most one projectile spawns per frame.
					// With the 0.01 s default that is one per frame at normal frame rates.
					mRotateShootTiming = 0;

					GameObject shootObj = GameObject.Instantiate (Resources.Load<GameObject>("Prefabs/bfshoot"));
					Vector3 my_pos = transform.position;
					my_pos.z = -2.1f;
					shootObj.transform.position = my_pos;
					Vector3 my_rotation = Vector3.zero;
					// Each shot turns 15° further. For example, 20 shots point at 0, 15, …, 285
					// degrees, leaving the last 60° of the circle empty.
					my_rotation.z = mShootedNum * 15;
					shootObj.transform.rotation = Quaternion.Euler(my_rotation);
					Rigidbody2D tem_rigidbody = shootObj.GetComponent<Rigidbody2D>(); 
					Vector2 force = Vector2.zero;
					float forcey = Mathf.Sin(my_rotation.z * Mathf.Deg2Rad);
					float forcex = Mathf.Cos(my_rotation.z * Mathf.Deg2Rad);
					BufferShoot item = shootObj.GetComponent<BufferShoot> ();
					item.mDamage = mDamage;
					// Velocity is the projectile's own Speed along the unit direction of this
					// angle.
					force.x = item.Speed * forcex;
					force.y = item.Speed * forcey;
					tem_rigidbody.velocity = force;

					mShootedNum = mShootedNum + 1;


					Camera.main.SendMessage ("playeSound", "item_shoot");

					if (mShootedNum >= mRotateShootNum) {
						Destroy (this.gameObject);
					}
				}
			}
		}
	}

	/** 
	*  @描述    	当这个道具被触发了 
	*  @创建时间  	2017/12/25
	*  @参数    	 
	*  @返回值  	void 
	*/
	void bufActived() {
		if (mBufType == bufferItemType.bufferItemType_Rotateshoot) {
			mActionState = spineActionState.spineActionState_destory;
		}
	}

	/** 
	*  @描述    	spine动画事件监听
	*  @创建时间  	2017/11/9
	*  @参数    	TrackEntry 动画实体
	* 				e  	动画 event事件  
	*  @返回值  	void 
	*/
	void actionEvent(Spine.TrackEntry entry, Spine.Event e) {

		// The explosion runs when the Spine animation raises its "bomb" event, not at trigger
		// time. Monsters are visited from the end of the list and null entries are skipped.
		if (mBufType != bufferItemType.bufferItemType_Rotateshoot) {
			if (e.data.Name == "bomb") {
				Camera.main.SendMessage ("playeSound", "explode_grenade1");
				int lens = Config.mcurActivedMap.mMonsters.Count;
				for (int i = lens - 1; i >= 0; i--) {
					MonsterAi item = Config.mcurActivedMap.mMonsters [i];
					if (item != null) {
						Vector2 target_pos = item.transform.position;
						Vector2 me_pos = this.transform.position;
						float dis = Vector2.Distance (target_pos, me_pos);
						if (dis <= mDamageRadius) {
							// Damage and pause are applied independently, and each affected
							// monster sends its own shake message, so several monsters in the
							// radius shake the camera several times.
							if (mDamage > 0) {
								item.excuteDamage (mDamage, false, false);
								Camera.main.SendMessage ("shake", 12f);
							}

							if (mXuanYunShijian > 0) {
								item.pauseMonster (mXuanYunShijian);
								Camera.main.SendMessage ("shake", 3f);
							}
						}
					}
				}
			}
		}
	}

	/** 
	*  @描述    	spine动画播放结束监听
	*  @创建时间  	2017/11/9
	*  @参数    	TrackEntry 动画实体 
	*  @返回值  	void 
	*/
	void actionComplete(Spine.TrackEntry entry) {
		// Only a standby countdown can bring mShowTime to 0 or below, so this branch destroys an
		// item whose "die" (or any other track) completes after expiry.
		if (mShowTime <= 0) {
			Destroy (this.gameObject);
			return;
		}
		// "standby" loops, so each completed loop re-sets the looping track while the item waits.
		if (mActionState == spineActionState.spineActionState_standby) {
			mActionState = spineActionState.spineActionState_standby;
			mSkeleton.state.SetAnimation(0, "standby", true);
		}else if (mActionState == spineActionState.spineActionState_actived) {
			// Explosion types are removed as soon as "bomb" completes. Rotate-shoot is already in
			// the destory state and is removed by bufferUpdate after its last shot.
			if (mBufType != bufferItemType.bufferItemType_Rotateshoot) {
				mActionState = spineActionState.spineActionState_destory;
				Destroy (this.gameObject);
			}
		}
	}
}
