/*
 * Runs a Spine-animated door whose behaviour depends on mType. Auto doors open when the role comes
 * within mOpenDoorDistance. Key doors do the same, but only once every key object is a dead
 * monster, inactive or null. Attackable doors lose hp in excuteDamage and switch damage
 * animations, and at zero hp they drop their collider. Spine's Complete callback drives the state
 * changes after each animation: move, then open, then OPEN with the collider off, or standby, then
 * CLOSE with the collider on. All doors share static fields that pick the qualifying door nearest
 * the role each frame.
 */
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using System.Collections.Generic;
using lormeRel;

public class DoorLogic : MonoBehaviour 
{
	/// <summary>
	/// Phase codes stored in mAniamState. "move" is set while the opening animation plays, "open"
	/// once the open animation has been started, and "close" after standby has been set or at
	/// start.
	/// </summary>
	private static byte DoorAnimaState_open=0;
	private static byte DoorAnimaState_move=1;
	private static byte DoorAnimaState_close=2;

	[System.Serializable]
	public class AtkedDoorStateInfo
	{
		[Tooltip("当前状态下的血量值")]
		public float curHp;
		[Tooltip("当前状态下的动画名称")]
		public string curAnimaName;
	}
	
	[System.Serializable]
	public class AtkedDoorInfo
	{
		[Tooltip("门的总血量")]
		public float mAllHp;
		[Tooltip("门的状态")]
		public AtkedDoorStateInfo[] states;
		[HideInInspector]
		public int mCurStateIdx = -1;  //-1 未损坏, 
	}

	private Spine.Unity.SkeletonAnimation skeletonAnimation;  //门的
	private Spine.AnimationState spineAnimationState;
	private Spine.Skeleton skeleton;
	private AudioSource mAduioSource=null;
	[Tooltip("门的类型")]
	public DOOR_TYPE mType = DOOR_TYPE.DOOR_TYPE_AUTO;
	private DOOR_STATE mState= DOOR_STATE.DOOR_STATE_CLOSE;

	public DOOR_STATE doorState{get{return mState;}}
	private GameObject mRole=null;
	[Tooltip("自动门和钥匙门触发的距离")]
	public float mOpenDoorDistance = 3;
	[Tooltip("钥匙门需要的钥匙对象")]
	public GameObject[] mKeyObject;
	[Tooltip("可攻击门的属性")]
	public AtkedDoorInfo info;
	[Tooltip("黑块")]
	public GameObject objetBlackLayer=null;
	[Tooltip("是否是隐藏房间的门")]
	public bool mIsHideDoor = false;
	[Tooltip("开门声")]
	public AudioClip mOpenAudio=null;
	[Tooltip("门被打开的声音")]
	public AudioClip mDestroyAudio=null;
	[Tooltip("门被子弹打的声音")]
	public AudioClip mHitAudio=null;

	private byte mAniamState = DoorAnimaState_close;
	[HideInInspector]
	public float mContinueDamage = 0;  //濒死损失的伤害
	[HideInInspector]
	public float mContinueTime=0; //浓缩伤害的时间
	/// <summary>
	/// Shared by all doors: the smallest role distance seen so far this frame. Start and LateUpdate
	/// both reset it to 10000.
	/// </summary>
	private static float mNearestDisToRole=100000;
	[HideInInspector]
	public static GameObject mNearestToRole=null;

