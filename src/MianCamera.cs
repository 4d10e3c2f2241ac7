/*
 * Runs a camera component that also carries shared game logic. On first load it initialises data,
 * asks the server for the date, and decides whether the daily rewards reset. Each frame Update
 * counts down the trial-gun timer and two task-level timers held in Config and
 * lormeRel.PlayerData. It then jitters the viewport for a shake and eases the orthographic size
 * between mSize and 3. Public methods credit purchase results, play UI sounds, start shakes or
 * zooms, and save before quitting. OnApplicationPause does one-time setup while
 * Config.mApplicationFirstLauch is false; after that its calls alternate between recording the
 * exit time and subtracting the elapsed real time from the task timers.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using ixbeNex;
using UnityEngine.Advertisements;
using DG.Tweening;
using Facebook.Unity;
public class MianCamera : MonoBehaviour
{
    //合适的情况下缩放屏幕分辨率
    private int scaleWidth;
    private int scaleHeight;

    /// <summary>
    /// Resting orthographic size. strechNear targets the same 2.7, and Update never lets
    /// mDynamicSize drop below this.
    /// </summary>
    private float mSize = 2.7f;
    /// <summary>
    /// Size while a zoom runs. Update keeps it within mSize..3 and writes it to the camera each
    /// frame.
    /// </summary>
    private float mDynamicSize = 2.7f;

    private bool isshakeCamera = false;
    /// <summary>
    /// Reference strength: shake() scales setShakeTime by shakelevel / defaultLevel to get the
    /// duration.
    /// </summary>
    private float defaultLevel = 3f;
    /// <summary>
    /// Spread of the random viewport offset, overwritten by every shake() call.
    /// </summary>
    public float shakeLevel = 3f;
    public float setShakeTime = 0.2f;
    /// <summary>
    /// Jitter rate: a new offset is drawn only after more than 1/fps seconds have built up in
    /// frameTime.
    /// </summary>
    public float shakeFps = 45f;
    /// <summary>
    /// Time left in the current shake.
    /// </summary>
    private float shakeTime = 0;
    private float fps;
    private float frameTime;
    /// <summary>
    /// Scale of each offset. With shakeLevel 3 an offset is 0.005 * (-1 + 3r) for r in 0..1, so it
    /// lies between -0.005 and 0.01 of the viewport.
    /// </summary>
    private float shakeDelta = 0.005f;
    private Camera selfCamera;

    /// <summary>
    /// Signed zoom speed in size units per second, positive to zoom out and negative to zoom in.
    /// Zero means no zoom is running, and Update returns early.
    /// </summary>
    private float mSizeSpd = 0;
    /// <summary>
    /// How much the zoom speed shrinks per second, in either direction.
    /// </summary>
    private float mSizeSpdA = 0;

    private AudioSource mAudioSource;

    private static HttpUtils.httpCallBack sj;


    // Use this for initialization

    void Awake()
    {
        selfCamera = GetComponent<Camera>();
        // One-time startup guard. It is cleared right after initData, so loading this scene again
        // does not repeat initialisation or the server-time request.
        if (Config.mNeedLoad)
        {
            lormeRel.GameLoder.initData();
			
			Config.mNeedLoad = false;

			// The reply arrives later in getTimeCallBack, which sets the daily-reward flags.
			StartCoroutine( HttpUtils.GET(Config.mServerUrl + "/FileServerTest/servlet/getServerTime",null,
					new HttpUtils.httpCallBack(getTimeCallBack)));

            if(PlayerPrefs.GetInt("useGameplay",0)==1){
                GoogleGameUtils.Authenticate();
            }
            if(PlayerPrefs.HasKey("googleatsave")){
                GoogleGameUtils.autoFileName = PlayerPrefs.GetString("googleatsave","autoSaveFile");
            }

            // A player who has opened level 4 or more and lacks weapon 25 gets a 600-second trial
            // timer about 30% of the time. Integer Random.Range(1,100) yields 1..99, and 70..99
            // covers 30 of those values.
            if (lormeRel.PlayerData.OpenedLevel>=4 && !lormeRel.PlayerData.isGetWeapon(25)){
                int randomNum = Random.Range(1,100);
                if (randomNum>=70)
                    Config.TrialGunTimeInCity = 600;
            }
        }


        // This runs outside the first-load block, so every instance gets its own source. The sound
        // helpers return early if it is null.
        mAudioSource = GetComponent<AudioSource>();
        if (!Config.mMusicEnable)
            mAudioSource.Stop();

   
	}

    /// <summary>
    /// Handles the date reply. State 0 means failure and blocks the daily reward. Otherwise the
    /// year, month and day are compared with the last stored date, and any advance grants the
    /// reward and becomes the new stored date.
    /// </summary>
    void getTimeCallBack(int state, string data)
    {
        if (state == 0)
        {
            lormeRel.PlayerData.mCanGetDailyReward = false;
            return;
        }
        // Expects at least three comma-separated integers; int.Parse throws on anything else.
        // Example: month 3, day 15 against a stored month 3, day 14 in the same year gives a day
        // difference of 1 and grants the reward.
        string[] strlist = data.Split(',');
        lormeRel.PlayerData.mCurYear = int.Parse(strlist[0]);
        lormeRel.PlayerData.mCurMonth = int.Parse(strlist[1]);
        lormeRel.PlayerData.mCurDay = int.Parse(strlist[2]);

        // A stored year of 0 means no date has been recorded yet, so the first reply goes down the
        // same-year path. If neither the month nor the day has advanced, the flag keeps its old
        // value.
        if (lormeRel.PlayerData.mCurYear == lormeRel.PlayerData.mLastYear || lormeRel.PlayerData.mLastYear == 0)
        {
            lormeRel.PlayerData.mLastYear = lormeRel.PlayerData.mCurYear;
            if(lormeRel.PlayerData.mCurMonth > lormeRel.PlayerData.mLastMonth)
            {
                lormeRel.PlayerData.mLastMonth = lormeRel.PlayerData.mCurMonth;
                lormeRel.PlayerData.mLastDay = lormeRel.PlayerData.mCurDay;
                lormeRel.PlayerData.mCanGetDailyReward = true;
            }else if (lormeRel.PlayerData.mCurMonth == lormeRel.PlayerData.mLastMonth 
                && lormeRel.PlayerData.mCurDay - lormeRel.PlayerData.mLastDay >= 1)
            {
                lormeRel.PlayerData.mCanGetDailyReward = true;
                lormeRel.PlayerData.mLastDay = lormeRel.PlayerData.mCurDay;
            }
        }else if(lormeRel.PlayerData.mCurYear < lormeRel.PlayerData.mLastYear){
            lormeRel.PlayerData.mCanGetDailyReward = false;
        }else{
            
            if (lormeRel.PlayerData.mCurMonth == 0 
                && lormeRel.PlayerData.mCurDay == 1 && lormeRel.PlayerData.mLastMonth == 11 && lormeRel.PlayerData.mLastDay == 31)
            {
                lormeRel.PlayerData.mCanGetDailyReward = true;
            }else
                lormeRel.PlayerData.mCanGetDailyReward = true;

            // Any later year grants the reward and replaces the whole stored date.
            lormeRel.PlayerData.mLastYear = lormeRel.PlayerData.mCurYear;
            lormeRel.PlayerData.mLastMonth = lormeRel.PlayerData.mCurMonth;
            lormeRel.PlayerData.mLastDay = lormeRel.PlayerData.mCurDay;
        }

        // On a grant, sets the three Facebook reward flags to available and the ad counter to 6.
        // They are written to PlayerPrefs so they survive a restart.
        if (lormeRel.PlayerData.mCanGetDailyReward){
            Config.mFaceBookShareReward = true;
            Config.mFaceBookinviteReward = true;
            Config.mFaceBookWebReward = true;
            Config.mAdsNum = 6;
            PlayerPrefs.SetInt("AdsNum", Config.mAdsNum);
            PlayerPrefs.SetString("fbshre", Config.mFaceBookShareReward.ToString());
            PlayerPrefs.SetString("fbinvite", Config.mFaceBookShareReward.ToString());
            PlayerPrefs.SetString("fbWeb", Config.mFaceBookWebReward.ToString());
            PlayerPrefs.Save();
        }

    }

    // Use this for initialization
    void Start()
    {
        // Copies the inspector values into the working shake state. frameTime starts at 0.03,
        // above 1/45 at the default shakeFps, so the first shaking frame jitters at once.
        shakeTime = setShakeTime;
        fps = shakeFps;
        frameTime = 0.03f;
        shakeDelta = 0.005f;
    }

    // Update is called once per frame
    void Update()
    {
        // While paused, all timers, the shake and the zoom freeze. OnApplicationPause applies the
        // paused time to the task timers on resume instead.
        if (Config.mApplicationPause)
            return;

        if (Config.TrialGunTimeInCity > 0)
            Config.TrialGunTimeInCity -= Time.deltaTime;
        
        // Each task slot cycles. When its timer runs out with an active id, the id is cleared and
        // the slot waits TaskLevel_Delta0. With no active id, getEnableTaskLevel is asked to fill
        // it and the timer becomes TaskLevelDis_Delta, falling back to TaskLevel_Delta0 if the id
        // is still negative after the call.
        lormeRel.PlayerData.mTaskLevelTime0 -= Time.deltaTime;
        lormeRel.PlayerData.mTaskLevelTime1 -= Time.deltaTime;

        if (lormeRel.PlayerData.mTaskLevelTime0 <= 0)
        {
            if (lormeRel.PlayerData.mTaskLevelId0 >= 0)
            {
                lormeRel.PlayerData.mTaskLevelId0 = -1;
                lormeRel.PlayerData.mTaskLevelTime0 = Config.TaskLevel_Delta0;
            }
            else
            {
                lormeRel.PlayerData.mTaskLevelTime0 = Config.TaskLevelDis_Delta;
                lormeRel.PlayerData.getEnableTaskLevel(level_Type.level_reward1);
                if (lormeRel.PlayerData.mTaskLevelId0 < 0)
                    lormeRel.PlayerData.mTaskLevelTime0 = Config.TaskLevel_Delta0;
            }
        }

        // Same cycle for slot 1, using level_reward2 and TaskLevel_Delta1.
        if (lormeRel.PlayerData.mTaskLevelTime1 <= 0)
        {
            if (lormeRel.PlayerData.mTaskLevelId1 >= 0)
            {
                lormeRel.PlayerData.mTaskLevelId1 = -1;
                lormeRel.PlayerData.mTaskLevelTime1 = Config.TaskLevel_Delta1;
            }
            else
            {
                lormeRel.PlayerData.mTaskLevelTime1 = Config.TaskLevelDis_Delta;
                lormeRel.PlayerData.getEnableTaskLevel(level_Type.level_reward2);
                if (lormeRel.PlayerData.mTaskLevelId1 < 0)
                    lormeRel.PlayerData.mTaskLevelTime1 = Config.TaskLevel_Delta1;
            }
        }

        if (isshakeCamera)
        {
            if (shakeTime > 0)
            {
                shakeTime -= Time.deltaTime;
                if(shakeTime<=0)
                {
                    // When the shake ends, the viewport returns to the full rect and the working
                    // values go back to their defaults, so the next shake starts clean.
                    selfCamera.rect = new Rect(0, 0, 1, 1);
                    isshakeCamera = false;
                    shakeTime = setShakeTime;
                    fps = shakeFps;
                    frameTime = 0.03f;
                    shakeDelta = 0.005f;
                }else
                {
                    frameTime += Time.deltaTime;
                    // Limits offset changes to about shakeFps per second whatever the frame rate.
                    // At 45 the offset changes at most once every ~22 ms.
                    if (frameTime > (1 / fps))
                    {
                        frameTime = 0;
                        selfCamera.rect = new Rect(
                            (shakeDelta * (-1 + shakeLevel * UnityEngine.Random.value)),
                            (shakeDelta * (-1 + shakeLevel * UnityEngine.Random.value)), 1, 1);
                    }
                }
            }
        }
        if (mSizeSpd == 0)
            return;
        // The speed moves toward zero by mSizeSpdA per second from either side.
        if (mSizeSpd > 0)
        {
            mSizeSpd -= mSizeSpdA * Time.deltaTime;
        }
        else if (mSizeSpd < 0)
        {
            mSizeSpd +=  mSizeSpdA * Time.deltaTime;
        }
        mDynamicSize += Time.deltaTime * mSizeSpd;
        // Reaching either end stops the zoom and snaps the size: 3 at the far end, mSize at the
        // near end.
        if (mDynamicSize >= 3f)
        {
            mSizeSpd = 0;
            mDynamicSize = 3f;
            mSizeSpdA = 0;
        }else if (mDynamicSize <= mSize)
        {
            mSizeSpd = 0;
            mSizeSpdA = 0;
            mDynamicSize = mSize;
        }
        selfCamera.orthographicSize = mDynamicSize;
    }


    /// <summary>
    /// Takes a purchase result as "id,payState"; only payState 1 credits anything. id is cast to
    /// shopItem. Each known case adds goods, builds a toast in the language set by Config.resType,
    /// and passes a fixed amount to LogPuches. Unknown ids credit nothing but still run the common
    /// steps after the switch.
    /// </summary>
    public void PauchesComplete(string state)
    {
        // Both fields must parse as integers, or int.Parse throws before anything is credited.
        string[] strSplit = state.Split(',');
        int id = int.Parse(strSplit[0]);
        int payState = int.Parse(strSplit[1]);
        if (payState == 1)
        {
            string toast = string.Empty;
            switch ((shopItem)id)
            {
                case shopItem.shopItem_4:
                    lormeRel.PlayerData.Diamond += 100;
                    toast = "gold X 100";
                    if (Config.resType == res_Location.res_Location_cht)
                    {
                        toast = "金幣 X 100";
                    }else if (Config.resType == res_Location.res_Location_ch)
                    {
                        toast = "金币 X 100";
                    }

                    FaceBookUtils.FaceBookInstance.LogPuches(4.99f);

                    break;

                case shopItem.shopItem_5:
                    lormeRel.PlayerData.Diamond += 250;
                    toast = "gold X 250";
                    if (Config.resType == res_Location.res_Location_cht)
                    {
                        toast = "金幣 X 250";
                    }
                    else if (Config.resType == res_Location.res_Location_ch)
                    {
                        toast = "金币 X 250";
                    }

                    FaceBookUtils.FaceBookInstance.LogPuches(9.99f);

                    break;

                case shopItem.shopItem_6:

                    lormeRel.PlayerData.Diamond += 700;
                    toast = "gold X 700";
                    if (Config.resType == res_Location.res_Location_cht)
                    {
                        toast = "金幣 X 700";
                    }
                    else if (Config.resType == res_Location.res_Location_ch)
                    {
                        toast = "金币 X 700";
                    }

                    FaceBookUtils.FaceBookInstance.LogPuches(19.99f);

                    break;

                case shopItem.shopItem_7:
                    lormeRel.PlayerData.Diamond += 1800;
                    toast = "gold X 1800";
                    if (Config.resType == res_Location.res_Location_cht)
                    {
                        toast = "金幣 X 1800";
                    }
                    else if (Config.resType == res_Location.res_Location_ch)
                    {
                        toast = "金币 X 1800";
                    }

                    FaceBookUtils.FaceBookInstance.LogPuches(49.99f);

                    break;

                case shopItem.shopItem_8:
                    // Bundle cases also report each granted quantity through
                    // androidMethd.onPurchase, with 0 as the third argument.
                    lormeRel.PlayerData.Gold += 20000;
                    lormeRel.PlayerData.Bomb1 += 20;
                    lormeRel.PlayerData.HpNum += 10;
                    lormeRel.PlayerData.addWeapon(10);
                    toast = "cash X20000,Grenade X20,Hp X10,Gun AK47";
                    if (Config.resType == res_Location.res_Location_cht)
                    {
                        toast = "現金 X 20000,手榴彈 X20,血包 X10,AK47 X1";
                    }
                    else if (Config.resType == res_Location.res_Location_ch)
                    {
                        toast = "现金 X 20000,手榴彈 X20,血包 X10,AK47 X1";
                    }

                    lormeRel.androidMethd.onPurchase("Cash", 20000, 0.0f);
                    lormeRel.androidMethd.onPurchase("bomb1", 20, 0.0f);
                    lormeRel.androidMethd.onPurchase("HP", 10, 0.0f);

                    FaceBookUtils.FaceBookInstance.LogPuches(9.99f);

                    break;

		case shopItem.shopItem_9:
                    lormeRel.PlayerData.Gold += 10000;
                    lormeRel.PlayerData.Bomb1 += 6;
                    lormeRel.PlayerData.Bomb2 += 6;
                    lormeRel.PlayerData.HpNum += 3;
                    lormeRel.PlayerData.addWeapon(6);
                    toast = "cash X10000,Grenade X6,Cryo Grenade X6,Hp X3,FN P90";
                    if (Config.resType == res_Location.res_Location_cht)
                    {
                        toast = "現金 X 10000,手榴彈 X6,減速彈 X6,血包 X3,P90 X1";
                    }
                    else if (Config.resType == res_Location.res_Location_ch)
                    {
                        toast = "現金 X 10000,手榴彈 X6,減速彈 X6,血包 X3,P90 X1";
                    }

                    lormeRel.androidMethd.onPurchase("Cash", 10000, 0.0f);
                    lormeRel.androidMethd.onPurchase("bomb1", 6, 0.0f);
                    lormeRel.androidMethd.onPurchase("bomb2", 6, 0.0f);
                    lormeRel.androidMethd.onPurchase("HP", 3, 0.0f);

                    FaceBookUtils.FaceBookInstance.LogPuches(4.99f);

                    break;

                case shopItem.shopItem_10:
                    lormeRel.PlayerData.Diamond += 200;
                    lormeRel.PlayerData.addWeapon(25);
                    lormeRel.PlayerData.addEquip(5);
                    toast = "Gold X200,M134 X1,Aramid Helmet X1";
                    if (Config.resType == res_Location.res_Location_cht)
                    {
                        toast = "金幣 X 200,M134 X1,Aramid Helmet X1";
                    }
                    else if (Config.resType == res_Location.res_Location_ch)
                    {
                        toast = "金币 X 200,M134 X1,Aramid Helmet X1";
                    }

                    FaceBookUtils.FaceBookInstance.LogPuches(19.99f);

                    break;

                // This case and the next set no toast, so no toast is shown for them.
                case shopItem.shopItem_11:
                    lormeRel.PlayerData.addWeapon(10);//AK47
                    FaceBookUtils.FaceBookInstance.LogPuches(6.99f);

                    break;

                case shopItem.shopItem_12:
                    lormeRel.PlayerData.addWeapon(25);//M134
                    // Weapon 25 is the one Awake offers a trial for, so buying it zeroes the trial
                    // timer.
                    Config.TrialGunTimeInCity = 0;
                    FaceBookUtils.FaceBookInstance.LogPuches(12.99f);
                    break;

                default:
                    break;
            }

            if (toast.Length > 0)
                lormeRel.androidMethd.showMobileToast(toast);

            // Set for every successful result, unknown ids included.
            Config.mupdateBuy = true;
            Config.mcurBuyidx = id;

            lormeRel.PlayerData.savtoFile();

            playeSound("ui_buyNormal");
            // Records that at least one purchase has succeeded. It is written to PlayerPrefs only
            // the first time.
            if(!Config.mBuySth) {
                Config.mBuySth = true;
                PlayerPrefs.SetString("buysth", Config.mBuySth.ToString());
            }
        }
    }

    /// <summary>
    /// Saves only if startup initialisation has run (mNeedLoad cleared), so data that was never
    /// loaded is not written over the save.
    /// </summary>
    public void QuitGame(string p)
    {
        if (!Config.mNeedLoad)
        {
            lormeRel.PlayerData.savtoFile();
        }
        Application.Quit();
    }

    public void playClickSound()
    {
        if (mAudioSource == null) return;

        lormeRel.AudioManager.playAudio(mAudioSource, "ui_click");
    }

    public void playeSound(string str)
    {
        if (mAudioSource == null) return;

        lormeRel.AudioManager.playAudio(mAudioSource, str);
    }

    public void playSoundError()
    {
        if (mAudioSource == null) return;

        lormeRel.AudioManager.playAudio(mAudioSource, "ui_error2");
    }

    /// <summary>
    /// Duration scales with strength relative to defaultLevel and is clamped to 0.2..0.5 s. Level 6
    /// gives 0.2 * 6/3 = 0.4 s; level 9 gives 0.6, clamped to 0.5. Calling again mid-shake restarts
    /// the timer with the new level.
    /// </summary>
    public void shake( float shakelevel )
    {
        isshakeCamera = true;
        shakeLevel = shakelevel;
        float delta = shakelevel / defaultLevel;
        shakeTime = setShakeTime * delta;
        if (shakeTime > 0.5f)
            shakeTime = 0.5f;
        if (shakeTime < 0.2f)
            shakeTime = 0.2f;
    }

    /// <summary>
    /// Starts an eased zoom out to size 3. The slowdown a = v²/(2d) makes a start speed of 0.2 stop
    /// exactly after distance d. If that stop time v/a is under 1 s, the speed becomes a·1. The
    /// extra 0.05 makes the stopping distance longer than d, so Update's clamp at 3 ends the zoom.
    /// Example: from 2.7, d = 0.3, a ≈ 0.0667, v/a = 3, so the speed stays 0.2 and becomes 0.25.
    /// </summary>
    public void strechFar()
    {
        float target = 3f;
        mSizeSpd = 0.2f;
        float dDis = Mathf.Abs(target - mDynamicSize);
        // A zero distance returns before the division by 2 * dDis.
        if (dDis <= 0)
            return;
        mSizeSpdA =  mSizeSpd * mSizeSpd / (2 * dDis);
        float time = 1;

        float tsize = mSizeSpd / mSizeSpdA;
        if (tsize < time)
            mSizeSpd = mSizeSpdA * time;

        mSizeSpd += 0.05f;
    }


    /// <summary>
    /// Same computation toward 2.7, with the speed negated at the end so the size shrinks until
    /// Update stops it at mSize.
    /// </summary>
    public void strechNear()
    {
        float target = 2.7f;
        mSizeSpd = 0.2f;
        float dDis = Mathf.Abs(target - mDynamicSize);
        if (dDis <= 0)
            return;
        mSizeSpdA = mSizeSpd *mSizeSpd / (2 * dDis);
        float time = 1;

        float tsize = mSizeSpd / mSizeSpdA;
        if (tsize < time)
            mSizeSpd = mSizeSpdA * time;

        mSizeSpd += 0.05f;

        mSizeSpd = -mSizeSpd;
    }
    public void OnApplicationPause()
    {
        if (!Config.mApplicationFirstLauch)
        {
            FaceBookUtils fbUtils;
            fbUtils = FaceBookUtils.FaceBookInstance;
            // AdsScript.adsDataCallback handles the reply; the app's bundle identifier is sent as
            // the game parameter.
            StartCoroutine(HttpUtils.GET(Config.mServerUrl + "/adsManager/servlet/getAdsRamData?game=" + Application.bundleIdentifier, null, new HttpUtils.httpCallBack(AdsScript.adsDataCallback)));
            AdsScript.initAds();

            Config.mApplicationFirstLauch = true;
            Application.targetFrameRate = 50;
            
            if (Application.platform == RuntimePlatform.Android)
            {
                //分辨率调整
                if (scaleWidth == 0 && scaleHeight == 0)
                {
                    int screenWidth = Screen.currentResolution.width;
                    int screenHeight = Screen.currentResolution.height;

                    int resWidth = 960;
                    int resHeitht = 540;

                    float resolutionScale = (float)resWidth / (float)resHeitht;
                    float ScreenScale = (float)screenWidth / (float)screenHeight;

                    if (resolutionScale < ScreenScale)
                    {
                        resWidth = Mathf.FloorToInt(resHeitht * ScreenScale);
                    }
                    else if (resolutionScale > ScreenScale)
                    {
                        resHeitht = Mathf.FloorToInt(resWidth / ScreenScale);
                    }

                    float resScale = (float)resWidth / (float)screenWidth;
                    if (resScale < 1)
                    {
                        scaleWidth = resWidth;
                        scaleHeight = resHeitht;
                    }
                }

                if (scaleWidth > 0 && scaleHeight > 0)
                {
                    // An even width gets 1 added and an odd width gets 1 taken away, so 1080x540
                    // is applied as 1081x540.
                    if (scaleWidth % 2 == 0)
                        scaleWidth = scaleWidth  + 1 ;
                    else
                        scaleWidth = scaleWidth -1 ;
                    Screen.SetResolution(scaleWidth, scaleHeight, true);
                }
            }
        }
        else
        {
            // Later calls toggle mApplicationPause. The first one stores UTC seconds since the
            // Unix epoch in mExitTime and saves.
            if (!Config.mApplicationPause)
            {
                Config.mApplicationPause = true;
                lormeRel.PlayerData.mExitTime = (System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds;
                lormeRel.PlayerData.savtoFile();
            }
            else
            {
                Config.mApplicationPause = false;
                // On resume, the seconds since mExitTime are taken off both task timers, then the
                // expiry cycle from Update runs once. A long pause therefore moves each slot
                // forward by at most one step.
                System.TimeSpan dday = System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
                double curTime = dday.TotalSeconds;
                double deltaTime = curTime - lormeRel.PlayerData.mExitTime;

                lormeRel.PlayerData.mTaskLevelTime0 -= (float)deltaTime;
                lormeRel.PlayerData.mTaskLevelTime1 -= (float)deltaTime;
                if (lormeRel.PlayerData.mTaskLevelTime0 <= 0)
                {
                    if (lormeRel.PlayerData.mTaskLevelId0 >= 0)
                    {
                        lormeRel.PlayerData.mTaskLevelId0 = -1;
                        lormeRel.PlayerData.mTaskLevelTime0 = Config.TaskLevel_Delta0;
                    }
                    else
                    {
                        lormeRel.PlayerData.mTaskLevelTime0 = Config.TaskLevelDis_Delta;
                        lormeRel.PlayerData.getEnableTaskLevel(level_Type.level_reward1);
                        if (lormeRel.PlayerData.mTaskLevelId0 < 0)
                            lormeRel.PlayerData.mTaskLevelTime0 = Config.TaskLevel_Delta0;
                    }
                }

                if (lormeRel.PlayerData.mTaskLevelTime1 <= 0)
                {
                    if (lormeRel.PlayerData.mTaskLevelId1 >= 0)
                    {
                        lormeRel.PlayerData.mTaskLevelId1 = -1;
                        lormeRel.PlayerData.mTaskLevelTime1 = Config.TaskLevel_Delta1;
                    }
                    else
                    {
                        lormeRel.PlayerData.mTaskLevelTime1 = Config.TaskLevelDis_Delta;
                        lormeRel.PlayerData.getEnableTaskLevel(level_Type.level_reward2);
                        if (lormeRel.PlayerData.mTaskLevelId1 < 0)
                            lormeRel.PlayerData.mTaskLevelTime1 = Config.TaskLevel_Delta1;
                    }
                }
            }
        }
    }
    


}
