/*
 * Runs a destructible explosive. Each hit lowers its hp and plays a hit sound. The Spine animation
 * switches by hp thresholds. When hp reaches zero, its collider is turned off and it listens to
 * its own Spine animation. The "attacking" event damages the monsters in its trigger area, and
 * animation completion turns on a fire object that keeps damaging them at a fixed interval.
 * Monsters are tracked in a list through trigger enter and exit. Start must run before any damage
 * arrives, because damageEft uses the skeleton and animation state cached there.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Spine.Unity;
using lormeRel;
public class explosivesLogic : BaseScript {

	Spine.AnimationState spineAnimationState;
	Spine.Skeleton skeleton;
	[System.Serializable]
	public class AtkedInfo {
		[Tooltip("物体的总血量")]
		public float mAllHp = 0;
		[Tooltip("物体的状态")]
		public AtkedStateInfo[] states;
		/// <summary>
		/// -1 means no state chosen yet. damageEft compares it with the newly chosen index and only
		/// calls SetAnimation when the two differ.
		/// </summary>
		[HideInInspector]
		public int mCurStateIdx = -1;
	}
	[System.Serializable]
	public class AtkedStateInfo {
		[Tooltip("当前状态下的血量值")]
		public float curHp = 0;
		[Tooltip("当前状态下的动画名称")]
		public string curAnimaName;
	}
	Spine.Unity.SkeletonAnimation skeletonAnimation;

	// 伤害值
	[Tooltip("对怪物的伤害")]
	public float mDamage;
	[Tooltip("爆炸物")]
	public GameObject mObject;
	[Tooltip("爆炸后的火")]
	public GameObject mFire;
	[Tooltip("火对怪物产生伤害的时间间隔")]
	public float mFireAtkDelta;
	[Tooltip("火的伤害值")]
	public float mFireDamage;

	[Tooltip("被打爆的声音")]
	public	AudioClip 	mDestroyAudio;
	[Tooltip("被子弹打的声音")]
	public	AudioClip 	mHitAudio;
	AudioSource 	mAudioSource;
	[Tooltip("爆炸物的类型")]
	public	ExplosiveType 	mType;

	/**主角**/
	private GameObject mRole;

	/**特效表现**/
	private float mHurtEftTime  = -1.0f;

	[Tooltip("可攻击门的属性")]
	public AtkedInfo info;

	/// <summary>
	/// Monsters inside this object's trigger, read by AtkMonster. An entry can become null once its
	/// object is destroyed, so readers skip nulls.
	/// </summary>
	List<GameObject> attackedMonster;
	/// <summary>
	/// Countdown to the next fire damage tick. It is reset to mFireAtkDelta after every tick.
	/// </summary>
	float fireAtkTime;
	// Use this for initialization
	void  Start (){

		mRole = GameObject.Find (Config.mcurBattleRoleObjectName);
		mAudioSource = Camera.main.GetComponent<AudioSource> ();
		skeletonAnimation = mObject.GetComponent<Spine.Unity.SkeletonAnimation> ();
		spineAnimationState = skeletonAnimation.state;
		skeleton = skeletonAnimation.skeleton;
		attackedMonster = new List<GameObject> ();

		if (mFire != null) {
			mFire.SetActive (false);
		}
		// Starting at the full interval makes the first fire tick land one mFireAtkDelta after the
		// fire becomes active, not at once.
		fireAtkTime = mFireAtkDelta;
	}
	
	// Update is called once per frame
	new void  Update (){
		base.Update ();
		// A negative value means no red flash is running. damageEft sets it to 0, and after 0.1 s
		// the skeleton goes back to white.
		if (mHurtEftTime >= 0) {
			mHurtEftTime += Time.deltaTime;
			if (mHurtEftTime >= 0.1f) {
				mHurtEftTime = -1;
				skeleton.SetColor (Color.white);
			}
		}

		// Fire damage only happens after destruction. For example, with mFireAtkDelta 0.5 the
		// active fire hits every monster in the list about twice a second.
		if (info.mAllHp <= 0) {
			//damage monster
			if (mFire != null && mFire.activeSelf) {
				fireAtkTime -= Time.deltaTime;
				if (fireAtkTime <= 0) {
					fireAtkTime = mFireAtkDelta;
					AtkMonster(mFireDamage);
				}
			}
		}
	}
	/// <summary>
	/// Subscribed in damageEft at destruction. It reacts to any animation completing after that, so
	/// the fire appears when the destroy animation ends.
	/// </summary>
	void spineAmiantionCompelte(Spine.TrackEntry entry)
	{
		if (info.mAllHp <= 0) {
			// fire damage monster
			if(mFire != null)
			{
				mFire.SetActive(true);
			}

		}
	}

	void spineAniamEvent(Spine.TrackEntry entry,Spine.Event e)
	{
		// Event names other than "attacking" are ignored. The blast damage is timed by this
		// animation event, not by the hit.
		if (e.data.name == "attacking") {
			// damage monster
			Camera.main.SendMessage("shake",6f);
			AtkMonster(mDamage);
		}
	}

	void AtkMonster(float damage)
	{
		// Counts only monsters that went from active to dead on this hit. Achievement 17 keeps the
		// best count: 3 kills against a stored 2 stores 3.
		int killCount = 0;
		for (int i = 0; i < attackedMonster.Count; i ++) {
			if(attackedMonster[i] == null)
			{
				continue;
			}
			MonsterAi mAi = attackedMonster[i].GetComponent<MonsterAi>();
			if(mAi.monsterState == MONSTER_STATE.MONSTER_STATE_ACTIVE)
			{
				mAi.excuteDamage(damage, true, true);
				if(mAi.monsterState == MONSTER_STATE.MONSTER_STATE_DETH)
				{
					killCount ++;
				}
			}
		}

		if (killCount > PlayerData.getAchiveValues (17)) {
			PlayerData.setAvhiveValue(17,killCount);
		}
	}

	/// <summary>
	/// Hp drops at once, but the sound, animation change and flash come later through damageDelay,
	/// scheduled by CallBackDelay.
	/// </summary>
	public void excuteDamageWithDelay(float damage, float delay)
	{
		if (info.mAllHp <= 0) {
			return;
		}
		info.mAllHp -= damage;

		CallBackDelay (delay, damageDelay);
	}

	void damageDelay()
	{
		damageEft (false);
	}

	public void excuteDamage(float damage, bool needfire = false)
	{
		// Once hp is at or below zero, further hits are ignored.
		if (info.mAllHp <= 0) {
			return;
		}
		info.mAllHp -= damage;
		damageEft (needfire);
	}

	void damageEft(bool needfire)
	{
		// play shot sound;
		if (mHitAudio != null) {
			AudioManager.playAudio(mAudioSource,mHitAudio);
		}
		// change monster animation
		// change hp;
		int changeIdx = -1;
		// Keeps the last state whose threshold is at or above the current hp. With thresholds 100,
		// 50, 0 and hp 40, indices 0 and 1 match, giving changeIdx 1.
		for (int i = 0; i < info.states.Length; i++) {
			if (info.mAllHp <= info.states [i].curHp) {
				changeIdx = i;
			}
		}
		if (info.mCurStateIdx != changeIdx) {
			info.mCurStateIdx = changeIdx;
			spineAnimationState.SetAnimation(0,info.states[changeIdx].curAnimaName,false);
		}

		if (info.mAllHp <= 0) {
			BoxCollider2D box = mObject.GetComponent<BoxCollider2D> ();
			box.enabled = false;

			// Removes the burning child that the needfire branch may have spawned.
			Transform fire = transform.FindChild("fire");
			if(fire != null)
			{
				Destroy(fire.gameObject);
			}

			// spine ani complete
			spineAnimationState.Complete += spineAmiantionCompelte;
			// spine ani event
			spineAnimationState.Event += spineAniamEvent;

			// play destroy.

			if (mDestroyAudio != null) {
				AudioManager.playAudio(mAudioSource,mDestroyAudio);
			}
			clearTimeCounter();
		}else if(needfire)
		{

			Transform fire = transform.FindChild("fire");
			// Only one burning child exists at a time. Because it is destroyed after 5 s, a later
			// fiery hit can spawn a new one.
			if(fire == null)
			{
				GameObject fireObj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/fire"));
				fireObj.name = "fire";
				fireObj.transform.parent = transform;
				Vector3 pos = Vector3.zero;
				pos.z = -2.1f;
				fireObj.transform.localPosition = pos;
				Destroy(fireObj,5);
			}
		}

		// The flash runs on every processed hit, including the destroying one.
		skeleton.SetColor (Color.red);
		mHurtEftTime = 0;
	}

	public void OnTriggerExit2D(Collider2D other) {
		// Only trigger colliders tagged "monster" count. A monster that leaves while not active
		// stays in the list.
		if (other.gameObject.CompareTag ("monster") && other.isTrigger) {
			MonsterAi mAi = other.gameObject.GetComponent<MonsterAi>();
			if(mAi.monsterState == MONSTER_STATE.MONSTER_STATE_ACTIVE)
			{
				attackedMonster.Remove(other.gameObject);
			}
		} 
	}

	public void OnTriggerEnter2D(Collider2D other) {
		if (other.gameObject.CompareTag ("monster") && other.isTrigger) {
			// A monster that left while not active is still listed, so it is not added again.
			if(!attackedMonster.Contains(other.gameObject))
				attackedMonster.Add(other.gameObject);
		} 
	}

}