	/// <summary>
	/// Set to 1 second when the open animation starts; the door cannot begin closing until it
	/// counts down to zero.
	/// </summary>
	private float mOpenTime=0;
	/// <summary>
	/// A monster bumping the door opens it without any role-distance check: passing false leaves
	/// the distance at 0, which passes whenever mOpenDoorDistance is positive. Key doors still need
	/// every key satisfied, and the first unmet key returns.
	/// </summary>
	void OnCollisionEnter2D(Collision2D other) 
	{
		if (other.gameObject.CompareTag("monster")) 
		{
			if(mType==DOOR_TYPE.DOOR_TYPE_AUTO)
			{
				ChangeDoorStateByDistance(false);
			}
			else if(mType==DOOR_TYPE.DOOR_TYPE_NEEDKEY)
			{ 
				if(mKeyObject!=null)
				{
					for (int i = 0; i < mKeyObject.Length; i++) 
					{
						if(mKeyObject[i]!=null&&mKeyObject[i].CompareTag("monster"))
						{
							MonsterAi tempMi = mKeyObject[i].GetComponent<MonsterAi>();
							if(tempMi.monsterState!=MONSTER_STATE.MONSTER_STATE_DETH)
							{
								return;
							}
						}
						else if(mKeyObject[i]!=null&&mKeyObject[i].activeSelf)
						{
							return;
						}	
					}
				}
				ChangeDoorStateByDistance(false);
			}
		
		}
	}
	// Use this for initialization
	void Start ()
	{
		// All door sounds play through the main camera's AudioSource.
		mAduioSource = Camera.main.GetComponent<AudioSource>();
		mNearestDisToRole = 10000.0f;
		mRole=GameObject.Find(Config.mcurBattleRoleObjectName);

		skeletonAnimation = GetComponent<Spine.Unity.SkeletonAnimation>();
		spineAnimationState = skeletonAnimation.state;
		skeleton = skeletonAnimation.skeleton;
		// Every state change after an animation ends happens in this handler, not in Update.
		spineAnimationState.Complete += new Spine.AnimationState.TrackEntryDelegate (spineAmiantionCompelte);
		mState = DOOR_STATE.DOOR_STATE_CLOSE;
		mAniamState = DoorAnimaState_close;
		mOpenTime = 0;
		// Attackable doors start NORMAL instead of CLOSE and never go through the distance
		// open/close logic.
		if(mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYMONSTER || mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYROLE || mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYALL)
		{
			mState = DOOR_STATE.DOOR_STATE_NORMAL;
		}
		// Registers the door in the active map; excuteDamage removes it when hp reaches zero.
		Config.mcurActivedMap.mDoors.Add(this);
	}

	void LateUpdate()
	{
		// Unity runs LateUpdate after every Update in a frame, so the reset happens only after all
		// doors have compared, and the next frame starts fresh.
		mNearestDisToRole = 10000.0f;
	}
	// Update is called once per frame
	void Update ()
	{
		if(mOpenTime>0)
		{
			mOpenTime -= Time.deltaTime;
		}
		switch(mType)
		{
		     case DOOR_TYPE.DOOR_TYPE_AUTO:
				ChangeDoorStateByDistance();
				break;
			// Any unmet key returns out of Update for this frame, so the door neither opens nor
			// closes.
			case DOOR_TYPE.DOOR_TYPE_NEEDKEY:
		    	{
					if(mKeyObject!=null)
					{
						for (int i = 0; i < mKeyObject.Length; i++) 
						{
							if(mKeyObject[i]!=null&&mKeyObject[i].CompareTag("monster"))
							{
								MonsterAi tempMi = mKeyObject[i].GetComponent<MonsterAi>();
								if(tempMi.monsterState!=MONSTER_STATE.MONSTER_STATE_DETH)
								{
									return;
								}
							}
							else if(mKeyObject[i]!=null&&mKeyObject[i].activeSelf)
							{
								return;
							}

						}
					}
		    	}
				ChangeDoorStateByDistance();
				break;
			case DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYMONSTER:
				break;
			case DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYROLE:
			case DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYALL:
				// Burn damage is per second for mContinueTime seconds, scaled by frame time.
				if(mContinueTime>0)
				{
					mContinueTime -= Time.deltaTime;
					excuteDamage(mContinueDamage*Time.deltaTime);
				}
				break;
			default:
				break;

		}


		// && binds tighter than ||, so this reads as (attackable by role or by all, and not
		// destroyed) or auto. Auto doors are always counted; key doors and monster-only doors
		// never are.
		if (((mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYROLE) || (mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYALL))&&mState!=DOOR_STATE.DOOR_STATE_DESTORY||mType==DOOR_TYPE.DOOR_TYPE_AUTO)
		{
			Vector2 vPos = mRole.transform.position;
			Vector2 tempPos = transform.position;
			float dis = Vector2.Distance (vPos,tempPos); //计算玩家距离最近的门
			if (dis < mNearestDisToRole)
			{
				mNearestToRole = gameObject;
				mNearestDisToRole = dis;
			}
		}
	}

