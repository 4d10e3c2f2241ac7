/*
 * Runs a level's ordered objective list each frame: only the task at mCurTaskIdx is checked, and
 * when its condition is met the index advances, mUpdateMsg shows the next description, and the
 * task's activedObject is switched on. Each frame also builds a progress string in strbuilder for
 * the battle UI. When the current task supplies a posObject, this object becomes a pointer placed
 * and turned from the role toward it. A trailing passLevelTime task acts as a level time limit
 * that sets mTimeOver. The success panel appears after showMissionSuccessTime counts down, failure
 * appears at once, and either destroys the component.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using Spine.Unity;
using System;
using DG.Tweening;
using UnityEngine.SceneManagement;
public class LevelTarget : MonoBehaviour {
	/// <summary>
	/// One objective. What mIntValue, mFloatValue, mTargetObject and mObjList mean depends on
	/// mType: mIntValue is a count for rescue, collect, protect and kill tasks, and mFloatValue is
	/// a reach radius for MoveToTarget and seconds for survivalTime and passLevelTime.
	/// </summary>
	[Serializable]
	public class taskInfo
	{
		[Tooltip("目标任务类型")]
		public LevelTarget_type mType;
		[Tooltip("任务描述")]
		public string mDescrib;
		public int mIntValue;
		public float mFloatValue;
		public GameObject mTargetObject;
		[HideInInspector]
		public MonoBehaviour script;
		[HideInInspector]
		public int mUserIntValue;
		public System.Collections.Generic.List<GameObject> mObjList = new List<GameObject>();
		[HideInInspector]
		public string[] mDescribLocat;
		[Tooltip("完成任务后激活的对象")]
		public GameObject activedObject;
		/// <summary>
		/// When this is above 0 and the task finishes, a CinemaView is spawned with this id.
		/// </summary>
		public int mEndCinemaId = -1;
	}
	[Tooltip("关卡任务列表")]
	public System.Collections.Generic.List<taskInfo> tasks;
	private MapScript mpScript;
	private GameObject mRole;
	private float mGameTime;
	/// <summary>
	/// Starts true, so the first counted frame shows the first task's description.
	/// </summary>
	private bool mUpdateMsg = true;
    private StringBuilder strbuilder = new StringBuilder();
	private int mCurTaskIdx = 0;
	private bool mGameFaild = false;
	/// <summary>
	/// Latched by protectProp once too few props remain, and never cleared.
	/// </summary>
	private bool mtaskFaild = false;
	private bool mTimeOver = false;
	private ixbeNex.BattleUi mBulletUi;
	/// <summary>
	/// Seconds to wait after the last real task before the success panel appears. KillBoss and the
	/// plane exit change it.
	/// </summary>
	private float showMissionSuccessTime = 4;
	// Use this for initialization
	void Start () {
		// Needs a parent holding MapScript, a role object named by
		// Config.mcurBattleRoleObjectName, and a "Canvas" with BattleUi.
		mRole = GameObject.Find(Config.mcurBattleRoleObjectName);
		mpScript = transform.parent.GetComponent<MapScript>();
		mBulletUi = GameObject.Find("Canvas").GetComponent<ixbeNex.BattleUi>();
		for (int i = 0; i < tasks.Count; i++) {
			tasks[i].mUserIntValue = -1;
			tasks[i].mDescribLocat = tasks[i].mDescrib.Split('|');
		}
	}
	bool taskClear()
	{
		return tasks.Count <= mCurTaskIdx;
	}
	// Update is called once per frame
	void Update () {
		// Game_State_end is let through so the plane exit, which sets that state, can still count
		// down to success.
		if (Config.mGameState != Game_State.Game_State_Runing && Config.mGameState != Game_State.Game_State_end) {
			return;
		}
		if (Config.mCameraState != Camera_state.Camera_state_normal) {
			return;
		}
		if (mUpdateMsg) 
		{
			mUpdateMsg = false;
			if(tasks.Count>mCurTaskIdx)
			{
				if(Config.resType == res_Location.res_Location_ch || Config.resType == res_Location.res_Location_cht)
				{
					// The second argument is true only on the very first counted frame, while
					// mGameTime is still 0.
					mBulletUi.showTaskMsgPanel(tasks[mCurTaskIdx].mDescribLocat [tasks[mCurTaskIdx].mDescribLocat.Length  -1],mGameTime == 0);
				}
				else
				{
					mBulletUi.showTaskMsgPanel(tasks[mCurTaskIdx].mDescribLocat [0],mGameTime == 0);
				}
			}
		}
		mGameTime += Time.deltaTime;
		Config.mGamePassTime = mGameTime;
		bool ispassLeveltimeIdx = false;
		//游戏通关时间判定
		if(tasks!=null)
		{
			// Only the last task is tested for the level time limit, so a time limit placed
			// anywhere else acts as an ordinary task type.
			if(tasks[tasks.Count-1].mType == LevelTarget_type.LevelTarget_passLevelTime)
			{
				ispassLeveltimeIdx = true;
				if(mGameTime >= tasks[tasks.Count-1].mFloatValue)
				{
					mTimeOver =  true;
				}
			}
		}
		// Success is reached when all tasks are done, or when only the trailing time limit
		// remains. For example, with 3 tasks ending in passLevelTime, reaching index 2 gives 3 <=
		// 3.
		if (tasks.Count <= mCurTaskIdx || (ispassLeveltimeIdx && tasks.Count <= (mCurTaskIdx+1))) 
		{
			showMissionSuccessTime -= Time.deltaTime;
			if(showMissionSuccessTime <= 0)
			{
				mBulletUi.showMissionSuccess();
				Destroy(this);
			}
			return;
		}
		bool checkCivilianIsBlocking = false;
		// The progress text is rebuilt from empty every frame.
		strbuilder.Remove(0, strbuilder.Length);
		taskInfo info = tasks [mCurTaskIdx];
		// The pointer target. If it stays null, the pointer is hidden below.
		GameObject posObject = null;
		switch(info.mType)
		{
		case LevelTarget_type.LevelTarget_KillBoss:
		{
			// A MonsterAi is looked up only on targets tagged "monster". Otherwise the task ends
			// only when mTargetObject is destroyed.
			if(info.script == null)
			{
				if(info.mTargetObject != null && info.mTargetObject.CompareTag("monster"))
				{
					MonsterAi ma = info.mTargetObject.GetComponent<MonsterAi>();
					if(ma != null)
					{
						info.script = ma;
					}
				}
			}
			MonsterAi monsterAi = info.script as MonsterAi;
			if((monsterAi!=null && monsterAi.mAnimaIdx == MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_DEATH) || info.mTargetObject == null)
			{
				mCurTaskIdx += 1;
				mUpdateMsg = true;
				if(info.activedObject!=null)
				{
					info.activedObject.SetActive(true);
				}
				// If this kill was the last real task, the success delay changes by
				// mDeathAnimaTime - 10. For example, a death time of 12 turns 4 into 6.
				if(tasks.Count<=mCurTaskIdx || (ispassLeveltimeIdx && tasks.Count <= (mCurTaskIdx+1)))
				{
					if(monsterAi!=null)
					{
						showMissionSuccessTime += monsterAi.mDeathAnimaTime - 10;
					}
				}
			}
			else
			{
				posObject = info.mTargetObject;
			}
			if(mTimeOver)
			{
				mGameFaild = true;
				Config.faildType = "time over";
			}
		}
			break;
		case LevelTarget_type.LevelTarget_SaveCivilian:
		{
			// Fails once the target can no longer be reached. For example, with 5 needed, 2 saved
			// and 2 left, 4 < 5 fails.
			if(mpScript.mCivilians.Count + mpScript.mSaveCivilianNum < info.mIntValue)
			{
				mGameFaild = true;
				Config.faildType = "too much Civilian die";
			}
			if(mpScript.mSaveCivilianNum >= info.mIntValue)
			{
				if(info.mTargetObject!=null)
				{
					Destroy(info.mTargetObject);
				}
				mCurTaskIdx += 1;
				mUpdateMsg = true;
				if(info.activedObject!=null)
				{
					info.activedObject.SetActive(true);
				}
			}
			else
			{
				// While rescuing, the pointer aims at the door nearest the role, but only if it is
				// automatic or still has hp.
				if(DoorLogic.mNearestToRole != null)
				{
					var doorlogic = DoorLogic.mNearestToRole.GetComponent<DoorLogic>();
					if(doorlogic.mType == DOOR_TYPE.DOOR_TYPE_AUTO || doorlogic.info.mAllHp > 0)
					{
						posObject = DoorLogic.mNearestToRole;
					}
				}
			}
			// The counts, and the time-over failure for this task type, are handled only while
			// Config.mUpdateCivilianMsg is set.
			if(Config.mUpdateCivilianMsg)
			{
                if (Config.resType == res_Location.res_Location_ch || Config.resType == res_Location.res_Location_cht) {
                    this.strbuilder.Append("已救:");
                } else {
                    this.strbuilder.Append("Rescued:");
                }
				this.strbuilder.Append(mpScript.mSaveCivilianNum);
				this.strbuilder.Append("/");
				this.strbuilder.Append(info.mIntValue);
				this.strbuilder.Append(System.Environment.NewLine);
                if (Config.resType == res_Location.res_Location_cht) {
                    this.strbuilder.Append("未發現:");
                } else if (Config.resType == res_Location.res_Location_ch) {
                    this.strbuilder.Append("未发现:");
                } else {
                    this.strbuilder.Append("Left:");
                }
				this.strbuilder.Append(mpScript.mCivilians.Count);
				if(mTimeOver)
				{
					mGameFaild = true;
					Config.faildType = "time over";
				}
			}
			checkCivilianIsBlocking = true;
		}
			break;
		case LevelTarget_type.LevelTarget_ClearEnemy:
		{
			checkCivilianIsBlocking = true;
			if(mTimeOver)
			{
				mGameFaild = true;
				Config.faildType = "time over";
			}
			// Done when MapScript reports no active monsters left in mCurActiveMonster2.
			if(mpScript.mCurActiveMonster2 <= 0)
			{
				mCurTaskIdx += 1;
				mUpdateMsg = true;
				if(info.activedObject!=null)
				{
					info.activedObject.SetActive(true);
				}
			}
		}
			break;
		case LevelTarget_type.LevelTarget_clearObjs:
		{
			bool isfinish = true;
                // A description piece is appended only on the first frame this task is checked,
                // because mUserIntValue is then set to 0. Chinese text takes element 1 when
                // present.
                if (info.mUserIntValue == (-1)) {
                    info.mUserIntValue = 0;
                    if (Config.resType == res_Location.res_Location_ch || Config.resType == res_Location.res_Location_cht) {
                        if (info.mDescribLocat.Length > 1) {
                            this.strbuilder.Append(info.mDescribLocat[1]);
                        }else {
                            this.strbuilder.Append(info.mDescribLocat[0]);
                        }
                    } else {
                        this.strbuilder.Append(info.mDescribLocat[0]);
                    }
                }
			// Finished when every entry has been destroyed (Unity null). An empty list finishes at
			// once.
			for(int i = 0; i < info.mObjList.Count; i ++)
			{
				if(info.mObjList[i]!=null)
				{
					isfinish = false;
					break;
				}
			}
			checkCivilianIsBlocking = true;
			if(isfinish)
			{
				mCurTaskIdx += 1;
				mUpdateMsg = true;
				if(info.activedObject!=null)
				{
					info.activedObject.SetActive(true);
				}
			}
			if(mTimeOver)
			{
				mGameFaild = true;
				Config.faildType = "time over";
			}
		}
			break;
		case LevelTarget_type.LevelTarget_FindSomeThing:
		{
			// Completes once something else destroys mTargetObject.
			if(info.mTargetObject==null)
			{
				mCurTaskIdx += 1;
				mUpdateMsg = true;
				if(info.activedObject!=null)
				{
					info.activedObject.SetActive(true);
				}
			}
			else
			{
				posObject = info.mTargetObject;
			}
			if(mTimeOver)
			{
				mGameFaild = true;
				Config.faildType = "time over";
			}
			checkCivilianIsBlocking = true;
		}
			break;
		case LevelTarget_type.LevelTarget_MoveToTarget:
			{
				checkCivilianIsBlocking = true;
				if(info.mTargetObject == null)
				{
					mCurTaskIdx += 1;
					mUpdateMsg = true;
					if(info.activedObject!=null)
					{
						info.activedObject.SetActive(true);
					}
				}
				else
				{
					Vector2 targetPos = (Vector2)info.mTargetObject.transform.position;
					Vector2 posRole = (Vector2)mRole.transform.position;

					float distance = Vector2.Distance(targetPos,posRole);
					// The reach test is a 2D distance from the role against mFloatValue.
					if(distance <= info.mFloatValue)
					{
						mCurTaskIdx += 1;
						mUpdateMsg = true;
						if(info.activedObject!=null)
						{
							info.activedObject.SetActive(true);
						}
						// The "plane" exit plays the one-shot "fly" animation and sets the success
						// delay to its length. It also hides the role and disables its collider,
						// ends the game state, and asks the main camera to play a sound.
						if(info.mTargetObject.CompareTag("plane"))
						{
							SkeletonAnimation ske = info.mTargetObject.GetComponent<SkeletonAnimation>();
							ske.state.SetAnimation(0, "fly", false);
							showMissionSuccessTime = ske.AnimationState.GetCurrent(0).Animation.duration;
							MeshRenderer mr = mRole.GetComponent<MeshRenderer>();
							mr.enabled = false;
							mRole.GetComponent<CircleCollider2D>().enabled = false;
                            Config.mGameState = Game_State.Game_State_end;
							Camera.main.SendMessage("playeSound","helicopter");
						}
					}
					posObject = info.mTargetObject;
				}
				if(mTimeOver)
				{
					mGameFaild = true;
					Config.faildType = "time over";
				}
			}
			break;
		case LevelTarget_type.LevelTarget_Findvip:
			{
				checkCivilianIsBlocking = true;
				if(info.mUserIntValue == -1)
				{
					info.mUserIntValue = 0;
				}
				// mTargetObject is read directly here, so a Findvip task needs it set. It is
				// reached at a fixed 0.5 units.
				Vector2 targetPos = (Vector2)info.mTargetObject.transform.position;
				Vector2 posRole = (Vector2)mRole.transform.position;
				float distance = Vector2.Distance(targetPos,posRole);
				if(distance <= 0.5f)
				{
					mCurTaskIdx += 1;
					mUpdateMsg = true;
					if(info.activedObject!=null)
					{
						info.activedObject.SetActive(true);
					}
				}
				else
				{
					if(DoorLogic.mNearestToRole != null)
					{
						var doorlogic = DoorLogic.mNearestToRole.GetComponent<DoorLogic>();
						if(doorlogic.mType == DOOR_TYPE.DOOR_TYPE_AUTO || doorlogic.info.mAllHp > 0)
						{
							posObject = DoorLogic.mNearestToRole;
						}
					}
				}
				if(mTimeOver)
				{
					mGameFaild = true;
					Config.faildType = "time over";
				}
			}
			break;
		case LevelTarget_type.LevelTarget_searchProp:
			{
				int num = 0;
				GameObject nearestObject = null;
				// distance starts far beyond any item, so the first item left sets nearestObject.
				float distance = 100000f;
				// Null entries count as collected. Items within 0.5 units are destroyed and
				// counted in the same pass, and the nearest remaining item becomes the pointer
				// target.
				for(int i=0;i<info.mObjList.Count;i++)
				{
					if(info.mObjList[i] == null)
					{
						num += 1;
					}
					else
					{
						Vector2 targetPos = (Vector2)info.mObjList[i].transform.position;
						Vector2 posRole = (Vector2)mRole.transform.position;
						float temp = Vector2.Distance(targetPos,posRole);
						if(temp <= 0.5f)
						{
							Destroy(info.mObjList[i]);
							num ++;
						}
						else if(temp < distance)
						{
							nearestObject = info.mObjList[i];
							distance = temp;
						}
					}
				}
				checkCivilianIsBlocking = true;
                if (Config.resType == res_Location.res_Location_cht) {
                    this.strbuilder.Append("收集數量:");
                } else if (Config.resType == res_Location.res_Location_ch) {
                    this.strbuilder.Append("收集数量:");
                } else {
                    this.strbuilder.Append("Collect:");
                }
				this.strbuilder.Append(num);
				this.strbuilder.Append("/");
				this.strbuilder.Append(info.mIntValue);
				if(mTimeOver)
				{
					mGameFaild = true;
					Config.faildType = "time over";
				}
				// For example, with mIntValue 3 and 5 items, the task ends once 3 are gone.
				if(num >= info.mIntValue)
				{
					mCurTaskIdx += 1;
					mUpdateMsg = true;
					if(info.activedObject!=null)
					{
						info.activedObject.SetActive(true);
					}
				}
				posObject = nearestObject;
			}
			break;
		case LevelTarget_type.LevelTarget_protectProp:
			{
				int num = 0;
				for(int i=0;i<info.mObjList.Count;i++)
				{
					if(info.mObjList[i] != null)
					{
						num += 1;
					}
				}
				// The outcome is decided only when mTimeOver is set, so this task relies on the
				// trailing time limit. For example, needing 3 of 4 props, losing one still passes,
				// but losing two latches failure.
				if(num < info.mIntValue)
				{
					mtaskFaild = true;
				}
				if(mTimeOver && mtaskFaild)
				{
					mGameFaild = true;
					Config.faildType = "target prop destory";
				}
				else if(mTimeOver)
				{
					mCurTaskIdx += 1;
					mUpdateMsg = true;
					if(info.activedObject!=null)
					{
						info.activedObject.SetActive(true);
					}
				}
				checkCivilianIsBlocking = true;
				// Shows surviving props over the list size, including destroyed ones.
				this.strbuilder.Append("Prop:");
				this.strbuilder.Append(num);
				this.strbuilder.Append("/");
				this.strbuilder.Append(info.mObjList.Count);
			}
			break;
		case LevelTarget_type.LevelTarget_survivalTime:
			{
				checkCivilianIsBlocking = true;
				// Counts down the serialized value itself. On finishing, it clamps the value at 0
				// and gives the role AvoidInjureTime 100.
				info.mFloatValue -= Time.deltaTime;
				if(info.mFloatValue < 0)
				{
					info.mFloatValue = 0;
					mCurTaskIdx += 1;
					mUpdateMsg = true;
					if(info.activedObject!=null)
					{
						info.activedObject.SetActive(true);
					}
					playerContral pc = mRole.GetComponent<playerContral>();
					pc.AvoidInjureTime = 100;
				}
				// Formats as mm:ss. For example, 75.8 becomes 75, which shows as 01:15.
				int second = (int)info.mFloatValue;
				int min = second / 60;
				second = second % 60;
				if(min< 10)
				{
					this.strbuilder.Append("0");
				}
				this.strbuilder.Append(min);
				this.strbuilder.Append(":");
				if(second < 10)
				{
					this.strbuilder.Append("0");
				}
				this.strbuilder.Append(second);
				if(mTimeOver)
				{
					mGameFaild = true;
					Config.faildType = "time over";
				}
			}
			break;
		case LevelTarget_type.LevelTarget_killNum:
			{
				if(info.mUserIntValue == -1)
				{
					// The baseline is taken on the first frame this task is current, so earlier
					// kills don't count.
					info.mUserIntValue = Config.mKillNum;
				}
				if(Config.mKillNum - info.mUserIntValue >= info.mIntValue)
				{
					mCurTaskIdx += 1;
					mUpdateMsg = true;
					// mTargetObject is activated here, in addition to activedObject.
					if(info.mTargetObject!=null)
					{
						if(!info.mTargetObject.activeSelf)
						{
							info.mTargetObject.SetActive(true);
						}
					}
					if(info.activedObject!=null)
					{
						info.activedObject.SetActive(true);
					}
				}
				checkCivilianIsBlocking = true;
                if (Config.resType == res_Location.res_Location_cht) {
                    this.strbuilder.Append("殺敵數:");
                } else if (Config.resType == res_Location.res_Location_ch) {
                    this.strbuilder.Append("杀敌数:");
                } else {
                    this.strbuilder.Append("Kill:");
                }
				this.strbuilder.Append(Config.mKillNum - info.mUserIntValue);
				this.strbuilder.Append("/");
				this.strbuilder.Append(info.mIntValue);
				if(mTimeOver)
				{
					mGameFaild = true;
					Config.faildType = "time over";
				}
			}
			break;
		}
		// mUpdateMsg can only be true here if the current task ended this frame. The cinema then
		// freezes the role, stands it by, disables both joysticks and hands control back through
		// cinemaCallback.
		if (mUpdateMsg && info.mEndCinemaId > 0) {
			GameObject prefabCinema = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/CinemaView"));			
			ixbeNex.CinemaView cview = prefabCinema.GetComponent<ixbeNex.CinemaView>();
			cview.setCinemaId (info.mEndCinemaId);
			mRole.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
			mRole.GetComponent<playerContral>().StandBy();
			GameObject moveStickObj = mBulletUi.findUiByName (mBulletUi.gameObject, "img_battlebg_1");
			JoyStick moveStick = moveStickObj.GetComponent<JoyStick> ();
			moveStick.DisActive ();
			GameObject shootStickObj = mBulletUi.findUiByName (mBulletUi.gameObject, "img_battlebg_2");
			JoyStick shootStick = shootStickObj.GetComponent<JoyStick> ();
			shootStick.DisActive ();
			cview.mEndCallBack = mBulletUi.cinemaCallback;
		}
		if(tasks!=null)
		{
			if(tasks[tasks.Count-1].mType == LevelTarget_type.LevelTarget_passLevelTime)
			{
				// Remaining level time, clamped at 0. It is appended directly after any task text,
				// with no separator.
				float leftTime = tasks[tasks.Count-1].mFloatValue - mGameTime;
				if(leftTime<0)
				{
					leftTime = 0;
				}
				checkCivilianIsBlocking = true;
				int second = (int)leftTime;
				int min = second / 60;
				second = second % 60;
				if(min< 10)
				{
					this.strbuilder.Append("0");
				}
				this.strbuilder.Append(min);
				this.strbuilder.Append(":");
				if(second < 10)
				{
					this.strbuilder.Append("0");
				}
				this.strbuilder.Append(second);
			}
		}
		if(this.strbuilder.Length > 0) {
			mBulletUi.updateCiviLianMsg (this.strbuilder.ToString ());	
		} else {
			mBulletUi.updateCiviLianMsg (string.Empty);
		}
		if(posObject!=null)
		{
			Vector2 posRole = (Vector2)mRole.transform.position;
			Vector2 targetPos = (Vector2)posObject.transform.position;
			// Vector2.Angle gives 0 to 180 without a sign, so the angle is negated when the target
			// is below. For example, a direction of (0,-1) gives -90.
			Vector2 oriDir = targetPos - posRole;
			Vector2 oriNor = Vector2.zero;
			oriNor.x = 1;
			oriNor.y = 0;
			float angle = Vector2.Angle(oriNor,oriDir);
			if(oriDir.y < 0)
			{
				angle = -angle;
			}
			Vector3 angleD = Vector3.zero;
			angleD.z = angle;
			this.transform.rotation = Quaternion.Euler(angleD);
			//显示
			Vector2 targetPosDis = posRole + oriDir.normalized * 0.5f;
			Vector3 poss;
			poss.x = targetPosDis.x;
			poss.y = targetPosDis.y;
			poss.z = -0.1f;
			this.transform.position = poss;
			// Uses the SpriteRenderer if there is one, and the MeshRenderer otherwise.
			SpriteRenderer sr = this.gameObject.GetComponent<SpriteRenderer>();
			if(sr!=null)
			{
				sr.enabled = true;
			}
			else
			{
				MeshRenderer mr = this.gameObject.GetComponent<MeshRenderer>();
				mr.enabled = true;
			}
		}
		else 
		{
			SpriteRenderer sr = this.gameObject.GetComponent<SpriteRenderer>();
			if(sr!=null)
			{
				sr.enabled = false;
			}
			else
			{
				MeshRenderer mr = this.gameObject.GetComponent<MeshRenderer>();
				mr.enabled = false;
			}
		}
		// Hides the pointer once every task is done, even if this frame set a target.
		if(tasks.Count <= mCurTaskIdx)
		{
			SpriteRenderer sr = this.gameObject.GetComponent<SpriteRenderer>();
                if (sr != null) {
                    sr.enabled = false;
                } else {
                    MeshRenderer mr = this.gameObject.GetComponent<MeshRenderer>();
                    mr.enabled = false;
                }
		}
		// Failure is shown at once, and destroying the component stops further Update calls.
		if(mGameFaild)
		{
			mBulletUi.showMissionFaild();
			Destroy(this);
		}
	}
}
