/*
 * Runs one monster as a small state machine ticked by Update. The states are sleep, active, pause
 * and change-state. A sleeping monster wanders or stays hidden until the role comes within
 * mActiveDistance of its start point. After that it re-paths every mSeachPathDelta seconds across
 * the map's shared StEvdanorGraph, toward the role or a nearby civilian, and steers its
 * Rigidbody2D from node to node. Spine callbacks (spineComplete, spineEvent) return it to the move
 * loop after attacks, hurts and state changes, and apply hits, summons and projectiles at
 * keyframes. Damage lowers mHp by a defense factor and fires HP-threshold events; at zero,
 * monsterDeath records counters, disables colliders and rolls drops, and Update recycles the
 * object once the death timer ends.
 */
using UnityEngine;
using lormeRel;
using System.Collections.Generic;
using Spine.Unity;
using DG.Tweening;

public class MonsterAi : BaseScript {
	/// <summary>
	/// Seconds between path searches. Start sets mSeachPathTime to this same value, so the first
	/// active frame searches at once.
	/// </summary>
	private float mSeachPathDelta = 0.15f;
	public GameObject mMapObject;
	private MapScript mMapLogic;
	/// <summary>
	/// Shared by every monster and taken from the map in Start. searchPath adds this monster's own
	/// node to it and removes that node again before returning.
	/// </summary>
	private static StEvdanorGraph mGraph;
	/// <summary>
	/// Graph node that stands for this monster's position during searchPath. It is reused across
	/// searches rather than rebuilt.
	/// </summary>
	private StEvdanorPoint mLastPoint;
	/// <summary>
	/// Node of the current chase target. It is static, so whichever monster path-searched last in a
	/// frame decides what it holds.
	/// </summary>
	private static StEvdanorPoint mLastTarget;
	private float mSeachPathTime;
	/// <summary>
	/// Stored target first and own node last. mPathIdx walks it from the end toward index 0, and
	/// mMoveState is 0 when a next node must be picked and 1 while heading to mNextPoint.
	/// </summary>
	private List<StEvdanorPoint> mMovePath;
	private int mPathIdx;
	private int mMoveState;
	private StEvdanorPoint mNextPoint;
	[HideInInspector]public GameObject mRole;
	private GameObject mTargetEnemy;
	private playerContral mPlayer;
	public MONSTER_STATE monsterState;
	
	private float mSrcHp;
	private float mHp;
	private float mDef;
	private Transform mSkeleRoot;
	
	[HideInInspector]public float mSpeedMoleTime;
	[Tooltip("攻击受伤的冒血特效")]
	public string hitEft = "Prefabs/hit_eft";
	[Tooltip("是否忽略受伤动作")]
	public bool mIgnoreHurt;
	[Tooltip("激活时会不会冲向主角")]
	public bool mWakeUpRush;
	[Tooltip("打击特效的动画")]
	public string mHitEftActionName;
	//怪物动作名
	[HideInInspector]public string monsterAnimaNameMove = "move";
	[HideInInspector]public string monsterAnimaNameAtk = "attack1";
	[HideInInspector]public string monsterAnimaNameDeath = "died";
	[HideInInspector]public string monsterAnimaNamehurt = "hurt";
	[HideInInspector]public string mSrcAtkName = "attack1";
	
	[HideInInspector]public MONSTER_ANIMA_STATE mAnimaIdx = MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_MOVE;
	
	private SkeletonAnimation skeletonAnimation;
	public Spine.AnimationState spineAnimationState;
	public Spine.Skeleton skeleton;
	
	[HideInInspector]public MonsterData mMonsterData;
	
	public GameObject mAtkBox;
	private monsterAtkBox mBoxScript;
	
	/// <summary>
	/// Static per-frame flag. It is cleared in LateUpdate once every Update has run.
	/// </summary>
	static bool mflushRolePoint;
	
	private Vector2 mSrcPos;
	private bool	mWanderToSrc;
	
	/// <summary>
	/// Ids of the nearest nodes already linked during one addPointToGraph call, so each of its five
	/// rounds picks a different node. The call resets it first.
	/// </summary>
	private int[] usedId = new int[5]{-1,-1,-1,-1,-1};
	
	/// <summary>
	/// Count of HP events already fired. excuteHpEvent only fires entries whose index is at least
	/// this value.
	/// </summary>
	private int mHpEventIdx;
	
	private GameObject mHitEft;
	/// <summary>
	/// Set to 1 while a DisAbleHitEft callback is pending, so repeated hits schedule only one.
	/// </summary>
	private int mHitEftState;
	
	/// <summary>
	/// Damage per second applied by Update while mContinueTime is above zero; for example, 10 over
	/// 2 seconds gives about 20 before defense.
	/// </summary>
	[HideInInspector]public float mContinueDamage;
	[HideInInspector]public float mContinueTime;
	
	
	private Vector2 mVelocity;
	
	/// <summary>
	/// When true, searchPath first looks for a civilian within 2.7 units. It is cleared when none
	/// is found or after this monster converts one.
	/// </summary>
	private bool mCivilianFirs;
	[HideInInspector]
	public float mDeathAnimaTime;
	
	private float mWanderTime;
	
	
	[HideInInspector]public bool mCanAttackByRole;
	
	[HideInInspector]public Rigidbody2D mRigidbody;
	
	[HideInInspector]public bool mIsStatic;
	
	private bool isBoss;
	
	private MeshRenderer mRender;
	[Tooltip("怪物受伤音效")]
	public AudioClip mHitAudio;
	[Tooltip("怪物死亡音效")]
	public AudioClip mDestoryAudio;
	[Tooltip("怪物激活音效")]
	public AudioClip mWakeUpAudio;
	[Tooltip("怪物攻击音效")]
	public AudioClip mAttackAudio;
	private AudioSource mAudioSource;
	
	/// <summary>
	/// -1 means no tint is active. Values of 0 or more count seconds since monsterHurt tinted the
	/// skeleton red, and Update restores white after 0.1 s.
	/// </summary>
	float ColorTime = -1; 
	
	private static string monsterTag = "monster";
	/// <summary>
	/// Sets the sleep state and caches the animation state before Start. Objects instantiated and
	/// woken in the same frame therefore already have both.
	/// </summary>
	void Awake () {
		monsterState = MONSTER_STATE.MONSTER_STATE_SLEEP;
		skeletonAnimation = GetComponent<SkeletonAnimation>();
		spineAnimationState = skeletonAnimation.state;
	}
	// Use this for initialization
	void Start () {
		// Any object whose name contains "oss" gets isBoss, which drives the HP bar updates and
		// suppresses the hit shake.
		if(gameObject.name.Contains("oss")){
			isBoss = true;
		}
		mAudioSource = GetComponent<AudioSource>();
		if(mAudioSource==null){
			mAudioSource = Camera.main.GetComponent<AudioSource>();
		}
		skeletonAnimation.valid = false;
		skeleton = skeletonAnimation.skeleton;
		spineAnimationState.Complete += spineComplete;
		spineAnimationState.Event += spineEvent;
		mRigidbody = GetComponent<Rigidbody2D>();
		
		if(transform.parent.gameObject!=null){
			mMapObject = transform.parent.gameObject;	
		}
		mSrcPos = transform.position;
		// Forces z to -2 when it lies behind that depth, keeping every monster at z of -2 or less.
		if(transform.position.z > -2.0f){
			Vector3 pos = Vector3.zero;
			pos.x = mSrcPos.x;
			pos.y = mSrcPos.y;
			pos.z = -2.0f;
			transform.position = pos;
		}
		// Finds the role by the configured object name. mPlayer and every later distance check
		// depend on it.
		mRole = GameObject.Find(Config.mcurBattleRoleObjectName);
		mPlayer = mRole.GetComponent<playerContral>();
		MapScript script = mMapObject.GetComponent<MapScript>();
		mGraph = script.getGraph;
		mMapLogic = script;
		mMovePath = new List<StEvdanorPoint>();
		mMoveState  = 0;
		mSeachPathTime = mSeachPathDelta;
		gameObject.tag = monsterTag;
		// Registers with the map; monsterDeath removes it again.
		mMapLogic.mMonsters.Add(this);
		// Kept so monsterDeath can destroy every other child while sparing the skeleton bones.
		mSkeleRoot = GetComponent<SkeletonUtility>().boneRoot;
		// A NONE state, as spawners set it, becomes SLEEP here; any other state set before Start
		// is kept.
		if(monsterState == MONSTER_STATE.MONSTER_STATE_NONE){
			monsterState = MONSTER_STATE.MONSTER_STATE_SLEEP;
		}
		mAnimaIdx = MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_NONE;
		
		mMonsterData = GetComponent<MonsterData>();
		resetData();
		
		if(mAtkBox!=null){
			mBoxScript = mAtkBox.GetComponent<monsterAtkBox>();
		}else{
			// Without a dedicated attack box, the damage value is pushed to child scripts through
			// setBoxDamage.
			BroadcastMessage("setBoxDamage",getDamage());
		}
		
		mRender = GetComponent<MeshRenderer>();
		
		// Static bodies skip all movement in Update, and their hit effect is placed higher up.
		if(mRigidbody.bodyType == RigidbodyType2D.Static){
			mIsStatic = true;
		}
	}
	