	//门直接被打开需要调用这个方法
	public void excuteDamage(float damage,bool needfire = false)
	{
		// Once hp is at or below zero, further calls do nothing. mState becomes DESTORY only
		// later, in the animation callback.
		if(mState == DOOR_STATE.DOOR_STATE_DESTORY || info.mAllHp <= 0)
		{
			return;
		}
		info.mAllHp -=damage;
		// bestIdx stays -1 while hp is above every threshold; this equals the starting
		// mCurStateIdx, so no animation is played.
		int bestIdx = -1;
		for (int i = 0; i < info.states.Length; i++) 
		{
			if(info.mAllHp <= info.states[i].curHp)
			{
				bestIdx = i;
			}
		}
		
		if(info.mCurStateIdx!=bestIdx)
		{
			info.mCurStateIdx = bestIdx;
			// The animation is set only when the index changes, so repeated hits within one band
			// do not restart it.
			spineAnimationState.SetAnimation(0,info.states[bestIdx].curAnimaName,false);
		}
		// Runs once: a door at zero hp takes no more damage while its last animation plays.
		if(info.mAllHp <= 0)
		{
			if(mIsHideDoor)
			{
				Config.mOpenHideDoor =true;
			}
			// Removes the door from the map list, disables its collider, fades the black layer and
			// its children over 1 second, and removes any fire child.
			Config.mcurActivedMap.mDoors.Remove(this);
			BoxCollider2D boxCollider = GetComponent<BoxCollider2D>();
			boxCollider.enabled = false;
			if(objetBlackLayer!=null)
			{
				SpriteRenderer blackLayer = objetBlackLayer.GetComponent<SpriteRenderer>();
				Tweener tweener = blackLayer.DOFade(0,1.0f);
				tweener.OnComplete(DestoryBlack);
				for (int i = 0; i <objetBlackLayer.transform.childCount; i++) 
				{
					SpriteRenderer childSprite = objetBlackLayer.transform.GetChild(i).GetComponent<SpriteRenderer>();
					if(childSprite!=null)
					{
						childSprite.DOFade(0,1.0f);
					}
				}
			}
			Transform fireParticle = transform.FindChild("fire");
			if(fireParticle!=null)
			{
				Destroy(fireParticle.gameObject);
			}
			if(mDestroyAudio!=null)
			{
				AudioManager.playAudio(mAduioSource,mDestroyAudio);
			}
		}
		else
		{
			if(needfire)
			{
				Transform fireParticle = transform.FindChild("fire");
				if(fireParticle==null)
				{
					// The fire prefab is named "fire" so that FindChild detects it and no second
					// one is spawned. It sits at local z -2.1 and is destroyed after 5 seconds,
					// after which a new burning hit can spawn another.
					GameObject fires = Instantiate(Resources.Load<GameObject>("Prefabs/fire"));
					fires.name = "fire";
					fires.transform.parent = transform;
					Vector3 tempPos = Vector3.zero;
					tempPos.z = -2.1f;
					fires.transform.localPosition = tempPos;
					Destroy(fires,5.0f);	
				}
			}
		}
	}
	

