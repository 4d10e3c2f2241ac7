/*
 * Runs a timed grenade. mDelta counts down every frame. While it is above 0.6 the bomb graphic
 * shrinks and the trigger collider collects active monsters and turrets that enter it. When mDelta
 * reaches zero, the bomb plays its Spine "bomb" animation once, loses its physics and plays the
 * explosion sound. The animation's "attacking" event damages the targets still held in the lists,
 * and the animation's completion destroys the bomb graphic. Ice bombs deal flat damage and slow
 * monsters, while normal bombs scale damage by distance.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine.Unity;
using Spine;
using lormeRel;

public class BombLogic : BaseScript {
	public enum BOMB_TYPE{
		BOMB_TYPE_NORMAL = 1,
		BOMB_TYPE_ICEBOMB = 2,
	}
	private GameObject mRole;
	public GameObject mBomb;
	//炸弹动画
	SkeletonAnimation skeletonAnimation;

	/// <summary>
	/// Seconds left before the explosion. The default of 1 gives 0.4 s of shrinking, then 0.6 s
	/// more before the blast.
	/// </summary>
	public float mDelta = 1f;
	/// <summary>
	/// Set once at the explosion, so the setup and the event handlers are not added again on later
	/// frames.
	/// </summary>
	bool mIsbomb = false;
	public BOMB_TYPE mBombType;

	/// <summary>
	/// Targets inside the trigger between their enter and exit. An entry may become null if its
	/// object is destroyed, so the blast skips null entries.
	/// </summary>
	List<GameObject> attackedMonster ;
	List<GameObject> attackedTurret ;

	void Awake(){
		skeletonAnimation = mBomb.GetComponent<SkeletonAnimation>();
		skeletonAnimation.state.SetAnimation(0, "standby", true);
		this.attackedMonster = new List<GameObject> ();
		this.attackedTurret = new List<GameObject> ();
	}

	// Use this for initialization
	void Start () {
		PolygonCollider2D bc2d = this.gameObject.GetComponent<PolygonCollider2D>();
		// The collider starts off and is first enabled in Update, so targets are collected only
		// once the countdown runs.
		bc2d.enabled = false;
		this.mRole = GameObject.Find (Config.mcurBattleRoleObjectName);
		mBomb.transform.localScale = new Vector3 (2f, 2f, 2f);
	}

	public void Update(){
		mDelta -= Time.deltaTime;
		if (mDelta > 0.6f) {
			Vector3 v3 = mBomb.transform.localScale;
			// Worked example: when mDelta is 1.0 the scale is 1 + 0.5 * 0.4 / 0.4 = 1.5, at 0.8 it
			// is 1.25, and at 0.6 it is 1.0.
			v3.x = 1f+0.5f*(mDelta-0.6f)/0.4f;
			v3.y = 1f+0.5f*(mDelta-0.6f)/0.4f;
			v3.z = 1f+0.5f*(mDelta-0.6f)/0.4f;
			mBomb.transform.localScale = v3;
			PolygonCollider2D bc2d = this.gameObject.GetComponent<PolygonCollider2D>();
			bc2d.enabled = true;
		} else if(!mIsbomb && mDelta <= 0f){
			this.mIsbomb = true;
			skeletonAnimation.state.ClearTracks();
			skeletonAnimation.state.SetAnimation(0, "bomb", false);
			// The handlers are attached only after the standby loop is cleared, so Complete reacts
			// to the one-shot bomb animation.
			skeletonAnimation.state.Complete += bombCompelte;
			skeletonAnimation.state.Event += bombEvent;
			Rigidbody2D rigi2d = mBomb.GetComponent<Rigidbody2D>();
			BoxCollider2D bc2d = this.mBomb.GetComponent<BoxCollider2D>();
			// Only the bomb's body and box collider are removed. The polygon trigger on this
			// object stays, so the enter and exit lists keep updating until the blast.
			Destroy (rigi2d);
			Destroy (bc2d);

			Camera.main.SendMessage ("playeSound", "explode_grenade1");
		}
	}

	void bombCompelte(TrackEntry entry){
		if(!mBomb){
			return;
		}
		Destroy(mBomb);
	}

	void bombEvent(TrackEntry entry, Spine.Event e){
		// Damage lands on the animation's "attacking" keyframe, not at the moment the countdown
		// hits zero.
		if(e.data.name == "attacking"){

			Camera.main.SendMessage ("shake", 6f);

			//爆炸
			for(var i=0; i < this.attackedMonster.Count; i++){
				if(this.attackedMonster[i] == null){
					continue;
				}

				MonsterAi ma = this.attackedMonster [i].GetComponent<MonsterAi> ();
				// Monsters are added only when active and must still be active at the blast.
				if(ma.monsterState == MONSTER_STATE.MONSTER_STATE_ACTIVE){
					if(mBombType == BOMB_TYPE.BOMB_TYPE_ICEBOMB){
						// An ice bomb halves the monster's speed for 5 seconds and deals a flat
						// 400 damage.
						ma.mSpeedMole = 0.5f;
						ma.mSpeedMoleTime = 5f;
						ma.excuteDamage (400f, false, false);

						// The named child stops a second ice effect from stacking on the same
						// monster. The effect is destroyed after 5 s, matching the slow.
						if(ma.transform.FindChild("iceeft") == null){
							GameObject ieft_obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/hurt_bomb2"));
							SkeletonAnimation sa = ieft_obj.GetComponent<SkeletonAnimation>();
							sa.AnimationState.SetAnimation (0, "animation", true);

							ieft_obj.name = "iceeft";

							ieft_obj.transform.parent = ma.transform;
							ieft_obj.transform.localPosition = new Vector3 (0f, 0f, -0.1f);
							GameObject.Destroy (ieft_obj, 5f);
						}
						
					} else {
						Vector2 v2 = this.transform.position;
						Vector2 v22 = ma.transform.position;
						float distance = Vector2.Distance (v2, v22);
						// Damage falls with distance. At 0 it is 1500, at 0.75 it is 1150, at 1.5
						// it is 800, and at 3 it is 100.
						float damaged = 800 + 700 * (1.5f - distance) / 1.5f;
						ma.excuteDamage (damaged, false, false);
					}

					// Checked after damage, so a monster killed by this blast adds one to achievement
					// 7; one already dead before the blast is not counted.
					if (ma.monsterState == MONSTER_STATE.MONSTER_STATE_DETH) {
						//成就-爆破专家
						PlayerData.setAvhiveValue (7, PlayerData.getAchiveValues (7) + 1);
					}
				}
			}

			for(var i=0; i < this.attackedTurret.Count; i++){
				if(this.attackedTurret[i] == null){
					continue;
				}
				Turret turret = this.attackedTurret [i].GetComponent<Turret> ();

				if(mBombType == BOMB_TYPE.BOMB_TYPE_ICEBOMB){
					turret.excuteDamage (400f);
				}else{
				
					Vector2 v2 = this.transform.position;
					Vector2 v22 = turret.transform.position;
					float distance = Vector2.Distance (v2, v22);
					float damaged = 800 + 700 * (1.5f - distance) / 1.5f;
					turret.excuteDamage (damaged);
				}
			}
		}
	}

	public void OnTriggerExit2D(Collider2D other){
		// The trigger check matches the one in OnTriggerEnter2D, so removals pair with additions.
		// Targets that leave before the blast are not hit.
		if (other.gameObject.CompareTag ("monster") && other.isTrigger) {
			this.attackedMonster.Remove (other.gameObject);
		} else if (other.gameObject.CompareTag ("turret")) {
			this.attackedTurret.Remove (other.gameObject);
		}
	}

	public void OnTriggerEnter2D(Collider2D other){
		if (other.gameObject.CompareTag ("monster") && other.isTrigger) {
			MonsterAi ma = other.gameObject.GetComponent<MonsterAi> ();
			if (ma.monsterState == MONSTER_STATE.MONSTER_STATE_ACTIVE) {
				this.attackedMonster.Add (other.gameObject);
			}
		} else if (other.gameObject.CompareTag ("turret")) {
			this.attackedTurret.Add (other.gameObject);
		}
	}
}
