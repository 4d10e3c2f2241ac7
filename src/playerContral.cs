/*
 * Runs the player character in a level. Two on-screen JoySticks, or keyboard axes on Windows, set
 * the Rigidbody2D velocity, the Spine movement animation and the body's aim rotation, which is
 * tweened with DOTween. Update reloads, fires each pellet as a raycast or a rocket, and applies
 * damage to whatever is hit. Start picks the equipped slot, fills BulletPool, hides skin parts
 * that do not match the gear and wires the UI through setUIData. resetGunData must follow every
 * change to mCurUsedWeapon and mCurWeaponData. Health, revival, auto-aim targeting and camera
 * follow also live here and share state with static Config and PlayerData fields.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using Spine.Unity;
using Spine;
using DG.Tweening;
using UnityEngine.UI;
using lormeRel;
using ixbeNex;

/// <summary>
/// Start looks up a SkeletonAnimation, Rigidbody2D, AudioSource and a child named fireBox on this
/// object, and excuteDamage looks up a MeshRenderer, so all of them must be present on the player
/// object.
/// </summary>
public class playerContral : MonoBehaviour {
	private SkeletonAnimation skeletonAnimation;//骨骼动画
	public Spine.AnimationState spineAnimationState;//动画状态机
	public Skeleton skeleton;//骨骼
	/// <summary>
	/// Only a starting value: Start, changeGun, PickUpGun and ThrowGun all replace it with the
	/// role's speed for the held gun.
	/// </summary>
	public float mMoveSpeed = 2.5f;//移动速度
	/// <summary>
	/// Seconds between shots, always recomputed as 1 / fire rate; a fire rate of 10 gives 0.1.
	/// </summary>
	public float mShootDelta = 0.1f;//射击速度

	/// <summary>
	/// Maximum HP. Start replaces it with the role's HP, and every percentage (HpPecent, the UI
	/// bar, Config.mHpPecnet) divides mCurHp by it.
	/// </summary>
	public float mHp = 1900f;//血量
	/// <summary>
	/// Degrees from the +x axis, signed by the stick's y, so it lies in -180..180; in auto control
	/// shootStickActive instead stores angle - 90, which is a rotation z value.
	/// </summary>
	private float shootAngle;//射击角度
	/// <summary>
	/// Last aim angle seen by ShootStickDrag, used to rotate the body by the change between drags.
	/// A value above 360 (shootStickActive writes 1000 for a press inside the dead zone) means
	/// there is no previous angle yet.
	/// </summary>
	private float startShootAngle;
	/// <summary>
	/// Movement direction in degrees from +x. The body's local +y is its facing, so rotating it to
	/// face this direction uses z = moveAngel - 90.
	/// </summary>
	private float moveAngel;//移动角度
	/// <summary>
	/// Movement animation last started. Callers compare against it so a looping animation is only
	/// restarted when the state changes, and resetGunData replays it for a new gun type.
	/// </summary>
	private ROLE_ANIMATION_IDX m_curAnimaidx;//当前动画索引

    /// <summary>
    /// Muzzle-flash gate: Update clears it when it starts a flash and spineFireEftComplete sets it
    /// again, so a flash never restarts while one is still playing.
    /// </summary>
    private bool mIsFireEftCopmlete = true;
	/// <summary>
	/// Countdown to the next shot. Update lowers it every frame and fires when it is at or below
	/// zero, then resets it to mShootDelta; shootStickActive may set it to the turn time so the
	/// first shot waits for the rotation.
	/// </summary>
	private float mShootTime;//发射间隔
	private float mCurHp;//当前血量
	private GameObject mRocket;//火箭炮模型
	public GameObject mFireEffect;//喷火器火焰特效
	private AudioSource mFireSound;//射击音效

    JoyStick mShootStick;
    JoyStick mMoveStick;

    private FireAttackLogic mFireAtkBox;

    private PlayerRole mCurRole;
    /// <summary>
    /// Slot 0..2 into mCurRole.mCurUsedWeapon, where an entry of -1 is an empty slot.
    /// </summary>
    private int mCurUsedGunIdx = 0;
    private playerWeapon mCurUsedWeapon;//当前使用的枪
    /// <summary>
    /// Slot taken over by a picked-up gun, or -1. When it equals mCurUsedGunIdx, mCurTriedGun is
    /// fired instead of the slot's own weapon.
    /// </summary>
    private int mCurTriedGunIdx = -1;//当前试用的枪
    private playerWeapon mCurTriedGun;//当前试用的枪
    private structWeapon mCurWeaponData;//当前使用的枪信息
    private float mDamge = 0f;//攻击力
    /// <summary>
    /// One prefab path per projectile in a single shot, so its count is the number of pellets; for
    /// GUN_TYPE_SANDANG it holds Config.mSanDangQiangBulletNum copies.
    /// </summary>
    private List<string> mBulletObject = new List<string>();//当前使用枪的子弹
    private BattleUi mBulletUi;
    [HideInInspector]
    public float mBulletTime;//开始换弹时间
    /// <summary>
    /// Flamethrower object taken from BulletPool and parented to the player while a
    /// GUN_TYPE_FIREGUN is held; null otherwise.
    /// </summary>
    private GameObject mFireObj;//喷火特效
    private StEvdanorPoint mEvdanorPoint;//地图点
    private Rigidbody2D mRigibody;
    [HideInInspector]
    public int mFrogNums = 0;//队头状态数量
    private GameObject mFrogLight;//光圈
    /// <summary>
    /// Seconds during which excuteDamage ignores hits. When Update counts it past zero it sets the
    /// rigidbody mass back to 1, undoing the mass of 100 set on death.
    /// </summary>
    private float mAvoidInjureTime = 0f;//避免伤害倒计时
    /// <summary>
    /// Pool of shell-ejection effects. addShell reuses an inactive one and only creates a new one
    /// when all of them are playing.
    /// </summary>
    private List<SkeletonAnimation> BulletDropEft = new List<SkeletonAnimation>();//弹壳特效
    /// <summary>
    /// Set once the stick is pushed past half its point radius; after that even small drags inside
    /// the dead zone keep rotating the body.
    /// </summary>
    private bool mcontinuousFire = false;//是否连续开火 用于在摇杆静止时候 旋转枪口

    private SkeletonAnimation skeletonAnimationFireEft;
    /// <summary>
    /// Replaced in Start by a mask of the maplayer, door, turret, egg and monsterlayer layers,
    /// which is used by the bullet raycast.
    /// </summary>
    private int mBulletRayMask = 1;

    private MonsterAi mTargetEnemy = null;
    /// <summary>
    /// Speed multiplier applied wherever velocity is set, together with its timer; Update restores
    /// the multiplier to 1 when the timer runs out.
    /// </summary>
    private float mSlowDownTime = 0f;
    private float mSlowDownMole = 1f;
    /// <summary>
    /// Set when an aim tween starts, so Update fires one shot after the turn even if the stick is
    /// already released; it is cleared by that shot.
    /// </summary>
    private bool mIsrotate = false;

    /// <summary>
    /// Camera offset from the player, built up in FixedUpdate toward half the aim direction; its
    /// size never stays above 0.5.
    /// </summary>
    private Vector3 mCamerOfeVec = Vector2.zero;
    /// <summary>
    /// Unit direction in which FixedUpdate moves mCamerOfeVec by 0.01 per step.
    /// </summary>
    private Vector2 mCamerOftSpd = Vector2.zero;

    /// <summary>
    /// A value above zero makes the player immune to excuteDamage for that many seconds.
    /// </summary>
    public float AvoidInjureTime
    {
        get
        {
            return mAvoidInjureTime;
        }
        set
        {
            mAvoidInjureTime = value;
        }
    }

    public int UsedGunIdx
    {
        get
        {
            return mCurUsedGunIdx;
        }
    }
    /// <summary>
    /// Null whenever no picked-up gun is held.
    /// </summary>
    public playerWeapon CurTriedGun
    {
        get
        {
            return mCurTriedGun;
        }
    }

    public playerWeapon CurUsedGun
    {
        get
        {
            return mCurUsedWeapon;
        }
    }

    public int TriedGunIdx
    {
        get
        {
            return mCurTriedGunIdx;
        }
    }

    public structWeapon CurWeaponData
    {
        get
        {
            return mCurWeaponData;
        }
    }

    // Use this for initialization
    void Awake () {
        // Makes the map visible, marks the game as running and stores this object's name in
        // Config.mcurBattleRoleObjectName.
        mAvoidInjureTime = 0f;
        
        Config.mMapObject.SetActive(true);
        Config.mGameState = Game_State.Game_State_Runing;
        mBulletObject = new List<string>();
        Config.mcurBattleRoleObjectName = gameObject.name;

        // On level 0, before teaching game 0 is marked done, the move, add-bullet, attack and
        // get-gun flags are cleared, so the checks in changeMove, Update, StandBy and MoveFast
        // treat those steps as not done yet.
        if (PlayerData.OpenedLevel == 0 && !PlayerData.mIsTeachGame0)
        {
            Config.mIsTeachMove = false;
            Config.mIsTeachAddBullet = false;
            Config.mIsTeachAtk = false;
            Config.mIsGetGun = false;
        }
    }
    // Use this for initialization
    void Start () {
        // Passes the level's name to androidMethd.onMissionBegin and plays its music on the main
        // camera's AudioSource; both index Config.mLevelData with PlayerData.mCurFightLevel.
        androidMethd.onMissionBegin(Config.mLevelData[PlayerData.mCurFightLevel].mName);
        AudioManager.playMusic(Camera.main.GetComponent<AudioSource>(), Config.mLevelData[PlayerData.mCurFightLevel].mMusic);

        // Bullet rays stop at or hit only these layers; monsterlayer is included so monsters can
        // be counted against penetration.
        string[] layers = { "maplayer", "door", "turret","egg","monsterlayer"};
        mBulletRayMask = LayerMask.GetMask(layers);


        mRigibody = GetComponent<Rigidbody2D>();
        // The fireBox child holds the flamethrower's damage area and stays hidden until a fire gun
        // is equipped.
        mFireAtkBox = transform.FindChild("fireBox").GetComponent<FireAttackLogic>();
        mFireAtkBox.gameObject.SetActive(false);
        // The role's HP becomes the maximum, and the player starts at full health.
        mCurRole = PlayerData.mListRole[PlayerData.mCurUsedPlayIdx];
        mHp = mCurRole.getRoleHp();
        mCurHp = mHp;

        
        // Up to level 1 the lowest filled slot is chosen, later levels pick the highest. With
        // slots {5, -1, 9}, early levels choose slot 0 and later ones slot 2.
        if(PlayerData.OpenedLevel <= 1)
        {
            for (int i = 0; i < 3; i++)
            {
                if (mCurRole.mCurUsedWeapon[i] != -1)
                {
                    mCurUsedGunIdx = i;
                    break;
                }
            }
        }
        else
        {
            for (int i = 2; i >= 0; i--)
            {
                if (mCurRole.mCurUsedWeapon[i] != -1)
                {
                    mCurUsedGunIdx = i;
                    break;
                }
            }
        }
        // Weapon and weapon data are always set as a pair; changeGun, PickUpGun and ThrowGun
        // follow the same pattern.
        mCurUsedWeapon = PlayerData.getWeaponByGetIdx(mCurRole.mCurUsedWeapon[mCurUsedGunIdx]);
        mCurWeaponData = Config.mWeapons[mCurUsedWeapon.mWeaponId];

        skeletonAnimation = GetComponent<SkeletonAnimation>();
        spineAnimationState = skeletonAnimation.state;
        // Spine events raised by the animations are routed to animationEvent, which plays their
        // "playsound" clips.
        spineAnimationState.Event += animationEvent;
        skeleton = skeletonAnimation.skeleton;
        m_curAnimaidx = ROLE_ANIMATION_IDX.ROLE_ANIMATION_IDX_NONE;
        mShootTime = 0;
        mFireSound = GetComponent<AudioSource>();
        // resetGunData below sets these again; the values are also set here before it runs.
        mShootDelta = 1.0f/mCurUsedWeapon.getFireRate();
        mBulletTime = mCurUsedWeapon.getBulletTime();

        //预载子弹和枪声
        for (int i = 0; i < 3; i++)
        {
            // Empty slots (-1) get no sounds and no pooled bullets.
            if(mCurRole.mCurUsedWeapon[i] < 0)
            {
                continue;
            }
            playerWeapon curwp = PlayerData.getWeaponByGetIdx(mCurRole.mCurUsedWeapon[i]);
            structWeapon wp = curwp.getWpData();
            // Shot and reload clips are registered for every equipped gun, not only the one in
            // hand, so switching guns needs no loading.
            AudioManager.addClip(wp.mShootSound);
            AudioManager.addClip(wp.mLoadBulletSound);

            // Pool sizes differ by type: 5 rockets for a bazooka, 1 object for a flamethrower,
            // mLMGBulletNum * fire rate * 2 for an LMG, 2 * pellet count for a shotgun, and 1 +
            // 0.3 / fire rate for the rest.
            if (wp.mGunType != GUN_TYPE.GUN_TYPE_SANDANG)
            {
                if (curwp.getWpData().mGunType == GUN_TYPE.GUN_TYPE_BAZOOKA) {
                    if (i == mCurUsedGunIdx)
                    {
                        mBulletObject.Add(wp.mBulletPrefab);
                    }
                    // Entries added to mBulletObject for the current slot in this loop are cleared
                    // and rebuilt by resetGunData below.
                    BulletPool.getInstance().AddBullet(wp.mBulletPrefab, 5, false);
                } else if (curwp.getWpData().mGunType == GUN_TYPE.GUN_TYPE_FIREGUN)
                {
                    BulletPool.getInstance().AddBullet(wp.mBulletPrefab, 1, false);
                    if (i == mCurUsedGunIdx)
                    {
                        mBulletObject.Add(wp.mBulletPrefab);
                        // For a flamethrower in the current slot, the damage box is switched on at
                        // once.
                        mFireAtkBox.gameObject.SetActive(true);
						mFireAtkBox.FireActive = true;
                    }
                } else if (curwp.getWpData().mGunType == GUN_TYPE.GUN_TYPE_LMG)
                {
                    if (i == mCurUsedGunIdx)
                    {
                        for (int k = 0; k < Config.mLMGBulletNum; k++)
                        {
                            mBulletObject.Add(wp.mBulletPrefab);
                        }
                    }

                    // With 3 bullets per shot and a fire rate of 10, this pools (int)(3 * 10 * 2)
                    // = 60 bullets.
                    int pre_num = (int)(Config.mLMGBulletNum * curwp.getFireRate() * 2);
                    BulletPool.getInstance().AddBullet(wp.mBulletPrefab, pre_num,true);
                }else
                {
                    // A fire rate of 2 gives (int)(1 + 0.15) = 1 pooled bullet; a rate of 0.25
                    // gives (int)(1 + 1.2) = 2.
                    int pre_num = (int)(1 + 0.3f / (curwp.getFireRate()));
                    BulletPool.getInstance().AddBullet(wp.mBulletPrefab, pre_num, true);
                    if (i == mCurUsedGunIdx)
                    {
                        mBulletObject.Add(wp.mBulletPrefab);
                    }
                }
            }
            else
            {
                if (i == mCurUsedGunIdx)
                {
                    for (int k = 0; k < Config.mSanDangQiangBulletNum; k++)
                    {
                        mBulletObject.Add(wp.mBulletPrefab);
                    }
                }
                // The shotgun pool is twice the pellets of one shot.
                BulletPool.getInstance().AddBullet(wp.mBulletPrefab, 2 * Config.mSanDangQiangBulletNum,true);
            }
        }


        // Rebuilds the bullet list, takes the flamethrower object if needed and resets the timers.
        // No animation state is set yet, so it plays nothing until StandBy below.
        resetGunData();
        // Move speed depends on which slot is in hand.
        mMoveSpeed = mCurRole.getMoveSpeed(mCurUsedGunIdx);

        // The fire effect's Complete callback reopens the mIsFireEftCopmlete gate.
        skeletonAnimationFireEft = mFireEffect.GetComponent<SkeletonAnimation>();
        skeletonAnimationFireEft.state.Complete += spineFireEftComplete;




        // Any default-skin region attachment whose path contains the gun, cap or vest path head is
        // hidden with alpha 0 unless its check says it belongs to the current gear. Matching ones
        // keep their alpha and are not set to 1, unlike in changeWeaponShow.
        Dictionary<Spine.Skin.AttachmentKeyTuple, Attachment> dic = skeleton.data.DefaultSkin.Attachments;
        foreach (KeyValuePair<Spine.Skin.AttachmentKeyTuple, Attachment> entry in dic)
        {
            RegionAttachment ra = entry.Value as RegionAttachment;
            if (ra != null)
            {
                if(ra.Path.Contains(Config.mGunPathHead))
                {
                    if (cheackWeaponShow(ra.Path)) {
                        continue;
                    }
                    else
                    {
                        ra.A = 0;
                    }
                }else if(ra.Path.Contains(Config.mCapPathHead))
                {
                    if (cheackCapShow(ra.Path))
                    {
                        continue;
                    }
                    else
                    {
                        ra.A = 0;
                    }
                }else if(ra.Path.Contains(Config.mVestPathHead))
                {
                    if (cheackVestShow(ra.Path))
                    {
                        continue;
                    }
                    else
                    {
                        ra.A = 0;
                    }
                }
            }
        }

        // Binds to the BattleUi on the "Canvas" object; setUIData also finds the joysticks there.
        mBulletUi = GameObject.Find("Canvas").GetComponent<BattleUi>();
        setUIData(mBulletUi);

        // Creates five hidden shell effects ahead of time, then starts the idle animation.
        newShell(5);
        StandBy();

        
    }

    /// <summary>
    /// The multiplier only takes effect the next time velocity is set (changeMove or the Windows
    /// keyboard path). setSlowDown(0.5f, 2f) halves speed for two seconds, and Update then restores
    /// 1.
    /// </summary>
    public void setSlowDown(float mole,float time)
    {
        mSlowDownMole = mole;
        mSlowDownTime = time;
    }
    /// <summary>
    /// Complete handler for each shell effect. It finds the effect whose track 0 holds the finished
    /// entry and hides it, which returns it to the pool used by addShell.
    /// </summary>
    public void BulletDropOnComplete(TrackEntry entry)
    {
        for(int i = 0;i < BulletDropEft.Count;i++)
        {
            if (BulletDropEft[i].AnimationState.GetCurrent(0) == entry)
            {
                BulletDropEft[i].gameObject.SetActive(false);
                break;
            }
        }
    }

    /// <summary>
    /// Restarts the first inactive shell effect at the player's position and rotation. If every
    /// effect is busy, newShell(1, true) adds a visible one, so the pool grows during heavy fire.
    /// </summary>
    private void addShell()
    {
        for(int i = 0;i < BulletDropEft.Count;i++)
        {
            if (!BulletDropEft[i].gameObject.activeSelf)
            {
                BulletDropEft[i].gameObject.SetActive(true);
                BulletDropEft[i].AnimationState.SetAnimation(0, "shoot", false);
                BulletDropEft[i].transform.position = gameObject.transform.position;
                BulletDropEft[i].transform.rotation = gameObject.transform.rotation;

                return;
            }
        }
        newShell(1, true);
    }

    /// <summary>
    /// Each call loads "Prefabs/role_effect_1", starts its "shoot" animation and subscribes
    /// BulletDropOnComplete; with show false the object is hidden at once.
    /// </summary>
    private void newShell(int num,bool show = false)
    {
        for(int i = 0;i < num;i++)
        {
            GameObject eftobj = Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/role_effect_1"));
            SkeletonAnimation boneAnimationEft = eftobj.GetComponent<SkeletonAnimation>();
            BulletDropEft.Add(boneAnimationEft);
            boneAnimationEft.AnimationState.SetAnimation(0, "shoot", false);
            boneAnimationEft.state.Complete += BulletDropOnComplete;
            if (!show)
            {
                eftobj.SetActive(false);
            }
            
        }
    }

    /// <summary>
    /// Only "playsound" events are handled, and e.String names the clip. During the two move
    /// animations the clip plays only while the game is running and the body is actually moving, so
    /// walking on the spot stays silent.
    /// </summary>
    void animationEvent(TrackEntry entry, Spine.Event e)
    {
        if (e.Data.Name == "playsound")
        {
            if(m_curAnimaidx == ROLE_ANIMATION_IDX.ROLE_ANIMATION_IDX_FASTMOVE ||
                m_curAnimaidx == ROLE_ANIMATION_IDX.ROLE_ANIMATION_IDX_SLOWMOVE)
            {
                if(Config.mGameState != Game_State.Game_State_Runing)
                {
                    return;
                }
                if(mRigibody.velocity.magnitude > 0f)
                {
                    AudioManager.playAudio(mFireSound, e.String);
                }
            }
            else
            {
                AudioManager.playAudio(mFireSound, e.String);
            }
        }
    }

    /// <summary>
    /// Returns false and changes nothing when HP is already full. Otherwise it heals 40% of max HP,
    /// e.g. +760 of 1900, clamped by addHp.
    /// </summary>
    public bool useHpNum()
    {
        if(mCurHp >= mHp)
        {
            return false;
        }
        addHp(0.4f);

        return true;
    }
    public void DisJoyStick()
    {
        mShootStick.DisActive();
        mMoveStick.DisActive();
    }

    /// <summary>
    /// Current HP as a fraction 0..1 of max HP.
    /// </summary>
    public float HpPecent()
    {
        return mCurHp / mHp;
    }
    /// <summary>
    /// Handlers are added with += and never removed here, so each call adds another set of joystick
    /// subscriptions.
    /// </summary>
    public void setUIData(BattleUi uiobj)
    {
        mBulletUi = uiobj;
        mBulletUi.mPlayer = this;
        mBulletUi.updateHpPectet(1f, mCurHp);
        // img_battlebg_1 is the move stick and img_battlebg_2 the shoot stick.
        GameObject moveStickObj = mBulletUi.transform.FindChild("img_battlebg_1").gameObject;
        mMoveStick = moveStickObj.GetComponent<JoyStick>();
        GameObject shootStickObj = mBulletUi.transform.FindChild("img_battlebg_2").gameObject;
        mShootStick = shootStickObj.GetComponent<JoyStick>();
        mShootStick.onActive += shootStickActive;
        mShootStick.onMove += ShootStickDrag;
        mShootStick.onDisActive += shootStickDisActive;


        mMoveStick.onActive += MoveStickActive;
        mMoveStick.onDisActive += MoveStickDisActive;
        mMoveStick.onMove += MoveStickDrag;

        mBulletUi.updateHpPectet(1f, mCurHp);
        mBulletUi.updateGunIcon(mCurUsedGunIdx);
        mBulletUi.setLittleMap();

    }

    /// <summary>
    /// Sends "strechFar" to the main camera, then changeMove sets velocity and animation from the
    /// stick.
    /// </summary>
    void MoveStickActive()
    {
        Camera.main.SendMessage("strechFar");
        changeMove();
    }
    /// <summary>
    /// Stops the body at once and goes back to the idle animation unless already idle.
    /// </summary>
    void MoveStickDisActive()
    {
        Camera.main.SendMessage("strechNear");
        mRigibody.velocity = Vector2.zero;
        if (m_curAnimaidx != ROLE_ANIMATION_IDX.ROLE_ANIMATION_IDX_STANDBY)
        {
            StandBy();
        }
    }
    void MoveStickDrag(Vector2 dir)
    {
        changeMove();
    }

    /// <summary>
    /// Not used while paused or in auto control, where LateUpdate picks the aim. Inside the dead
    /// zone (length up to half the point radius), and before continuous fire starts, the angle is
    /// forced to 0.
    /// </summary>
    void ShootStickDrag(Vector2 dir)
    {
        if(Config.mGameState != Game_State.Game_State_Runing || Config.mCameraState != Camera_state.Camera_state_normal)
        {
            return;
        }
        if (Config.mAutoContral)
        {
            return;
        }

        shootAngle = Vector2.Angle(Vector2.right, dir);
        float len = mShootStick.getLength();
        if(mShootStick.isActive && len <= mShootStick.getPointRadius()/2 && !mcontinuousFire){
            shootAngle = 0;
        }
        if (mShootStick.m_dir.y < 0)
        {
            shootAngle = - shootAngle; 
        }

        if (mShootStick.isActive)
        {
            Vector3 ea = Vector3.zero;
            // With no previous angle (above 360) the body is tweened in 0.1 s to the absolute
            // angle. Otherwise it is rotated at once by the change since the last drag, e.g. 30
            // then 45 adds 15 degrees to its current z.
            if (len > (mShootStick.getPointRadius() / 2) || mcontinuousFire)
            {
                mcontinuousFire = true;
                this.transform.DOComplete();
                Vector3 oldvec = this.transform.rotation.eulerAngles;
                if (startShootAngle > 360)
                {
                    mcontinuousFire = true;
                    this.transform.DOComplete();
                    ea.z = shootAngle - 90;
                    this.transform.DORotate(ea, 0.1f);
                }
                else
                {
                    float angleoff = shootAngle - startShootAngle;
                    ea.z = oldvec.z + angleoff;
                    // Any running tween is completed and killed first, so the change applies to
                    // the final rotation.
                    if (DOTween.IsTweening(this.transform))
                    {
                        this.transform.DOKill(true);
                    }
                    this.transform.rotation = Quaternion.Euler(ea);
                }
                // Stored so the next drag rotates only by the new change.
                startShootAngle = shootAngle;
            }
        }
    }

    /// <summary>
    /// Ignored while paused or while the camera is not in its normal state.
    /// </summary>
    void changeMove()
    {
        if (Config.mGameState != Game_State.Game_State_Runing || Config.mCameraState != Camera_state.Camera_state_normal)
        {
            return;
        }

        
        Vector2 spd = Vector2.zero;
        if (mMoveStick.isActive)//摇杆启用
        {
            moveAngel = Vector2.Angle(Vector2.right, mMoveStick.m_dir);
            if (mMoveStick.m_dir.y < 0)
            {
                moveAngel = -moveAngel; ;
            }
            // The stick's direction becomes a velocity of mMoveSpeed. At 90 degrees with speed 2.5
            // it is (0, 2.5); while shooting it is cut by 0.7 to 1.75, then scaled by the
            // slow-down multiplier.
            float xrate = Mathf.Cos(moveAngel * Mathf.Deg2Rad);
            float yrate = Mathf.Sin(moveAngel * Mathf.Deg2Rad);

            spd.x = mMoveSpeed * xrate;
            spd.y = mMoveSpeed * yrate;
            if (mShootStick.isActive)
            {
                spd *= 0.7f;
            }
            mRigibody.velocity = spd * mSlowDownMole;
        }
        else
        {
            // Keyboard axes with the stick idle (Windows): they give the animation; the caller sets the velocity.
            spd.x = Input.GetAxis("Horizontal");
            spd.y = Input.GetAxis("Vertical");
            moveAngel = Vector2.Angle(Vector2.right, spd) * (spd.y < 0 ? -1 : 1);
            mRigibody.velocity = Vector2.zero;
        }

        // While shooting, a move direction 45 to 90 degrees away from the aim picks the sidle
        // animation and any other direction the slow walk. Without shooting the fast run is used.
        if (spd.x != 0 || spd.y != 0 )
        {
            if (mShootStick.isActive)//射击摇杆启用
            {
                // Moving while shooting keeps the idle timer at zero, so the body does not swing
                // toward the movement.
                mShootStickDisTime = 0;
                float shootOff = moveAngel - shootAngle;
                if (Mathf.Abs(shootOff) >= 45 && Math.Abs(shootOff) <= 90)
                {
                    if (m_curAnimaidx != ROLE_ANIMATION_IDX.ROLE_ANIMATION_IDX_SIDLE)
                    {
                        SlideMove();
                    }
                }
                else
                {
                    if (m_curAnimaidx != ROLE_ANIMATION_IDX.ROLE_ANIMATION_IDX_SLOWMOVE)
                    {
                        MoveSlow();
                    }
                }
            }
            else
            {
                if (m_curAnimaidx != ROLE_ANIMATION_IDX.ROLE_ANIMATION_IDX_FASTMOVE)
                {
                    MoveFast();
                }
            }

            // The first movement ends the move tutorial: the event is reported and the teaching
            // object is destroyed.
            if (!Config.mIsTeachMove)
            {
                Config.mIsTeachMove = true;
                androidMethd.onEvent("teach-getoffcar", "param,1");
                Destroy(mBulletUi.mTeachObj);
            }
        }
        else
        {
            if (m_curAnimaidx != ROLE_ANIMATION_IDX.ROLE_ANIMATION_IDX_STANDBY)
            {
                StandBy();
            }
        }

        // During a fast run, once the shoot stick has been idle for 0.5 s, the body turns in 0.1 s
        // to face the movement direction.
        if (m_curAnimaidx == ROLE_ANIMATION_IDX.ROLE_ANIMATION_IDX_FASTMOVE && !mShootStick.isActive)
        {
            if (mShootStickDisTime >= 0.5f)
            {
                Vector3 newvec = Vector3.zero;
                newvec.z = moveAngel - 90;
                this.transform.DOComplete();
                this.transform.DORotate(newvec, 0.1f);
            }
        }
    }

    /// <summary>
    /// Auto-aim target choice. Because it runs in LateUpdate, the next frame's Update and
    /// shootStickActive use the target it sets.
    /// </summary>
    void LateUpdate()
    {
        
        if (Config.mGameState != Game_State.Game_State_Runing || Config.mCameraState != Camera_state.Camera_state_normal)
        {
            return;
        }

        // A target is kept for up to 3 s while it is still valid; after that, or once it is lost,
        // every candidate is scanned again.
        if (Config.mAutoContral)
        {
            mFindEnemyTiming += Time.deltaTime;
            if (mTargetEnemy != null && mTargetEnemy.monsterState != MONSTER_STATE.MONSTER_STATE_DETH && mFindEnemyTiming < 3f && mTargetEnemy.mCanAttackByRole == true)
            {
                return;
            }

            if(mTargetDoor != null && mTargetDoor.info.mAllHp > 0 && mFindEnemyTiming < 3f)
            {
                return;
            }

            if(mTargetTurret != null && mTargetTurret.mHp> 0 && mFindEnemyTiming < 3f)
            {
                return;
            }

            mTargetEnemy = null;
            mTargetDoor = null;
            mTargetTurret = null;
            mTargetShootObject = null;
            mFindEnemyTiming = 0f;

            // Line-of-sight mask for monsters that cannot be attacked directly by the role; maps
            // and doors block the view.
            string[] layers = { "maplayer", "door"};
            int layermask = LayerMask.GetMask(layers);
            GameObject targetObj = null;

            Vector2 pos1 = (Vector2)this.transform.position;
            float minDis = 100000f;

            //寻找怪物
            MonsterAi monsterTarget = null;
            // A monster counts if it is not dead, not an idle non-wanderer, and within 4.8 units.
            // Ones with mCanAttackByRole are taken without a sight check, others need a clear ray.
            // The nearest wins.
            int monstersCount = Config.mcurActivedMap.mMonsters.Count;
            for (int index = 0; index < monstersCount; index++)
            {
                MonsterAi monster = Config.mcurActivedMap.mMonsters[index];
                if(monster.monsterState == MONSTER_STATE.MONSTER_STATE_DETH)
                {
                    continue;
                }
                if(monster.monsterState == MONSTER_STATE.MONSTER_STATE_IDEL && monster.mMonsterData.wanderable == false)
                {
                    continue;
                }
                if (monster == null)
                {
                    continue;
                }
                Vector2 pos2 = monster.transform.position;

                float dis = Vector2.Distance(pos1, pos2);
                if (dis <= 4.8f)
                {
                    if (monster.mCanAttackByRole == true)
                    {
                        if (dis < minDis)
                        {
                            monsterTarget = monster;
                            minDis = dis;
                        }
                    }
                    else
                    {
                        RaycastHit2D hit = Physics2D.Raycast(pos1, (pos2 - pos1).normalized, dis, layermask);
                        if (hit.collider == null)
                        {
                            if (dis < minDis)
                            {
                                monsterTarget = monster;
                                minDis = dis;
                            }
                        }
                    }
                }
            }
            // Without a monster the door search uses a 4.7 radius. With one, a door only replaces
            // it if the door is closer than that monster.
            if(monsterTarget == null)
            {
                minDis = 4.7f;
            }
            else
            {
                mTargetEnemy = monsterTarget;
                targetObj = monsterTarget.gameObject;
            }

            //寻找当可攻击的门
            for(int index = 0;index < Config.mcurActivedMap.mDoors.Count;index ++)
            {
                DoorLogic door = Config.mcurActivedMap.mDoors[index];
                // Only the two attackable door types count, and only with no maplayer wall in
                // between.
                if(door.mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYROLE || door.mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYALL)
                {
                    Vector2 pos2 = door.transform.position;
                    float dis = Vector2.Distance(pos1, pos2);
                    if (dis < minDis)
                    {
                        int mLayerMask = LayerMask.GetMask("maplayer");
                        RaycastHit2D hit = Physics2D.Raycast(pos1, (pos2 - pos1).normalized, dis, mLayerMask);
                        if (hit.collider == null )
                        {
                            if(dis < minDis)
                            {
                                targetObj = door.gameObject;
                                mTargetEnemy = null;
                                mTargetDoor = door;
                                minDis = dis;
                            }
                        }
                    }
                }
            }

            //寻找炮台
            if(targetObj == null)
            {
                // If neither monster nor door was chosen, turrets are searched within 4.7;
                // otherwise a turret must be closer than the current target.
                minDis = 4.7f;
            }
            for (int index = 0; index < Config.mcurActivedMap.mturrets.Count; index++)
            {
                Turret turret = Config.mcurActivedMap.mturrets[index];
                Vector2 pos2 = turret.transform.position;
                float dis = Vector2.Distance(pos1, pos2);
                if (dis < minDis)
                {
                    int mLayerMask = LayerMask.GetMask("maplayer");
                    RaycastHit2D hit = Physics2D.Raycast(pos1, (pos2 - pos1).normalized, dis, mLayerMask);
                    if (hit.collider == null)
                    {
                        if (dis < minDis)
                        {
                            targetObj = turret.gameObject;
                            mTargetDoor = null;
                            mTargetEnemy = null;
                            mTargetTurret = turret;
                            minDis = dis;
                        }
                    }
                }
            }

            // Switching targets kills the current rotation tween without completing it.
            if(mTargetShootObject != targetObj)
            {
                this.transform.DOKill(false);
            }
            mTargetShootObject = targetObj;
        }

    }

    /// <summary>
    /// Seconds the shoot stick has been released. It is zeroed while the stick is active and
    /// counted up to 0.5 in Update during a fast run; starting at 1 lets the body follow the
    /// movement from the start.
    /// </summary>
    private float mShootStickDisTime = 1f;//射击摇杆停留时间
    // Update is called once per frame
    void Update () {

        // Nothing runs while paused or while the camera is not in its normal state, including the
        // reload and slow-down timers.
        if (Config.mGameState != Game_State.Game_State_Runing || Config.mCameraState != Camera_state.Camera_state_normal)
        {
            return;
        }
        // When the slow-down timer expires the multiplier goes back to 1.
        if (mSlowDownTime > 0f)
        {
            mSlowDownTime -= Time.deltaTime;
            if(mSlowDownTime <= 0f)
            {
                mSlowDownMole = 1f;
            }
        }
        // When the immunity ends the mass goes back to 1, undoing the mass of 100 set on death.
        if(mAvoidInjureTime > 0)
        {
            mAvoidInjureTime -= Time.deltaTime;
            if (mAvoidInjureTime <= 0)
            {
                mRigibody.mass = 1;
            }
        }

        if(mShootStick.isActive)
        {
            mShootStickDisTime = 0f;
        }
        Vector2 spd = Vector2.zero;
        bool moveHandled = false;
        // On Windows with the touch stick idle, the keyboard moves the player. Axes are snapped to
        // -1, 0 or 1, so a diagonal at speed 2.5 moves at 2.5 on each axis, about 3.54 in total.
        if (Application.platform == RuntimePlatform.WindowsEditor ||
               Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (!mMoveStick.isActive)
            {
                float keyhov = Input.GetAxis("Horizontal");
                float keyvtl = Input.GetAxis("Vertical");

                if (keyhov > 0)
                {
                    keyhov = 1;
                }
                if (keyhov < 0)
                {
                    keyhov = -1;
                }
                if (keyvtl > 0)
                {
                    keyvtl = 1;
                }
                if (keyvtl < 0)
                {
                    keyvtl = -1;
                }
                
                spd.x = mMoveSpeed * keyhov;
                spd.y = mMoveSpeed * keyvtl;
                if (mShootStick.isActive)
                {
                    spd *= 0.7f;
                }

                // Releasing the keys while moving acts like releasing the stick; pressing them
                // from rest acts like grabbing it (camera zoom and animation). The velocity is
                // then set here every frame.
                if(keyhov == 0 && keyvtl == 0 && mRigibody.velocity != Vector2.zero)
                {
                    MoveStickDisActive();
                }
                else if(mRigibody.velocity == Vector2.zero)
                {
                    if(keyhov != 0 || keyvtl != 0)
                    {
                        MoveStickActive();
                    }
                }

                mRigibody.velocity = spd * mSlowDownMole;
                moveHandled = true;
            }
        }

        // If the stick is held but the body is at rest, changeMove applies the stick's velocity
        // again.
        if (!moveHandled && mMoveStick.isActive)//摇杆启用
        {
            if(mRigibody.velocity.magnitude == 0)
            {
                changeMove();
                moveHandled = true;
            }
        }
        // An enabled but idle stick holds the body still. A disabled stick leaves the velocity as
        // it is.
        if(!moveHandled && mMoveStick.enabled && !mMoveStick.isActive)
        {
            mRigibody.velocity = Vector2.zero;
        }

        // Counts the idle time toward 0.5 s during a fast run. The frame that crosses it starts a
        // 0.2 s turn toward the movement direction.
        if (!mShootStick.isActive && m_curAnimaidx == ROLE_ANIMATION_IDX.ROLE_ANIMATION_IDX_FASTMOVE && mShootStickDisTime < 0.5f)
        {
            mShootStickDisTime += Time.deltaTime;
            if (mShootStickDisTime >= 0.5f)
            {
                if (m_curAnimaidx == ROLE_ANIMATION_IDX.ROLE_ANIMATION_IDX_FASTMOVE && !mShootStick.isActive)
                {
                    if (mShootStickDisTime >= 0.5f)
                    {
                        Vector3 newvec = Vector3.zero;
                        newvec.z = moveAngel - 90;
                        this.transform.DORotate(newvec, 0.2f);
                    }
                }
            }
        }

        // Empty magazine: while bullets remain in reserve, the reload timer runs. When it reaches
        // zero, the smaller of the reserve and the magazine size is moved in, e.g. 45 in reserve
        // with size 30 gives 30 loaded and 15 left. The branch returns, so there is no firing
        // until then.
        if (mCurUsedWeapon.BulletNumInCharger <= 0)
        {
            if (mCurUsedWeapon.BulletNum > 0)
            {
                mBulletUi.showBulletEft();
                mBulletTime -= Time.deltaTime;
                if (mBulletTime <= 0)
                {
                    int curchargenum = 0;
                    if (mCurUsedWeapon.BulletNum < mCurUsedWeapon.getMaxBulletNumInCharge())
                    {
                        curchargenum = mCurUsedWeapon.BulletNum;
                        mCurUsedWeapon.BulletNum = 0;
                    }
                    else
                    {
                        mCurUsedWeapon.BulletNum -= mCurUsedWeapon.getMaxBulletNumInCharge();
                        curchargenum = mCurUsedWeapon.getMaxBulletNumInCharge();
                    }
                    mCurUsedWeapon.BulletNumInCharger = curchargenum;
                }
                mBulletUi.updateBulletNum(mCurUsedWeapon);
            }
            else 
            if (mCurTriedGunIdx == mCurUsedGunIdx)
            {
                // A picked-up gun with no bullets left is thrown away, after offering the free gun
                // if that option is on and the weapon is not owned yet.
                if(Config.mIsUseFreeGun && !PlayerData.isGetWeapon(mCurUsedWeapon.mWeaponId))
                {
                    mBulletUi.keyUseFreeGun();
                }

                ThrowGun();
            }
            else
            {
                // With its own gun out of bullets, the buy-bullet tutorial is shown once.
                if (mCurUsedWeapon.BulletNum <= 0 && mShootStick.enabled && !Config.mIsTeachedBuyBullet)
                {
                    mBulletUi.showBuyBulletTeach();
                }
            }
            return;
        }

        // The countdown keeps running when not firing, so the first shot after a pause fires at
        // once.
        mShootTime = mShootTime - Time.deltaTime;
        if (mShootStick.isActive || mIsrotate)
        {
            if (mShootTime <= 0)
            {
                // In auto control the body is snapped to face the target just before each shot.
                if(Config.mAutoContral && mTargetShootObject != null)
                {
                    Vector2 pos1 = (Vector2)this.transform.position;
                    Vector2 dir = (Vector2)mTargetShootObject.transform.position - pos1;
                    float angle = Vector2.Angle(Vector2.right, dir);
                    if (dir.y < 0)
                    {
                        angle = -angle; ;
                    }
                    Vector3 ea = Vector3.zero;
                    ea.z = angle - 90;
                    this.gameObject.transform.rotation = Quaternion.Euler(ea);
                }

                mIsrotate = false;
                // The muzzle-flash animation follows the gun type, with some weapon ids picking an
                // alternate flash; unknown types use SMG_shoot.
                if(mIsFireEftCopmlete == true)
                {
                    mIsFireEftCopmlete = false;
                    
                    if (mCurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_LMG)
                    {
                        if (mCurUsedWeapon.mId == 24)
                        {
                            skeletonAnimationFireEft.state.SetAnimation(0, "MG_shoot", false);
                        }else
                        {
                            skeletonAnimationFireEft.state.SetAnimation(0, "MG_shoot2", false);
                        }
                    }
                    else if (mCurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_HG)
                    {
                        if (mCurWeaponData.mId == 3 || mCurWeaponData.mId == 2)
                        {
                            skeletonAnimationFireEft.state.SetAnimation(0, "HG_shoot2", false);
                        }else
                        {
                            skeletonAnimationFireEft.state.SetAnimation(0, "HG_shoot", false);
                        }
                    }
                    else if (mCurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_SUBMACHINE)
                    {
                        skeletonAnimationFireEft.state.SetAnimation(0, "SMG_shoot", false);
                    }
                    else if (mCurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_RIFLE)
                    {
                        if (mCurWeaponData.mId == 10)
                        {
                            skeletonAnimationFireEft.state.SetAnimation(0, "AK_shoot", false);
                        }else
                        {
                            skeletonAnimationFireEft.state.SetAnimation(0, "AR_shoot", false);
                        }
                    }else if(mCurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_SANDANG)
                    {
                        skeletonAnimationFireEft.state.SetAnimation(0, "SG_shoot", false);
                    }
                    else if(mCurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_BAZOOKA)
                    {
                        skeletonAnimationFireEft.state.SetAnimation(0, "RPG_shoot", false);
                    }else
                    {
                        skeletonAnimationFireEft.state.SetAnimation(0, "SMG_shoot", false);
                    }
                }
                
                // Config.mKeepUseHandGun turns false after any non-handgun shot. mKeepUseGunId
                // holds the first gun fired and becomes -1 once a different gun fires.
                if(mCurWeaponData.mGunType != GUN_TYPE.GUN_TYPE_HG)
                {
                    Config.mKeepUseHandGun = false;
                }

                if (!Config.mKeepUseGun)
                {
                    Config.mKeepUseGun = true;
                    Config.mKeepUseGunId = mCurWeaponData.mId;
                }else
                {
                    if(Config.mKeepUseGunId != mCurWeaponData.mId)
                    {
                        Config.mKeepUseGunId = -1;
                    }
                }

                // The flamethrower fires no projectiles. If no maplayer wall lies between the
                // player and the flame object, the fire box deals damage and the particles play;
                // otherwise they stop.
                if (mCurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_FIREGUN)
                {
                    bool unShoot = false;
                    Vector2 pos1 = (Vector2)this.transform.position;
                    Vector2 pos2 = (Vector2)mFireObj.transform.position;
                    int mLayerMask = LayerMask.GetMask("maplayer");
                    float dis = Vector2.Distance(pos1, pos2);
                    RaycastHit2D hit = Physics2D.Raycast(pos1, pos2 - pos1, dis, mLayerMask);
                    ParticleSystem[] pss = mFireObj.GetComponentsInChildren<ParticleSystem>();
                    if (hit.collider == null)
                    {
                        mFireAtkBox.excuteDamage(getDamage(), getContinueDamage());
                        for (int i = 0; i < pss.Length; i++)
                        {
                            if (!pss[i].isPlaying)
                            {
                                pss[i].Play();
                            }
                        }
                    }else
                    {
                        unShoot = true;
                    }

                    if(!mFireSound.isPlaying)
                    {
                        AudioManager.playAudio(mFireSound, mCurWeaponData.mShootSound);
                    }

                    // This branch returns before mShootTime is reset, so it runs every frame while
                    // firing and uses one unit of the magazine per frame.
                    mCurUsedWeapon.BulletNumInCharger--;
                    mBulletUi.updateBulletNum(mCurUsedWeapon);
                    if (mCurUsedWeapon.BulletNumInCharger <= 0)
                    {
                        unShoot = true;
                        mBulletTime = mCurUsedWeapon.getBulletTime();
                        if (mCurUsedWeapon.BulletNum > 0)
                        {
                            mBulletUi.showBulletEft();
                        }
                    }

                    if (unShoot)
                    {
                        for (int i = 0; i < pss.Length; i++)
                        {
                            if (pss[i].isPlaying)
                            {
                                pss[i].Stop();
                            }
                        }
                    }
                    return;

                }
                // Projectiles start at the world position of the "gun_pistol_1" bone, with z set
                // to -1.
                mShootTime = mShootDelta;
                Bone firePoint = skeleton.FindBone("gun_pistol_1");
                Vector3 pos = firePoint.GetWorldPosition(transform);

                Vector3 curEA = transform.rotation.eulerAngles;

                pos.z = -1f;

                //弹壳
                addShell();

                // An LMG fires Random.Range(1, count) pellets, an int range that leaves out its
                // top, so 4 entries give 1 to 3. The strength of the camera shake depends on the
                // gun type.
                int fireNum = mBulletObject.Count;
                if(mCurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_LMG)
                {
                    fireNum = UnityEngine.Random.Range(1, fireNum);
                    Camera.main.SendMessage("shake", 1f);
                }

                if (mCurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_SANDANG)
                {
                    Camera.main.SendMessage("shake", 3f);
                }
                for (int i = 0; i < fireNum; i++)
                {
                    GameObject bulletObj = null;
                    if (mCurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_BAZOOKA)
                    {
                        bulletObj = BulletPool.getInstance().GetBullet(mBulletObject[i]);
                        bulletObj.SetActive(true);
                        Camera.main.SendMessage("shake", 2f);
                    } else
                    {
                        bulletObj = BulletPool.getInstance().GetBullet(mBulletObject[i]);
                    }
                    // Spread is uniform in ±subrange/2: ±5 by default, ±8 for an LMG, ±2.5 for
                    // handguns and SMGs. Right after a stick press only the first pellet has no
                    // spread, since the flag is cleared in the loop.
                    float subrandem = 0f;
                    float subrange = 10f;
                    float randemrange = 26;


                    if(mCurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_LMG)
                    {
                        subrange = 16f;
                    }
                    if (mCurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_HG || mCurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_SUBMACHINE)
                    {
                        subrange = 5f;
                    }
                    if (ingroRdmAngle)
                    {
                        ingroRdmAngle = false;
                        subrange = 0f;
                    }

                    if (mCurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_SANDANG)
                    {
                        // Shotgun pellets are spread evenly over 26 degrees, plus whole-number
                        // jitter from -2 to 1. Five pellets sit at -13, -6.5, 0, 6.5 and 13 before
                        // jitter.
                        subrandem = i* (randemrange / (fireNum-1)) - randemrange / 2 + UnityEngine.Random.Range(0, 4) - 2;
                    }
                    else
                    {
                        subrandem = UnityEngine.Random.Range(0f, subrange) - subrange / 2;
                    }

                    if(mCurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_BAZOOKA)
                    {
                        subrandem = 0f;
                    }
                    
                    Vector3 bulletEA = Vector3.zero;
                    // The body faces its local +y, so the firing direction is its z + 90 plus the
                    // spread.
                    bulletEA.z = curEA.z + 90 + subrandem;
                    bulletObj.transform.rotation = Quaternion.Euler(bulletEA);

                    float sinrate = Mathf.Sin((curEA.z + 90 + subrandem) * Mathf.Deg2Rad);
                    float cosrate = Mathf.Cos((curEA.z + 90 + subrandem) * Mathf.Deg2Rad);

                    Vector2 shootStartPoint = Vector2.zero;
                    shootStartPoint.x = pos.x;
                    shootStartPoint.y = pos.y;
                    Vector2 shootEndPoint = Vector2.zero;
                    // shootEndPoint is a direction of length 100, not a point. The start is pulled
                    // back 0.3 units along that direction.
                    shootEndPoint.x = 100 * cosrate;
                    shootEndPoint.y = 100 * sinrate;
                    shootStartPoint.x -= 0.3f * cosrate;
                    shootStartPoint.y -= 0.3f * sinrate;
                    
                    // A rocket is placed at the gun and given a unit direction; RocketLogic
                    // handles its flight.
                    if (mCurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_BAZOOKA)
                    {
                        RocketLogic bulletrig = bulletObj.GetComponent<RocketLogic>();
                        bulletObj.transform.position = pos;
                        bulletrig.setStartPos(pos);

                        Vector2 rocketDir = shootEndPoint - shootStartPoint;
                        bulletrig.setVelocity(rocketDir.normalized);
                    }
                    else
                    {
                        float delay = 0f;

                        BulletLogic bulletrig = bulletObj.GetComponent<BulletLogic>();
                        bulletrig.reset(delay);
                        
                        // Other guns are hit-scan along a 30-unit ray. The hits are walked in
                        // array order, and the tracer is cut short where the bullet stops.
                        RaycastHit2D[] hitInfos = Physics2D.RaycastAll(shootStartPoint, shootEndPoint, 30f, mBulletRayMask);

                        float finDis = 30f;
                        int hitMonsterNum = 0;
                        // Tracer speed: 12 units/s, or 20 for rifles. Damage is delayed by
                        // distance / speed so it lands as the tracer arrives, e.g. 6 units at 12
                        // gives 0.5 s.
                        float FireEfSpeed = 12f;
                        if (mCurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_RIFLE)
                        {
                            FireEfSpeed = 20f;
                        }
                        Vector2 finPoint = shootStartPoint + shootEndPoint.normalized * 30f;
                        
                        for (int index = 0; index < hitInfos.Length; index++)
                        {
                            RaycastHit2D hit = hitInfos[index];
                            // A wall ends the bullet at the hit point with no damage; the hit
                            // effect is placed there at z -2.1.
                            if (hit.collider.CompareTag("map"))
                            {
                                finDis = hit.distance;
                                bulletrig.mHitEft.transform.position = hit.point;
                                Vector3 eftPos = bulletrig.mHitEft.transform.position;
                                eftPos.z = -2.1f;
                                bulletrig.mHitEft.transform.position = eftPos;



                                finPoint = hit.point;
                                break;
                            }

                            // A door stops the bullet but only takes damage for the two attackable
                            // types; its hit sound plays if it has one.
                            if (hit.collider.CompareTag("door"))
                            {
                                finDis = hit.distance;
                                finDis += 0.1f;
                                bulletrig.mHitEft.transform.position = hit.point;
                                Vector3 eftPos = bulletrig.mHitEft.transform.position;
                                eftPos.z = -2.1f;
                                bulletrig.mHitEft.transform.position = eftPos;

                                
                                finPoint = hit.point;
                                

                                DoorLogic door = hit.rigidbody.gameObject.GetComponent<DoorLogic>();
                                if(door.mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYROLE || door.mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYALL)
                                {
                                    door.excuteDamage(getDamage());
                                    if(door.mHitAudio != null)
                                    {
                                        AudioManager.playAudio(mFireSound, door.mHitAudio);
                                    }
                                }
                                break;
                            }
                            else if(hit.collider.CompareTag("explosive"))
                            {
                                finDis = hit.distance;
                                finDis += 0.1f;
                                bulletrig.mHitEft.transform.position = hit.point;
                                Vector3 eftPos = bulletrig.mHitEft.transform.position;
                                eftPos.z = -2.1f;
                                bulletrig.mHitEft.transform.position = eftPos;

                                
                                finPoint = hit.point;
                                

                                // The explosive's logic is found under the "root" bone of its
                                // SkeletonUtility, and its damage is delayed like a monster's.
                                SkeletonUtility exp = hit.rigidbody.gameObject.GetComponent<SkeletonUtility>();
                                Transform root = exp.boneRoot.FindChild("root");
                                explosivesLogic expLogic = root.GetComponentInChildren<explosivesLogic>();
                                expLogic.excuteDamageWithDelay(getDamage(), hit.distance / FireEfSpeed);
                                break;
                            }

                            else if (hit.collider.CompareTag("turret"))
                            {
                                finDis = hit.distance;
                                finDis += 0.1f;
                                bulletrig.mHitEft.transform.position = hit.point;
                                Vector3 eftPos = bulletrig.mHitEft.transform.position;
                                eftPos.z = -2.1f;
                                bulletrig.mHitEft.transform.position = eftPos;

                                
                                finPoint = hit.point;
                                

                                Turret turret = hit.rigidbody.gameObject.GetComponent<Turret>();
                                turret.excuteDamage(getDamage());
                                break;
                            }

                            else if (hit.collider.CompareTag("egg"))
                            {
                                finDis = hit.distance;
                                finDis += 0.1f;
                                bulletrig.mHitEft.transform.position = hit.point;
                                Vector3 eftPos = bulletrig.mHitEft.transform.position;
                                eftPos.z = -2.1f;
                                bulletrig.mHitEft.transform.position = eftPos;


                                finPoint = hit.point;


                                MonsterEggs eggs = hit.collider.gameObject.GetComponent<MonsterEggs>();
                                eggs.excuteDamageWithDelay(getDamage(), hit.distance / FireEfSpeed);
                                break;
                            }

                            else if (hit.collider.CompareTag("monster") && hit.collider.isTrigger)
                            {

                                // The first monster hit ends the attack tutorial: the move stick
                                // is enabled, the hint objects are removed and events are
                                // reported. The "teachatk" PlayerPref makes the "teach" tid 3
                                // event go out only while that key is still "0".
                                if(!Config.mIsTeachAtk)
                                {
                                    Config.mIsTeachAtk = true;
                                    mMoveStick.enabled = true;

                                    Destroy(mBulletUi.mAtkTips.gameObject);
                                    Destroy(mBulletUi.mTeachObj);
                                    androidMethd.onEvent("teach-atk", "param,1");
                                    string val = PlayerPrefs.GetString("teachatk", "0");
                                    if(val == "0")
                                    {
                                        androidMethd.onEvent("teach", "tid,3");
                                        PlayerPrefs.SetString("teachatk", "1");
                                        PlayerPrefs.Save();
                                    }

                                    androidMethd.onEvent("teach-1", "tid,3");
                                }

                                // Monster damage is delayed by travel time, and the hit counts
                                // toward penetration.
                                MonsterAi monster = hit.rigidbody.gameObject.GetComponent<MonsterAi>();
                                monster.excuteDamageWithDelay(getDamage(), hit.distance / FireEfSpeed);
                                hitMonsterNum++;
                                // Each monster hit counts toward getPenetration(). When the limit
                                // is reached the tracer stops 0.2 units past that monster and its
                                // hit effect is hidden. If fewer monsters are hit, the tracer runs
                                // on to the wall, or to the ray's 30 units when nothing solid is hit.
                                if (hitMonsterNum >= getPenetration())
                                {
                                    finDis = hit.distance;

                                    bulletrig.setEftVisiavle(false);
                                    finPoint.x = hit.point.x + 0.2f * cosrate;
                                    finPoint.y = hit.point.y + 0.2f * sinrate;

                                    break;
                                }
                            }
                        }

                        
                        // The tracer object starts at the gun at z -0.5.
                        Vector3 tpos = Vector3.zero;
                        tpos.x = pos.x;
                        tpos.y = pos.y;
                        tpos.z = -0.5f;
                        bulletObj.transform.position = tpos;

                        // Shotgun tracers, and every LMG tracer but the first, get a random time
                        // between 0.05 s and the full travel time, so the pellets do not arrive
                        // together.
                        float time = finDis / FireEfSpeed;
                        if(mCurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_SANDANG)
                        {
                            time = UnityEngine.Random.Range(0.05f, time);
                        }else if(mCurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_LMG)
                        {
                            if (i != 0)
                                time = UnityEngine.Random.Range(0.05f, time);
                        }

                        bulletrig.MovetTo(finPoint, time);

                        Vector3 firedBulletEA = bulletObj.transform.eulerAngles;
                        bulletrig.mHitEft.transform.rotation = Quaternion.Euler(firedBulletEA);
                    }
                }
                
                // Before the attack tutorial is done, shooting does not use up the magazine.
                if(Config.mIsTeachAtk)
                {
                    mCurUsedWeapon.BulletNumInCharger--;
                }
                mBulletUi.updateBulletNum(mCurUsedWeapon);
                // The shot that empties the magazine starts the reload timer and shows the reload
                // effect if there is reserve.
                if (mCurUsedWeapon.BulletNumInCharger <= 0)
                {
                    mBulletTime = mCurUsedWeapon.getBulletTime();
                    if (mCurUsedWeapon.BulletNum > 0)
                    {
                        mBulletUi.showBulletEft();
                    }
                }
                // While the add-bullet tutorial is pending, a magazine down to exactly 5 shows an
                // arrow. It moves from the centre to a fixed spot and shrinks from 2.5 to 1 over
                // 0.5 s; the prop and add-HP buttons are enabled. Nothing happens if a teaching
                // object already exists.
                if(!Config.mIsTeachAddBullet)
                {
                    if(mCurUsedWeapon.BulletNumInCharger == 5)
                    {
                        if(mBulletUi.mTeachObj == null)
                        {
                            GameObject teachobj = Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/teachArrow"));
                            RectTransform rtrans = teachobj.GetComponent<RectTransform>();
                            rtrans.parent = mBulletUi.gameObject.transform;
                            rtrans.localPosition = Vector2.zero;
                            rtrans.DOLocalMove(new Vector2(432.7f, -50.5f), 0.5f);
                            rtrans.localScale = Vector3.one * 2.5f;
                            rtrans.DOScale(Vector3.one, 0.5f);
                            mBulletUi.mTeachObj = teachobj;

                            mBulletUi.setUIEnable("btn_prop_1", true);
                            mBulletUi.setUIEnable("btn_prop_2", true);
                            mBulletUi.setUIEnable("btn_prop_3", true);
                            mBulletUi.setUIEnable("btnaddhp", true);
                        }
                    }
                }

                // The shot sound plays, and the return skips the flamethrower stop below.
                AudioManager.playAudio(mFireSound, mCurWeaponData.mShootSound);
                return;
            }
        }

        // Releasing the stick with a flamethrower stops its particles.
        if(mCurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_FIREGUN && !mShootStick.isActive)
        {
            if(mFireObj != null)
            {
                ParticleSystem[] pss = mFireObj.GetComponentsInChildren<ParticleSystem>();
                for (int i = 0; i < pss.Length; i++)
                {
                    if (pss[i].isPlaying)
                    {
                        pss[i].Stop();
                    }
                }
            }
        }
    }

	/// <summary>
	/// Runs when the shoot stick is pressed; paused states are ignored.
	/// </summary>
	void shootStickActive()
	{
        if (Config.mGameState != Game_State.Game_State_Runing || Config.mCameraState != Camera_state.Camera_state_normal)
        {
            return;
        }

        mcontinuousFire = false;
        // Most guns may fire at once on a new press. Shotguns and bazookas keep their remaining
        // countdown, so repeated presses do not shorten their interval.
        if (mCurUsedWeapon.getWpData().mGunType != GUN_TYPE.GUN_TYPE_SANDANG)
        {
            if (mCurUsedWeapon.getWpData().mGunType != GUN_TYPE.GUN_TYPE_BAZOOKA)
            {
                mShootTime = 0f;
            }
        }

        // Stops any running rotation where it is.
        this.transform.DOKill(false);
        // In auto control the body turns to the target at 1800 degrees per second along the
        // shorter way. A 90-degree turn takes 0.05 s, and a raw difference of 300 counts as 60.
        if (Config.mAutoContral)
        {
            if(mTargetShootObject != null)
            {
                Vector2 pos1 = (Vector2)this.transform.position;
                Vector2 dir = (Vector2)mTargetShootObject.transform.position - pos1;
                float angle = Vector2.Angle(Vector2.right, dir);
                if (dir.y < 0)
                {
                    angle = -angle; ;
                }
                shootAngle = angle - 90;

                float ang = transform.rotation.eulerAngles.z-shootAngle;
                ang = ang < 0?-ang: ang;
                if(ang > 180)
                {
                    ang = 360 - ang;
                }
                float time = ang / 1800f;
                Vector3 newdir = Vector3.zero;
                newdir.z = shootAngle;
                Tweener tween = this.transform.DORotate(newdir,time);

                // Fast guns wait exactly the turn time and fire once via mIsrotate. Shotguns and
                // bazookas wait for the longer of the turn time and their remaining countdown.
                if (mCurUsedWeapon.getWpData().mGunType != GUN_TYPE.GUN_TYPE_SANDANG && mCurUsedWeapon.getWpData().mGunType != GUN_TYPE.GUN_TYPE_BAZOOKA)
                {
                    mIsrotate = true;
                    mShootTime = time;
                }else
                {
                    if (mShootTime < time)
                    {
                        mShootTime = time;
                    }
                }
            }
            // The stick turns grey while auto control aims; shootStickDisActive makes it white
            // again.
            Image img = mShootStick.GetComponent<Image>();
            img.color = Color.gray;
            return;
        }
        

        shootAngle = Vector2.Angle(Vector2.right, mShootStick.m_dir);
        float len = mShootStick.getLength();
        if(mShootStick.m_dir.y < 0)
        {
            shootAngle = -shootAngle; ;
        }


        startShootAngle = shootAngle;
        // A press inside the dead zone aims at 0 and writes the 1000 marker, so the next drag in
        // ShootStickDrag turns to an absolute angle.
        if (mShootStick.isActive && len <= mShootStick.getPointRadius() / 2 && !mcontinuousFire)
        {
            shootAngle = 0;
            startShootAngle = 1000;
        }
        // The next shot's first pellet gets no random spread.
        ingroRdmAngle = true;
        if (mShootStick.isActive)
        {
            Vector3 ea = Vector3.zero;
            // Aim assist outside the dead zone. A 3.5-unit ray along the stick direction that hits
            // any non-map collider makes the body aim at that collider's centre.
            if (len > (mShootStick.getPointRadius() / 2))
            {
                mcontinuousFire = true;
                ea.z = shootAngle - 90;
                {
                    float maxAngle = 28;
                    float stepAngle = 4;
                    int num = (int)(maxAngle / stepAngle);
                    string[] layers = { "maplayer", "monsterlayer" };
                    var mLayerMask = LayerMask.GetMask(layers);

                    float sinrate = Mathf.Sin((ea.z + 90) * Mathf.Deg2Rad);
                    float cosrate = Mathf.Cos((ea.z + 90) * Mathf.Deg2Rad);

                    Vector2 shootEndPoint = Vector2.zero;
                    shootEndPoint.x = 100 * cosrate;
                    shootEndPoint.y = 100 * sinrate;

                    RaycastHit2D hit = getRayFromRoleToMonster(ea.z + 90, mLayerMask);
                    // Otherwise pairs of rays are tried at ±4, ±8 ... ±28 degrees (seven steps),
                    // the + side first. The first ray to hit a monster that is not an idle
                    // non-wanderer aims the body at that monster's centre; if none does, the stick
                    // direction is kept.
                    if (hit.collider == null || hit.collider.CompareTag("map"))
                    {
                        for (int i = 1; i <= num; i++)
                        {
                            float angle = i * stepAngle;
                            bool isok = false;
                            float newAngle = angle;
                            for (int j = 0; j < 2; j++)
                            {
                                RaycastHit2D hitR;
                                if (j == 0)
                                {
                                    hitR = getRayFromRoleToMonster(ea.z + 90 + angle, mLayerMask);
                                }
                                else
                                {
                                    hitR = getRayFromRoleToMonster(ea.z + 90 - angle, mLayerMask);
                                    newAngle = -newAngle;
                                }

                                if (hitR.collider != null)
                                {
                                    if (hitR.collider.CompareTag("monster"))
                                    {
                                        MonsterAi monster = hitR.collider.GetComponent<MonsterAi>();
                                        if (monster.monsterState != MONSTER_STATE.MONSTER_STATE_IDEL || monster.mMonsterData.wanderable)
                                        {
                                            isok = true;
                                            Vector2 pos2 = (Vector2)this.transform.position;
                                            Vector2 pos1 = (Vector2)hitR.collider.transform.position;
                                            Vector2 offVec = pos1 - pos2;
                                            offVec = offVec.normalized;
                                            float tempangle = Vector2.Angle(Vector2.right, offVec);
                                            if (offVec.y < 0)
                                            {
                                                tempangle = -tempangle;
                                            }
                                            // Stored as an offset from ea.z so that adding it
                                            // below gives that monster's absolute angle.
                                            newAngle = tempangle - 90 - ea.z;
                                            break;
                                        }
                                        continue;
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            if (isok == true)
                            {
                                ea.z += newAngle;
                                break;
                            }
                        }
                    }
                    else
                    {
                        Vector2 pos2 = (Vector2)this.transform.position;
                        Vector2 pos1 = (Vector2)hit.collider.transform.position;
                        Vector2 offVec = pos1 - pos2;
                        offVec = offVec.normalized;
                        float tempangle = Vector2.Angle(Vector2.right, offVec);
                        if (offVec.y < 0)
                        {
                            tempangle = -tempangle;
                        }
                        ea.z = tempangle - 90;
                    }

                }

                // The turn uses the same 1800 degrees per second and the same shot waiting as the
                // auto-control path.
                float turnAngle = transform.rotation.eulerAngles.z - ea.z;
                turnAngle = turnAngle < 0 ? -turnAngle : turnAngle;
                if (turnAngle > 180)
                {
                    turnAngle = 360 - turnAngle;
                }
                float turnTime = turnAngle / 1800f;

                Tweener tween = this.transform.DORotate(ea, turnTime);

                if (mCurUsedWeapon.getWpData().mGunType != GUN_TYPE.GUN_TYPE_SANDANG && mCurUsedWeapon.getWpData().mGunType != GUN_TYPE.GUN_TYPE_BAZOOKA)
                {
                    mIsrotate = true;
                    mShootTime = turnTime;
                }
                else
                {
                    if (mShootTime < turnTime)
                    {
                        mShootTime = turnTime;
                    }
                }
            }
        }
	}

    bool ingroRdmAngle = false;
    float mFindEnemyTiming = 0;
    DoorLogic mTargetDoor;
    Turret mTargetTurret;
    GameObject mTargetShootObject;

    /// <summary>
    /// Casts 3.5 units from the player toward the given angle in degrees from +x; the length-100
    /// vector is only a direction.
    /// </summary>
    RaycastHit2D getRayFromRoleToMonster(float angle, int layermask)
    {
        float sinrate = Mathf.Sin((angle) * Mathf.Deg2Rad);
        float cosrate = Mathf.Cos((angle) * Mathf.Deg2Rad);

        Vector2 shootEndPoint = Vector2.zero;
        shootEndPoint.x = 100f * cosrate;
        shootEndPoint.y = 100f * sinrate;

        return Physics2D.Raycast((Vector2)transform.position, shootEndPoint, 3.5f, layermask);
    }

    void shootStickDisActive()
	{
		Image img = mShootStick.GetComponent<Image> ();
		img.color = Color.white;
	}

	/// <summary>
	/// The map object is destroyed together with the player.
	/// </summary>
	void OnDestroy(){
		Destroy (Config.mMapObject);
	}

    void spineFireEftComplete(TrackEntry trackEntry)
    {
        mIsFireEftCopmlete = true;
    }

	/// <summary>
	/// Shows the current weapon's attachment with alpha 1 and hides every other gun attachment. It
	/// must run after mCurUsedWeapon changes.
	/// </summary>
	void changeWeaponShow(){
		Dictionary<Spine.Skin.AttachmentKeyTuple, Attachment> dic = skeleton.data.DefaultSkin.Attachments;  
		foreach (KeyValuePair<Spine.Skin.AttachmentKeyTuple, Attachment> entry in dic)  
		{
			RegionAttachment ra = entry.Value as RegionAttachment;
			if (ra != null) {
				if(ra.Path.Contains(Config.mGunPathHead))
				{
					bool isshow = true;
					isshow = cheackWeaponShow (ra.Path);
					if (isshow) {
						ra.A = 1f;
					}else
					{
						ra.A = 0;
					}
				}
			}

		}
	}
	void changeCapShow(){
		Dictionary<Spine.Skin.AttachmentKeyTuple, Attachment> dic = skeleton.data.DefaultSkin.Attachments;  
		foreach (KeyValuePair<Spine.Skin.AttachmentKeyTuple, Attachment> entry in dic)  
		{
			RegionAttachment ra = entry.Value as RegionAttachment;
			if (ra != null) {
				if(ra.Path.Contains(Config.mCapPathHead))
				{
					bool isshow = true;
					isshow = cheackCapShow (ra.Path);
					if (isshow) {
						ra.A = 1f;
					}else
					{
						ra.A = 0;
					}
				}
			}

		}
	}
	void changeVestShow(){
		Dictionary<Spine.Skin.AttachmentKeyTuple, Attachment> dic = skeleton.data.DefaultSkin.Attachments;  
		foreach (KeyValuePair<Spine.Skin.AttachmentKeyTuple, Attachment> entry in dic)  
		{
			RegionAttachment ra = entry.Value as RegionAttachment;
			if (ra != null) {
				if(ra.Path.Contains(Config.mVestPathHead))
				{
					bool isshow = true;
					isshow = cheackVestShow (ra.Path);
					if (isshow) {
						ra.A = 1f;
					}else
					{
						ra.A = 0;
					}
				}
			}

		}
	}

	/// <summary>
	/// True only when the path equals the texture of a weapon whose id is the current weapon's. A
	/// gun path matching no weapon texture returns false and stays hidden; a mismatch does not end
	/// the loop.
	/// </summary>
	bool cheackWeaponShow(string attachmentPath){
		bool isshow = false;
		foreach (KeyValuePair<int, structWeapon> entry in Config.mWeapons)
        {  
			if(attachmentPath == entry.Value.mSpineTexture){
				if (mCurUsedWeapon.mWeaponId == entry.Value.mId) {
					isshow = true;
					break;
				}
				else {
					isshow = false;
				}
			}
		}
		return isshow;
	}

	/// <summary>
	/// Starts at true, so paths matching no equip texture stay visible. The first equip with this
	/// texture decides: it is shown only if the role's cap exists and has that equip id.
	/// </summary>
	bool cheackCapShow(string attachmentPath){
		bool isshow = true;
		foreach (KeyValuePair<int, structEquip> entry in Config.mEquips)
        {  
			if(attachmentPath == entry.Value.mSpineTexture){
                playerEquip cap = PlayerData.getEquipByGetIdx(mCurRole.mCurUsedCap);
                if (cap == null || cap.mEquipId != entry.Value.mId)
                {
					isshow = false;
				}else{
					isshow = true;
				}
				break;
			}
		}
		return isshow;
	}

	/// <summary>
	/// Same rule as cheackCapShow, using the role's vest.
	/// </summary>
	bool cheackVestShow(string attachmentPath){
		bool isshow = true;
		foreach (KeyValuePair<int, structEquip> entry in Config.mEquips)
        {  
			if(attachmentPath == entry.Value.mSpineTexture){
                playerEquip vest = PlayerData.getEquipByGetIdx(mCurRole.mCurUsedVest);
                if (vest == null || vest.mEquipId != entry.Value.mId)
                {
					isshow = false;
				}else{
					isshow = true;
				}
				break;
			}
		}
		return isshow;
	}

    /// <summary>
    /// Steps one slot left or right with wraparound 0..2 and skips empty slots. From 2 going right
    /// with slots {4, -1, 7} it lands on 0; if every other slot is empty it comes back to the old
    /// one.
    /// </summary>
    public void changeGun(bool right)
    {

        int oldidx = mCurUsedGunIdx;
        if (right)
        {
            mCurUsedGunIdx++;
        }
        else
        {
            mCurUsedGunIdx--;
        }
        if (mCurUsedGunIdx > 2)
        {
            mCurUsedGunIdx = 0;
        }
        if (mCurUsedGunIdx < 0)
        {
            mCurUsedGunIdx = 2;
        }

        while (mCurRole.mCurUsedWeapon[mCurUsedGunIdx] == -1)
        {
            if (right)
            {
                mCurUsedGunIdx++;
            }
            else
            {
                mCurUsedGunIdx--;
            }
            if (mCurUsedGunIdx > 2)
            {
                mCurUsedGunIdx = 0;
            }
            if (mCurUsedGunIdx < 0)
            {
                mCurUsedGunIdx = 2;
            }
            if (oldidx == mCurUsedGunIdx)
            {
                break;
            }
        }

        // In the picked-up gun's slot, that gun is used and its speed is the base speed cut by its
        // MoveMole fraction, e.g. 2.5 with 0.2 gives 2.0.
        if (mCurUsedGunIdx == mCurTriedGunIdx)
        {
            mBulletUi.updateGunIcon(mCurTriedGun, true);
            mCurUsedWeapon = mCurTriedGun;
            mCurWeaponData = mCurTriedGun.getWpData();
            mMoveSpeed = mCurRole.getMoveSpeed(-1);
            mMoveSpeed -= mMoveSpeed * mCurWeaponData.MoveMole;
        }
        else
        {
            mBulletUi.updateGunIcon(mCurUsedGunIdx);
            mCurUsedWeapon = PlayerData.getWeaponByGetIdx(mCurRole.mCurUsedWeapon[mCurUsedGunIdx]);
            mCurWeaponData = Config.mWeapons[mCurUsedWeapon.mWeaponId];
            mMoveSpeed = mCurRole.getMoveSpeed(mCurUsedGunIdx);
        }
        // The attachments must match before resetGunData replays the animation for the new gun
        // type.
        changeWeaponShow();
        resetGunData();

        // Finishes the gun-change tutorial: saves the flag, enables both sticks and removes the
        // hint. The "teach" tid 6 event is sent only while "teachchangeGun" is still "0".
        if (Config.misdoingChangeGun)
        {
            androidMethd.onEvent("teach-changeGun", "param,1");

            Config.misdoingChangeGun = false;
            PlayerData.mIsTeachChangeGun = true;
            PlayerData.savtoFile();
            mMoveStick.enabled = true;
            mShootStick.enabled = true;
            Destroy(mBulletUi.mTeachObj);

            string val = PlayerPrefs.GetString("teachchangeGun", "0");
            if (val == "0")
            {
                androidMethd.onEvent("teach", "tid,6");
                PlayerPrefs.SetString("teachchangeGun", "1");
                PlayerPrefs.Save();
            }

            androidMethd.onEvent("teach-1", "tid,6");
        }
    }

    /// <summary>
    /// mCurUsedWeapon and mCurWeaponData must already hold the new gun. Any flamethrower object
    /// goes back to the pool under "Prefabs/Flamethrower" and the fire box is switched off.
    /// </summary>
    private void resetGunData()
    {
        if (mFireObj != null)
        {
            BulletPool.getInstance().RecycleBullet(mFireObj, "Prefabs/Flamethrower");
            mFireObj.SetActive(false);
            mFireObj = null;
            mFireAtkBox.FireActive = false;
            mFireAtkBox.gameObject.SetActive(false);
        }
        // The shot countdown is zeroed, so a newly selected gun can fire at once.
        mShootDelta = 1.0f / mCurUsedWeapon.getFireRate();
        mShootTime = 0;
        mBulletTime = mCurUsedWeapon.getBulletTime();

        mBulletObject.Clear();
        if (mCurWeaponData.mGunType != GUN_TYPE.GUN_TYPE_SANDANG)
        {
            if (mCurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_BAZOOKA)
            {
                mBulletObject.Add(mCurWeaponData.mBulletPrefab);
            }
            else if (mCurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_FIREGUN)
            {
                // A flamethrower takes its pooled object, parents it to the player at local (0.09,
                // 0.5, -1) with -90 degrees on x, and enables the fire box.
                GameObject fireobj = BulletPool.getInstance().GetBullet(mCurWeaponData.mBulletPrefab);
                mBulletObject.Add(mCurWeaponData.mBulletPrefab);
                fireobj.transform.parent = this.gameObject.transform;
                Vector3 rotation = Vector3.zero;
                rotation.x = -90;
                fireobj.transform.localRotation = Quaternion.Euler(rotation);
                Vector3 trslate = Vector3.zero;
                trslate.x = 0.09f;
                trslate.y = 0.5f;
                trslate.z = -1f;
                fireobj.transform.localPosition = trslate;
                fireobj.SetActive(true);
                mFireObj = fireobj;
                mFireAtkBox.FireActive = true;
                mFireAtkBox.gameObject.SetActive(true);
            }
            else if (mCurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_LMG)
            {
                for (int i = 0; i < Config.mLMGBulletNum; i++)
                {
                    mBulletObject.Add(mCurWeaponData.mBulletPrefab);
                }
            }
            else
            {
                mBulletObject.Add(mCurWeaponData.mBulletPrefab);
            }
        }
        else
        {
            for (int i = 0; i < Config.mSanDangQiangBulletNum; i++)
            {
                mBulletObject.Add(mCurWeaponData.mBulletPrefab);
            }
        }

        // Animation names depend on the gun type, so the current movement state is started again
        // for the new gun.
        if (m_curAnimaidx == ROLE_ANIMATION_IDX.ROLE_ANIMATION_IDX_STANDBY)
        {
            StandBy();
        }
        else if (m_curAnimaidx == ROLE_ANIMATION_IDX.ROLE_ANIMATION_IDX_FASTMOVE)
        {
            MoveFast();
        }
        else if (m_curAnimaidx == ROLE_ANIMATION_IDX.ROLE_ANIMATION_IDX_SLOWMOVE)
        {
            MoveSlow();
        }
        else if (m_curAnimaidx == ROLE_ANIMATION_IDX.ROLE_ANIMATION_IDX_SIDLE)
        {
            SlideMove();
        }
    }

    //拾取枪
    public void PickUpGun(int wpIdx, int bulletNum)
	{
        //如果正在试用枪 现将试用枪破坏掉
        if (mCurTriedGunIdx != -1)
        {
			ThrowGun();
		}

        // The picked-up gun takes over the slot in hand. It is a new playerWeapon not taken from
        // PlayerData, with mId set to UInt16.MaxValue.
        mCurTriedGunIdx = mCurUsedGunIdx;

        playerWeapon wp = new playerWeapon();
        wp.mId = UInt16.MaxValue;
        wp.mIsUsed = true;
        wp.mUsedRoleId = mCurRole.mRoleId;
        wp.mWeaponId = wpIdx;
        structWeapon wpStruct = Config.mWeapons[wpIdx];

        // Bullets fill the magazine first: 50 with size 30 gives 30 loaded and 20 in reserve,
        // while 12 gives 12 loaded and none in reserve.
        if (bulletNum >= wp.getMaxBulletNumInCharge())
        {
            wp.BulletNum = bulletNum - wp.getMaxBulletNumInCharge();
            wp.BulletNumInCharger = wp.getMaxBulletNumInCharge();
        }
        else
        {
            wp.BulletNum = 0;
            wp.BulletNumInCharger = bulletNum;
        }

        mBulletUi.updateGunIcon(wp,true);
        mCurUsedWeapon = wp;
        mCurWeaponData = wpStruct;
        mCurTriedGun = wp;
        changeWeaponShow();

        
        // Speed is the base speed cut by the gun's MoveMole fraction.
        mMoveSpeed = mCurRole.getMoveSpeed(-1);
        mMoveSpeed -= mMoveSpeed * wpStruct.MoveMole;

        resetGunData();
        // Plays the reload clip by sending "playeSound" to the main camera.
        Camera.main.SendMessage("playeSound", "reload_SMGChamber");

        // The free gun is offered for weapon 10 on level 2, and weapon 25 on level 5 or 6, only
        // when the level is the newest opened one and the weapon is not owned.
        if (wpIdx == 10 && PlayerData.mCurFightLevel == PlayerData.OpenedLevel && PlayerData.mCurFightLevel == 2 && !PlayerData.isGetWeapon(10))
        {
            mBulletUi.showFreeGun();
        }
        else if (wpIdx == 25 && PlayerData.mCurFightLevel == PlayerData.OpenedLevel)
        {
            if (PlayerData.mCurFightLevel == 5 || PlayerData.mCurFightLevel == 6)
            {
                if (!PlayerData.isGetWeapon(25))
                {
                    mBulletUi.showFreeGun();
                }
            }
        }
    }


	/// <summary>
	/// mCurTriedGun must be non-null. If it is the gun in hand, the slot's own weapon comes back
	/// first.
	/// </summary>
	public void ThrowGun()
	{
		if (mCurTriedGunIdx == mCurUsedGunIdx) {
            mBulletUi.updateGunIcon(mCurUsedGunIdx);
            mCurUsedWeapon = PlayerData.getWeaponByGetIdx(mCurRole.mCurUsedWeapon[mCurUsedGunIdx]);
            mCurWeaponData = Config.mWeapons[mCurUsedWeapon.mWeaponId];
            mMoveSpeed = mCurRole.getMoveSpeed(mCurUsedGunIdx);
            changeWeaponShow();
            resetGunData();
		}
		mCurTriedGunIdx = -1;

        // Drops a "prop_gun" pickup with the gun's icon, weapon id and all its remaining bullets
        // (reserve plus magazine), pushed with a force of 500 in a random direction.
        GameObject gun = Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/prop_gun"));
        DropItem drop = gun.GetComponent<DropItem>();
        SpriteRenderer sprite = gun.GetComponent<SpriteRenderer>();
        drop.mWaiteTime = 0.8f;
        structWeapon wpStruct = mCurTriedGun.getWpData();
        sprite.sprite = Resources.Load<Sprite>(wpStruct.mIcon);
        drop.mIdx = wpStruct.mId;
        drop.mNum = mCurTriedGun.BulletNum + mCurTriedGun.BulletNumInCharger;
        mCurTriedGun = null;
        
        gun.transform.position = this.transform.position;
        Rigidbody2D rigibody = gun.GetComponent<Rigidbody2D>();

        Vector2 spd = Vector2.zero;
        spd.x = UnityEngine.Random.Range(0, 1000) - 500;
        spd.y = UnityEngine.Random.Range(0, 1000) - 500;
        rigibody.AddForce(spd.normalized * 500);
	}

    /// <summary>
    /// Before mIsGetGun the unarmed idle loop is used; otherwise the loop depends on whether the
    /// gun is a handgun, an LMG or another type.
    /// </summary>
    public void StandBy()
    {
        m_curAnimaidx = ROLE_ANIMATION_IDX.ROLE_ANIMATION_IDX_STANDBY;
        if (!Config.mIsGetGun)
        {
            spineAnimationState.SetAnimation(0, "normal_standby", true);
            return;
        }
        if (mCurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_HG)
        {
            spineAnimationState.SetAnimation(0, "standby1", true);
        }
        else if (mCurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_LMG)
        {
            spineAnimationState.SetAnimation(0, "standby3", true);
        }
        else
        {
            spineAnimationState.SetAnimation(0, "standby2", true);
        }
    }

    /// <summary>
    /// Same pattern as StandBy, with the fast-run loops.
    /// </summary>
    void MoveFast()
    {
        m_curAnimaidx = ROLE_ANIMATION_IDX.ROLE_ANIMATION_IDX_FASTMOVE;
        if (!Config.mIsGetGun)
        {
            spineAnimationState.SetAnimation(0, "normal_move", true);
            return;
        }
        if (mCurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_HG)
        {
            spineAnimationState.SetAnimation(0, "feet_move_fast", true);
        }
        else if (mCurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_LMG)
        {
            spineAnimationState.SetAnimation(0, "feet_move_fast3", true);
        }
        else
        {
            spineAnimationState.SetAnimation(0, "feet_move_fast2", true);
        }
    }

    /// <summary>
    /// Slow walk while shooting; unlike StandBy and MoveFast there is no unarmed variant.
    /// </summary>
    void MoveSlow()
    {
        m_curAnimaidx = ROLE_ANIMATION_IDX.ROLE_ANIMATION_IDX_SLOWMOVE;
        if (mCurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_HG)
        {
            spineAnimationState.SetAnimation(0, "feet_move_slow", true);
        }
        else if (mCurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_LMG)
        {
            spineAnimationState.SetAnimation(0, "feet_move_slow3", true);
        }
        else
        {
            spineAnimationState.SetAnimation(0, "feet_move_slow2", true);
        }
    }

    /// <summary>
    /// Sidle while shooting across the movement direction; again no unarmed variant.
    /// </summary>
    void SlideMove()
    {
        m_curAnimaidx = ROLE_ANIMATION_IDX.ROLE_ANIMATION_IDX_SIDLE;
        if (mCurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_HG)
        {
            spineAnimationState.SetAnimation(0, "feet_sidle", true);
        }
        else if (mCurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_LMG)
        {
            spineAnimationState.SetAnimation(0, "feet_sidle3", true);
        }
        else
        {
            spineAnimationState.SetAnimation(0, "feet_sidle2", true);
        }
    }

    /// <summary>
    /// Keeps one graph point for the player in map-local coordinates. If the position is unchanged
    /// the same point is returned untouched. Otherwise the old id is deleted, and the point is
    /// reset and added again with id equal to the point count.
    /// </summary>
    public StEvdanorPoint flushPoint(GameObject mMapObject, StEvdanorGraph mGraph)
    {
        Vector3 localPos = transform.position;
        localPos -= mMapObject.transform.position;
        if (mEvdanorPoint == null || localPos.x != mEvdanorPoint.mVec2.x || localPos.y != mEvdanorPoint.mVec2.y)
        {
            if (mEvdanorPoint != null)
            {
                mGraph.deltPoint(mEvdanorPoint.mId);
                mEvdanorPoint.reset();
                mEvdanorPoint.mVec2.x = localPos.x;
                mEvdanorPoint.mVec2.y = localPos.y;
            }
            else
            {
                mEvdanorPoint = new StEvdanorPoint(localPos.x, localPos.y);
            }
            mEvdanorPoint.mId = mGraph.mPoints.Count;
            mGraph.addPoint(mEvdanorPoint);
        }
        return mEvdanorPoint;
    }

    /// <summary>
    /// Camera follow, skipped while paused, in another camera state, or while Config.mLockGameCamer
    /// is set.
    /// </summary>
    void FixedUpdate()
    {
        if (Config.mGameState != Game_State.Game_State_Runing)
        {
            return;
        }
        if (Config.mCameraState != Camera_state.Camera_state_normal)
        {
            return;
        }
        if (Config.mLockGameCamer)
        {
            return;
        }

        Vector3 camPos = gameObject.transform.position;
        camPos.z = Camera.main.transform.position.z;
        Vector2 aimDir = mShootStick.m_dir.normalized;
        // With the stick released, the offset drifts back toward zero and snaps to zero within
        // 0.005.
        if (aimDir.magnitude == 0f && mCamerOfeVec.magnitude > 0f)
        {
            aimDir = mCamerOfeVec.normalized * -1f;
            mCamerOftSpd = aimDir;
            if (mCamerOfeVec.magnitude <= 0.005f)
            {
                mCamerOfeVec.x = 0f;
                mCamerOfeVec.y = 0f;
                mCamerOftSpd = Vector2.zero;
            }
        }
        else
        {
            // While aiming, the offset heads for half the aim direction, e.g. 0.5 units right when
            // aiming right.
            Vector2 curOff = Vector2.zero;
            curOff.x = mCamerOfeVec.x;
            curOff.y = mCamerOfeVec.y;
            Vector2 offDir = 0.5f * aimDir - curOff;
            if (offDir != Vector2.zero)
            {
                mCamerOftSpd = offDir.normalized;
            }
        }

        // Each fixed step moves the offset 0.01. Once it reaches 0.5 it is set to exactly half the
        // aim direction.
        mCamerOfeVec.x += 0.01f * mCamerOftSpd.x;
        mCamerOfeVec.y += 0.01f * mCamerOftSpd.y;
        mCamerOfeVec.z = 0f;
        if (mCamerOfeVec.magnitude >= 0.5f)
        {
            mCamerOfeVec.x = 0.5f * aimDir.x;
            mCamerOfeVec.y = 0.5f * aimDir.y;
        }
        camPos += mCamerOfeVec;
        Camera.main.transform.position = camPos;
    }

    /// <summary>
    /// Reads the weapon's attack each call, so upgrades take effect at once.
    /// </summary>
    public float getDamage()
    {
        mDamge = mCurUsedWeapon.getAtk();
        return mDamge;
    }

    public float getContinueDamage()
    {
        return mCurWeaponData.mContinueDamage;
    }

    /// <summary>
    /// Penetration is truncated to a whole number of monsters.
    /// </summary>
    int getPenetration()
    {
        return (int)(mCurWeaponData.Penetration);
    }

    //角色受到攻击
    public void excuteDamage(float damage)
    {
        // Ignored while paused, while immune or once dead.
        if(Config.mCameraState != Camera_state.Camera_state_normal)
        {
            return;
        }
        if(Config.mGameState != Game_State.Game_State_Runing)
        {
            return;
        }
        if(mAvoidInjureTime > 0)
        {
            return;
        }

        if(mCurHp <= 0)
        {
            return;
        }

        float def = mCurRole.getDef();
        // Defence reduces damage by its square root as a percent: defence 100 keeps 90%, 400 keeps
        // 80%.
        damage *= (1 - Mathf.Sqrt(def) / 100);
        mCurHp -= damage;

        mCurHp = mCurHp < 0 ? 0 : mCurHp;


        AudioManager.playAudio(mFireSound, "player_hit2");
        
        float hpPecent = mCurHp / mHp;
        Config.mHpPecnet = hpPecent;
        mBulletUi.updateHpPectet(hpPecent, mCurHp);

        mBulletUi.showHurtEft();

        // On death the mesh is hidden, the mass set to 100 with no drag, both sticks reset and the
        // revive dialog shown. The game state is left alone here; relife sets it back to running.
        if (mCurHp <= 0)
        {
            GetComponent<MeshRenderer>().enabled = false;

            mRigibody.mass = 100;
            mRigibody.drag = 0;
            mMoveStick.m_dir = Vector2.zero;
            mMoveStick.isActive = false;
            mShootStick.m_dir = Vector2.zero;
            mShootStick.isActive = false;
            mRigibody.velocity = Vector2.zero;

            mBulletUi.showRelifeDialog();

            AudioManager.playAudio(mFireSound, "player_die");
        }
    }

    /// <summary>
    /// Restores full HP, marks the game running and gives 5 s of immunity.
    /// </summary>
    public void relife()
    {
        GetComponent<MeshRenderer>().enabled = true;
        mCurHp = mHp;
        float hpPecent = mCurHp / mHp;
        Config.mHpPecnet = hpPecent;
        mBulletUi.updateHpPectet(hpPecent, mCurHp);

        Config.mGameState = Game_State.Game_State_Runing;
        mAvoidInjureTime = 5f;

        // Tops total bullets up to 100, e.g. 10 loaded and 20 in reserve become 10 and 90.
        // UpdateBulletNum skips the UI for a picked-up gun.
        if(mCurUsedWeapon.BulletNum + mCurUsedWeapon.BulletNumInCharger < 100)
        {
            mCurUsedWeapon.BulletNum = 100 - mCurUsedWeapon.BulletNumInCharger;
            UpdateBulletNum();
        }
    }

    /// <summary>
    /// Heals a fraction of max HP, clamped to the maximum. A "prop_bloodbox" is shown on the player
    /// for 0.9 s as an effect only, with its collider, rigidbody and DropItem disabled.
    /// </summary>
    public void addHp(float pecent)
    {
        float addedHp = mHp * pecent;
        mCurHp += addedHp;
        if (mCurHp > mHp)
        {
            mCurHp = mHp;
        }

        mBulletUi.updateHpPectet(mCurHp / mHp, mCurHp);
        GameObject bloodbox = Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/prop_bloodbox"));

        bloodbox.transform.parent = this.gameObject.transform;
        Vector3 localPos = Vector3.zero;
        localPos.z = -0.1f;
        bloodbox.transform.localPosition = localPos;

        bloodbox.GetComponent<BoxCollider2D>().enabled = false;
        Destroy(bloodbox.GetComponent<Rigidbody2D>());

        DropItem drop = bloodbox.GetComponent<DropItem>();
        drop.enabled = false;
        SkeletonAnimation boneAnimation = bloodbox.GetComponent<SkeletonAnimation>();
        boneAnimation.state.SetAnimation(0, "effect", false);

        Destroy(bloodbox,0.9f);
    }

    /// <summary>
    /// Like addHp, but heals a fixed amount of HP, and the effect sits at local z 0 instead of
    /// -0.1.
    /// </summary>
    public void addHpByNum(float nums)
    {
        mCurHp += nums;
        if (mCurHp > mHp)
        {
            mCurHp = mHp;
        }

        mBulletUi.updateHpPectet(mCurHp / mHp, mCurHp);
        GameObject bloodbox = Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/prop_bloodbox"));

        bloodbox.transform.parent = this.gameObject.transform;
        bloodbox.transform.localPosition = Vector3.zero;

        bloodbox.GetComponent<BoxCollider2D>().enabled = false;
        Destroy(bloodbox.GetComponent<Rigidbody2D>());

        DropItem drop = bloodbox.GetComponent<DropItem>();
        drop.enabled = false;
        SkeletonAnimation boneAnimation = bloodbox.GetComponent<SkeletonAnimation>();
        boneAnimation.state.SetAnimation(0, "effect", false);

        Destroy(bloodbox, 0.9f);
    }

    /// <summary>
    /// A picked-up gun keeps its own count and is updated through updateBulletNum(playerWeapon)
    /// elsewhere in this class, so only slot weapons go through here.
    /// </summary>
    public void UpdateBulletNum()
	{
		if (mCurTriedGunIdx == mCurUsedGunIdx) {
			return;
		}
        mBulletUi.updateBulletNum(mCurUsedGunIdx);
    }

    /// <summary>
    /// The light is created once at local (0.15, -0.53) and reused; each call raises the count and
    /// shows it.
    /// </summary>
    public void addFlog()
    {
        mFrogNums++;
        if(mFrogLight == null)
        {
            mFrogLight = Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/light"));
            mFrogLight.transform.parent = this.transform;
            Vector3 lightPos = mFrogLight.transform.localPosition;
            lightPos.x = 0.15f;
            lightPos.y = -0.53f;
            mFrogLight.transform.localPosition = lightPos;
            mFrogLight.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
        mFrogLight.SetActive(true);
    }

    public void updateBossHp(float pecten)
    {
        mBulletUi.updateBossHp(pecten);
    }

    /// <summary>
    /// The light is hidden only when the count reaches zero or less.
    /// </summary>
    public void RemoveFlog()
    {
        mFrogNums--;
        if(mFrogNums <= 0)
        {
            if(mFrogLight != null)
                mFrogLight.SetActive(false);
        }
    }
}