	/// <summary>
	/// With cmpRole false the distance stays 0 and the open branch runs. Opening starts only from
	/// CLOSE when no move or open phase is active. Closing needs the open animation finished
	/// (mState is no longer CLOSE), the open phase, and mOpenTime expired. For example, with
	/// mOpenDoorDistance 3 the role at 2.5 opens the door, and at 4 it closes once the timer ends.
	/// While standby plays, mState is still OPEN, so the door cannot reopen until the callback sets
	/// CLOSE.
	/// </summary>
	private void ChangeDoorStateByDistance(bool cmpRole = true)
	{
		float dis = 0;
		if(cmpRole)
		{
			Vector2 vPos = mRole.transform.position;
			Vector2 tempPos = gameObject.transform.position;
			 dis = Vector2.Distance (vPos,tempPos);
		}
		if (dis < mOpenDoorDistance)
		{
			if(mState == DOOR_STATE.DOOR_STATE_CLOSE&&mAniamState!=DoorAnimaState_move&&mAniamState!=DoorAnimaState_open)
			{
				spineAnimationState.SetAnimation(0,"move",false);
				mAniamState = DoorAnimaState_move;
				if(mOpenAudio!=null)
				{
					AudioManager.playAudio(mAduioSource,mOpenAudio);
				}
			}
		}
		else
		{
			if(mState!=DOOR_STATE.DOOR_STATE_CLOSE&&mAniamState==DoorAnimaState_open&&mOpenTime<=0)
			{
				spineAnimationState.SetAnimation(0,"standby",false);
				mAniamState = DoorAnimaState_close;
			}
	   }
	}

	/// <summary>
	/// For attackable types, the end of any animation sets DESTORY when hp is gone, or BROKEN once
	/// a damage state has been reached. For other doors it advances the open or close sequence.
	/// </summary>
	private void spineAmiantionCompelte(Spine.TrackEntry entry)
	{
		if(mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYMONSTER || mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYROLE || mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYALL)
		{
			if(info.mAllHp <= 0)
			{
				mState = DOOR_STATE.DOOR_STATE_DESTORY;
			}
			else if(info.mCurStateIdx >= 0)
			{
				mState = DOOR_STATE.DOOR_STATE_BROKEN;
			}
			return;
		}


		if(mAniamState == DoorAnimaState_move)
		{
			spineAnimationState.SetAnimation(0,"open",false);
			mAniamState = DoorAnimaState_open;
			// Holds the door open for at least 1 second before ChangeDoorStateByDistance may close
			// it.
			mOpenTime = 1.0f;
		}
		else if(mAniamState == DoorAnimaState_close)
		{
			mState = DOOR_STATE.DOOR_STATE_CLOSE;
			BoxCollider2D boxCollider = GetComponent<BoxCollider2D>();
			boxCollider.enabled = true;
		}
		else if(mAniamState == DoorAnimaState_open)
		{
			mState = DOOR_STATE.DOOR_STATE_OPEN;
			BoxCollider2D boxCollider = GetComponent<BoxCollider2D>();
			boxCollider.enabled = false;
			if(objetBlackLayer!=null)
			{
				SpriteRenderer blackLayer = objetBlackLayer.GetComponent<SpriteRenderer>();
				Tweener tweener = blackLayer.DOFade(0,1.0f);
				tweener.OnComplete(DestoryBlack);
				for (int i = 0; i <objetBlackLayer.transform.childCount; i++) 
				{
					SpriteRenderer childSprite = objetBlackLayer.transform.GetChild(i).GetComponent<SpriteRenderer>();
					if(childSprite!=null)
					{
						childSprite.DOFade(0,1.0f);
					}
				}
			}
		}
	}
	/// <summary>
	/// Called when the fade tween completes. Nulling the field makes the later null checks skip the
	/// destroyed layer.
	/// </summary>
	private void DestoryBlack()
	{
		Destroy(objetBlackLayer);
		objetBlackLayer=null;
	}
}
