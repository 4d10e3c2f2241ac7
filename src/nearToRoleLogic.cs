/*
 * Runs one configurable level event when the battle role comes within mDistance of this object.
 * After the trigger and a further mWaiteTime delay, Update performs the action chosen by
 * mLogicType, such as camera moves, sounds, UI, tutorials, toggling objects or moving the role.
 * The action is driven by the shared parameter fields. Afterwards the object re-arms behind a 2 s
 * cooldown. It can fire again only after the role goes beyond three times mDistance and comes
 * back, unless the action destroyed the object or this component. Start must find the role, the
 * Canvas BattleUi and the main camera's AudioSource.
 */
using UnityEngine;
using DG.Tweening;
using lormeRel;
using ixbeNex;
/// <summary>
/// Each value selects one case of the switch in nearToRoleLogic.Update. The generic fields mean
/// different things in each case.
/// </summary>
public enum NearToRoleType
{
	NearToRoleType_Destory,
	NearToRoleType_showMsg,
	NearToRoleType_MoveCamera,
	NearToRoleType_playSound,
	NearToRoleType_shakeScreen,
	NearToRoleType_ActiveObj,
	NearToRoleType_PlaySpineAction,
	NearToRoleType_ActivePhysicsBox,
	NearToRoleType_DisableObj,
	NearToRoleType_DisPhysicsBox,
	NearToRoleType_addUIObj,
	NearToRoleType_enableRole,
	NearToRoleType_enableUi,
	NearToRoleType_addCinema,
	NearToRoleType_enableMonsterTrigger,
	NearToRoleType_playMusic,
	NearToRoleType_addTeachUI,
	NearToRoleType_addGunTeach,
	NearToRoleType_addAtkTeach,
	NearToRoleType_changeGunTeach,
	NearToRoleType_CameraLock,
	NearToRoleType_ChangeRolePosition
};

public class nearToRoleLogic : MonoBehaviour {

	/**参数类型**/
	public	NearToRoleType	mLogicType;

	/** 主角 **/
	public	playerContral	mRole;

	/** distance to role**/
	public	float	mDistance;
	/// <summary>
	/// Used per case as message text, audio name, animation name, resource path or UI element name.
	/// </summary>
	public	string	mStrData;	// param data

	[Tooltip("对象参数")]
	public	GameObject	mGameObjectValue;

	[Tooltip("整型参数")]
	public	int		mIntValue;

	[Tooltip("浮点型参数")]
	public	float	mFloatValue;

	[Tooltip("事件完毕后是否销毁")]
	public	bool	mEventEndDestroy;

	[Tooltip("带spine动画的对象")]
	public	Spine.Unity.SkeletonAnimation	mSpineAmima;

	[Tooltip("bool值参数-可用在播放动画是否循环上")]
	public	bool	mBooleabValue;

	[Tooltip("执行延迟时间")]
	public	float mWaiteTime;

	[Tooltip("2d向量数据")]
	public	Vector2 mVec2;

	/* 战斗ui;*/
	BattleUi	mBattleUi;

	/// <summary>
	/// Set on triggering and cleared only once the role is farther than 3 * mDistance, so standing
	/// nearby doesn't retrigger.
	/// </summary>
	bool	mInDis;

	/// <summary>
	/// Cooldown of 2 s set on trigger. It counts down only while not active, so the pause starts
	/// after the event has run.
	/// </summary>
	float	mDeltaTime;

	/**音效**/
	AudioSource mAudioSource;

	/// <summary>
	/// True from triggering until the event has run.
	/// </summary>
	private	bool  mActive;

	/// <summary>
	/// Counts down from mWaiteTime on each activation and is restored after the event runs.
	/// </summary>
	private float waiteTiming;

	/// <summary>
	/// 
	/// using close to role logic 
	///
	/// using like music 
	/// when player run into to player distance
	/// play this logic like play music or play sound or nothing .
	/// 
	/// using like add web forbiden as close role distance.
	/// lock camera when role close the position on distance.
	/// 
	/// </summary>
	// Use this for initialization
	void Start () {
		mRole = GameObject.Find(Config.mcurBattleRoleObjectName).GetComponent <playerContral> ();
		mBattleUi = GameObject.Find("Canvas").GetComponent<BattleUi> ();
		mAudioSource = Camera.main.GetComponent<AudioSource>();
		waiteTiming = mWaiteTime;
	}
	