	/// <summary>
	/// Scales HP and defense by the monster level plus the active role's level. For example, mHp
	/// 100, mHpCoe 0.1, level 2 and role level 3 give 100 + 100*0.1*5 = 150.
	/// </summary>
	public void resetData(){
		mHp = mMonsterData.mHp + mMonsterData.mHp*mMonsterData.mHpCoe*(mMonsterData.mLevel+PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].Level);
		mSrcHp = mHp;
		mDef = mMonsterData.mDefense + mMonsterData.mDefense*mMonsterData.mDefenseCoe*(mMonsterData.mLevel+PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].Level);
		mHpEventIdx = 0;
		// Move speed is stored in hundredths; for example, 150 becomes 1.5.
		mSpeed = mMonsterData.mMoveSpeed/100;
		mCivilianFirs = false;
		if(Config.mIsTeachAtk){
			// In teaching mode, speed shifts by a random amount in roughly -0.5 to +0.5.
			float randValue = Random.Range(0,1.0f) - 0.5f;
			mSpeed += randValue;
		}
		// The integer overload of Random.Range(1,3) returns 1 or 2, so a monster on a map with
		// civilians prefers civilians half the time.
		if(mMapLogic.mCivilians.Count >0 && UnityEngine.Random.Range(1,3)==1){
			mCivilianFirs = true;
		}
	}
	
	public void wakeUp(){
		monsterState = MONSTER_STATE.MONSTER_STATE_ACTIVE;
		
		// A rush wake-up moves at 1.5 times speed for one second; Update resets the multiplier to
		// 1 when mSpeedMoleTime runs out.
		if(mWakeUpRush){
			mSpeedMole = 1.5f;
			mSpeedMoleTime = 1.0f;
		}else{
			mSpeedMole = 1.0f;
		}
		if(mAudioSource==null){
			mAudioSource = GetComponent<AudioSource>();
			if(mAudioSource==null){
				mAudioSource = Camera.main.GetComponent<AudioSource>();
			}
		}
		if(mWakeUpAudio!=null){
			AudioManager.playAudio(mAudioSource, mWakeUpAudio);
		}
		// wakeUp can run right after Instantiate, before this object's Start, so the skeleton
		// references are fetched here if they are missing.
		if(skeleton == null){
			skeletonAnimation = GetComponent<SkeletonAnimation>();
			skeleton = skeletonAnimation.skeleton;
			spineAnimationState = skeletonAnimation.state;
		}
		if(skeleton.Data.FindAnimation("move1")!=null){
			// The range yields 1 to 99, so values 50 to 99 choose the "move1" variant, a little
			// over half the time.
			int randVlaue = UnityEngine.Random.Range(1,100);
			if(randVlaue >= 50){
				monsterAnimaNameMove = "move1";
				spineAnimationState.SetAnimation(0, monsterAnimaNameMove, true);
			}
		}
		if(isBoss){
			mPlayer.updateBossHp(1f);
		}
		// Animation was switched off in Start, and only starts playing from here.
		skeletonAnimation.valid = true;
		MonsterData mData = mMonsterData;
		if(mData == null){
			return;
		}
		
		// Each linked object gets an activation distance of 10000. In effect it wakes on its next
		// sleep check, wherever the role is.
		if(mData.objActivedAfterActive!=null && mData.objActivedAfterActive.Length>0){
			for(int i=0;i<mData.objActivedAfterActive.Length;i++){
				GameObject obj = mData.objActivedAfterActive[i];
				if(obj!=null){
					MonsterData objData = obj.GetComponent<MonsterData>();
					objData.mActiveDistance = 10000;
				}
			}
		}
	}
	
	/// <summary>
	/// Runs when a Spine track finishes. Attack, hurt and change-state animations all hand control
	/// back to the looping move animation.
	/// </summary>
	private void spineComplete(Spine.TrackEntry trackEntry){
		if(mAnimaIdx == MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_ATTACK){
			// Restores the normal attack animation in case another name was used for one attack.
			if(monsterAnimaNameAtk!=mSrcAtkName){
				monsterAnimaNameAtk = mSrcAtkName;
			}
			mAnimaIdx = MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_MOVE;
			spineAnimationState.SetAnimation(0,monsterAnimaNameMove,true);
		}else if(mAnimaIdx == MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_HURT){
			mAnimaIdx = MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_MOVE;
			spineAnimationState.SetAnimation(0,monsterAnimaNameMove,true);
		}else if( mAnimaIdx == MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_DEATH){
			
		}else if( mAnimaIdx == MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_CHANGESTATE){
			mAnimaIdx = MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_MOVE;
			spineAnimationState.SetAnimation(0,monsterAnimaNameMove,true);
			// Ends the lock that Update keeps during CHANGESTATE, so movement and pathing resume.
			monsterState = MONSTER_STATE.MONSTER_STATE_ACTIVE;
		}
	}
	
	/// <summary>
	/// Handles Spine keyframe events: "attacking1" hits, "call" summons, "shoot" fans projectiles,
	/// and other names broadcast box damage or play sounds.
	/// </summary>
	private void spineEvent(Spine.TrackEntry trackEntry, Spine.Event e)
	{
		if( mAtkBox!=null && e.data.Name == "attacking1"){
			// Only reacts when the attack box's name contains the event string. It then hits in a
			// fixed priority: the role first, then a door, then a civilian.
			if(mAtkBox.name.Contains(e.String)){
				monsterAtkBox script = mBoxScript;
				if(script.CollisionRole){
					mPlayer.excuteDamage(getDamage());
					if(mPlayer.HpPecent()<=0){
						if(gameObject.name.Contains("oss")){
							Config.faildType = "killed by boss";
						}else{
							Config.faildType = "killed by monster";
						}
					}
				}else if(script.mAtkedDoor != null){
					DoorLogic logic   = script.mAtkedDoor.GetComponent<DoorLogic>();
					logic.excuteDamage(getDamage(),false);
				}else if(script.mAtkCivilian != null){
					CivilianLogic logic = script.mAtkCivilian.GetComponent<CivilianLogic>();
					// A civilian with no attacker yet is turned into a new monster at the
					// civilian's position. This monster then stops preferring civilians.
					if(logic==null || logic.mFAttacker==null){
						mCivilianFirs = false;
						GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/monster_animation_1"));
						mMapLogic.mCurActiveMonster++;
						obj.transform.parent = mMapObject.transform;
						Vector3 pos = script.mAtkCivilian.transform.position;
						MonsterAi mai = obj.GetComponent<MonsterAi>();
						mai.wakeUp();
						string name = script.mAtkCivilian.name;
						if(name.Contains("npc_animation_1")){
							// The npc animation matches which civilian was converted. CHANGESTATE
							// keeps the new monster idle until the delayed wakeUpFromCivilian sets
							// it active.
							mai.spineAnimationState.SetAnimation(0,"npc1",false);
						}else if(name.Contains("npc_animation_2")){
							mai.spineAnimationState.SetAnimation(0,"npc2",false);
						}else if(name.Contains("npc_animation_3")){
							mai.spineAnimationState.SetAnimation(0,"npc3",false);
						}
						mai.CallBackDelay(2.233f,new TimeCounter.OnCounterFinish(mai.wakeUpFromCivilian));
						mai.mAnimaIdx = MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_CHANGESTATE;
						mai.monsterState = MONSTER_STATE.MONSTER_STATE_CHANGESTATE;
						MonsterData mData = obj.GetComponent<MonsterData>();
						mData.mLevel = mMonsterData.mLevel;
						// Wakes on any distance and sits at the standard monster depth of -2.
						mData.mActiveDistance = 10000f;
						pos.z = -2f;
						obj.transform.position = pos;
					}
					if(logic!=null){
						logic.excuteDamage(getDamage());
					}
				}
			}else if(e.String.Contains("atkbox2")){
				// During the death animation, an "atkbox2" event damages the role if it stands
				// within 0.8 units.
				if(mAnimaIdx==MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_DEATH){
					Vector2 selfPos = transform.position;
					Vector2 rolePos = mRole.transform.position;
					if(Vector2.Distance(selfPos,rolePos)<=0.8f){
						mPlayer.excuteDamage(getDamage());
						if(mPlayer.HpPecent()<=0){
							Config.faildType = "killed by monster die bomb";
						}
					}
				}
			}
		}else if(e.data.name =="call"){
			// Dead monsters never summon, even if a death animation still carries call events.
			if(monsterState == MONSTER_STATE.MONSTER_STATE_DETH){
				return;
			}
			for(int i=0;i<mMonsterData.mTimeEvent.Length;i++){
				if(mMonsterData.mTimeEvent[i].mtype == monster_TimeEvent_type.monster_TimeEvent_callMonster
					 && mMonsterData.mTimeEvent[i].mEnable){
					// An event tied to a named action only fires for that animation; a null name
					// matches any animation.
					if(mMonsterData.mTimeEvent[i].mActionName!=null && mMonsterData.mTimeEvent[i].mActionName!=trackEntry.animation.name){
						continue;
					}
					string name = mMonsterData.mTimeEvent[i].mStrValue;
					int num = mMonsterData.mTimeEvent[i].mIntValue;
					Spine.Bone bone = skeleton.FindBone(e.stringValue);
					if(mMonsterData.mTimeEvent[i].MultipleShootInOnAction){
						// For multi-shot events, only the bone listed at mTmpValue in mStrList may
						// fire. A mismatch aborts the whole event, not just this entry.
						string curName = mMonsterData.mTimeEvent[i].mStrList[mMonsterData.mTimeEvent[i].mTmpValue];
						if(!curName.Contains(e.stringValue)){
							return ; 
						}
					}
					Vector3 pos = bone.GetWorldPosition(this.transform);
					pos.z = -1.9f;
					// Summons appear at the event's bone or, if configured, at the role. Pooled
					// monsters get this level, a NONE state and the large activation distance.
					if(mMonsterData.mTimeEvent[i].mUseRolePos){
						pos = mRole.transform.position;
						pos.z = -1.9f;
					}
					for(int ji = 0;ji < num;ji++){
						GameObject obj = GameObjectPool.getInstance().getObject(transform,name);
						obj.transform.parent = transform.parent;
						MonsterData mData = obj.GetComponent<MonsterData>();
						if(mData!=null){
							mData.mLevel = mMonsterData.mLevel;
							MonsterAi newMa = obj.GetComponent<MonsterAi>();
							newMa.monsterState = MONSTER_STATE.MONSTER_STATE_NONE;
							mData.mActiveDistance = 10000f;
						}else{
							// Non-monster objects go to z -0.4 and are turned by the event's
							// integer, in degrees.
							pos.z = -0.4f;
							Vector3 eulerAngles = obj.transform.eulerAngles;
							eulerAngles.z +=  e.intValue;
							obj.transform.rotation = Quaternion.Euler(eulerAngles);
						}
						obj.transform.position = pos;
					}
					// Only the first enabled, matching call event is used.
					break;
				}
			}
		}else if(e.data.name =="shoot"){
			for(int i=0;i<mMonsterData.mTimeEvent.Length;i++){
				if(mMonsterData.mTimeEvent[i].mtype == monster_TimeEvent_type.monster_TimeEvent_shoot &&
				   mMonsterData.mTimeEvent[i].mEnable){
					string name = mMonsterData.mTimeEvent[i].mStrValue;
					int num = mMonsterData.mTimeEvent[i].mIntValue;
					Spine.Bone bone = skeleton.FindBone(e.stringValue);
					Vector3 pos = bone.GetWorldPosition(this.transform);
					pos.z = -1.5f;
					// Spreads num shots 10 degrees apart, centred on the monster's facing. For
					// example, num 3 at facing 0 gives xDelta 20, so the angles are -10, 0 and 10.
					float curEuler = this.transform.rotation.eulerAngles.z;
					float eulerDelta = 10; 
					float xDelta = eulerDelta*(num-1);
					float newMinEuler = curEuler - xDelta/2.0f;
					for(int ji = 0;ji < num;ji++){
						GameObject obj = GameObjectPool.getInstance().getObject(transform,name);
						obj.transform.parent = transform.parent;
						
						obj.transform.position = pos;
						BossShootItem bsi = obj.GetComponent<BossShootItem>();
						
						Vector3 eulerAngles = Vector3.zero;
						eulerAngles.z = newMinEuler + eulerDelta * ji;
						obj.transform.rotation = Quaternion.Euler(eulerAngles);
						Rigidbody2D ridi = obj.GetComponent<Rigidbody2D>();
						
						// Rotation z of 0 faces up, so 90 is added to get the angle from the x
						// axis. For z 0, sin is 1 and cos is 0, which means straight up.
						float sin = Mathf.Sin((eulerAngles.z+90)*Mathf.Deg2Rad);
						float cos = Mathf.Cos((eulerAngles.z+90)*Mathf.Deg2Rad);
						
						Vector2 targetPos = Vector2.zero;
						targetPos.x = pos.x + 100*cos;
						targetPos.y = pos.y + 100*sin;
						
						Vector2 srcPos = Vector2.zero;
						srcPos.x = pos.x;
						srcPos.y = pos.y;
						// The direction aims from the muzzle toward a point 100 units out along
						// the angle.
						Vector2 dis = targetPos - srcPos;
						// Projectiles carry either a BossShootItem or a MonsterShootItem.
						// Whichever is present receives this monster's damage and sets the speed.
						if(bsi==null){
							MonsterShootItem msi = obj.GetComponent<MonsterShootItem>();
							msi.mDamage = getDamage();
							ridi.velocity = dis.normalized*msi.Speed;
						}else{
							bsi.mDamage = getDamage();
							ridi.velocity = dis.normalized*bsi.Speed;
						}
					}
					break;
				}
			}
		}else{
			// Without a separate attack box, both attacking event names are forwarded to child
			// scripts with the box name.
			if(mAtkBox == null){
				if(e.data.Name == "attacking" || e.data.Name == "attacking1"){
					BroadcastMessage("excuteDamageBox",e.String);
				}
			}
			if(e.data.name == "playsound"){
				AudioManager.playAudio(mAudioSource,e.stringValue);
			}
		}
	}
	
	void wakeUpFromCivilian(){
		monsterState = MONSTER_STATE.MONSTER_STATE_ACTIVE;
	}
	
	
	/// <summary>
	/// When a moving active monster hits "map" geometry, its velocity becomes (away from contact) +
	/// (own heading - toward contact), times mSpeed. For example, heading right into a wall on the
	/// right gives (-1,0) + (0,0), so it bounces straight back.
	/// </summary>
	void OnCollisionEnter2D(Collision2D other){
		if(monsterState!=MONSTER_STATE.MONSTER_STATE_ACTIVE){
			return;
		}
		if(other.gameObject.CompareTag("map")){
			if(mAnimaIdx == MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_MOVE){
				ContactPoint2D[] contact = other.contacts;
				Vector2 pos = contact[0].point;
				Vector2 dir = pos - (Vector2)transform.position;
				Vector2 additiveAccelerate = mVelocity.normalized - dir.normalized;
				Vector2 dir2 = dir.normalized * -1;
				additiveAccelerate = dir2 + additiveAccelerate;
				Vector2 velocity3 = additiveAccelerate* mSpeed;
				mRigidbody.velocity = velocity3;
				// Restarts the search timer, so the bounce velocity holds for a full
				// mSeachPathDelta before pathing takes over again.
				mSeachPathTime = 0; 
			}
		}
	}
	
	/// <summary>
	/// Freezes animation and motion, and schedules resumePause after the given time. The ice effect
	/// is named "iceeft" so resumePause can find it.
	/// </summary>
	public void pauseMonster(float time){
		if(spineAnimationState == null){
			skeletonAnimation = GetComponent<SkeletonAnimation>();
			spineAnimationState = skeletonAnimation.state;
			skeleton = skeletonAnimation.skeleton;
		}
		skeletonAnimation.valid = false;
		mRigidbody.velocity = Vector2.zero;
		monsterState = MONSTER_STATE.MONSTER_STATE_Pause;
		CallBackDelay(time,new TimeCounter.OnCounterFinish(resumePause));
		GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/iceeft"));
		Vector3 pos = transform.position;
		pos.z -= 0.1f;
		obj.transform.position = pos;
		obj.transform.parent = transform;
		obj.name = "iceeft";
	}
	
	public void resumePause(){
		skeletonAnimation.valid = true;
		monsterState = MONSTER_STATE.MONSTER_STATE_ACTIVE;
		// Plays the ice effect's "broken" animation, then destroys it after 0.7 s.
		Transform child = transform.FindChild("iceeft");
		SkeletonAnimation sa = child.GetComponent<SkeletonAnimation>();
		sa.state.SetAnimation(0,"broken",false);
		GameObject.Destroy(child.gameObject,0.7f);
	}
	
	/// <summary>
	/// Per-frame driver. The order is: tint reset, global gating, hold states, sleep handling,
	/// timers, death and hurt freeze, time events, door attack, target attack, path search, then
	/// stepping along the path.
	/// </summary>
	public void Update () {
		if(ColorTime >= 0){
			ColorTime += Time.deltaTime;
			if(ColorTime>=0.1f){
				ColorTime = -1f;
				if(skeleton!=null){
					skeletonAnimation.skeleton.SetColor(Color.white);
				}
			}
		}
		// Motion is zeroed whenever the game is not running or the camera is not in its normal
		// state, so monsters never drift during pauses or cutscenes.
		if(Config.mGameState != Game_State.Game_State_Runing || Config.mCameraState!=Camera_state.Camera_state_normal){
			mRigidbody.velocity = Vector2.zero;
			return;
		}
		base.Update();
		if(monsterState == MONSTER_STATE.MONSTER_STATE_Pause){
			mRigidbody.velocity = Vector2.zero;
			return;
		}
		if(monsterState == MONSTER_STATE.MONSTER_STATE_CHANGESTATE){
			mRigidbody.velocity = Vector2.zero;
			return;
		}
		if(monsterState == MONSTER_STATE.MONSTER_STATE_SLEEP){
			// A non-positive activation distance is raised to 1, so a monster always wakes at
			// close range.
			if(mMonsterData.mActiveDistance<=0){
				mMonsterData.mActiveDistance = 1f;
			}
			Vector2 rolePos = mRole.transform.position;
			Vector2 srcPos = mSrcPos;
			float dis = Vector2.Distance(rolePos,srcPos);
			// Wandering monsters stroll near their start point while asleep. Static bodies and
			// non-wanderers take the else branch, which hides them.
			if(mMonsterData.wanderable && mRigidbody.bodyType != RigidbodyType2D.Static){
				if(dis<=mMonsterData.mActiveDistance){
					mRigidbody.velocity = Vector2.zero;
					wakeUp();
				}else{
					mWanderTime+= Time.deltaTime;
					if(mWanderToSrc==false){
						// A stopped monster picks a random heading at 0.3 times speed. If it
						// drifts 1 unit from home or walks for 3 s, it heads back.
						if(mRigidbody.velocity == Vector2.zero){
							MoveTo(Random.Range(0,360));
							mSpeedMole = 0.3f;
							mWanderTime = 0f;
							mAnimaIdx = MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_MOVE;
							spineAnimationState.SetAnimation(0,monsterAnimaNameMove,true);
						}else if(Vector2.Distance(mSrcPos,transform.position) >=1f || mWanderTime>=3f){
							mWanderTime = 0f;
							mWanderToSrc = true;
							mSpeedMole = 0.3f;
							MoveTo(mSrcPos);
						}
					}else{
						Vector2 pos = transform.position;
						float disx = Vector2.Distance(mSrcPos,pos);
						// Once back within 0.1 of home, it sets off on a new random heading. If
						// the return takes over 3 s or strays 1 unit, it re-aims at home.
						if(disx<=0.1f){
							mWanderToSrc = false;
							mWanderTime = 0f;
							mSpeedMole = 0.3f;
							MoveTo(Random.Range(0,360));
						}else if(disx >=1f || mWanderTime>=3f){
							mWanderToSrc = true;
							mSpeedMole = 0.3f;
							mWanderTime = 0f;
							MoveTo(mSrcPos);
						}
					}
				}
				return;
			}else{
				MeshRenderer mr = mRender;
				// Non-wanderers stay invisible and without a collider until the role comes in
				// range, then appear and wake.
				if(dis<=mMonsterData.mActiveDistance){
					mr.enabled = true;
					CircleCollider2D cc = GetComponent<CircleCollider2D>();
					cc.enabled = true;
					wakeUp();
				}else{
					if(mr.enabled){
						mr.enabled = false;
						CircleCollider2D cc = GetComponent<CircleCollider2D>();
						cc.enabled = false;
					}
					return;
				}
			}
		}
		// Ends the wake-up rush by returning the speed multiplier to 1.
		if(mSpeedMoleTime >0){
			mSpeedMoleTime -= Time.deltaTime;
			if(mSpeedMoleTime<=0){
				mSpeedMole = 1;
			}
		}
		if(mAnimaIdx != MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_DEATH){
			if( mContinueTime>0){
				// Continuous damage passes isfireAtk, so it plays no hurt animation or hit sound.
				excuteDamage(mContinueDamage*Time.deltaTime,false,true);
				mContinueTime -= Time.deltaTime;
			}
		}
		
		// Hurt and death both hold the body still; a dead monster returns to the pool once its
		// timer runs out.
		if(mAnimaIdx == MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_DEATH || mAnimaIdx == MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_HURT){
			if(mRigidbody!=null){
				mRigidbody.velocity = Vector2.zero;                                            
			}
			if(mAnimaIdx == MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_DEATH){
				mDeathAnimaTime -= Time.deltaTime;
				if(mDeathAnimaTime<=0){
					GameObjectPool.getInstance().recycleObject(gameObject,mMonsterData.mPrefableName);
				}
			}
			return ;	
		}
		
		
		// Each time event runs only while the HP fraction lies between its min and max limits and
		// its delta is positive. For example, 40 of 100 HP is 0.4, which enables an event limited
		// to 0.2 to 0.5.
		if(mMonsterData.mTimeEvent!=null && mMonsterData.mTimeEvent.Length >0 && mAnimaIdx!=MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_ATTACK){
			for(int i=0;i<mMonsterData.mTimeEvent.Length;i++){
				float pecent = mHp/mSrcHp;
				if(mMonsterData.mTimeEvent[i].mEventDelta >0 &&
				   pecent <= mMonsterData.mTimeEvent[i].mHpMaxPecentLimit && pecent >= mMonsterData.mTimeEvent[i].mHpMinPecentLimit){
					mMonsterData.mTimeEvent[i].mEnable = true;
					mMonsterData.mTimeEvent[i].update(this,Time.deltaTime);
				}else{
					mMonsterData.mTimeEvent[i].mEnable = false;
				}
				
			}
		}
		
		
		mMapLogic.mCurActiveMonster2++;
		
		// Static bodies can attack through time events but never move or path.
		if(mRigidbody.bodyType == RigidbodyType2D.Static){
			return;
		}
		
	
		
		// While the attack box touches a door, the monster stops and attacks it. This takes
		// priority over chasing any target.
		if(mBoxScript!=null && mBoxScript.mAtkedDoor!=null ){
			mRigidbody.velocity = Vector2.zero;
			if(mAnimaIdx != MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_ATTACK){
				mAnimaIdx = MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_ATTACK;
				spineAnimationState.SetAnimation(0,monsterAnimaNameAtk,false);
				LookAt(mBoxScript.mAtkedDoor.transform.position);
				if(mAttackAudio!=null){
					AudioManager.playAudio(mAudioSource,mAttackAudio);
				}
			}
			//判断门是否死亡
			BoxCollider2D bc = mBoxScript.mAtkedDoor.GetComponent<BoxCollider2D>();
			// A door with a disabled collider is treated as gone, so the next frame resumes
			// pathing.
			if(!bc.enabled){
				mBoxScript.mAtkedDoor = null;
			}
			return ;
		}
		
		mSeachPathTime += Time.deltaTime;
		
		if(mTargetEnemy!=null){
			Vector3 destPos = mTargetEnemy.transform.position;
			Vector3 curPos = gameObject.transform.position;
			destPos.z = 0;
			curPos.z = 0;
			float dis = Vector3.Distance(destPos,curPos);
			// Attacks when within mAtkDis on a direct path of at most two nodes, or when within
			// 0.3 units whatever the path.
			if((dis<=mMonsterData.mAtkDis&&mMovePath.Count<=2 )|| dis<=0.3f){
				mRigidbody.velocity = Vector2.zero;
				if(mAnimaIdx != MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_ATTACK){
					mAnimaIdx = MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_ATTACK;
					spineAnimationState.SetAnimation(0,monsterAnimaNameAtk,false);
					LookAt(mTargetEnemy.transform.position);
					if(mAttackAudio!=null){
						AudioManager.playAudio(mAudioSource,mAttackAudio);
					}
				}
				return ;
			}
		}
		// Stays still until spineComplete ends the attack animation.
		if(mAnimaIdx == MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_ATTACK){
			mRigidbody.velocity = Vector2.zero;
			return;
		}
		
		if(mSeachPathTime>=mSeachPathDelta){
			mSeachPathTime = 0f;
			searchPath();
		}
		
		if(mMovePath.Count>0 && mPathIdx >= 1){
			// Takes the next node toward the target, faces it and sets a fixed velocity. Graph
			// coordinates are compared with localPosition, so they are map-local.
			if(mMoveState == 0){
				mPathIdx--;
				mMoveState = 1;
				mNextPoint = mMovePath[mPathIdx];
				Vector2 pos = gameObject.transform.localPosition;
				Vector2 dir = mNextPoint.mVec2 - pos; 
				// Vector2.Angle is unsigned, so its sign is taken from dir.y. For example, dir
				// (0,-1) gives -90.
				float angle = Vector2.Angle(Vector2.right,dir);
				if(dir.y<0){
					angle = -angle;
				}
				Vector3 rolateVec = Vector3.zero;
				// Sprites face up, so the heading angle is offset by -90. For example, moving up
				// (angle 90) means a rotation of 0.
				rolateVec.z = angle - 90;
				gameObject.transform.rotation = Quaternion.Euler(rolateVec);
				float sin = Mathf.Sin(angle*Mathf.Deg2Rad);//Mathf.Deg2Rad=0.01745329
				float cos = Mathf.Cos(angle*Mathf.Deg2Rad);
				Vector2 vel = Vector2.zero;
				vel.x = mSpeed*cos*mSpeedMole;
				vel.y = mSpeed*sin*mSpeedMole;
				mRigidbody.velocity = vel;
				mVelocity = vel;
				if(mAnimaIdx != MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_MOVE){
					mAnimaIdx = MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_MOVE;
					spineAnimationState.SetAnimation(0,monsterAnimaNameMove,true);
				}
			}
			
		}
		
		if(mMoveState==1){
			Vector2 curPos = gameObject.transform.localPosition;
			float dis = Vector2.Distance(mNextPoint.mVec2,curPos);
			// Within 0.1 of the node counts as arrived, and the next node is taken on the
			// following frame.
			if(dis <= 0.1f){
				mMoveState = 0;
				return;
			}
		}
		// In the Windows editor only, draws the current path in red in world space.
		if(Application.platform == RuntimePlatform.WindowsEditor){
			Vector2 mapPos = mMapObject.transform.position;
			if(mMovePath.Count>0){
				for(int i=1;i<mMovePath.Count;i++){
					
					Vector2 curpos = mMovePath[i].mVec2 + mapPos;
					if(i == (mMovePath.Count-1)){
						curpos = transform.localPosition;
					}
					Debug.DrawLine(mMovePath[i-1].mVec2+mapPos,curpos,Color.red);
				}
			}
		}
	}

	void LateUpdate(){
		// Clearing here lets the first monster to path next frame refresh the role's graph node
		// again.
		mflushRolePoint = false;
	}

	/// <summary>
	/// Adds this monster's node to the shared graph, picks a target, and links both into the graph.
	/// If no direct link exists it runs Pathfinding, then rebuilds mMovePath target-first from the
	/// mpParent chain and removes its own node again.
	/// </summary>
	void searchPath (){
		mCanAttackByRole = false;
		Vector2 pos = gameObject.transform.localPosition;
		if(mLastPoint==null){
			mLastPoint = new StEvdanorPoint(pos.x,pos.y);
		}else{
			mLastPoint.reset();
			mLastPoint.mVec2.x = pos.x;
			mLastPoint.mVec2.y = pos.y;
		}
		// The temporary node takes an id equal to the current point count, and deltPoint removes
		// it by that id at the end.
		mLastPoint.mId = mGraph.mPoints.Count;
		mGraph.addPoint(mLastPoint);
		
		float tempDis =  2.7f;
		CivilianLogic targetCivilian = null;
		if(mCivilianFirs ){
			// Picks the nearest civilian strictly within 2.7 units; for example, civilians at 3.0
			// and 2.0 choose the one at 2.0.
			for(int i=0;i<mMapLogic.mCivilians.Count;i++){
				GameObject obj = mMapLogic.mCivilians[i].gameObject;
				float dis = Vector2.Distance(transform.position,obj.transform.position);
				if(dis<tempDis){
					tempDis = dis;
					targetCivilian = mMapLogic.mCivilians[i];
					
				}
			}
			if(targetCivilian==null){
				mCivilianFirs = false;
			}
		}
		// Set when a civilian turned out unreachable, so the retry toward the role skips the
		// nearest-node linking.
		bool repeatadd = false;
		while(true){
			// mflushRolePoint is static and cleared in LateUpdate. Only the first monster that
			// paths toward the player in a frame links the player's graph node; later monsters
			// take that node back into the static mLastTarget, which a civilian may have taken.
			if(mflushRolePoint == false && targetCivilian == null){
				mTargetEnemy = mRole;
				mflushRolePoint = true;
				mLastTarget = mPlayer.flushPoint(mMapObject,mGraph);
				// A target node with no outgoing links is attached to the original map nodes so
				// Pathfinding can reach it.
				if(mLastTarget.mLinesOut.Count<=0){
					addPointToGraph(mLastTarget);
				}
			}else if(targetCivilian!=null){
				mTargetEnemy = targetCivilian.gameObject;
				mLastTarget = targetCivilian.flushPoint(false);
				if(mLastTarget.mLinesOut.Count<=0){
					addPointToGraph(mLastTarget);
				}
			}else{
				mTargetEnemy = mRole;
				mLastTarget = mPlayer.flushPoint(mMapObject,mGraph);
			}
			// A direct link between this node and the target skips Pathfinding; otherwise
			// Pathfinding fills mpParent from this node outward.
			if(!addPointToGraph(mLastPoint,repeatadd)) {
				Pathfinding.mTarget = mLastTarget;
				Pathfinding.Execute(mGraph,mLastPoint.mId);
				
				mMovePath.Clear();
				mMovePath.Add(mLastTarget);
				for(StEvdanorPoint p = mLastTarget.mpParent;p!=null;p = p.mpParent){
					mMovePath.Add(p);
				}
			}else{
				mLastTarget.mpParent = mLastPoint;
				mMovePath.Clear();
				mMovePath.Add(mLastTarget);
			}
			// One entry means either a direct link or no route. An unreachable civilian is dropped
			// and the loop retries toward the role.
			if(mMovePath.Count == 1){
				if(targetCivilian!=null && mLastTarget.mpParent == null){
					targetCivilian = null;
					repeatadd = true;
					continue;
				}
				if(mTargetEnemy == mPlayer.gameObject){
					mCanAttackByRole = true;
				}
				// Appends the own node, so mPathIdx 1 steps straight to the target. For example,
				// the path [target, self] gives mNextPoint = target.
				mMovePath.Add(mLastPoint);
			}
			break;
		}
		// Resets the walk to the end of the new path. The temporary node is removed so the shared
		// graph holds only map nodes between searches.
		mPathIdx = mMovePath.Count-1;
		mMoveState = 0;
		mGraph.deltPoint(mLastPoint.mId);
		mLastPoint.reset();
	}
	//是否直接后台连接至终点，也就是说与单纯判断是否有数据
	bool addPointToGraph(StEvdanorPoint point,bool repeatadd = false){
		// Returns true only when the point links straight to the current target. When the player
		// is the target, this also marks the monster as attackable by the role.
		if(point!=mLastTarget && mGraph.cheackPointCanLink(point,mLastTarget,mMapObject)){
			if(mTargetEnemy == mPlayer.gameObject){
				mCanAttackByRole = true;
			}
			return true;
		}
		// On a retry the nearest-node linking is skipped and the method reports no direct link.
		if(repeatadd){
			return false;
		}
		
		for(int i=0;i<5;i++){
			usedId[i] = -1;
		}
		// Five rounds, each linking the point to the nearest node not yet used. This gives the
		// pathfinder up to five entry edges.
		for(int i=0;i<5;i++){
			float mintempDis = 100000;
			StEvdanorPoint tempTarget = null;
			for(int j=0;j<=mGraph.mMaxPoibtId;j++){
				if(mGraph.mPoints.ContainsKey(j) == false){
					continue;
				}
				if(mGraph.mPoints[j] == point || mGraph.mPoints[j] == mLastTarget){
					continue;
				}
				// When linking the target itself, only nodes with ids below mSrcPointNum (the
				// map's own nodes) are considered.
				if(point == mLastTarget){
					if(mGraph.mPoints[j].mId >= mGraph.mSrcPointNum){
						continue;
					}
				}
				if(usedId[0] == mGraph.mPoints[j].mId || usedId[1] == mGraph.mPoints[j].mId ||
					usedId[2] == mGraph.mPoints[j].mId || usedId[3] == mGraph.mPoints[j].mId ||
					usedId[4] == mGraph.mPoints[j].mId){//循环1 5次后点总是跳回前一步，像有一堵墙
					continue;
				}
				float tempDis = Vector2.Distance(mGraph.mPoints[j].mVec2,point.mVec2);
				if(tempDis<mintempDis){
					mintempDis = tempDis;
					tempTarget = mGraph.mPoints[j];
				}
			}
			usedId[i] = tempTarget.mId;
			mGraph.cheackPointCanLink(point,tempTarget,mMapObject);
		}
		// Also links to the node currently being walked toward, which keeps the present heading
		// available.
		if(point!=mLastTarget && mNextPoint!=null){
			mGraph.cheackPointCanLink(point,mNextPoint,mMapObject);
		}
		return false;
	}
	
	/// <summary>
	/// Animation runs whenever the monster is visible. Going off screen pauses it only for sleeping
	/// monsters.
	/// </summary>
	void OnBecameVisible() {
		skeletonAnimation.valid = true;
    }
    
    void OnBecameInvisible() {
		if(monsterState == MONSTER_STATE.MONSTER_STATE_SLEEP){
			skeletonAnimation.valid = false;
		}
    }
	
	/// <summary>
	/// Reduces HP at once but defers effects, death handling and events to callDamageDelay.
	/// Non-wanderers that are asleep ignore the hit.
	/// </summary>
	public void excuteDamageWithDelay(float damage,float delay){
		if(monsterState == MONSTER_STATE.MONSTER_STATE_NONE){
			return;
		}
		if(monsterState == MONSTER_STATE.MONSTER_STATE_CHANGESTATE){
			return;
		}
		if(monsterState == MONSTER_STATE.MONSTER_STATE_DETH){
			return;
		}
		if(monsterState == MONSTER_STATE.MONSTER_STATE_SLEEP){
			if(!mMonsterData.wanderable){
				return;
			}
			wakeUp();
		}
		// Defense reduces damage by sqrt(def)/100. For example, def 25 gives a factor of 0.95, so
		// 100 damage becomes 95.
		damage *= (1-Mathf.Sqrt(mDef)/100.0f);
		mHp -= damage;
		CallBackDelay(delay,new TimeCounter.OnCounterFinish(callDamageDelay));
	}
	
	/// <summary>
	/// Finishes a delayed hit. HP was already reduced, so death is checked here rather than when
	/// the hit landed.
	/// </summary>
	void callDamageDelay(){
		if(monsterState == MONSTER_STATE.MONSTER_STATE_DETH){
			return;
		}
		if(monsterState == MONSTER_STATE.MONSTER_STATE_NONE){
			return;
		}
		if(monsterState == MONSTER_STATE.MONSTER_STATE_CHANGESTATE){
			return;
		}
		if(mHitEft==null){
			mHitEft = GameObject.Instantiate(Resources.Load<GameObject>(hitEft));
			SkeletonAnimation animation = mHitEft.GetComponent<SkeletonAnimation>();
			string [] eftAnimals = new string[]{"default","default2","default3"};
			if(mHitEftActionName!=null&&mHitEftActionName.Length>0){
				animation.AnimationState.SetAnimation(0, mHitEftActionName, true);
			}else{
				animation.AnimationState.SetAnimation(0, eftAnimals[Random.Range(0, 3)], true);
			}
			mHitEft.transform.parent = transform;
			Vector3 pos = Vector3.zero;
			if(mIsStatic){
				pos.y = 0.88f;
				pos.z = -2.5f;
			}else{
				pos.z = -2.1f;
			}
			mHitEft.transform.localPosition = pos;
		}else{
			mHitEft.GetComponent<MeshRenderer>().enabled = true;
		}
		
		float time= 0;
		if(mHp<=0){
			
			monsterDeath();
			
			mHp = 0;
			time = 0.2f;
			// On a kill, the counter for the role's current weapon type goes up by one.
			if(mPlayer.CurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_HG){
				PlayerData.setAvhiveValue(0,PlayerData.getAchiveValues(0)+1);
			}else if(mPlayer.CurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_SUBMACHINE){
				PlayerData.setAvhiveValue(1,PlayerData.getAchiveValues(1)+1);
			}else if(mPlayer.CurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_RIFLE){
				PlayerData.setAvhiveValue(2,PlayerData.getAchiveValues(2)+1);
			}else if(mPlayer.CurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_SANDANG){
				PlayerData.setAvhiveValue(3,PlayerData.getAchiveValues(3)+1);
			}
		}else{
			monsterHurt(false);
			
			time = 0.5f;
		}
		if(isBoss){
			mPlayer.updateBossHp(mHp/mSrcHp);
		}
		excuteHpEvent();
		// Hides the hit effect after the chosen time, only while alive and only when no hide is
		// already pending.
		if(mHitEftState == 0 && mHp>0){
			CallBackDelay(time,new TimeCounter.OnCounterFinish(DisAbleHitEft));
			mHitEftState = 1;
		}
	}
	/// <summary>
	/// Takes the monster out of the map's list and its active count, and starts the death animation
	/// with a recycle timer. It then strips effects and children, records kill counters, and rolls
	/// drops.
	/// </summary>
	void monsterDeath(){
		mMapLogic.mMonsters.Remove(this);
		clearTimeCounter();
		// A frozen monster gets its animation back so the death animation plays.
		if(monsterState == MONSTER_STATE.MONSTER_STATE_Pause){
			skeletonAnimation.valid = true;
		}
		if(spineAnimationState == null){
			skeletonAnimation = GetComponent<SkeletonAnimation>();
			spineAnimationState = skeletonAnimation.state;
			skeleton = skeletonAnimation.skeleton;
			spineAnimationState.Complete += spineComplete;
		}
		spineAnimationState.SetAnimation(0, monsterAnimaNameDeath, false);
		
		monsterState = MONSTER_STATE.MONSTER_STATE_DETH;
		mAnimaIdx = MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_DEATH;
		mMapLogic.mCurActiveMonster--;
		Config.mKillNum++;
		// Update recycles the object once this countdown ends. With blood enabled the body stays
		// 10 s longer.
		mDeathAnimaTime = spineAnimationState.GetCurrent(0).Animation.Duration;
		if(Config.mBloodEnable){
			mDeathAnimaTime += 10;
		}
		// A burning monster's fire child plays its own death animation and is kept when the other
		// children are destroyed.
		Transform fire = transform.FindChild("fire");
		if(fire!=null){
			SkeletonAnimation childsa = fire.GetComponent<SkeletonAnimation>();
			childsa.state.SetAnimation(0,"monsterdeid",false);
			Vector3 prePos = fire.position;
			prePos.z = -0.4f;
			fire.position = prePos;
			
		}
		Vector3 pos = transform.position;
		// Moves the body to z -0.1, behind live monsters and projectiles.
		pos.z = -0.1f;
		transform.position = pos;
		mRigidbody.velocity = Vector2.zero;
		CircleCollider2D cc = GetComponent<CircleCollider2D>();
		cc.enabled = false;
		BoxCollider2D bc = GetComponent<BoxCollider2D>();
		bc.enabled = false;
		
		
		if(mDestoryAudio!=null){
			AudioManager.playAudio(mAudioSource,mDestoryAudio);
		}
		int num = transform.childCount;
		// Counts down so removals do not shift the indices still to be visited.
		for(int i=num-1;i>=0;i--){
			Transform trans = transform.GetChild(i);
			if(trans!=mSkeleRoot && trans != fire){
				GameObject.Destroy(trans.gameObject);
			}
		}
		// Kill counters and bit flags are recorded according to which name fragment the object's
		// name contains. The first match wins.
		if(gameObject.name.Contains("monster_animation_3")){
			PlayerData.setAvhiveValue(9,PlayerData.getAchiveValues(9)+1);
			int val = PlayerData.getAchiveValues(18);
			val |= 8;
			PlayerData.setAvhiveValue(18,val);
		}else if(gameObject.name.Contains("monster_spider")){
			PlayerData.setAvhiveValue(9,PlayerData.getAchiveValues(9)+1);
			int val = PlayerData.getAchiveValues(18);
			val |= 8192;
			PlayerData.setAvhiveValue(18,val);
		}else if(gameObject.name.Contains("monster_animation8")){
			PlayerData.setAvhiveValue(12,PlayerData.getAchiveValues(12)+1);
			int val = PlayerData.getAchiveValues(18);
			val |= 256;
			PlayerData.setAvhiveValue(18,val);
		}else if(gameObject.name.Contains("monster_animation_Boss_1")){
			PlayerData.setAvhiveValue(12,PlayerData.getAchiveValues(12)+1);
			int val = PlayerData.getAchiveValues(18);
			val |= 1024;
			PlayerData.setAvhiveValue(18,val);
		}else if(gameObject.name.Contains("monster_animation_2")){
			PlayerData.setAvhiveValue(12,PlayerData.getAchiveValues(12)+1);
			int val = PlayerData.getAchiveValues(18);
			val |= 4;
			PlayerData.setAvhiveValue(18,val);
		}else if(gameObject.name.Contains("monster_animation_dog_1")){
			PlayerData.setAvhiveValue(13,PlayerData.getAchiveValues(13)+1);
			int val = PlayerData.getAchiveValues(18);
			val |= 2048;
			PlayerData.setAvhiveValue(18,val);
		}else if(gameObject.name.Contains("monster_animation_dog_2")){
			PlayerData.setAvhiveValue(13,PlayerData.getAchiveValues(13)+1);
			int val = PlayerData.getAchiveValues(18);
			val |= 4096;
			PlayerData.setAvhiveValue(18,val);
		}else if(isBoss==false){
			PlayerData.setAvhiveValue(14,PlayerData.getAchiveValues(14)+1);
			// Sets bit i for every "_i" found in the name; for example, "_5" sets bit 5 (value
			// 32). A name containing "_15" also matches "_1".
			for(int i=0;i<10;i++){
				if(gameObject.name.Contains("_"+i)){
					int val = PlayerData.getAchiveValues(18);
					val |= (1<<i);
					PlayerData.setAvhiveValue(18,val);
				}
			}
		}
		DropItem();
	}
	
	/// <summary>
	/// Plays the hurt animation unless the monster is attacking, burning, set to ignore hurt, or
	/// frozen. Monsters that skip it flash red instead.
	/// </summary>
	void monsterHurt(bool isfireAtk){
		if(mAnimaIdx != MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_ATTACK && !isfireAtk && !mIgnoreHurt 
		   && monsterState != MONSTER_STATE.MONSTER_STATE_Pause ){
			mAnimaIdx = MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_HURT;
			spineAnimationState.SetAnimation(0,monsterAnimaNamehurt , false);
		}
		if(mIgnoreHurt || monsterState == MONSTER_STATE.MONSTER_STATE_Pause){
			if(skeleton!=null){
				skeletonAnimation.skeleton.SetColor(Color.red);
				ColorTime = 0;
			}
		}
		// The scale shake is skipped while another tween runs on the transform, and it is never
		// used on boss monsters.
		if(!DOTween.IsTweening(transform) && !isBoss){
			transform.DOShakeScale(0.1f,0.2f,10,90,true);
		}
	}
	
	
	/// <summary>
	/// Applies a hit immediately. State guards come first, then the hit effect, the defense-reduced
	/// HP loss, sound, then death or hurt, the boss bar and HP events.
	/// </summary>
	public void excuteDamage(float damage,bool needfire= false,bool isfireAtk = false){
		if(monsterState == MONSTER_STATE.MONSTER_STATE_NONE){
			return;
		}
		
		if(monsterState == MONSTER_STATE.MONSTER_STATE_CHANGESTATE){
			return;
		}
		
		if(monsterState == MONSTER_STATE.MONSTER_STATE_DETH){
			return;
		}
		if(monsterState == MONSTER_STATE.MONSTER_STATE_SLEEP){
			if(!mMonsterData.wanderable){
				return;
			}
			wakeUp();
		}
		
		if(mHitEft==null){
			mHitEft = GameObject.Instantiate(Resources.Load<GameObject>(hitEft));
			SkeletonAnimation animation = mHitEft.GetComponent<SkeletonAnimation>();
			string [] eftAnimals = new string[]{"default","default2","default3"};
			if(mHitEftActionName!=null&&mHitEftActionName.Length>0){
				animation.AnimationState.SetAnimation(0, mHitEftActionName, true);
			}else{
				animation.AnimationState.SetAnimation(0, eftAnimals[Random.Range(0, 3)], true);
			}
			mHitEft.transform.parent = transform;
			Vector3 pos = Vector3.zero;
			if(mIsStatic){
				pos.y = 0.88f;
				pos.z = -2.5f;
			}else{
				pos.z = -2.1f;
			}
			mHitEft.transform.localPosition = pos;
		}else{
			mHitEft.GetComponent<MeshRenderer>().enabled = true;
		}
		// How long the hit effect stays: 0.6 s by default, 0.5 s after a hurt reaction, 0.2 s on
		// death.
		float time = 0.6f;
		
		damage *= (1-Mathf.Sqrt(mDef)/100.0f);
		mHp -= damage;
		if(!isfireAtk && mHitAudio!=null){
			AudioManager.playAudio(mAudioSource,mHitAudio);
		}
		if(mHp<=0){
			mHp = 0;
			time = 0.2f;
			monsterDeath();
		}else if(mAnimaIdx!=MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_HURT){
			monsterHurt(isfireAtk);
			time = 0.5f;
			if(needfire){
				Transform trans = transform.FindChild("fire");
				// Only one fire child exists at a time, and it is destroyed after 5 s.
				if(trans==null){
					GameObject fire= GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/fire"));
					fire.transform.parent = transform;
					fire.name = "fire";
					Vector3 pos = Vector3.zero;
					pos.z = -2.1f;
					fire.transform.localPosition = pos;
					GameObject.Destroy(fire,5.0f);
				}
			}
		}
		if(isBoss){
			mPlayer.updateBossHp(mHp/mSrcHp);
		}
		excuteHpEvent();
		if(mHitEftState == 0 && mHp>0){
			CallBackDelay(time,new TimeCounter.OnCounterFinish(DisAbleHitEft));
			mHitEftState = 1;
		}
	}
	
	void DisAbleHitEft(){
		if(mHitEft!=null){
			mHitEft.GetComponent<MeshRenderer>().enabled=false;
			mHitEftState = 0; 
		}
	}
	
	void excuteHpEvent(){
		if(mMonsterData.mHpEvent!=null && mMonsterData.mHpEvent.Length>0){
			float pecent = mHp/mSrcHp;
			for(int i=0;i<mMonsterData.mHpEvent.Length;i++){
				// Event i fires only while mHpEventIdx ≤ i and HP has fallen to its threshold, and
				// each firing advances the index. For example, thresholds 0.7 and 0.4 with HP
				// dropping to 0.3 in one hit fire both in a single call.
				if(mHpEventIdx <= i && mMonsterData.mHpEvent[i].mHp>= pecent){//第几次血量到达
					switch(mMonsterData.mHpEvent[i].mType){
					case MonsterData.MONSTER_HP_EVENT.MONSTER_HP_EVENT_CALLENEMY:{//召唤敌人
							mHpEventIdx++;
							// Summoned monsters spawn at this monster or at the role, take this
							// level, start in NONE and wake at any distance.
							for(int num=0;num<mMonsterData.mHpEvent[i].mMonsterNum;num++){
								GameObject obj = GameObjectPool.getInstance().getObject(mMapObject.transform,
								                              mMonsterData.mHpEvent[i].mActiveMonster);
								Vector3 pos = transform.position;
								obj.transform.parent = transform.parent;
								if(mMonsterData.mHpEvent[i].mUseRolePos){
									pos = mRole.transform.position;
									pos.z = -1.9f;
								}
								MonsterData mData = obj.GetComponent<MonsterData>();
								if(mData!=null){
									mData.mLevel = mMonsterData.mLevel;
									MonsterAi newMa = obj.GetComponent<MonsterAi>();
									newMa.monsterState = MONSTER_STATE.MONSTER_STATE_NONE;
									mData.mActiveDistance = 10000f;
								}else{
									pos.z = -0.9f;
								}
								obj.transform.position = pos;
							}
							break;
						}
					case MonsterData.MONSTER_HP_EVENT.MONSTER_HP_EVENT_ShakeScreen:
						mHpEventIdx++;
						Camera.main.SendMessage("shake",6f);
						break;
					case MonsterData.MONSTER_HP_EVENT.MONSTER_HP_EVENT_ActiveObj:{
							mHpEventIdx++;
							mMonsterData.mHpEvent[i].mObjectValue.SetActive(true);
							break;
						}
					case MonsterData.MONSTER_HP_EVENT.MONSTER_HP_EVENT_CHANGESTATE:{
							mHpEventIdx++;
							// A change-state event plays its action and locks the monster until
							// spineComplete. It may also replace the attack, move, death and hurt
							// animations and the hit sound.
							if(monsterState != MONSTER_STATE.MONSTER_STATE_DETH){
								if(mMonsterData.mHpEvent[i].mActionName!=null && mMonsterData.mHpEvent[i].mActionName.Length>0){
									spineAnimationState.SetAnimation(0,mMonsterData.mHpEvent[i].mActionName,false);
									mAnimaIdx = MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_CHANGESTATE;
									monsterState = MONSTER_STATE.MONSTER_STATE_CHANGESTATE;
								}
								
								if(mMonsterData.mHpEvent[i].replaceAtkName.Length >0){
									monsterAnimaNameAtk = mMonsterData.mHpEvent[i].replaceAtkName;
									mSrcAtkName = monsterAnimaNameAtk;
								}
								if(mMonsterData.mHpEvent[i].replaceMoveName.Length >0){
									monsterAnimaNameMove = mMonsterData.mHpEvent[i].replaceMoveName;
								}
								if(mMonsterData.mHpEvent[i].replaceDieName.Length>0){
									monsterAnimaNameDeath = mMonsterData.mHpEvent[i].replaceDieName;
								}
								if(mMonsterData.mHpEvent[i].replaceHurtName.Length >0){
									monsterAnimaNamehurt = mMonsterData.mHpEvent[i].replaceHurtName;
								}
								
								if(mMonsterData.mHpEvent[i].replaceHurtAudio!=null){
									mHitAudio = mMonsterData.mHpEvent[i].replaceHurtAudio;
								}
							}
						}
						break;
					}
					
				}
			}
		}
	}
	
	/// <summary>
	/// One roll from 1 to 99 is checked against cumulative percentages. For example, box 10 and
	/// bullet 20 give box on 1–10 and bullet on 11–30. The same roll is checked separately for
	/// buffer bombs and a gun.
	/// </summary>
	void DropItem(){
		if(mMonsterData.mDrop!=null){
			int roundValue = Random.Range(1,100);
			int temp = mMonsterData.mDrop.mBoxRdm;
			GameObject objDp = null;
			DropItem dp;
			if(roundValue<=temp){
				structBox box = Config.mBox[mMonsterData.mDrop.mBoxId];
				objDp = GameObject.Instantiate(Resources.Load<GameObject>(box.mPrefab));
				dp = objDp.GetComponent<DropItem>();
				dp.mNum = box.mId;
				dp.mPropType = PROP_ITEM.PROP_ITEM_BOX;
			}else if(roundValue <= (temp+mMonsterData.mDrop.mBulletRdm)){
				objDp = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/prop_box2"));
				dp = objDp.GetComponent<DropItem>();
				dp.mPropType = PROP_ITEM.PROP_ITEM_BULLET;
			}else if(roundValue <= (temp+mMonsterData.mDrop.mBulletRdm+mMonsterData.mDrop.mMoneyRdm)){
				objDp = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/prop_money"));
				dp = objDp.GetComponent<DropItem>();
				dp.mPropType = PROP_ITEM.PROP_ITEM_MONEY;
				dp.mNum = mMonsterData.mDrop.mMoneyNum;
			}else if(roundValue <= (temp+mMonsterData.mDrop.mBulletRdm+mMonsterData.mDrop.mMoneyRdm
				+mMonsterData.mDrop.mBomb1Rdm)){
				objDp = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/prop_box2"));
				dp = objDp.GetComponent<DropItem>();
				dp.mPropType = PROP_ITEM.PROP_ITEM_BOMB1;
			}else if(roundValue <= (temp+mMonsterData.mDrop.mBulletRdm+mMonsterData.mDrop.mMoneyRdm
				+mMonsterData.mDrop.mBomb1Rdm+mMonsterData.mDrop.mBomb2Rdm)){
				objDp = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/prop_box2"));
				dp = objDp.GetComponent<DropItem>();
				dp.mPropType = PROP_ITEM.PROP_ITEM_BOMB2;
			}else if(roundValue <= (temp+mMonsterData.mDrop.mBulletRdm+mMonsterData.mDrop.mMoneyRdm
				+mMonsterData.mDrop.mBomb1Rdm+mMonsterData.mDrop.mBomb2Rdm+mMonsterData.mDrop.mHpRdm)){
				objDp = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/prop_bloodbox"));
				dp = objDp.GetComponent<DropItem>();
				dp.mPropType = PROP_ITEM.PROP_ITEM_HP;
			}
			if(objDp!=null){
				objDp.transform.parent = transform.parent;
				objDp.transform.position = transform.position;
				Rigidbody2D ridi = objDp.GetComponent<Rigidbody2D>();
				Vector2 vec = Vector2.zero;
				vec.x = Random.Range(0,1000) - 500;
				vec.y = Random.Range(0,1000) - 500;
				// Drops are flung with a force of 500 in a random direction.
				ridi.AddForce(vec.normalized*500f);
			}
			if(roundValue <= mMonsterData.mDrop.mNuclearRdm){
				GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/bufferBomb1"));
				Vector3 pos = transform.position;
				pos.z = -0.2f;
				obj.transform.position = pos;
			}else if(roundValue <= (mMonsterData.mDrop.mNuclearRdm + mMonsterData.mDrop.mIceBombRdm)){
				GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/bufferBomb2"));
				Vector3 pos = transform.position;
				pos.z = -0.2f;
				obj.transform.position = pos;
			}else if(roundValue <= (mMonsterData.mDrop.mNuclearRdm + mMonsterData.mDrop.mIceBombRdm + mMonsterData.mDrop.mRotateShootRdm)){
				GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/bufferBomb3"));
				Vector3 pos = transform.position;
				pos.z = -0.2f;
				obj.transform.position = pos;
			}
			// The gun drop needs a valid index and always carries 200.
			if(roundValue <= mMonsterData.mDrop.mGunRdm && mMonsterData.mDrop.mDropGunIdx>=0){
				GameObject gunObj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/prop_gun"));
				DropItem di = gunObj.GetComponent<DropItem>();
				di.mPropType = PROP_ITEM.PROP_ITEM_GUN;
				di.mIdx = mMonsterData.mDrop.mDropGunIdx;
				di.mNum = 200;
				gunObj.transform.parent = transform.parent;
				gunObj.transform.position = transform.position;
				Rigidbody2D r2d = gunObj.GetComponent<Rigidbody2D>();
				Vector2 vec = Vector2.zero;
				vec.x = Random.Range(0,1000) - 500;
				vec.y = Random.Range(0,1000) - 500;
				r2d.AddForce(vec.normalized*500f);
			}
		}
		return;
	}
	
	/// <summary>
	/// Attack scales like HP. For example, mAtk 10, mAtkCoe 0.2, level 1 and role level 4 give 10 +
	/// 10*0.2*5 = 20.
	/// </summary>
	public float getDamage(){
		return mMonsterData.mAtk + mMonsterData.mAtk*mMonsterData.mAtkCoe*(mMonsterData.mLevel+PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].Level);
	}
}
