/*
 * Drives the battle-screen HUD, copying static player state (gold, diamonds, grenades, health
 * potions, weapon ammo) into widgets and turning button presses into purchases, grenade throws,
 * reloads, weapon swaps and free weapon trials on the player component that Start looks up. Start
 * must run before most other methods, because it caches the Spine components and mPlayer.
 * setLittleMap must run before the first FixedUpdate, which reads mMinCanmera on every physics
 * step. Buy paths use Config.mGameState as a lock: they open a dialog only while it is Runing and
 * then set it to BuyDialog. Spine completion events drive the follow-ups, such as releasing the
 * reload lock, looping the hurt effect, flying the box icon, destroying cloned panels and loading
 * the Settlement scene.
 */
using UnityEngine;
using System.Collections;
using lormeRel;
using UnityEngine.UI;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System.Text;
using System;
using UnityEngine.Events;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace ixbeNex
{
    public class BattleUi:BaseUI
    {
        [Tooltip("血条图片")]
        public GameObject mHpImage;
		[Tooltip("能量条图片")]
        public GameObject mSkillImage;
        [Tooltip("血量文字")]
        public GameObject mHpTextObj;
        [Tooltip("现金文字")]
        public GameObject mGoldTextObj;
        [Tooltip("金币文字")]
        public Text mTxtDiamond;
        [Tooltip("当前使用的枪支Icon")]
        public GameObject mCurGunIocn;
        [Tooltip("子弹数量对象")]
        public GameObject mBulletNumObject;
        [Tooltip("子弹价格对象")]
        public GameObject mBulletPriceObject;
        [Tooltip("炸弹数量对象")]
        public GameObject mTextBomb1Obj;
        [Tooltip("减速弹数量对象")]
        public GameObject mTextBomb2Obj;
        [Tooltip("上子弹动画")]
        public GameObject mBulletEffect;
        [Tooltip("主角受伤动画")]
        public GameObject mRoleHurt;
        [Tooltip("任务描述")]
        public Text mTxtTaskDes; //显示剧情的文字对象
        [Tooltip("显示任务的面板")]
        public GameObject mTaskMsgObj; // 显示任务的面板对象
        [Tooltip("任务面板上的文字")]
        public Text mTaskMsgTxt; // 任务面板上的对象
        [Tooltip("拾取道具spine动画")]
        public GameObject mGetPropEft;
        /// <summary>
        /// Cached from mGetPropEft in Start and restarted by ShowGetProp each time the main pickup
        /// banner is free.
        /// </summary>
        private SkeletonGraphic mPropEft; //加获得道具的动画
        [Tooltip("道具拾取的文字")]
        public Text mGetPropTxt; //拾取道具的文本
        [Tooltip("获得宝箱动画")]
        public SkeletonGraphic mBoxEft; //获得宝箱动画
        [Tooltip("获得宝箱动画中文")]
        public SkeletonGraphic mBoxEftCh; //获得宝箱动画
        [Tooltip("获得宝箱图标")]
        public Image mBoxIcon;
        [Tooltip("宝箱图标动画")]
        public Image mBoxIocnTemp;
        [Tooltip("任务结束动画")]
        public SkeletonGraphic mMissionEndEft; //任务结束的时候spine动画
        [Tooltip("任务结束动画中文")]
        public SkeletonGraphic mMissionEndEftCh; //任务结束的时候spine动画

        [HideInInspector]
        public GameObject mTeachObj;
        [Tooltip("血瓶数量")]
        public Text mHptxt;
        [Tooltip("游戏的文字提示框背景")]
        public Image mMsgBg;
        [Tooltip("游戏的文字提示框")]
        public Text mTxtMsg;
        [Tooltip("杀敌数的文字框")]
        public Text mTxtKill;
        [Tooltip("子弹数量过少")]
        public Text mTxtLowBullet;
        [Tooltip("教学提示面板")]
        public Image mAtkTips;
        [Tooltip("任务详情信息文本")]
        public Text mCivilianMsg;
        [Tooltip("boss血条")]
        public Image mBossHp;
        // 免费武器(觉醒)免费使用时间
        Text mFreeGunTime;
        /// <summary>
        /// Set when the low-ammo blink sequence is created and never cleared in this class, so that
        /// sequence is built at most once per HUD instance.
        /// </summary>
        bool mshowLowBullet = false;
        /// <summary>
        /// Filled in Awake so that it is ready before any ammo check; the buy-ammo arrow is placed
        /// relative to its world position.
        /// </summary>
        RectTransform mBuletBg;

        [HideInInspector]
		public GameObject mEventSystem;
        [HideInInspector]
        public playerContral mPlayer;
        /// <summary>
        /// Holds one entry per equipped weapon slot, filled by initGunState.
        /// </summary>
        GameObject[] mGunNumPoint;

        SkeletonGraphic mBulletEft;
        SkeletonGraphic mHurtEft;
        SkeletonGraphic mTaskMsgEft;

        /// <summary>
        /// Stays null until setLittleMap runs, and FixedUpdate dereferences it on every physics
        /// step.
        /// </summary>
        Camera mMinCanmera;
        /// <summary>
        /// Reload-animation lock: showBulletEft sets it and bulletEftAnimaOver clears it when the
        /// Spine animation completes.
        /// </summary>
        bool mIsChangeBullet;

        GameObject MapLoading;

        /// <summary>
        /// Created lazily the first time ammo runs low, and only toggled on and off after that.
        /// </summary>
        GameObject buyBuletArrow;

        /// <summary>
        /// While false, a hurt animation is still playing and showHurtEft will not restart it.
        /// </summary>
        bool mCanupdatehurtEft = true;

        /// <summary>
        /// Counts every box shown by showGetBox; BoxEftComplete displays the value it has reached
        /// by the end of the icon flight.
        /// </summary>
        int mBoxNum; // 获得宝箱的个数

        Sequence bulletBgAction;

        /// <summary>
        /// Holds cloned panels that wait for their own Spine animation to finish before
        /// destoryOnComplete removes and destroys them.
        /// </summary>
        List<GameObject> mRemovedObject = new List<GameObject> ();

        private void Awake ()
        {
            // Runs before Start, so the ammo background is resolved before initGunState or any
            // ammo refresh can need it.
            mBuletBg = (RectTransform)transform.Find ("img_gunbg_1").FindChild ("img_gunbg_3");
        }
		// Use this for initialization
		void Start () {
			mEventSystem = GameObject.Find("EventSystem");


            mBulletEft = mBulletEffect.GetComponent<SkeletonGraphic> ();
            mHurtEft = mRoleHurt.GetComponent<SkeletonGraphic> ();
            mRoleHurt.SetActive (false);
            mTaskMsgEft = mTaskMsgObj.GetComponent<SkeletonGraphic> ();
            mPropEft = mGetPropEft.GetComponent<SkeletonGraphic> ();

            // The player is found by the object name stored in Config; if no active object has
            // that name, GetComponent is called on null and Start throws.
            mPlayer = GameObject.Find (Config.mcurBattleRoleObjectName).GetComponent<playerContral> ();

            // Must come before any gun-icon or ammo refresh, because it builds mGunNumPoint from
            // the equipped slots.
            initGunState (); //初始化枪支数量

            updateGold (); //刷新钱
            updateCrystal (); //刷新棒棒糖
            updateBomb1Num (); //刷新炸弹数量
            updateBomb2Num (); //刷新减速弹数量

            updateHpNum ();
            mBulletEffect.SetActive (false);
            // Only the two Chinese locales override the kill-counter title; other locales keep the
            // prefab text.
            if (Config.resType == res_Location.res_Location_cht) {
                transform.FindChild ("Text_killTitle").GetComponent<Text> ().text = "消滅僵屍數量:";
            } else if (Config.resType == res_Location.res_Location_ch) {
                transform.FindChild ("Text_killTitle").GetComponent<Text> ().text = "消灭僵尸数量:";
            }
        
            // 免费试用武器，选关解锁时，先做在这
            Image freeGunImg = transform.FindChild ("wpbg").GetComponent<Image> ();
            Button freeGunBtn = transform.FindChild ("btnwp").GetComponent<Button> ();
            mFreeGunTime = freeGunBtn.transform.FindChild ("times").GetComponent<Text> ();
            freeGunImg.gameObject.SetActive (false);
            freeGunBtn.gameObject.SetActive (false); // 先隐藏该按钮
        

            // 教新手
            if (!PlayerData.mIsTeachGame0) {
                Transform battleBg1 = transform.FindChild ("img_battlebg_1");
                Transform battleBg2 = transform.FindChild ("img_battlebg_2");
                if (battleBg1 != null) {
                    battleBg1.gameObject.SetActive (false);
                }
                if (battleBg2 != null) {
                    battleBg2.gameObject.SetActive (false);
                }
                transform.FindChild ("img_gunbg_1").gameObject.SetActive (false);
                transform.FindChild ("btn_prop_1").gameObject.SetActive (false);
                transform.FindChild ("btn_prop_2").gameObject.SetActive (false);
                transform.FindChild ("btn_prop_3").gameObject.SetActive (false);
                transform.FindChild ("btnaddhp").gameObject.SetActive (false);
                transform.FindChild ("img_gold_1").FindChild ("btn_gold_1").gameObject.SetActive (false);
            }

            // Once the attack tutorial is done and level 3 or higher is open, the tip panel is
            // destroyed. Later code that reaches mAtkTips then finds a destroyed object.
            if (Config.mIsTeachAtk&& PlayerData.OpenedLevel >= 3) {
                Destroy ((mAtkTips.gameObject));
            }

            reflshShoot ();

            //新手教程第0关换装备
            if (PlayerData.OpenedLevel == 2) {
                if (PlayerData.mCurFightLevel == 2 && Config.isteachChangeContral == false) {
                    Config.isteachChangeContral = true;
                    Config.isteachingChangeContral = true;
                    GameObject con1 = transform.FindChild ("img_battlebg_1").gameObject;
                    JoyStick joy1 = con1.GetComponent<JoyStick> ();
                    joy1.enabled = false;

                    GameObject con2 = transform.FindChild ("img_battlebg_2").gameObject;
                    JoyStick joy2 = con2.GetComponent<JoyStick> ();
                    joy2.enabled = false;
                    GameObject teachArrow = Instantiate (Resources.Load<GameObject> ("Prefabs/teachArrow"));
                    RectTransform arrowRect = teachArrow.GetComponent<RectTransform> ();
                    arrowRect.parent = transform;
                    arrowRect.localPosition = Vector2.zero;
                
                
                    Vector2 to = new Vector2 (439, 248);
                    arrowRect.DOLocalMove (to, 0.5f);
                    arrowRect.localScale = Vector3.one * 2.5f;
                    arrowRect.DOScale (Vector3.one, 0.5f);
                    mTeachObj = teachArrow;
                }
            }
        }
        void FixedUpdate ()
        {
            // Follows the player's x and y at a fixed depth of -5 for the minimap camera. This
            // needs setLittleMap to have run first.
            Vector3 pos = mPlayer.transform.position;
            pos.z = -5;
            mMinCanmera.transform.position = pos;
        }

        //刷新右边12345按钮文字显示
        public void reflshShoot ()
        {
            // With auto-aim on, the aim button is made invisible by clearing its colour (the
            // object stays active) and the pad background gets a different sprite. Turning
            // auto-aim off restores white and the other sprite.
            Image shootUi = transform.FindChild ("img_battlebg_2").GetComponent<Image> ();

            if (Config.mAutoContral) { //自动瞄准按钮不可见
                Image shootImg = shootUi.transform.FindChild ("img_battlebutton_2").GetComponent<Image> ();
                shootImg.color = Color.clear;
                shootUi.sprite = Resources.Load<Sprite> ("UITexture/battle/battle_bg_9");
            } else {
                Image shootImg = shootUi.transform.FindChild ("img_battlebutton_2").GetComponent<Image> ();
                shootImg.color = Color.white;
                shootUi.sprite = Resources.Load<Sprite> ("UITexture/battle/battle_bg_1");
            }
        }

        /// <summary>
        /// 免费武器 显示免费试用———— 起点是第11个枪械（第2小关）
        /// </summary>
		public void showFreeGun ()
		{
			// The widgets are looked up again here, so this works whether or not Start has already
			// cached mFreeGunTime.
			Image freeGunImg = transform.FindChild ("wpbg").GetComponent<Image> ();
			Button freeGunBtn = transform.FindChild ("btnwp").GetComponent<Button> ();
			mFreeGunTime = freeGunBtn.transform.FindChild ("times").GetComponent<Text> ();

			// A trial is offered only on the newest opened level, either level 2 with weapon 10
			// not owned or level 5 or 6 with weapon 25 not owned. On level 2 with weapon 10
			// already owned, control falls into the second branch, which matches nothing, so
			// nothing is shown.
			if (PlayerData.mCurFightLevel == PlayerData.OpenedLevel && PlayerData.mCurFightLevel == 2 && !PlayerData.isGetWeapon(10)) {
                Config.mIsUseFreeGun = true; //标记开启了免费用枪
				freeGunImg.gameObject.SetActive (true);
				freeGunBtn.gameObject.SetActive (true);
				// The halo rotates 180 degrees every 2 s, linearly and without end, using the loop
				// count of -1.
				Tweener rotate2 = freeGunImg.transform.DOLocalRotate (new Vector3 (0, 0, 180), 2f, RotateMode.Fast);
				rotate2.SetLoops (-1);
				rotate2.SetEase (Ease.Linear);

				// Each call adds another click listener, so calling this more than once makes
				// keyUseFreeGun fire more than once per click.
				freeGunBtn.onClick.AddListener (keyUseFreeGun);

                mFreeGunTime.text = "Free Trial";



				//进入界面后播放武器出现
				Vector3 tlocalpos1 = freeGunImg.transform.localPosition;
				Vector3 tlocalpos2 = freeGunBtn.transform.localPosition;
				freeGunImg.transform.localPosition = Vector3.zero; //把武器移到中心
				freeGunBtn.transform.localPosition = Vector3.zero; //把武器移到中心
				freeGunBtn.transform.DOScale (Vector3.one * 2, 0.3f);
				freeGunImg.transform.DOScale (Vector3.one * 2, 0.3f);
				Tweener scaleAction1 = freeGunImg.transform.DOScale (Vector3.one, 0.5f);
				Tweener scaleAction2 = freeGunBtn.transform.DOScale (Vector3.one, 0.5f);
				Tweener moveAction1 = freeGunImg.transform.DOLocalMove (tlocalpos1, 0.5f);
				Tweener moveAction2 = freeGunBtn.transform.DOLocalMove (tlocalpos2, 0.5f);
				scaleAction1.SetDelay (1.3f);
				scaleAction2.SetDelay (1.3f);
				moveAction1.SetDelay (1.3f);
				moveAction2.SetDelay (1.3f);
			}
            else if (PlayerData.mCurFightLevel == PlayerData.OpenedLevel)
            { // 从第5小关和第6小关开始各个武器免费试用
                // Same trial as above for weapon 25, with a different button sprite.
                if (PlayerData.mCurFightLevel == 5 || PlayerData.mCurFightLevel == 6)
                {
                    if (!PlayerData.isGetWeapon(25))
                    {
                        Config.mIsUseFreeGun = true; //标记开启了免费用枪
                        freeGunImg.gameObject.SetActive(true);
                        freeGunBtn.gameObject.SetActive(true);
                        Tweener rotate2 = freeGunImg.transform.DOLocalRotate(new Vector3(0, 0, 180), 2f, RotateMode.Fast);
                        rotate2.SetLoops(-1);
                        rotate2.SetEase(Ease.Linear);

                        freeGunBtn.onClick.AddListener(keyUseFreeGun);

                        freeGunBtn.GetComponent<Image>().sprite = Resources.Load<Sprite>("UITexture/battle/battle_free_3");
                        mFreeGunTime.text = "Free Trial";



                        //进入界面后播放武器出现
                        Vector3 tlocalpos1 = freeGunImg.transform.localPosition;
                        Vector3 tlocalpos2 = freeGunBtn.transform.localPosition;
                        freeGunImg.transform.localPosition = Vector3.zero; //把武器移到中心
                        freeGunBtn.transform.localPosition = Vector3.zero; //把武器移到中心
                        freeGunBtn.transform.DOScale(Vector3.one * 2, 0.3f);
                        freeGunImg.transform.DOScale(Vector3.one * 2, 0.3f);
                        Tweener scaleAction1 = freeGunImg.transform.DOScale(Vector3.one, 0.5f);
                        Tweener scaleAction2 = freeGunBtn.transform.DOScale(Vector3.one, 0.5f);
                        Tweener moveAction1 = freeGunImg.transform.DOLocalMove(tlocalpos1, 0.5f);
                        Tweener moveAction2 = freeGunBtn.transform.DOLocalMove(tlocalpos2, 0.5f);
                        scaleAction1.SetDelay(1.3f);
                        scaleAction2.SetDelay(1.3f);
                        moveAction1.SetDelay(1.3f);
                        moveAction2.SetDelay(1.3f);
                    }
                }
            }
        }

        // 点击购买免费武器
        public void keyUseFreeGun()
        {
            // Works only while the game is running, so repeated taps cannot stack trial dialogs.
            // The state stays BuyDialog until useFreeGun resets it to Runing.
            if (Config.mGameState != Game_State.Game_State_Runing)
            {
                return;
            }

            Config.mGameState = Game_State.Game_State_BuyDialog;
            mPlayer.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            mPlayer.DisJoyStick();

            // Two different analytics events are sent, depending on whether a trial is already
            // flagged active.
            if (!Config.mIsUseFreeGun)
            { // 还没使用免费试用
                androidMethd.onEvent("clickTrialWeapon", "param,1");//点击trail
            }
            else
            { // 激活试用
                androidMethd.onEvent("clickTrialWeaponSell", "param,1");
            }
              
            Camera.main.SendMessage("playClickSound");
            // The prefab is loaded from the path under Config.mResRoottPath, the same way as the
            // other dialogs.
            GameObject dialog = Instantiate(Resources.Load<GameObject>("Prefabs/" + Config.mResRoottPath + "TrialDialog"));
            WeaponTrialDialog wt = dialog.GetComponent<WeaponTrialDialog>();
            // Uses the same level rules as showFreeGun to pick the offered weapon. If neither rule
            // matches, weaponIdx keeps whatever value the prefab holds.
            if (PlayerData.mCurFightLevel == PlayerData.OpenedLevel && PlayerData.mCurFightLevel == 2)
            {
                wt.weaponIdx = 10;
            }
            else if (PlayerData.mCurFightLevel == PlayerData.OpenedLevel)
            { // 从第5小关和第6小关开始各个武器免费试用
                if (PlayerData.mCurFightLevel == 5 || PlayerData.mCurFightLevel == 6)
                {
                    wt.weaponIdx = 25;
                }
            }
            // The dialog calls back with the weapon index, and useFreeGun then grants the gun and
            // resumes play.
            wt.useCallback += useFreeGun;
        }
        // 免费使用该武器(先使用了，成功不成功的回调再做处理 )
        public void useFreeGun(int idx)//免费使用武器
        {
            // Ammo grant: 100 rounds by default, 300 for weapon 25, and 1000 when the weapon is
            // already owned, which overrides both. For example, weapon 25 not owned gives 300, and
            // weapon 10 owned gives 1000.
            int bulletNum = 100;
            if (idx == 25)
            {
                bulletNum = 300;
            }
            // Owning the weapon ends the trial offer, so the trial button, halo and timer are
            // hidden at once.
            if (PlayerData.isGetWeapon(idx))
            {
                bulletNum = 1000; //如果已拥有这把枪，那么送的子弹多点
                mFreeGunTime.gameObject.SetActive(false);
                Image freeGunImg = transform.FindChild("wpbg").GetComponent<Image>();
                Button freeGunBtn = transform.FindChild("btnwp").GetComponent<Button>();
                freeGunImg.gameObject.SetActive(false);
                freeGunBtn.gameObject.SetActive(false);
            }
            Config.mGameState = Game_State.Game_State_Runing;
            Config.mIsUseFreeGun = true; //标记开启了免费用枪
            // A TriedGunIdx of -1 means no trial gun is held, so the weapon is picked up with the
            // computed ammo. Otherwise the held trial gun always gets 1000 rounds, whatever
            // bulletNum was computed, and the display is refreshed.
            if (mPlayer.TriedGunIdx == -1)
            {
                mPlayer.PickUpGun(idx, bulletNum);
            }
            else
            {
                mPlayer.CurTriedGun.BulletNum += 1000;
                updateBulletNum(mPlayer.CurUsedGun);
            }
           
        }


		/// <summary>
		/// Counts the trial timer down by frame time while a trial is active, and rewrites the
		/// countdown label each frame.
		/// </summary>
		void Update(){
			//计时
			if (Config.mIsUseFreeGun && Config.mTrialUseTime >= 0) {
				Config.mTrialUseTime -= Time.deltaTime;
				// The cast applies before the division, so hour holds whole minutes and minute
				// holds leftover seconds. For example, 125.7 s becomes 125, which gives 2 and 5,
				// shown as "02:05" under the heading line.
				int hour = (int)Config.mTrialUseTime / 60;
				int minute = (int)Config.mTrialUseTime % 60;
				string str = "Flash Sale";
				str += Environment.NewLine;
				if (hour < 10) {
					str += "0";
				}
				str += hour;
				str += ":";
				if (minute < 10) {
					str += "0";
				}
				str += minute;
				mFreeGunTime.text = str;
			} else if (Config.mIsUseFreeGun && Config.mTrialUseTime < 0) {
				if (mFreeGunTime.gameObject.activeSelf) {
					mFreeGunTime.gameObject.SetActive (false);
					Image freeGunImg = transform.FindChild ("wpbg").GetComponent<Image> ();
					Button freeGunBtn = transform.FindChild ("btnwp").GetComponent<Button> ();
					freeGunImg.gameObject.SetActive (false);
					freeGunBtn.gameObject.SetActive (false);
				}
			}
		}

        public void showBulletEft()
        {
            // Skipped when no gun has been picked up, or while a reload animation is still
            // playing.
            if (Config.mIsGetGun == false)
            {
                return;
            }
            if (mIsChangeBullet == true)
            {
                return;
            }
            mIsChangeBullet = true;
            mBulletEffect.SetActive(true);
            mBulletEft.startingAnimation = "animation";
            mBulletEft.Initialize(true);
            // The animation is sped up or slowed down to span exactly the player's reload time.
            // For example, a 1.2 s clip with mBulletTime of 0.6 gets a TimeScale of 2. An
            // mBulletTime of zero would give an infinite scale.
            float animaTime = mBulletEft.AnimationState.GetCurrent(0).Animation.Duration;
            float ti = animaTime / mPlayer.mBulletTime;
            mBulletEft.AnimationState.GetCurrent(0).TimeScale = ti;
            // The handler is attached after Initialize(true), because that call builds the
            // animation state being listened to.
            mBulletEft.AnimationState.Complete += bulletEftAnimaOver;
            Camera.main.SendMessage("playeSound", mPlayer.CurWeaponData.mLoadBulletSound); //音效位置
           
        }

        public void updateCiviLianMsg(string msg)
        {
            mCivilianMsg.text = msg;
        }


        /// <summary>
        /// Releases the reload lock so that the next reload can play. Until this fires,
        /// showBulletEft ignores calls.
        /// </summary>
        public void bulletEftAnimaOver(TrackEntry entry)
        {
            mIsChangeBullet = false;
        }

        public void setLittleMap ()
        {
            // Must be called before FixedUpdate first runs, because FixedUpdate moves this camera
            // without a null check.
            mMinCanmera = GameObject.Find ("minMapCramer").GetComponent<Camera> ();
        }

        //初始化枪支状态
        public void initGunState ()
        {
            // The gun icon is excluded from raycasts so that it does not block touches meant for
            // the controls under it.
            Image gunIcon = mCurGunIocn.GetComponent<Image> ();
            gunIcon.raycastTarget = false;
            //计算当前账号枪支数量，数量不同数量指示点也不同
            PlayerRole role = PlayerData.mListRole [PlayerData.mCurUsedPlayIdx];
            int gunNum = 0;
            // Slots holding -1 are empty, so gunNum counts the equipped weapons.
            for (int i = 0; i < role.mCurUsedWeapon.Length; i++) {
                if (role.mCurUsedWeapon [i] != -1) {
                    gunNum++;
                }
            }
            mGunNumPoint = new GameObject[gunNum];
            string[] pointName = {
                "img_battle1",
                "img_battle2",
                "img_battle3"
            };
            // One gun uses the first indicator and removes both switch objects. Two guns use the
            // first and third indicators. Any other count takes the three-indicator layout.
            if (gunNum == 1) {
                mGunNumPoint [0] = GameObject.Find (pointName [0]);

                Destroy (GameObject.Find ("btn_gunbg_1"));
                Destroy (GameObject.Find ("btn_gunbg_2"));
            } else if (gunNum == 2) {
                mGunNumPoint [0] = GameObject.Find (pointName [0]);
                mGunNumPoint [1] = GameObject.Find (pointName [2]);
            } else {
                mGunNumPoint [0] = GameObject.Find (pointName [0]);
                mGunNumPoint [1] = GameObject.Find (pointName [1]);
                mGunNumPoint [2] = GameObject.Find (pointName [2]);
            }
        }

        public void BtnChangeGunLeft ()
        {
            // false and true choose the direction passed to the player's weapon switch; both play
            // the same chamber sound.
            mPlayer.changeGun (false);
            Camera.main.SendMessage ("playeSound", "reload_SMGChamber");
        }

        public void BtnChangeGunRight ()
        {
            mPlayer.changeGun (true);
            Camera.main.SendMessage ("playeSound", "reload_SMGChamber");
        }

        public void updateGunIcon (int idx)
        {
            PlayerRole role = PlayerData.mListRole [PlayerData.mCurUsedPlayIdx];
            // idx is a slot index. It maps through the role's equipped list to a global weapon
            // index, then to the owned weapon record, then to its static definition in
            // Config.mWeapons.
            int globalIdx = role.mCurUsedWeapon [idx];
            playerWeapon wp = PlayerData.getWeaponByGetIdx (globalIdx);
            structWeapon weapon = Config.mWeapons [wp.mWeaponId];

            Image gunIcon = mCurGunIocn.GetComponent<Image> ();
            gunIcon.sprite = Resources.Load<Sprite> (weapon.mIcon);
            gunIcon.SetNativeSize ();

            //更新枪械价格
            mBulletPriceObject.SetActive (true);
            Text txt = mBulletPriceObject.GetComponent<Text> ();
            // The price label is localised. The default format joins the numbers with no leading
            // space, so a pack of 30 at 100 reads "30For $100".
            if (Config.resType == res_Location.res_Location_cht) {
                txt.text = "現金" + Config.getBulletPrice ((int)weapon.mGunType) + "子彈" + Config.getBulletSellNum ((int)weapon.mGunType);
            } else if (Config.resType == res_Location.res_Location_ch) {
                txt.text = "现金" + Config.getBulletPrice ((int)weapon.mGunType) + "子弹" + Config.getBulletSellNum ((int)weapon.mGunType);
            } else {
                txt.text = string.Empty + Config.getBulletSellNum ((int)weapon.mGunType) + "For $" + Config.getBulletPrice ((int)weapon.mGunType);
            }
            updateBulletNum (idx);
        }

        public void updateBulletNum (int idx)
        {
            PlayerRole role = PlayerData.mListRole [PlayerData.mCurUsedPlayIdx];
            int globalIdx = role.mCurUsedWeapon [idx];
            playerWeapon wp = PlayerData.getWeaponByGetIdx (globalIdx);
            Text txt = mBulletNumObject.GetComponent<Text> ();
            // Shows rounds in the magazine against reserve rounds, for example "12/90", and then
            // re-runs the low-ammo check.
            txt.text = string.Empty + wp.BulletNumInCharger + "/" + wp.BulletNum;
            cheackBullet (wp);
        }

        public void updateBulletNum (playerWeapon wp)
        {
            Text txt = mBulletNumObject.GetComponent<Text> ();
            txt.text = string.Empty + wp.BulletNumInCharger + "/" + wp.BulletNum;
            cheackBullet (wp);
        }

        void cheackBullet (playerWeapon wp)
        {
            // Ammo counts as low when the reserve is no more than one full magazine, for example
            // 30 or fewer reserve rounds for a 30-round magazine. The trial gun is excluded,
            // because its buy button throws it away instead of buying ammo.
            if (wp.BulletNum <= wp.getMaxBulletNumInCharge () && mPlayer.TriedGunIdx != mPlayer.UsedGunIdx) {
                if (!mTxtLowBullet.gameObject.activeSelf) {
                    mTxtLowBullet.gameObject.SetActive (true);
                }
                if (!mshowLowBullet) {
                    mshowLowBullet = true;
                    // Blinks by fading out and back in over 0.2 s each. The sequence loops 1000000
                    // times and keeps running on the text even while it is hidden.
                    Tweener fadeOut = mTxtLowBullet.DOFade (0.0f, 0.2f);
                    Tweener fadeIn = mTxtLowBullet.DOFade (1.0f, 0.2f);
                    Sequence mSequence4 = DOTween.Sequence ();
                    mSequence4.Append (fadeOut);
                    mSequence4.Append (fadeIn);
                    mSequence4.SetLoops (1000000);
                }

                if (buyBuletArrow == null) {
                    // The arrow pointing at the buy-ammo button is built once, as a looping Spine
                    // animation at 0.8 scale placed 24 units above the ammo background. Later
                    // low-ammo states only reactivate it.
                    GameObject teachArrow = Instantiate (Resources.Load<GameObject> ("Prefabs/teachArrow"));
                    SkeletonGraphic skeleton = teachArrow.GetComponent<SkeletonGraphic> ();
                    skeleton.startingAnimation = "animation";
                    skeleton.startingLoop = true;
                    skeleton.Initialize (true);
                    RectTransform arrowRect = teachArrow.GetComponent<RectTransform> ();
                    arrowRect.parent = gameObject.transform;
                    Vector3 pos = mBuletBg.position;
                    pos.y += 24;
                    arrowRect.position = pos;
                    arrowRect.localScale = Vector3.one * 0.8f;
                    buyBuletArrow = teachArrow;
                } else {
                    buyBuletArrow.SetActive (true);
                }
            } else {
                // The arrow is hidden only together with the warning text, that is, when the text
                // was active.
                if (mTxtLowBullet.gameObject.activeSelf) {
                    mTxtLowBullet.gameObject.SetActive (false);
                    if (buyBuletArrow != null) {
                        buyBuletArrow.SetActive (false);
                    }
                }
            }
        }

        /// <summary>
        /// Overload used for picked-up or trial weapons. A pickup hides the price label; otherwise
        /// the price always uses the non-localised format.
        /// </summary>
        public void updateGunIcon (playerWeapon wp, bool ispickup = false)
        {
            Image gunIcon = mCurGunIocn.GetComponent<Image> ();
            structWeapon weapon = wp.getWpData ();
            gunIcon.sprite = Resources.Load<Sprite> (weapon.mIcon);
            gunIcon.SetNativeSize ();

            //更新枪械价格
            if (!ispickup) {
                mBulletPriceObject.SetActive (true);
                Text txt = mBulletPriceObject.GetComponent<Text> ();
                txt.text = string.Empty + Config.getBulletSellNum ((int)weapon.mGunType) + "For $" + Config.getBulletPrice ((int)weapon.mGunType);
            } else {
                mBulletPriceObject.SetActive (false);
            }
            updateBulletNum (wp);
        }

        public void updateGold ()
        {
            Text txt = mGoldTextObj.GetComponent<Text> ();
            txt.text = string.Empty + PlayerData.Gold;
        }

        public void updateCrystal ()
        {
            mTxtDiamond.text = string.Empty + PlayerData.Diamond;
        }

        /// <summary>
        /// Sets the fill to pecent, which is expected to be in 0..1, and colours the bar in three
        /// bands: red below 0.3, yellow from 0.3 to below 0.6, and green from 0.6. For example,
        /// 0.45 is yellow. Returns before touching the text if the bar object is gone.
        /// </summary>
        public void updateHpPectet (float pecent, float curHp)
        {
            if (mHpImage == null) {
                return;
            }
            Image hpBar = mHpImage.GetComponent<Image> ();// 血条进度变化
            hpBar.fillAmount = pecent;
            if (pecent < 0.3f) { //30%以下变红色
                Color mycolor = hpBar.color;
                mycolor.a = 1;
                mycolor.r = 0.98f;
                mycolor.g = 0.325f;
                mycolor.b = 0.095f;
                hpBar.color = mycolor;
            } else if (pecent < 0.6f) { //60%-30%变黄色
                Color mycolor = hpBar.color;
                mycolor.a = 0.68f;
                mycolor.r = 0.811f;
                mycolor.g = 1f;
                mycolor.b = 0.07f;
                hpBar.color = mycolor;
            } else {
                Color mycolor = hpBar.color;
                mycolor.a = 0.64f;
                mycolor.r = 0.035f;
                mycolor.g = 0.86f;
                mycolor.b = 0.211f;
                hpBar.color = mycolor;
            }
            // Hit pulse: the bar grows to 1.1x in 0.2 s and returns to 1x after a 0.2 s delay.
            // Hits that arrive while any tween is on the bar skip the pulse, so pulses never
            // stack.
            bool isTweening = DOTween.IsTweening (hpBar.rectTransform);
            if (!isTweening) {
                //血条受击动画
                hpBar.rectTransform.DOScale (1.1f, 0.2f);
                Tweener t = hpBar.rectTransform.DOScale (1, 0.2f);
                t.SetDelay (0.2f);
            }
            Text txt = mHpTextObj.GetComponent<Text> ();
            // Health is truncated for display, so 57.9 shows as 57.
            txt.text = string.Empty + (int)curHp;
        }

        public void showHurtEft() {

            if (mRoleHurt.activeSelf == false) {
                mRoleHurt.SetActive (true);
            }
            // Starts the hurt animation only when none is running. Initialize(true) rebuilds the
            // state, so the completion handler is attached afresh.
            if (mCanupdatehurtEft) {
                mCanupdatehurtEft = false;
                mHurtEft.Initialize (true);
                mHurtEft.AnimationState.Complete += hurtEftComplete;
                mHurtEft.AnimationState.TimeScale = 1;
            }
        }

        /// <summary>
        /// While the player is at or below 25% health, each completion replays the effect at half
        /// speed and attaches itself again, which keeps the effect looping until health rises above
        /// that level.
        /// </summary>
        public void hurtEftComplete(TrackEntry entry) {
            mCanupdatehurtEft = true;
            if (mPlayer.HpPecent () <= 0.25f) {
                mHurtEft.Initialize (true);
                mHurtEft.AnimationState.Complete += hurtEftComplete;
                mHurtEft.AnimationState.TimeScale = 0.5f;
            }
        }

        //购买子弹的时候时候显示教学
        public void showBuyBulletTeach ()
        {
            // The tip panel is reused to point at the buy button: its text is localised, it is
            // moved 50 left and 40 down, and it is scaled open on Y. Both joysticks stay disabled
            // until buyBullet re-enables them on the first purchase.
            Text tipTxt = mAtkTips.transform.FindChild ("Text").GetComponent<Text> ();
            if (Config.resType == res_Location.res_Location_en) {
                tipTxt.text = "Tap to buy bullets";
            } else if (Config.resType == res_Location.res_Location_cht) {
                tipTxt.text = "點擊購買子彈";
            } else {
                tipTxt.text = "点击购买子弹";
            }
            Vector3 pos = mAtkTips.rectTransform.localPosition;
            pos.x -= 50;
            pos.y -= 40;
            mAtkTips.rectTransform.localPosition = pos;
            mAtkTips.rectTransform.DOScaleY (1f, 0.5f);

            mPlayer.GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
            GameObject con1 = findUiByName (gameObject, "img_battlebg_1");
            JoyStick joy1 = con1.GetComponent<JoyStick> ();
            joy1.enabled = false;

            GameObject con2 = findUiByName (gameObject, "img_battlebg_2");
            JoyStick joy2 = con2.GetComponent<JoyStick> ();
            joy2.enabled = false;
        }

        public void buyBullet ()
        {
            // With the trial gun selected, this button discards that gun instead of buying ammo
            // for it.
            if (mPlayer.UsedGunIdx == mPlayer.TriedGunIdx) {
                mPlayer.ThrowGun ();
                return;
            }
            PlayerRole role = PlayerData.mListRole [PlayerData.mCurUsedPlayIdx]; 
            int globalIdx = role.mCurUsedWeapon [mPlayer.UsedGunIdx];
            playerWeapon wp = PlayerData.getWeaponByGetIdx (globalIdx);
            structWeapon weapon = Config.mWeapons [wp.mWeaponId];
            int needGold = Config.getBulletPrice ((int)weapon.mGunType);
            // The first purchase after the tutorial is free. It restores the joysticks, removes
            // the tip and saves the flag to PlayerPrefs as its string form, so the tutorial is not
            // repeated.
            if (!Config.mIsTeachedBuyBullet) {
                GameObject con1 = findUiByName (gameObject, "img_battlebg_1");
                JoyStick joy1 = con1.GetComponent<JoyStick> ();
                joy1.enabled = true;

                GameObject con2 = findUiByName (gameObject, "img_battlebg_2");
                JoyStick joy2 = con2.GetComponent<JoyStick> ();
                joy2.enabled = true;
                needGold = 0;
                Config.mIsTeachedBuyBullet = true; 
                Destroy (mAtkTips.gameObject);
                PlayerPrefs.SetString ("mIsTeachedBuyBullet", Config.mIsTeachedBuyBullet.ToString ());
                PlayerPrefs.Save ();
            }
            // Without enough gold, the shop opens, but only while the game is running; the
            // BuyDialog state then blocks another shop until BuyCashCallBack restores it.
            if (PlayerData.Gold < needGold) { //禁止连续开多个界面
                if (Config.mGameState != Game_State.Game_State_Runing) {
                    return;
                }
                Camera.main.SendMessage ("playSoundError");
                GameObject shopdialog = Instantiate (Resources.Load<GameObject> ("Prefabs/" + Config.mResRoottPath + "UI_shop1"));
                shopdialog.GetComponent<ShopDialog> ().mCallBack += BuyCashCallBack;
                Config.mGameState = Game_State.Game_State_BuyDialog;
                mPlayer.GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
                mPlayer.DisJoyStick ();
                return;
            }

            // Cash is taken (the checked price) and rounds added by the gun type's pack size;
            // achievement 16 counts the total rounds bought.
            PlayerData.Gold -= needGold;
            wp.BulletNum += Config.getBulletSellNum ((int)weapon.mGunType);
            PlayerData.setAvhiveValue (16, PlayerData.getAchiveValues (16) + Config.getBulletSellNum ((int)weapon.mGunType));
            updateBulletNum (mPlayer.UsedGunIdx);
            updateGold ();
            Camera.main.SendMessage ("playClickSound");
            // Analytics record the cash spent and the level name from Config.mLevelData.
            androidMethd.onUse ("Cash", needGold);
            androidMethd.onEvent ("buyBullet", "GameName," + Config.mLevelData [PlayerData.mCurFightLevel].mName);
        }

        void BuyCashCallBack ()
        {
            // Runs when the shop closes: it refreshes both currencies, resumes play and frees
            // assets the shop left unused.
            updateGold ();
            updateCrystal ();
            Config.mGameState = Game_State.Game_State_Runing;
            Resources.UnloadUnusedAssets ();
        }

        public void ThrowBomb ()
        {

            // With no grenades left a buy dialog is opened. The game state is checked before the
            // dialog is created, as in ThrowBomb2, so only one dialog can open.
            if (PlayerData.Bomb1 <= 0) {
                Camera.main.SendMessage ("playSoundError");
                if (Config.mGameState != Game_State.Game_State_Runing) {
                    return;
                }
                GameObject buyDialog = Instantiate (Resources.Load<GameObject> ("Prefabs/" + Config.mResRoottPath + "ui_BuyDialog"));
                buyDialog.GetComponent<BuyDialog> ().mBuyType = buyType.buyType_bomb;
                buyDialog.GetComponent<BuyDialog> ().buyCallback += buyItemCallback;

                Config.mGameState = Game_State.Game_State_BuyDialog;
                mPlayer.GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
                mPlayer.DisJoyStick ();
                return;    
            }
            // The count is reduced before the grenade spawns, and the label is refreshed after the
            // throw.
            PlayerData.Bomb1--;

            //抛炸弹的动画
            GameObject bomb = Instantiate (Resources.Load<GameObject> ("Prefabs/bomb1"));

            Vector3 originpos = mPlayer.gameObject.transform.position;
            // A z of -0.4 places the grenade in front of the player's sprite plane.
            originpos.z = -0.4f;
            bomb.transform.position = originpos;
            Rigidbody2D rg = bomb.GetComponent<Rigidbody2D> ();
            Vector3 rolation = mPlayer.gameObject.transform.rotation.eulerAngles;
            Vector2 playerPos = mPlayer.gameObject.transform.position;
            // The throw direction is the player's z rotation plus 90 degrees. For example, a
            // rotation of 0 gives an angle of 90 and the direction (0, 1). The factor 6 is removed
            // again by normalising, so every throw gets a force of 700 plus a spin torque of 15.
            float sin = Mathf.Sin ((rolation.z + 90) * Mathf.Deg2Rad);
            float cos = Mathf.Cos ((rolation.z + 90) * Mathf.Deg2Rad);

            Vector2 dir = Vector2.zero;
            dir.x = 6 * cos;
            dir.y = 6 * sin;
        
            rg.AddForce (dir.normalized * 700);
            rg.AddTorque (15);
          
            updateBomb1Num ();
            Camera.main.SendMessage ("playeSound", "player_throw_grenade");

            androidMethd.onUse ("bomb1", 1);
        }

        public void ThrowBomb2()
        {

            // Same flow as ThrowBomb for the second grenade type, with its own prefab, counter and
            // buy type. Here the state is locked before the dialog is created.
            if (PlayerData.Bomb2 <= 0)
            {
                Camera.main.SendMessage("playSoundError");
                if (Config.mGameState != Game_State.Game_State_Runing)
                {
                    return;
                }

                Config.mGameState = Game_State.Game_State_BuyDialog;
                mPlayer.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                mPlayer.DisJoyStick();
                GameObject buyDialog = Instantiate(Resources.Load<GameObject>("Prefabs/" + Config.mResRoottPath + "ui_BuyDialog"));
                buyDialog.GetComponent<BuyDialog>().mBuyType = buyType.buyType_bomb1;
                buyDialog.GetComponent<BuyDialog>().buyCallback += buyItemCallback;

                return;
            }
            PlayerData.Bomb2--;

            //抛炸弹的动画
            GameObject bomb = Instantiate(Resources.Load<GameObject>("Prefabs/bomb2"));

            Vector3 originpos = mPlayer.gameObject.transform.position;
            originpos.z = -0.4f;
            bomb.transform.position = originpos;
            Rigidbody2D rg = bomb.GetComponent<Rigidbody2D>();
            Vector3 rolation = mPlayer.gameObject.transform.rotation.eulerAngles;
            Vector2 playerPos = mPlayer.gameObject.transform.position;
            float sin = Mathf.Sin((rolation.z + 90) * Mathf.Deg2Rad);
            float cos = Mathf.Cos((rolation.z + 90) * Mathf.Deg2Rad);

            Vector2 dir = Vector2.zero;
            dir.x = 6 * cos;
            dir.y = 6 * sin;

            rg.AddForce(dir.normalized * 700);
            rg.AddTorque(15);


            updateBomb2Num();
            Camera.main.SendMessage("playeSound", "player_throw_grenade");

            androidMethd.onUse("bomb2", 1);
        }

        /// <summary>
        /// Refreshes whichever counter matches the purchased item, and always refreshes both
        /// currencies, since a purchase may be paid in either. It does not change
        /// Config.mGameState.
        /// </summary>
        void buyItemCallback (buyType type)
        {
            if (type == buyType.buyType_bomb) {
                updateBomb1Num ();
            } else if (type == buyType.buyType_bomb1) {
                updateBomb2Num ();
            } else if (type == buyType.buyType_hp) {
                updateHpNum ();
            }
            updateCrystal ();
            updateGold ();
        }

        public void updateBomb1Num ()
        {
            Text txt = mTextBomb1Obj.GetComponent<Text> ();
            txt.text = string.Empty + PlayerData.Bomb1;
        }

        public void updateBomb2Num()
        {
            Text txt = mTextBomb2Obj.GetComponent<Text>();
            txt.text = string.Empty + PlayerData.Bomb2;
        }

        //显示获得的宝箱
        public void showGetBox (System.Object obj)
        {
            // The cast throws if obj is not a structBox. The box fields are not read; each call
            // only replays the reveal animation and counts one more box.
            structBox box = (structBox)obj;
            mBoxEft.gameObject.SetActive (true);
            mBoxEft.Initialize (true);
            mBoxEft.AnimationState.Complete += BoxEftComplete;
            mBoxNum++;
        }

        //显示关卡任务
        public void showLevelTaskMsg (System.Object obj)
        {
            string msg = (string)obj;
            string currenttask = mTxtTaskDes.text;
            // An empty message hides the task box. A non-empty message reopens the box only if its
            // text was empty; otherwise visibility is left as it is and the text is replaced.
            if (msg.Length <= 0) {
                mTxtTaskDes.gameObject.transform.parent.gameObject.SetActive (false);
            } else if (currenttask.Length <= 0) {
                mTxtTaskDes.gameObject.transform.parent.gameObject.SetActive (true);
            }
            mTxtTaskDes.text = msg;
        }





        //获得道具
        public void ShowGetProp (string msg, string anima)
        {
            // Empty messages are ignored. While the main pickup text is still tweening, a clone
            // shows the new pickup instead, so rapid pickups do not overwrite one another.
            if (msg.Length <= 0) {
                return;
            }
            if (DOTween.IsTweening (mGetPropTxt.rectTransform)) {
                showGetPropByCloneObj (msg, anima);
                return;
            }
            mGetPropEft.SetActive (true);
            mPropEft.startingAnimation = anima;
            mPropEft.Initialize (true);
            mGetPropTxt.text = msg;
            // The text starts collapsed on Y at (54.7, 34). Opening and the later fade-out are
            // chained in a sequence, while the rise to y 144 runs separately after a 2.2 s delay.
            mGetPropTxt.rectTransform.localScale = new Vector3 (1, 0, 1);
            Tweener scale2 = mGetPropTxt.rectTransform.DOScaleY (1, 0.3f);
            Tweener fade = mGetPropTxt.DOFade (1, 0.7f);
            Tweener fade2 = mGetPropTxt.DOFade (0, 1f);
            mGetPropTxt.rectTransform.localPosition = new Vector3 (54.7f, 34, 0f);
            Tweener move1 = mGetPropTxt.rectTransform.DOLocalMoveY (144, 0.55f);
            scale2.SetDelay (0.2f);
            fade2.SetDelay (1.5f);
            move1.SetDelay (2.2f);

            Sequence mSequence = DOTween.Sequence ();
            mSequence.Append (scale2);
            mSequence.Append (fade2);
        }

        void showGetPropByCloneObj (string msg, string anima)
        {
            // The clone is parented next to the original at the same position and registered in
            // mRemovedObject, so destoryOnComplete deletes it when its own Spine animation ends.
            GameObject tclone = UnityEngine.Object.Instantiate (mGetPropEft);
            tclone.transform.parent = mGetPropEft.transform.parent;
            tclone.transform.position = mGetPropEft.transform.position;
            SkeletonGraphic skeleton = tclone.GetComponent<SkeletonGraphic> ();
            skeleton.startingAnimation = anima;
            skeleton.Initialize (true);
            skeleton.AnimationState.Complete += destoryOnComplete;
            Text propTxt = tclone.transform.FindChild ("PropDescrib").GetComponent<Text> ();
            propTxt.text = msg;
            propTxt.rectTransform.localScale = new Vector3 (1, 0, 1);
            Tweener scale2 = propTxt.rectTransform.DOScaleY (1, 0.3f);
            Tweener fade = propTxt.DOFade (1, 0.7f);
            Tweener fade2 = propTxt.DOFade (0, 1f);
            propTxt.rectTransform.localPosition = new Vector3 (54.7f, 34, 0f);
            Tweener move1 = propTxt.rectTransform.DOLocalMoveY (144, 0.55f);
            scale2.SetDelay (0.2f);
            fade2.SetDelay (1.5f);
            move1.SetDelay (2.2f);
            Sequence mSequence = DOTween.Sequence ();
            mSequence.Append (scale2);
            mSequence.Append (fade2);
            mRemovedObject.Add (tclone);
        }

        //在画面中心显示提示语
        public void showMsg2 (string msg)
        {
            // The centre banner opens on Y over 0.5 s and closes over another 0.5 s after a 1.5 s
            // delay.
            Vector3 zerozoomScale = Vector3.one;
            zerozoomScale.y = 0;
            mMsgBg.rectTransform.localScale = zerozoomScale;
            mTxtMsg.text = msg;

            mMsgBg.rectTransform.DOScaleY (1, 0.5f);
            Tweener zoom = mMsgBg.rectTransform.DOScaleY (0, 0.5f);
            zoom.SetDelay (1.5f);
        }

        //显示任务信息
        public void showMsg (string msg)
        {
            // Each call shows a separate copy of the task panel at the centre, so messages can
            // overlap. The text opens over 0.6 s and collapses after a 2 s delay, and the copy is
            // destroyed when its Spine animation completes.
            GameObject showObj = UnityEngine.Object.Instantiate (mTaskMsgObj);
            RectTransform showRect = showObj.GetComponent<RectTransform> ();
            showRect.parent = mTaskMsgObj.GetComponent<RectTransform> ().parent;
            showRect.localPosition = Vector3.zero;
            SkeletonGraphic skeleton = showObj.GetComponent<SkeletonGraphic> ();
            skeleton.Initialize (true);
            skeleton.AnimationState.Complete += destoryOnComplete;
            Text txt = showRect.FindChild ("taskMsg").GetComponent<Text> ();

            txt.rectTransform.localScale = Vector3.one;
            txt.text = msg;
            txt.rectTransform.localScale = new Vector3 (1, 0, 1);
            Tweener zoom = txt.rectTransform.DOScaleY (1, 0.6f);
            Tweener zoom2 = txt.rectTransform.DOScaleY (0, 0.6f);
            zoom2.SetDelay (2);

            Sequence mSequence6 = DOTween.Sequence ();
            mSequence6.Append (zoom);
            mRemovedObject.Add (showObj);
        }

        /// <summary>
        /// Every cloned panel shares this handler, so the finished clone is found by matching its
        /// current track-0 entry. The loop stops at the first match because the list has just been
        /// changed.
        /// </summary>
        public void destoryOnComplete (TrackEntry entry)
        {
            for (int i = 0; i < mRemovedObject.Count; i++) {
                GameObject t = mRemovedObject [i];
                if (t.GetComponent<SkeletonGraphic> ().AnimationState.GetCurrent (0) == entry) {
                    mRemovedObject.Remove (t);
                    Destroy (t);
                    break;
                }
            }
        }

        //显示任务信息
        public void keyShowTaskMsg ()
        {
            // Replays the fixed task panel with its current text: it opens over 0.6 s and
            // collapses after a 2 s hold.
            mTaskMsgObj.SetActive (true);
            mTaskMsgEft.Initialize (true);
            mTaskMsgTxt.rectTransform.localScale = new Vector3 (1, 0, 1);
            Tweener zoom = mTaskMsgTxt.rectTransform.DOScaleY (1, 0.6f);
            Tweener zoom2 = mTaskMsgTxt.rectTransform.DOScaleY (0, 0.6f);
            zoom2.SetDelay (2);

            Sequence mSequence6 = DOTween.Sequence ();
            mSequence6.Append (zoom);
            mSequence6.Append (zoom2);

            Camera.main.SendMessage ("playClickSound");
        }
        //显示任务详情信息
        public void showTaskMsgPanel (string msg, bool isfirst = false)
        {
            // Before the move tutorial is done, the message is only stored. cinemaCallback(0)
            // later reads it back and calls this again with isfirst true.
            if (!Config.mIsTeachMove) {
                mTaskMsgTxt.text = msg;
                return;
            }
            mTaskMsgObj.SetActive (true);
            mTaskMsgEft.Initialize (true);
            mTxtTaskDes.text = msg;
            if (isfirst) {
                // Only the first showing pops in the task box afterwards, through
                // TaskEftAnimaComplete.
                mTaskMsgEft.AnimationState.Complete += TaskEftAnimaComplete;
            }
            mTaskMsgTxt.text = msg;
            mTaskMsgTxt.rectTransform.localScale = new Vector3 (1, 0, 1);
            Tweener zoom = mTaskMsgTxt.rectTransform.DOScaleY (1, 0.6f);
            Tweener zoom2 = mTaskMsgTxt.rectTransform.DOScaleY (0, 0.6f);
            zoom2.SetDelay (2);

            Sequence mSequence6 = DOTween.Sequence ();
            mSequence6.Append (zoom);
            mSequence6.Append (zoom2);
        }

        void TaskEftAnimaComplete (TrackEntry entry)
        {
            // The task box grows from zero at the centre to full size while it moves to (-54, 225)
            // over 0.6 s.
            mTxtTaskDes.rectTransform.parent.gameObject.SetActive (true);
            Image img = mTxtTaskDes.rectTransform.parent.gameObject.GetComponent<Image> ();
            img.rectTransform.localPosition = new Vector3 (0, 0, 0);
            img.rectTransform.localScale = new Vector3 (0, 0, 0);
            Tweener scaleT = img.rectTransform.DOScale (1, 0.6f);
            Tweener moveT = img.rectTransform.DOLocalMove (new Vector3 (-54, 225, 0), 0.6f);
        }

        //装弹
        public void keyEquipBullet ()
        {
            // The first manual reload finishes the reload tutorial: it logs analytics, removes the
            // tutorial arrow and sets the flag. The "teachbullet" PlayerPrefs key keeps the tid,2
            // event to a single time across sessions.
            if (!Config.mIsTeachAddBullet) {
                androidMethd.onEvent ("teach-equipBullet", "param,1");
                string teachnum = PlayerPrefs.GetString ("teachbullet", "0");
                if (teachnum == "0") {
                    androidMethd.onEvent ("teach", "tid,2");
                    PlayerPrefs.SetString ("teachbullet", "1");
                    PlayerPrefs.Save ();
                }
                androidMethd.onEvent ("teach-1", "tid,2");
                Destroy (mTeachObj);
                Config.mIsTeachAddBullet = true;
            }
            PlayerRole role = PlayerData.mListRole [PlayerData.mCurUsedPlayIdx];
            int globalIdx = role.mCurUsedWeapon [mPlayer.UsedGunIdx];
            playerWeapon gun = PlayerData.getWeaponByGetIdx (globalIdx);
    
            // Rounds left in the magazine go back to the reserve, and the magazine is emptied. For
            // example, 7/90 becomes 0/97. The reload time is then taken from the gun. Ammo moves
            // even if showBulletEft returns early because a reload animation is already playing.
            int t = gun.BulletNumInCharger;
            gun.BulletNum += t;
            gun.BulletNumInCharger = 0;
            mPlayer.mBulletTime = gun.getBulletTime ();
            updateBulletNum (mPlayer.UsedGunIdx);
            showBulletEft ();
        }

        //宝箱动画完毕回调
        public void BoxEftComplete (TrackEntry entry)
        {
            // The temporary icon starts at the centre and flies to the box icon's local position
            // in 0.5 s.
            mBoxIocnTemp.gameObject.SetActive (true);
            mBoxIocnTemp.rectTransform.localPosition = Vector3.zero;
            Tweener move = mBoxIocnTemp.rectTransform.DOLocalMove (mBoxIcon.rectTransform.localPosition, 0.5f);
            // The box count is updated only after the icon's flight finishes, so it reads the mBoxNum
            // reached by then.
            move.OnComplete (() => {
                mBoxIocnTemp.gameObject.SetActive (false);
                mBoxIcon.gameObject.SetActive (true);
                Text num = mBoxIcon.transform.FindChild ("box_num").gameObject.GetComponent<Text> ();
                num.text = "x " + mBoxNum;
            });
        }

        //任务成功
        public void showMissionSuccess ()
        {
  
            Camera.main.SendMessage ("playeSound", "Win");

            // The state is set to success before the banner plays, and the Chinese-locale
            // animation object is chosen for either Chinese locale. When the win animation
            // completes, MissionSpineComplete loads the results scene.
            Config.mGameState = Game_State.Game_State_success;
            if (Config.resType == res_Location.res_Location_ch || Config.resType == res_Location.res_Location_cht) {
                mMissionEndEftCh.gameObject.SetActive (true);
                mMissionEndEftCh.startingAnimation = "win_1";
                mMissionEndEftCh.Initialize (true);
                mMissionEndEftCh.AnimationState.Complete += MissionSpineComplete;
            } else {
                mMissionEndEft.gameObject.SetActive (true);
                mMissionEndEft.startingAnimation = "win_1";
                mMissionEndEft.Initialize (true);
                mMissionEndEft.AnimationState.Complete += MissionSpineComplete;
            }
            mPlayer.GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
        }

        //任务失败
        public void showMissionFaild ()
        {
            // Same flow as showMissionSuccess, using the failure animation and the failed game
            // state. Both branches differ only in which Spine object they drive.
            if (Config.resType == res_Location.res_Location_ch || Config.resType == res_Location.res_Location_cht) {
                Camera.main.SendMessage ("playeSound", "Lose");

                Config.mGameState = Game_State.Game_State_faild;
                mMissionEndEftCh.gameObject.SetActive (true);
                mMissionEndEftCh.startingAnimation = "failed_1";
                mMissionEndEftCh.Initialize (true);
                mMissionEndEftCh.AnimationState.Complete += MissionSpineComplete;
            } else {
                Camera.main.SendMessage ("playeSound", "Lose");

                Config.mGameState = Game_State.Game_State_faild;
                mMissionEndEft.gameObject.SetActive (true);
                mMissionEndEft.startingAnimation = "failed_1";
                mMissionEndEft.Initialize (true);
                mMissionEndEft.AnimationState.Complete += MissionSpineComplete;
            }
            mPlayer.GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
        }

        void MissionSpineComplete (TrackEntry entry)
        {
            // Runs when a win or fail banner completes, so the results scene loads only after the
            // whole animation has played.
            SceneManager.LoadScene ("Settlement");
        }

        public void setUIEnable (string objname, bool visiable)
        {
            // The name is looked up at any depth under this HUD.
            GameObject t = findUiByName (gameObject, objname);
            t.SetActive (visiable);
        }

        public GameObject findUiByName (GameObject parent, string objname)
        {
            // FindChild first tries a direct child by name. After that the search is depth-first,
            // checking each child's name before its subtree, and returns the first match, or null
            // when nothing matches.
            Transform t = parent.transform.FindChild (objname);
            if (t != null) {
                return t.gameObject;
            }
            for (int i = 0; i < parent.transform.childCount; i++) {
                Transform childT = parent.transform.GetChild (i);
                if (childT.name == objname) {
                    return childT.gameObject;
                }

                GameObject found = findUiByName (childT.gameObject, objname);
                if (found != null) {
                    return found;
                }
            }

            return null;
        }

        public void enableTouch (bool param)
        {
            // The EventSystem is looked up by name on each call rather than read from
            // mEventSystem; GameObject.Find returns only active objects.
            GameObject eventSystem = GameObject.Find ("EventSystem");
            eventSystem.SetActive (param);
        }

        //暂停
        public void keyPause ()
        {
            androidMethd.onEvent ("pause", "param,1");

            Camera.main.SendMessage ("playClickSound");
            // The pause view gets a reference back to this HUD.
            GameObject pauseObj = Instantiate (Resources.Load<GameObject> ("Prefabs/" + Config.mResRoottPath + "UI_paused"));
            PauseView pv = pauseObj.GetComponent<PauseView> ();
            pv.mBulletUi = this;
            if (PlayerData.OpenedLevel == 2) {
                // Pausing during the level-2 control tutorial ends it: both joysticks are restored
                // and the arrow is destroyed.
                if (PlayerData.mCurFightLevel == 2 && Config.isteachingChangeContral == true) {
                    GameObject con1 = transform.FindChild ("img_battlebg_1").gameObject;
                    JoyStick joy1 = con1.GetComponent<JoyStick> ();
                    joy1.enabled = true;

                    GameObject con2 = transform.FindChild ("img_battlebg_2").gameObject;
                    JoyStick joy2 = con2.GetComponent<JoyStick> ();
                    joy2.enabled = true;

                    Destroy (mTeachObj);
                }
            }
        }

        public void changeMap (string mapName)
        {
            // Starting the coroutine runs it only up to its one-second wait, so MapLoading is
            // assigned before the coroutine destroys it.
            StartCoroutine (LoadMap (mapName));
            MapLoading = Instantiate (Resources.Load<GameObject> ("Prefabs/LoadingAnima"));
            MapLoading.transform.parent = transform;
            MapLoading.transform.localPosition = Vector2.zero;
        }

        private IEnumerator LoadMap (string str)
        {
            yield return new WaitForSeconds (1);

            // The object pool is cleared before the new map is built. The map file is read before
            // the scene file, and the loading overlay is removed last.
            GameObjectPool.getInstance ().ClearAll ();
            GameObject map = Instantiate (Resources.Load<GameObject> (str));
            MapScript ms = map.GetComponent<MapScript> ();
            ms.ReadMapFile ();
            ms.ReadScnFile ();
            Destroy (MapLoading);
            yield return map;
        }

        //剧情播放过程
        public void cinemaCallback (int idx)
        {
            // Step 0 shows the stored task text with the first-time pop-in. Step 1 starts the
            // pickup-notice coroutine by name. Every step re-enables both joysticks.
            if (idx == 0) {
                string msg = mTaskMsgTxt.text;
                showTaskMsgPanel (msg, true);
            } else if (idx == 1) {
                StartCoroutine ("showTeachStr");
            }
            GameObject con1 = transform.FindChild ("img_battlebg_1").gameObject;
            JoyStick joy1 = con1.GetComponent<JoyStick> ();
            joy1.enabled = true;

            GameObject con2 = transform.FindChild ("img_battlebg_2").gameObject;
            JoyStick joy2 = con2.GetComponent<JoyStick> ();
            joy2.enabled = true;
        }

        private IEnumerator showTeachStr ()
        {
            // Three pickup notices appear 1.5 s apart. If an earlier notice is still tweening,
            // ShowGetProp shows the next one as a clone. The text and Spine animation differ by
            // locale.
            if (Config.resType == res_Location.res_Location_cht) {
                ShowGetProp ("手槍 X1", "prop3");
            } else if (Config.resType == res_Location.res_Location_ch) {
                ShowGetProp ("手枪 X1", "prop3");
            } else {
                ShowGetProp ("Pistol X1", "prop3");
            }
            yield return new WaitForSeconds (1.5f);

            if (Config.resType == res_Location.res_Location_cht || Config.resType == res_Location.res_Location_ch) {
                ShowGetProp ("背心 X1", "prop3");
            } else {
                ShowGetProp ("Vest X1", "prop2");
            }
            yield return new WaitForSeconds (1.5f);

            if (Config.resType == res_Location.res_Location_cht) {
                ShowGetProp ("對講機 X1", "prop3");
            } else if (Config.resType == res_Location.res_Location_ch) {
                ShowGetProp ("对讲机 X1", "prop3");
            } else {
                ShowGetProp ("Intercom X1", "prop1");
            }
            yield return null;
        }

        public void showRelifeDialog ()
        {
            // Setting the HeroDie state before the dialog opens marks the player as dead. The
            // dialog gets this HUD as its back-reference.
            Config.mGameState = Game_State.Game_State_HeroDie;
            GameObject relifeDialog = Instantiate (Resources.Load<GameObject> ("Prefabs/" + Config.mResRoottPath + "UI_relifeDialog"));
            ui_relifeDialog rd = relifeDialog.GetComponent<ui_relifeDialog> ();
            rd.mBulletUi = this;
        }

        public void updateHpNum ()
        {
            // Shows the potion count with an "x" prefix, for example "x3".
            mHptxt.text = "x" + PlayerData.HpNum;
        }

        public void updateKillNum ()
        {
        }

        //刷新boss血量
        public void updateBossHp (float Pecent)
        {
            // The first update reveals the boss bar and fills it from 0 to 1 over 0.2 s, ignoring
            // Pecent. Later calls set the fill directly, so 0.4 leaves the bar 40% full.
            if (!mBossHp.transform.parent.gameObject.activeSelf) {
                mBossHp.transform.parent.gameObject.SetActive (true);
                mBossHp.fillAmount = 0;
                mBossHp.DOFillAmount (1, 0.2f);
            } else {
                mBossHp.fillAmount = Pecent;
            }
        }

        //添加hp道具
        public void keyAddhp ()
        {
            // With no potions, a buy dialog opens, but only while the game is running. Otherwise a
            // potion is spent only when the player's useHpNum returns true, and the count and
            // label are updated after that.
            if (PlayerData.HpNum <= 0) {
                Camera.main.SendMessage ("playSoundError");
                if (Config.mGameState != Game_State.Game_State_Runing) {
                    return;
                }
                Config.mGameState = Game_State.Game_State_BuyDialog;
                mPlayer.GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
                mPlayer.DisJoyStick ();

                GameObject buyDialog = Instantiate (Resources.Load<GameObject> ("Prefabs/" + Config.mResRoottPath + "ui_BuyDialog"));
                buyDialog.GetComponent<BuyDialog> ().mBuyType = buyType.buyType_hp;
                buyDialog.GetComponent<BuyDialog> ().buyCallback += buyItemCallback;
                return;
            } else {
                //扣掉血
                if (!mPlayer.useHpNum ()) {
                    return;
                }
                androidMethd.onUse ("HP", 1);
                PlayerData.HpNum--;
                updateHpNum ();
            }
        }

    }
}