	// Update is called once per frame
	void Update () {
		if (mRole != null) {

			// During the cooldown nothing else runs, including distance checks.
			if(mDeltaTime > 0 && !mActive)
			{
				mDeltaTime -= Time.deltaTime;
				return;
			}

			bool  doevent = false;

			Vector2 roleVec = (Vector2)mRole.gameObject.transform.position;
			Vector2 eventVec = (Vector2)transform.position;

			float dis =  Vector2.Distance(roleVec,eventVec);
			// Example: with mDistance 3 the event arms at distance 3 or less, and the role must
			// exceed 9 before it can arm again.
			if (dis <= mDistance && !mInDis && !mActive) {
				mInDis = true;
				mActive  = true;
				mDeltaTime = 2;
			}
			if (mInDis && dis > 3 * mDistance && !mActive) {
				mInDis = false;
			}

			// do event;
			if(mActive)
			{
				// With mWaiteTime 0 the event runs in the same frame it is armed.
				waiteTiming -= Time.deltaTime;
				if(waiteTiming <= 0)
				{
					doevent = true;
				}
			}

			if (doevent) {
				switch(mLogicType)
				{
				case NearToRoleType.NearToRoleType_Destory:
				{
					Destroy(this.gameObject);
				}
					break;
				case NearToRoleType.NearToRoleType_showMsg:
				{
					mBattleUi.showMsg2(mStrData);
					if(mEventEndDestroy)
					{
						Destroy(this.gameObject);
					}
				}
					break;
				case NearToRoleType.NearToRoleType_MoveCamera:
				{
					// 摄像机
					if(mGameObjectValue != null)
					{
						// Input is turned off for the camera move and turned back on by
						// moveCameraEnd. The camera moves to the target in mFloatValue seconds,
						// then the return tween, delayed by mIntValue seconds, brings it back.
						mBattleUi.mEventSystem.SetActive(false);
						Vector3 startPos = Camera.main.transform.position;
						Vector3 endPos = mGameObjectValue.transform.position;
						endPos.z = startPos.z;

						Tweener move = Camera.main.transform.DOMove(endPos,mFloatValue);
						Tweener back = Camera.main.transform.DOMove(startPos,mFloatValue).SetDelay(mIntValue);
						Sequence seq = DOTween.Sequence();
						seq.Append(move);
						seq.Append(back);
						seq.AppendCallback(moveCameraEnd);

						// Marks the camera as scripted. moveCameraEnd sets it back to normal.
						Config.mCameraState = Camera_state.Camera_state_moveAction;

						mRole.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
					}
					else
					{
						// With no target to show, the object is simply removed.
						Destroy(gameObject);
					}
				}
					break;
				case NearToRoleType.NearToRoleType_playSound:
				{
					AudioManager.playAudio(mAudioSource,mStrData);
					if(mEventEndDestroy)
					{
						Destroy(gameObject);
					}
				}
					break;
				case NearToRoleType.NearToRoleType_ActiveObj:
				{
					if(mGameObjectValue != null)
					{
						mGameObjectValue.SetActive(true);
					}

					if(mEventEndDestroy)
					{
						Destroy(this.gameObject);
					}
				}
					break;
				case NearToRoleType.NearToRoleType_PlaySpineAction:
				{
					if(mSpineAmima != null)
					{
						mSpineAmima.state.SetAnimation(0,mStrData,mBooleabValue);
					}

					if(mEventEndDestroy)
					{
						Destroy(this.gameObject);
					}
				}
					break;
				case NearToRoleType.NearToRoleType_ActivePhysicsBox:
				{
					if(mGameObjectValue != null)
					{
						BoxCollider2D g = mGameObjectValue.GetComponent<BoxCollider2D>();
						g.enabled = true;
					}
					if(mEventEndDestroy)
					{
						Destroy(this.gameObject);
					}
				}
					break;
				case NearToRoleType.NearToRoleType_DisableObj:
				{
					if(mGameObjectValue != null)
					{
						mGameObjectValue.SetActive(false);
					}

					if(mEventEndDestroy)
					{
						Destroy(this.gameObject);
					}
				}
					break;
				case NearToRoleType.NearToRoleType_DisPhysicsBox:
				{
					if(mGameObjectValue != null)
					{
						BoxCollider2D g = mGameObjectValue.GetComponent<BoxCollider2D>();
						g.enabled = false;
					}
					if(mEventEndDestroy)
					{
						Destroy(this.gameObject);
					}
				}
					break;
				case NearToRoleType.NearToRoleType_shakeScreen:
				{
					// A zero or negative mFloatValue falls back to a shake strength of 5.
					if(mFloatValue > 0)
					{
						Camera.main.SendMessage("shake",mFloatValue);
					}
					else
					{
						Camera.main.SendMessage("shake",5f);
					}
					

					if(mEventEndDestroy)
					{
						Destroy(this.gameObject);
					}
				}
					break;
				case NearToRoleType.NearToRoleType_addUIObj:
				{
					// This case does not check mEventEndDestroy.
					GameObject cobj =  GameObject.Instantiate(Resources.Load<GameObject>(mStrData));
					RectTransform rect = cobj.GetComponent<RectTransform>();

					rect.parent = mBattleUi.gameObject.transform;
				}
					break;
				case NearToRoleType.NearToRoleType_enableRole:
				{
					// mBooleabValue shows or hides the role's mesh and enables or disables input
					// together. Both joysticks are deactivated either way.
					MeshRenderer mesh = mRole.GetComponent<MeshRenderer>();
					mesh.enabled = mBooleabValue;
					mBattleUi.mEventSystem.SetActive(mBooleabValue);
					if(mEventEndDestroy)
					{
						Destroy(this.gameObject);
					}

					mRole.GetComponent<Rigidbody2D>().velocity = Vector2.zero;

					GameObject img_battlebg_1 = mBattleUi.findUiByName(mBattleUi.gameObject,"img_battlebg_1");
					JoyStick lpstick = img_battlebg_1.GetComponent<JoyStick>();
					lpstick.DisActive();

					GameObject img_battlebg_2 = mBattleUi.findUiByName(mBattleUi.gameObject,"img_battlebg_2");
					JoyStick rpstick = img_battlebg_2.GetComponent<JoyStick>();
					rpstick.DisActive();

				}
					break;
				case NearToRoleType.NearToRoleType_enableUi:
				{
					mBattleUi.setUIEnable(mStrData,mBooleabValue);
					if(mEventEndDestroy)
					{
						Destroy(this.gameObject);
					}
				}
					break;
				case NearToRoleType.NearToRoleType_addCinema:
				{
					// The cinema is skipped when the current level is below OpenedLevel. return
					// leaves Update before the reset after the switch.
					if(PlayerData.mCurFightLevel < PlayerData.OpenedLevel)
					{
						if(mEventEndDestroy)
						{
							Destroy(this.gameObject);
						}
						return;
					}
					GameObject cinema = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/CinemaView"));
					CinemaView cview = cinema.GetComponent<CinemaView>();
					cview.setCinemaId(mIntValue);
					mRole.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
					mRole.StandBy();
					GameObject img_battlebg_1 = mBattleUi.findUiByName(mBattleUi.gameObject,"img_battlebg_1");
					JoyStick lpstick = img_battlebg_1.GetComponent<JoyStick>();
					lpstick.DisActive();
					
					GameObject img_battlebg_2 = mBattleUi.findUiByName(mBattleUi.gameObject,"img_battlebg_2");
					JoyStick rpstick = img_battlebg_2.GetComponent<JoyStick>();
					rpstick.DisActive();

					// BattleUi.cinemaCallback is handed to the cinema as its end callback.
					cview.mEndCallBack = mBattleUi.cinemaCallback;
					if(mEventEndDestroy)
					{
						Destroy(this.gameObject);
					}
				}
					break;
				case NearToRoleType.NearToRoleType_enableMonsterTrigger:
				{
					Config.mEnableMonsterTrigger = mBooleabValue;
					if(mEventEndDestroy)
					{
						Destroy(this.gameObject);
					}
				}
					break;
				case NearToRoleType.NearToRoleType_playMusic:
				{
					AudioManager.playMusic(mAudioSource,mStrData);
					if(mEventEndDestroy)
					{
						Destroy(gameObject);
					}
				}
					break;
				case NearToRoleType.NearToRoleType_addTeachUI:
				{
					// Only before the move tutorial is done: the role is rotated, walks to local x
					// -2.6 in 1 s, then the tutorial prefab shrinks from 2.5x to 1x while moving
					// to mVec2 over 0.5 s.
					if(!Config.mIsTeachMove)
					{
						mRole.transform.rotation = Quaternion.Euler(new Vector3(0,0,90));
						mRole.spineAnimationState.SetAnimation(0,"normal_move",true);
						Tweener tweener = mRole.transform.DOLocalMoveX(-2.6f,1).OnComplete(()=>{
							GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>(mStrData));
							RectTransform rect = obj.GetComponent<RectTransform>();
							rect.parent = mBattleUi.gameObject.transform;
							rect.localPosition = Vector2.zero;
							rect.DOLocalMove(mVec2,0.5f);
							rect.localScale = Vector3.one * 2.5f;
							rect.DOScale(Vector3.one,0.5f);
							mBattleUi.mTeachObj = obj;
							mRole.spineAnimationState.SetAnimation(0,"normal_standby",true);
						});
					}
					
					// Destroy(this) removes only this component, whatever mEventEndDestroy says,
					// so the event cannot run again.
					Destroy(this);
				}
					break;
				case NearToRoleType.NearToRoleType_addGunTeach:
				{
					Config.mIsGetGun = true;
					mRole.StandBy();
					mBattleUi.setUIEnable("img_gunbg_1",true);
					if(mEventEndDestroy)
					{
						Destroy(this.gameObject);
					}
				}
					break;
				case NearToRoleType.NearToRoleType_addAtkTeach:
				{
					if(!Config.mIsTeachAddBullet)
					{
						GameObject img_battle2 = mBattleUi.findUiByName(mBattleUi.gameObject,"img_battlebg_2");
						img_battle2.SetActive(true);
						GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/guid_7"));
						RectTransform rect = obj.GetComponent<RectTransform>();
						rect.parent = mBattleUi.gameObject.transform;
						rect.localPosition = img_battle2.transform.localPosition;
						mBattleUi.mTeachObj = obj;
						mBattleUi.mAtkTips.rectTransform.DOScaleY(1,0.5f);
						mRole.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
						mRole.StandBy();
						GameObject img_battlebg_1 = mBattleUi.findUiByName(mBattleUi.gameObject,"img_battlebg_1");
						JoyStick lpstick = img_battlebg_1.GetComponent<JoyStick>();
						lpstick.m_dir = Vector2.zero;
						lpstick.enabled = false;
					}
					
					Destroy(this);
				}
					break;
				case NearToRoleType.NearToRoleType_changeGunTeach:
				{
					int count = 0;
					// Counts the current role's three weapon slots holding a value of 0 or more.
					// The tutorial needs more than one, OpenedLevel 1 and none already running.
					for(int i = 0; i < 3; i ++)
					{
						if(lormeRel.PlayerData.mListRole[lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon[i] >= 0)
						{
							count ++;
						}
					}
					if(!Config.misdoingChangeGun && count > 1 && lormeRel.PlayerData.OpenedLevel == 1)
					{
						Config.misdoingChangeGun = true;
						GameObject cobj = GameObject.Instantiate(Resources.Load<GameObject>(mStrData));
						RectTransform rect= cobj.GetComponent<RectTransform>();
						rect.parent = mBattleUi.gameObject.transform;
						rect.localPosition = Vector2.zero;
						// Overrides mVec2 with a fixed target for this tutorial.
						mVec2 = new Vector2(40,-226);
						rect.DOLocalMove(mVec2,0.5f);
						rect.localScale = Vector3.one * 2.5f;
						rect.DOScale(Vector3.one,0.5f);
						mBattleUi.mTeachObj = cobj;

						
						mRole.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
						mRole.StandBy();
						GameObject img_battlebg_1 = mBattleUi.findUiByName(mBattleUi.gameObject,"img_battlebg_1");
						JoyStick lpstick = img_battlebg_1.GetComponent<JoyStick>();
						lpstick.enabled = false;
						
						GameObject img_battlebg_2 = mBattleUi.findUiByName(mBattleUi.gameObject,"img_battlebg_2");
						JoyStick rpstick = img_battlebg_2.GetComponent<JoyStick>();
						rpstick.enabled = false;
					}
					// The object is destroyed whether or not the tutorial was shown.
					Destroy(gameObject);
				}
					break;
				case NearToRoleType.NearToRoleType_CameraLock:
				{
					Config.mLockGameCamer = mBooleabValue;
					// Locking tweens the camera to the target at z -10 over 1 s and needs
					// mGameObjectValue set. Unlocking only clears the flag.
					if(Config.mLockGameCamer)
					{
						Vector3 startPos = mGameObjectValue.transform.position;
						startPos.z = -10;
						

						Tweener move = Camera.main.transform.DOMove(startPos,1.0f);
					}
					if(mEventEndDestroy)
					{
						Destroy(this.gameObject);
					}

				}
					break;
				case NearToRoleType.NearToRoleType_ChangeRolePosition:
				{
					if(mGameObjectValue != null)
					{
						Vector3 startpos = mGameObjectValue.transform.position;
						// Keeps the role's own z, so only x and y change.
						startpos.z = mRole.transform.position.z;
						mRole.transform.position = startpos;
					}
					if(mEventEndDestroy)
					{
						Destroy(this.gameObject);
					}

					// Achievement 15 goes up by one each time this runs on level 4 or 9.
					if(PlayerData.mCurFightLevel == 4 || PlayerData.mCurFightLevel == 9)
					{
						PlayerData.setAvhiveValue(15,PlayerData.getAchiveValues(15) + 1);
					}
				}
					break;
				}
				// Re-arms the event. mDeltaTime is still 2 from the trigger, so the next check
				// waits 2 s.
				mActive = false;
				waiteTiming = mWaiteTime;
			}
		}
	}

	/// <summary>
	/// Called by the camera sequence's final callback to restore camera state and input.
	/// </summary>
	public void moveCameraEnd()
	{
		Config.mCameraState = Camera_state.Camera_state_normal;
		mBattleUi.mEventSystem.SetActive(true);
		if(mEventEndDestroy)
		{
			Destroy(gameObject);
		}
	}
}
