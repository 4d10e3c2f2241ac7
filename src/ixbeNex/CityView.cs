/*
 * Drives the city hub screen. Start wires each button to a handler and plays the entrance tweens.
 * It also binds the level list's data callbacks and, depending on PlayerData tutorial flags,
 * overlays at most one guide panel. Update ticks the two task cards once a second, reacts to
 * purchase flags in Config, opens the daily reward once and keeps the trial-weapon countdown
 * current. Navigation handlers call UIManager.setNextView and then actionExit, which blocks input,
 * plays the exit tweens and calls UIManager.loadView only when the last button tween ends. Dialog
 * handlers pass back callbacks so the gold and crystal labels refresh after purchases or rewards.
 */
using System;
using UnityEngine;
using lormeRel;
using UnityEngine.UI;
using Spine.Unity;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using UnityEngine.Events;
using Facebook.Unity;
namespace ixbeNex
{
    /// <summary>
    /// MonoBehaviour-style view placed on the scene object that has a child named "Canvas". Every
    /// lookup below goes through mCanvas by child name, so renaming a prefab child breaks the
    /// matching FindChild call at runtime, not at compile time.
    /// </summary>
    public class CityView : BaseUI
    {

        /// <summary>
        /// Root of all UI lookups; assigned in Start, so no other method may run before Start.
        /// </summary>
        GameObject mCanvas;
        /// <summary>
        /// Horizontal level list whose cell count, cell builder and touch handler are supplied by
        /// this view in Start.
        /// </summary>
        ScrollList mList;
        [HideInInspector]
        public float mTimeTemp = 0;
        /// <summary>
        /// Non-null only while a tutorial guide panel is on screen. Update uses this to hold back
        /// the automatic daily reward popup, and cellTouched and actionExit destroy the panel.
        /// </summary>
        RectTransform mTeachPanel;
        /// <summary>
        /// Set once actionExit starts, so Update no longer opens the daily reward over a view that
        /// is leaving.
        /// </summary>
        bool mExit;
        /// <summary>
        /// Countdown label inside the trial-weapon button, rewritten every frame by Update.
        /// </summary>
        Text mtxtGunTime;
        /// <summary>
        /// The trial-weapon button object itself. Update and actionExit hide it, and Update checks
        /// its activeSelf so the hide runs only once.
        /// </summary>
        GameObject mtxtGunTimeParent;
        [Tooltip("未开启的关卡图标材质")]
        public Material _material;
        /// <summary>
        /// Ensures Update opens the automatic daily reward dialog at most once per instance of this
        /// view.
        /// </summary>
        bool showdaily;

        /// <summary>
        /// Builds the whole screen in one pass. It wires buttons, starts the entrance animations,
        /// binds the list and restores its scroll. It then picks the first matching tutorial step
        /// and sets up the trial-weapon button. Helpers such as updateGold depend on mCanvas, so it
        /// is assigned first.
        /// </summary>
        void Start()
        {
            // DOTween tweens and Update's deltaTime countdown both run on scaled time by default,
            // so time is reset to normal speed before any tween is created.
            Time.timeScale = 1.0f;

            // One-shot flag: it is cleared before the request, so each time the flag is set one
            // interstitial is requested and no more.
            if (Config.mRequestIntisAds)
            {
                Config.mRequestIntisAds = false;
                AdsScript.RequestInterstitial();
            }
            mExit = false;
            mCanvas = transform.FindChild("Canvas").gameObject;
            // The equip button is kept both as a GameObject and as a Button, because the tutorial
            // guide needs the object and the button itself is disabled during tutorials.
            var btnEqupDown = mCanvas.transform.FindChild("btn_cityequip_1").gameObject;
            var btnEqupDownButton = btnEqupDown.GetComponent<Button>();
            btnEqupDownButton.onClick.AddListener(keyEquip);

            var btnUpgrade = mCanvas.transform.FindChild("btn_cityupgrade_1").GetComponent<Button>();
            btnUpgrade.onClick.AddListener(keyUpgrade);

            var btnSkill = mCanvas.transform.FindChild("btn_cityskill_1").GetComponent<Button>();
            btnSkill.onClick.AddListener(keySkillView);

            var btnshop = mCanvas.transform.FindChild("btn_cityshop").GetComponent<Button>();
            btnshop.onClick.AddListener(() => { keyShop(); });

            var btnachive = mCanvas.transform.FindChild("btnachive").GetComponent<Button>();
            btnachive.onClick.AddListener(() => { keyAchivement(); });

            var btnDaily = mCanvas.transform.FindChild("btnDaily").GetComponent<Button>();
            btnDaily.onClick.AddListener(keyDailyReward);

            // Both the gold panel icon and the crystal icon open the same shop dialog.
            var btnGoldShop = mCanvas.transform.FindChild("img_citybg_1").FindChild("img_gold_1").FindChild("img_gold_3").GetComponent<Button>();
            btnGoldShop.onClick.AddListener(keyShopDialog);

            var btnIconShop = mCanvas.transform.FindChild("img_citybg_1").FindChild("img_gold_1").FindChild("img_gold_1 (1)").FindChild("img_gold_2").GetComponent<Button>();
            btnIconShop.onClick.AddListener(keyShopDialog);

            var btnADS = mCanvas.transform.FindChild("btn_ads").GetComponent<Button>();
            btnADS.onClick.AddListener(keyAds);
            // The ad button is shown only while ad views remain (Config.mAdsNum > 0). AdsCallback
            // decrements that count and hides the button again when it reaches 0.
            if (Config.mAdsNum <= 0)
            {
                btnADS.gameObject.SetActive(false);
            }
            else
            {
                // Slides the ad button in from the right: it is moved 200 units right, then
                // tweened back to its layout position over 0.4 s. For example, layout x = 300
                // starts at 500 and ends at 300.
                RectTransform rcads = (RectTransform)btnADS.transform;
                Vector3 vecads = rcads.localPosition;
                vecads.x = vecads.x + 200;
                rcads.localPosition = vecads;
                rcads.DOLocalMoveX(vecads.x - 200, 0.4f);
            }
            var packagebtn = mCanvas.transform.FindChild("package").GetComponent<Button>();
            packagebtn.onClick.AddListener(keyPackage);
            // The package button is hidden once weapon 10 is owned; packageCallBack repeats this
            // check after the gift dialog closes.
            if (PlayerData.isGetWeapon(10))
            {
                packagebtn.gameObject.SetActive(false);
            }
            var btnfb = mCanvas.transform.FindChild("btn_fb").GetComponent<Button>();
            btnfb.onClick.AddListener(keyFaceBook);

            var btnacode = mCanvas.transform.FindChild("btn_acode").GetComponent<Button>();
            btnacode.onClick.AddListener(keyActiveCode);

            var btnseting = mCanvas.transform.FindChild("img_citybg_1").FindChild("img_gold_1").FindChild("btn_instll_1").GetComponent<Button>();
            btnseting.onClick.AddListener(keySet);

            // Entrance for the five bottom buttons. Each is dropped 140 units, then tweened to the
            // absolute local y of -200, whatever its layout y was. Delays stagger them: equip 0 s,
            // skill 0.1 s, upgrade 0.2 s, shop 0.3 s, achievement 0.4 s.
            RectTransform rc1 = btnEqupDown.GetComponent<RectTransform>();
            RectTransform rc2 = btnUpgrade.GetComponent<RectTransform>();
            RectTransform rc3 = btnSkill.GetComponent<RectTransform>();
            RectTransform rc4 = btnshop.GetComponent<RectTransform>();
            RectTransform rc5 = btnachive.GetComponent<RectTransform>();

            Vector3 pos1 = rc1.localPosition;
            pos1.y -= 140;
            Vector3 pos2 = rc2.localPosition;
            pos2.y -= 140;
            Vector3 pos3 = rc3.localPosition;
            pos3.y -= 140;
            Vector3 pos4 = rc4.localPosition;
            pos4.y -= 140;
            Vector3 pos5 = rc5.localPosition;
            pos5.y -= 140;
            rc1.localPosition = pos1;
            rc2.localPosition = pos2;
            rc3.localPosition = pos3;
            rc4.localPosition = pos4;
            rc5.localPosition = pos5;
            Tweener tw1 = rc1.DOLocalMoveY(-200, 0.4f);
            Tweener tw2 = rc2.DOLocalMoveY(-200, 0.4f); tw2.SetDelay(0.2f);
            Tweener tw3 = rc3.DOLocalMoveY(-200, 0.4f); tw3.SetDelay(0.1f);
            Tweener tw4 = rc4.DOLocalMoveY(-200, 0.4f); tw4.SetDelay(0.3f);
            Tweener tw5 = rc5.DOLocalMoveY(-200, 0.4f); tw5.SetDelay(0.4f);
            // The achievement tween starts last and ends at 0.8 s (0.4 s delay + 0.4 s). Its
            // completion calls actionIn to refresh the tutorial guide against the settled layout.
            tw5.OnComplete(actionIn);

            var btnTask01 = mCanvas.transform.FindChild("img_citybg_5").GetComponent<Button>();
            var btnTask02 = mCanvas.transform.FindChild("img_citybg_6").GetComponent<Button>();

            btnTask01.onClick.AddListener(keyTask1);
            btnTask02.onClick.AddListener(keyTask2);

            // The two task cards flip in from opposite sides, from -90 and +90 degrees about x,
            // back to flat over 0.5 s.
            RectTransform rcTask1 = btnTask01.GetComponent<RectTransform>();
            rcTask1.localRotation = Quaternion.Euler(new Vector3(-90, 0, 0));
            rcTask1.DOLocalRotate(Vector3.zero, 0.5f);

            RectTransform rcTask2 = btnTask02.GetComponent<RectTransform>();
            rcTask2.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));
            rcTask2.DOLocalRotate(Vector3.zero, 0.5f);

            mList = mCanvas.transform.FindChild("ListView").GetComponent<ScrollList>();

            // The role panel and the currency bar are raised 100 units, then tweened down to their
            // layout positions, so they drop into place.
            RectTransform rc = mCanvas.transform.FindChild("img_role").GetComponent<RectTransform>();
            RectTransform rc00 = mCanvas.transform.FindChild("img_citybg_1").FindChild("img_gold_1").GetComponent<RectTransform>();
            Vector3 v = rc.localPosition;
            Vector3 v1 = rc00.localPosition;
            v.y += 100;
            v1.y += 100;
            rc.localPosition = v;
            rc00.localPosition = v1;
            rc.DOLocalMoveY(v.y - 100, 0.5f);
            rc00.DOLocalMoveY(v1.y - 100, 0.5f);

            Button btnRoleInfo = rc.FindChild("img_role_1").GetComponent<Button>();
            btnRoleInfo.onClick.AddListener(keyInfo);


            // Replaces the list's own count and builder handlers with this view's ListCellNum and
            // listCellAtIdx, and adds cellTouched. This must happen before reloadData so the first
            // build already uses the level data.
            mList.fCellNumber -= mList.cellNumber;
            mList.fCellNumber += ListCellNum;
            mList.fcellAtIndex -= mList.tabCellAtIndex;
            mList.fcellAtIndex += listCellAtIdx;
            mList.fcellTouched += cellTouched;

            mList.reloadData();

            updateGold();
            updateCrystal();
            updateExp();
            updateLevel();

            // Restores the scroll position toward the highest opened level, at 280 units per level
            // beyond the first, capped at 60*280/7 = 2400. For OpenedLevel 3: offset = 560, so the
            // loop calls setOffSet for i = 0..279, ending at -558. For OpenedLevel 10: 2520 is
            // capped to 2400 and the last call is -2398.
            if (PlayerData.OpenedLevel >= 2)
            {
                float offset = (PlayerData.OpenedLevel - 1) * 280;
                if (offset > 60f * 280 / 7)
                {
                    offset = 60f * 280 / 7;
                }
                for (int i = 0; i < offset / 2f; i++)
                {
                    mList.setOffSet(-i * 2);
                }
            }

            // The badge on the achievement button mirrors Config.hasAchivement and is set once,
            // here.
            btnachive.transform.FindChild("Image").gameObject.SetActive(Config.hasAchivement);

            //teach start =================================================================

            if (!PlayerData.mIsTeachGame0)
            {
                // During the first-battle step every other entry point is disabled and horizontal
                // scrolling is locked, so the only possible action is tapping the highlighted
                // level cell.
                btnEqupDownButton.enabled = false;
                btnUpgrade.enabled = false;
                btnSkill.enabled = false;
                btnshop.enabled = false;
                btnseting.enabled = false;
                btnTask01.enabled = false;
                btnTask02.enabled = false;
                btnRoleInfo.enabled = false;
                mList.mScrollRect.horizontal = false;

                GameObject teachPanel = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/teachPanel"));
                mTeachPanel = teachPanel.GetComponent<RectTransform>();
                // Re-parented under the canvas, then position and scale are reset so the guide
                // overlays the canvas at its origin at scale 1.
                mTeachPanel.parent = mCanvas.transform;
                mTeachPanel.localPosition = Vector2.zero;
                mTeachPanel.localScale = Vector3.one;
                GuidView guidView = teachPanel.GetComponent<GuidView>();
                // Targets the first list cell. It exists only because reloadData already ran
                // above, which is why the list is bound before the tutorial.
                guidView.setTargetObject(mList.getCellAtIdx(0), (RectTransform)mCanvas.transform, true);

                if (Config.resType == res_Location.res_Location_cht)
                {
                    guidView.setDescrib("選擇戰鬥的關卡",0.3f);
                }
                else if (Config.resType == res_Location.res_Location_ch)
                {
                    guidView.setDescrib("选择战斗的关卡", 0.3f);
                }
                else
                {
                    guidView.setDescrib("choose battle level", 0.3f);
                }
                guidView.setTextPanelPos(new Vector2(0f, 115));
            }
            else if (!PlayerData.mIsTeachAddeuip)
            {
                GameObject teachPanel = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/teachPanel"));
                mTeachPanel = teachPanel.GetComponent<RectTransform>();
                mTeachPanel.parent = mCanvas.transform;
                mTeachPanel.localPosition = Vector2.zero;
                mTeachPanel.localScale = Vector3.one;
                GuidView guidView = teachPanel.GetComponent<GuidView>();
                guidView.setTargetObject(btnEqupDown.gameObject, (RectTransform)mCanvas.transform, false);

                if (Config.resType == res_Location.res_Location_cht)
                {
                    guidView.setDescrib("更換武器", 0.3f);
                }
                else if (Config.resType == res_Location.res_Location_ch)
                {
                    guidView.setDescrib("更换武器", 0.3f);
                }
                else
                {
                    guidView.setDescrib("Try to change your weapon", 0.3f);
                }
                guidView.setTextPanelPos(new Vector2(0f, 0));            
            }
            else if (!PlayerData.mIsTeachUpgrade && PlayerData.OpenedLevel == 2)
            {
                GameObject teachPanel = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/teachPanel"));
                mTeachPanel = teachPanel.GetComponent<RectTransform>();
                mTeachPanel.parent = mCanvas.transform;
                mTeachPanel.localPosition = Vector2.zero;
                mTeachPanel.localScale = Vector3.one;
                GuidView guidView = teachPanel.GetComponent<GuidView>();
                guidView.setTargetObject(btnUpgrade.gameObject, (RectTransform)mCanvas.transform, false);

                if (Config.resType == res_Location.res_Location_cht)
                {
                    guidView.setDescrib("點擊前往強化界面", 0.3f);
                }
                else if (Config.resType == res_Location.res_Location_ch)
                {
                    guidView.setDescrib("点击前往强化界面", 0.3f);
                }
                else
                {
                    guidView.setDescrib("Tap here go to Upgrade page", 0.3f);
                }
                guidView.setTextPanelPos(new Vector2(0f, 0));            
            }
            else if (PlayerData.OpenedLevel == 1)
            {
                btnEqupDownButton.enabled = false;
                btnUpgrade.enabled = false;
                btnSkill.enabled = false;
                btnshop.enabled = false;
                btnseting.enabled = false;
                btnTask01.enabled = false;
                btnTask02.enabled = false;
                btnRoleInfo.enabled = false;
                mList.mScrollRect.horizontal = false;

                GameObject teachPanel = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/teachPanel"));
                mTeachPanel = teachPanel.GetComponent<RectTransform>();
                mTeachPanel.parent = mCanvas.transform;
                mTeachPanel.localPosition = Vector2.zero;
                mTeachPanel.localScale = Vector3.one;
                GuidView guidView = teachPanel.GetComponent<GuidView>();
                guidView.setTargetObject(mList.getCellAtIdx(1), (RectTransform)mCanvas.transform, true);

                if (Config.resType == res_Location.res_Location_cht)
                {
                    guidView.setDescrib("選擇戰鬥關卡", 0.3f);
                }
                else if (Config.resType == res_Location.res_Location_ch)
                {
                    guidView.setDescrib("选择战斗关卡", 0.3f);
                }
                else
                {
                    guidView.setDescrib("choose battle level", 0.3f);
                }
                guidView.setTextPanelPos(new Vector2(0f, 115));                
            }
            else if (!PlayerData.mIsTeachEquip && PlayerData.mListEquip.Count > 0)
            {
                GameObject teachPanel = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/teachPanel"));
                mTeachPanel = teachPanel.GetComponent<RectTransform>();
                mTeachPanel.parent = mCanvas.transform;
                mTeachPanel.localPosition = Vector2.zero;
                mTeachPanel.localScale = Vector3.one;
                GuidView guidView = teachPanel.GetComponent<GuidView>();
                guidView.setTargetObject(btnEqupDown.gameObject, (RectTransform)mCanvas.transform, false);

                if (Config.resType == res_Location.res_Location_cht)
                {
                    guidView.setDescrib("添加您的裝備", 0.3f);
                }
                else if (Config.resType == res_Location.res_Location_ch)
                {
                    guidView.setDescrib("添加您的装备", 0.3f);
                }
                else
                {
                    guidView.setDescrib("Try to add your amor", 0.3f);
                }
                guidView.setTextPanelPos(new Vector2(0f, 0));            
            }

            //teach end =================================================================
            var btnBuyWP = mCanvas.transform.FindChild("btnwp").GetComponent<Button>();
            mtxtGunTime = btnBuyWP.transform.FindChild("times").GetComponent<Text>();
            mtxtGunTimeParent = btnBuyWP.transform.gameObject;
            // The trial-weapon button and its rotating backdrop appear only while trial time
            // remains. Otherwise both are hidden and no click listener is added.
            if (Config.TrialGunTimeInCity <= 0)
            {
                btnBuyWP.gameObject.SetActive(false);
                mCanvas.transform.FindChild("wpbg").gameObject.SetActive(false);
            }
            else
            {
                btnBuyWP.onClick.AddListener(keyBuyWp);
                Image wpbg = mCanvas.transform.FindChild("wpbg").GetComponent<Image>();
                // The backdrop turns 180 degrees every 2 s in a linear, endless loop, and the
                // button pulses to 1.1x and back over 1.6 s per loop.
                Tweener twwpbg = wpbg.transform.DOLocalRotate(new Vector3(0, 0, 180), 2f);
                twwpbg.SetLoops(-1);
                twwpbg.SetEase(Ease.Linear);

                Tweener twwp1 = btnBuyWP.transform.DOScale(Vector3.one * 1.1f, 0.8f);
                Tweener twwp2 = btnBuyWP.transform.DOScale(Vector3.one, 0.8f);
                Sequence twwp = DOTween.Sequence();
                twwp.Append(twwp1);
                twwp.Append(twwp2);
                twwp.SetLoops(-1);
            }
        }
        /// <summary>
        /// Flags the free-gun mode in Config, then opens the trial dialog for weapon index 25.
        /// </summary>
        void keyBuyWp()
        {
            Camera.main.SendMessage("playClickSound");
            Config.mIsUseFreeGun = true;
            GameObject cell = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/" + Config.mResRoottPath + "TrialDialog"));
            WeaponTrialDialog dialog = cell.GetComponent<WeaponTrialDialog>();
            dialog.weaponIdx = 25;
        }
        /// <summary>
        /// Manual entry to the daily reward dialog. Unlike the automatic popup in Update, it
        /// subscribes no exit callback.
        /// </summary>
        void keyDailyReward()
        {
            androidMethd.onEvent("click_dailyReward", "param,1");
            GameObject dialog = Resources.Load<GameObject>("Prefabs/" + Config.mResRoottPath + "UI_register");
            dialog = GameObject.Instantiate(dialog);
            Camera.main.SendMessage("playClickSound");
        }
        void keyPackage()
        {
            // The gift dialog gets packageCallBack, so currencies and the package button refresh
            // when it reports back.
            GameObject dialog = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/" + Config.mResRoottPath + "UI_shopgift"));

            GiftDialog gd = dialog.GetComponent<GiftDialog>();
            gd.mCallBack = packageCallBack;
            Camera.main.SendMessage("playClickSound");

            androidMethd.onEvent("click_gift", "param,1");
        }
        /// <summary>
        /// Re-reads both balances and hides the package button if the gift has now granted weapon
        /// 10.
        /// </summary>
        void packageCallBack()
        {
            updateGold();
            updateCrystal();
            if (PlayerData.isGetWeapon(10))
            {
                mCanvas.transform.FindChild("package").gameObject.SetActive(false);
            }
        }

        void keyFaceBook()
        {
            Camera.main.SendMessage("playClickSound");
            FaceBookDialog dialog = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/" + Config.mResRoottPath + "UI_contact")).GetComponent<FaceBookDialog>();
            // Gives the contact dialog a reference back to this view.
            dialog.cityView = this;

            androidMethd.onEvent("click_contractus", "param,1");
        }

        /// <summary>
        /// Starts a rewarded video unless any handler is still subscribed to the static
        /// AdsScript.mVideoCallback. While a video is pending, further taps do nothing, so one view
        /// cannot be rewarded twice.
        /// </summary>
        void keyAds()
        {
            if (AdsScript.mVideoCallback != null)
            {
                Delegate[] dg = AdsScript.mVideoCallback.GetInvocationList();
                if (dg != null && dg.Length > 0)
                {
                    return;
                }
            }
            androidMethd.onEvent("click_ads", "view,cityView");
            Camera.main.SendMessage("playClickSound");
            // Subscribes before RequestVideo, so a result reported during the request call is
            // still received.
            AdsScript.mVideoCallback += AdsCallback;
            AdsScript.RequestVideo();
        }
        /// <summary>
        /// Handles one video result. On success it adds 2 Diamond, uses up one ad view and saves
        /// the count under the "AdsNum" PlayerPrefs key so it survives restarts, then hides the ad
        /// button at 0. For example, mAdsNum 1 becomes 0 and the button disappears.
        /// </summary>
        void AdsCallback(bool success, string platform)
        {
            if (success)
            {
                PlayerData.Diamond += 2;
                updateCrystal();
                Config.mAdsNum--;
                PlayerPrefs.SetInt("AdsNum", Config.mAdsNum);
                PlayerPrefs.Save();
                if (Config.mAdsNum <= 0)
                {
                    mCanvas.transform.FindChild("btn_ads").gameObject.SetActive(false);
                }
                androidMethd.onTdReward("ads", 2);
                if (Config.resType == res_Location.res_Location_en)
                {
                    // The toast text is chosen by Config.resType: the English string only for
                    // res_Location_en, and the other string for every other locale.
                    ShowToast((RectTransform)mCanvas.transform, " Gold X 2 ", Color.white, "UITexture/img_toastbg", 28);
                }
                else
                {
                    ShowToast((RectTransform)mCanvas.transform, " 金幣 X 2 ", Color.white, "UITexture/img_toastbg", 28);
                }
                GameObject dialog = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/" + Config.mResRoottPath + "UI_watchad"));
            }
            else
            {
                // Failure toasts are localized per resType, and no currency or ad count changes.
                if (Config.resType == res_Location.res_Location_en)
                {
                    ShowToast((RectTransform)mCanvas.transform, "Video Reward faild", Color.white, "UITexture/img_toastbg",20);
                }
                else if (Config.resType== res_Location.res_Location_ch)
                {
                    ShowToast((RectTransform)mCanvas.transform, "获取广告奖励失败", Color.white, "UITexture/img_toastbg",20);
                }
                else
                {
                    ShowToast((RectTransform)mCanvas.transform, "獲取廣告獎勵失敗", Color.white, "UITexture/img_toastbg",20);
                }
            }
            // Unsubscribing after either outcome re-enables keyAds and ensures each request is
            // rewarded at most once.
            AdsScript.mVideoCallback -= AdsCallback;
        }
        /// <summary>
        /// Completion callback of the last entrance tween. It refreshes the guide's clip area now
        /// that the buttons have reached their final positions.
        /// </summary>
        void actionIn()
        {

            if (mTeachPanel != null)
            {
                GuidView guidView = mTeachPanel.GetComponent<GuidView>();
                guidView.updateClip();
            }
        }
        public void keyActiveCode()
        {
            Camera.main.SendMessage("playClickSound");
            GameObject act = Resources.Load<GameObject>("Prefabs/" + Config.mResRoottPath + "UI_activeCodeView");
            GameObject obj = GameObject.Instantiate(act);
            activeCodeView av = obj.GetComponent<activeCodeView>();
            // The reward callback reuses shopDialogExit, so the currency labels update after a
            // code is redeemed.
            av.mRewardCallBack += shopDialogExit;
        }
        void keyInfo()
        {
            Camera.main.SendMessage("playClickSound");

            GameObject info = Resources.Load<GameObject>("Prefabs/" + Config.mResRoottPath + "UI_info");
            GameObject.Instantiate(info);
        }

        /// <summary>
        /// Uses += so the shop dialog's callback refreshes both currency labels when it fires.
        /// </summary>
        void keyShopDialog()
        {
            GameObject dialog = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/" + Config.mResRoottPath + "UI_shop1"));
            ShopDialog sd = dialog.GetComponent<ShopDialog>();
            sd.mCallBack += shopDialogExit;
            Camera.main.SendMessage("playClickSound");
        }
        void shopDialogExit()
        {
            updateGold();
            updateCrystal();
        }
        /// <summary>
        /// Second task card (img_citybg_6). A negative mTaskLevelId1 means no task is available, so
        /// only the error sound plays; otherwise the task level becomes the current fight level
        /// before the mission dialog opens.
        /// </summary>
        public void keyTask2()
        {
            if (PlayerData.mTaskLevelId1 < 0)
            {
                Camera.main.SendMessage("playSoundError");
                return;
            }
            Camera.main.SendMessage("playClickSound");
            PlayerData.mCurFightLevel = PlayerData.mTaskLevelId1;
            GameObject dialog = Resources.Load<GameObject>("Prefabs/" + Config.mResRoottPath + "UI_mission");
            dialog = GameObject.Instantiate(dialog);
        }
        /// <summary>
        /// First task card (img_citybg_5), using mTaskLevelId0 with the same negative-means-empty
        /// rule.
        /// </summary>
        public void keyTask1()
        {
            if (PlayerData.mTaskLevelId0 < 0)
            {
                Camera.main.SendMessage("playSoundError");
                return;
            }
            Camera.main.SendMessage("playClickSound");
            PlayerData.mCurFightLevel = PlayerData.mTaskLevelId0;
            GameObject dialog = Resources.Load<GameObject>("Prefabs/" + Config.mResRoottPath + "UI_mission");
            dialog = GameObject.Instantiate(dialog);
        }

        /// <summary>
        /// Builds or recycles the cell for list index idx. Indexes below mNormalLevelNum show the
        /// level name, icon, stars, grade and lock state. The one extra index that ListCellNum adds
        /// shows only the city_mission_9 sprite, with the name, stars and grade hidden.
        /// </summary>
        public GameObject listCellAtIdx(TabviewView tabview, int idx)
        {

            // Reuses a pooled cell when the list has one, so every visual part is set on each call
            // rather than assumed from a fresh prefab.
            GameObject cell = tabview.dequeueCell();
            if (cell == null)
            {
                cell = GameObject.Instantiate(mList.mCellItem);
            }
            Image img = cell.GetComponent<Image>();
            // The cell image does not take raycasts.
            img.raycastTarget = false;
            Button img_btn = cell.GetComponent<Button>();
            Text txt = cell.transform.FindChild("txt_city_1").GetComponent<Text>();

            if (idx >= PlayerData.mNormalLevelNum)
            {
                // Chinese locales load the sprite under Config.mResRoottPath, while the other
                // locales use the shared path.
                if (Config.resType == res_Location.res_Location_ch || Config.resType == res_Location.res_Location_cht)
                {
                    img.sprite = Resources.Load<Sprite>("UITexture/" + Config.mResRoottPath + "city/city_mission_9");
                }
                else
                {
                    img.sprite = Resources.Load<Sprite>("UITexture/city/city_mission_9");
                }
                
                txt.gameObject.SetActive(false);
                for (int i = 0; i < 3; i++)
                {
                    string starname = "img_citystar_" + (i + 1);
                    cell.transform.FindChild(starname).gameObject.SetActive(false);
                }
                cell.transform.FindChild("txt_city_1 (1)").gameObject.SetActive(false);

                return cell;
            }
            else
            {
                txt.gameObject.SetActive(true);
            }
            txt.text = Config.mLevelData[idx].mName;

            img.sprite = Resources.Load<Sprite>(Config.mLevelData[idx].mIcon);

            // Counts the earned stars (entries equal to 1) and then lights that many slots from
            // the left. For example, [0,1,1] gives num = 2, so stars 1 and 2 are lit and star 3 is
            // dim.
            int num = 0;
            for (int i = 0; i < 3; i++)
            {
                if (PlayerData.mStarNum[idx][i] == 1)
                {
                    num++;
                }
            }
            for (int i = 0; i < 3; i++)
            {
                string starname = "img_citystar_" + (i + 1);
                Image star_img = cell.transform.FindChild(starname).GetComponent<Image>();
                star_img.gameObject.SetActive(true);
                if (i < num)
                {
                    star_img.sprite = Resources.Load<Sprite>("UITexture/mission/settle_star");
                }
                else
                {
                    star_img.sprite = Resources.Load<Sprite>("UITexture/mission/settle_star1");
                }

            }
            Text txtscore = cell.transform.FindChild("txt_city_1 (1)").GetComponent<Text>();
            // mLevelScore indexes this table: 0 shows E and 5 shows S, so 4 shows "A". A negative
            // score means not yet graded and hides the label.
            string[] grade = { "E", "D", "C", "B", "A", "S" };
            if (PlayerData.mLevelScore[idx] < 0)
            {
                txtscore.gameObject.SetActive(false);
            }
            else
            {
                txtscore.gameObject.SetActive(true);
                txtscore.text = grade[PlayerData.mLevelScore[idx]];
            }
            ColorBlock cb = img_btn.colors;
            // Cells 0..OpenedLevel are unlocked, matching cellTouched, which rejects idx >
            // OpenedLevel. Locked cells show the lock icon and take _material; unlocked ones clear
            // the material. The normal color is white either way.
            if (PlayerData.OpenedLevel >= idx)
            {
                cell.transform.FindChild("img_citylucked_1").gameObject.SetActive(false);
                cb.normalColor = Color.white;
                img_btn.image.material = null;
            }
            else
            {
                cell.transform.FindChild("img_citylucked_1").gameObject.SetActive(true);
                cb.normalColor = Color.white;
                img_btn.image.material = _material;
            }
            img_btn.colors = cb;

            return cell;
        }
        /// <summary>
        /// One cell per normal level plus the trailing placeholder. For example, 20 levels give 21
        /// cells, and index 20 is the placeholder.
        /// </summary>
        public int ListCellNum()
        {
            return PlayerData.mNormalLevelNum + 1;
        }
        /// <summary>
        /// Per-frame work: a 1-second timer for the task cards, reactions to purchase flags set
        /// elsewhere, the one-time daily reward popup and the trial-gun countdown label.
        /// </summary>
        void Update()
        {
            float timescale = Time.timeScale;
            mTimeTemp -= Time.deltaTime;

            // Resets to 1 instead of adding 1, so a long frame triggers one refresh and any
            // overshoot is dropped.
            if (mTimeTemp <= 0)
            {
                mTimeTemp = 1;
                updateTaskTime();
            }
            if (Config.mupdateBuy)
            {
                // While mupdateBuy is set, a purchase index of 8 or more, other than 12, spawns
                // the buy animation under the canvas. The animation is destroyed after 2.4 s.
                if (Config.mcurBuyidx >= 8 && Config.mcurBuyidx != 12)
                {
                    
                    GameObject buyObj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/buy_inShopSuccess"));
                    SkeletonGraphic sg = buyObj.GetComponent<SkeletonGraphic>();
                    buyObj.transform.parent = mCanvas.transform;
                    buyObj.transform.localPosition=Vector3.zero;
                    if (Config.mcurBuyidx >= 8)
                    {
                        sg.startingAnimation = "buy2";
                    }
                    else
                    {
                        sg.startingAnimation = "buy1";
                    }
                    sg.Initialize(true);
                    Destroy(buyObj, 2.4f);
                }
            }
            if (Config.mupdateBuy)
            {
                // Purchase index 12 zeroes the trial time, which makes the check below hide the
                // trial button and its backdrop.
                if (Config.mcurBuyidx == 12)
                {
                    Config.TrialGunTimeInCity = 0;
                }       
            }
            // The automatic daily reward opens only when a reward is available, no tutorial guide
            // is up, the player is past level 1, it has not yet been shown on this visit and the
            // view is not exiting.
            if (PlayerData.mCanGetDailyReward && mTeachPanel == null && PlayerData.OpenedLevel > 1 && !showdaily&&!mExit)
            {
                showdaily = true;
                GameObject dialog = Resources.Load<GameObject>("Prefabs/" + Config.mResRoottPath + "UI_register");
                dialog = GameObject.Instantiate(dialog);
                dialog.GetComponent<DailyReward>().exitCallBack += DailyRewardExit;
            }

            // Hides the trial button the first time its time runs out. activeSelf keeps this from
            // repeating, so on later frames the else branch still formats the label.
            if (Config.TrialGunTimeInCity <= 0 && mtxtGunTimeParent.activeSelf)
            {
                mtxtGunTimeParent.SetActive(false);
                mCanvas.transform.FindChild("wpbg").gameObject.SetActive(false);
            }
            else
            {
                // The cast binds before the division, so whole seconds are used. For example,
                // 125.7 gives min = 2 and second = (int)5.7 = 5, shown as "02:05".
                int min = (int)Config.TrialGunTimeInCity / 60;
                int second = (int)(Config.TrialGunTimeInCity % 60);
                string str = string.Empty;
                if (min < 10)
                {
                    str += "0";
                }
                str += min;
                str += ":";
                if (second < 10)
                {
                    str += "0";
                }
                str += second;
                mtxtGunTime.text = str;
            }
        }
        /// <summary>
        /// Exit handler for the automatic daily reward dialog; it has an empty body.
        /// </summary>
        void DailyRewardExit()
        {

        }
        void keySet()
        {

            GameObject info = Resources.Load<GameObject>("Prefabs/" + Config.mResRoottPath + "UI_instal");
            GameObject.Instantiate(info);
            Camera.main.SendMessage("playClickSound");
        }

        /// <summary>
        /// Refreshes both task cards once a second from Update. Each card shows a caption, either
        /// the task level name or "coming soon", and a countdown. Text components are looked up by
        /// name on every call.
        /// </summary>
        public void updateTaskTime()
        {
            Text txt01 = mCanvas.transform.FindChild("img_citybg_5").FindChild("txt_city_11").GetComponent<Text>();
            Text txt02 = mCanvas.transform.FindChild("img_citybg_5").FindChild("txt_comingsoon").GetComponent<Text>();
            Text txt03 = mCanvas.transform.FindChild("img_citybg_5").FindChild("txt_citytime_1").GetComponent<Text>();

            Text txt04 = mCanvas.transform.FindChild("img_citybg_6").FindChild("txt_city_11").GetComponent<Text>();
            Text txt05 = mCanvas.transform.FindChild("img_citybg_6").FindChild("txt_comingsoon").GetComponent<Text>();
            Text txt06 = mCanvas.transform.FindChild("img_citybg_6").FindChild("txt_citytime_1").GetComponent<Text>();

            // A non-negative id means a task is live, so its level name and the expiry caption are
            // shown; otherwise the card shows the waiting captions. Only res_Location_en gets
            // English, and the other locales share the Chinese strings.
            if (PlayerData.mTaskLevelId0 >= 0)
            {
                txt02.text = Config.mLevelData[PlayerData.mTaskLevelId0].mName;
                if (Config.resType == res_Location.res_Location_en)
                {                    
                    txt01.text = "Expires In";
                }
                else
                {                   
                    txt01.text = "任務倒計時";
                }
            }
            else
            {                
                if (Config.resType == res_Location.res_Location_en)
                {
                    txt02.text = "Coming Soon";
                    txt01.text = "Available In:";
                }
                else
                {
                    txt02.text = "即將到來";
                    txt01.text = "出現倒計時:";
                }
            }
            // Formats the time as "00:MM:SS" with a fixed "00:" prefix. For example, 754 s gives
            // "00:12:34". Minutes are not wrapped into hours, so 3725 s gives "00:62:05".
            int minute = (int)PlayerData.mTaskLevelTime0 / 60;
            int second = (int)PlayerData.mTaskLevelTime0 % 60;

            string str = "00:";
            if (minute >= 10)
            {
                str += minute;
            }
            else
            {
                str += "0";
                str += minute;
            }
            str += ":";
            if (second >= 10)
            {
                str += second;
            }
            else
            {
                str += "0";
                str += second;
            }
            txt03.text = str;

            // The second card's captions are English only, and it also switches a Spine background
            // between "animation" (no task) and "animation2" (task live).
            SkeletonGraphic t1_bg = mCanvas.transform.FindChild("img_citybg_6").FindChild("bhj").GetComponent<SkeletonGraphic>();

            if (PlayerData.mTaskLevelId1 >= 0)
            {
                txt05.text = Config.mLevelData[PlayerData.mTaskLevelId1].mName;
                txt04.text = "Expires In";
                
                // Initialize(true) runs only when the animation name actually changes, so the
                // once-a-second refresh does not restart the animation on every tick.
                if (t1_bg.startingAnimation == "animation")
                {
                    t1_bg.startingAnimation = "animation2";
                    t1_bg.Initialize(true);
                }
            }
            else
            {
                txt04.text = "Available In:";
                txt05.text = "Coming Soon";
                if (t1_bg.startingAnimation == "animation2")
                {
                    t1_bg.startingAnimation = "animation";
                    t1_bg.Initialize(true);
                }
            }
            int minute1 = (int)PlayerData.mTaskLevelTime1 / 60;
            int second1 = (int)PlayerData.mTaskLevelTime1 % 60;

            string str1 = "00:";
            if (minute1 >= 10)
            {
                str1 += minute1;
            }
            else
            {
                str1 += "0";
                str1 += minute1;
            }
            str1 += ":";
            if (second1 >= 10)
            {
                str1 += second1;
            }
            else
            {
                str1 += "0";
                str1 += second1;
            }
            txt06.text = str1;
        }
        /// <summary>
        /// Navigation handlers set the next view before actionExit, because actionExit ends in
        /// loadView once its tweens finish. The two tutorial analytics events fire under the same
        /// flag conditions that selected the equip guide in Start.
        /// </summary>
        void keyEquip()
        {
            UIManager manager = Camera.main.GetComponent<UIManager>();
            manager.setNextView(ui_view.ui_view_equip);
            actionExit();

            Camera.main.SendMessage("playClickSound");
            if (!PlayerData.mIsTeachAddeuip)
            {
                androidMethd.onEvent("teach-cityview-keyEquip_addweapon", "param,1");
            }
            if (!PlayerData.mIsTeachEquip && PlayerData.mListEquip.Count > 0)
            {
                androidMethd.onEvent("teach-cityviewkeyequip_addequip", "param,1");
            }
        }
        void keyUpgrade()
        {

            UIManager manager = Camera.main.GetComponent<UIManager>();
            manager.setNextView(ui_view.ui_view_upgrade);
            actionExit();

            Camera.main.SendMessage("playClickSound");
        }
        /// <summary>
        /// Opens the mission dialog for level idx if it is unlocked. Tapping a locked cell (idx
        /// &gt; OpenedLevel) only plays the error sound.
        /// </summary>
        public void cellTouched(GameObject cell, int idx)
        {
            if (idx > PlayerData.OpenedLevel)
            {
                Camera.main.SendMessage("playSoundError");
                return;
            }
            // The first-battle tutorial created a guide panel in Start, and choosing a level ends
            // that step, so the panel is removed here.
            if (!PlayerData.mIsTeachGame0)
            {
                Destroy(mTeachPanel.gameObject);
            }
            if (PlayerData.OpenedLevel == 1)
            {
                androidMethd.onEvent("teach-cityviewSelecteLvele2", "param,1");
            }
            // The chosen level is stored in PlayerData before the mission dialog is instantiated.
            PlayerData.mCurFightLevel = idx;
            GameObject dialog = Resources.Load<GameObject>("Prefabs/"+ Config.mResRoottPath+ "UI_mission");
            dialog = GameObject.Instantiate(dialog);
            Camera.main.SendMessage("playClickSound");


        }

        public void keySkillView()
        {
            UIManager manager = Camera.main.GetComponent<UIManager>();
            manager.setNextView(ui_view.ui_view_arsenal);
            actionExit();

            Camera.main.SendMessage("playClickSound");
        }
        public void keyAchivement()
        {
            UIManager manager = Camera.main.GetComponent<UIManager>();
            manager.setNextView(ui_view.ui_view_achive);
            actionExit();
            Camera.main.SendMessage("playClickSound");


        }
        public void keyShop()
        {
            UIManager manager = Camera.main.GetComponent<UIManager>();
            manager.setNextView(ui_view.ui_view_shop);
            actionExit();
            Camera.main.SendMessage("playClickSound");

        }
        /// <summary>
        /// Reads the live PlayerData balance into the gold label; called from Start and after
        /// dialogs that can change it.
        /// </summary>
        public void updateGold()
        {
            Text txt = mCanvas.transform.FindChild("img_citybg_1").
                          FindChild("img_gold_1").FindChild("img_gold_1 (1)").FindChild("txt_strength_3").GetComponent<Text>();
            txt.text = string.Empty + PlayerData.Gold;


        }
        public void updateCrystal()
        {
            Text txt = mCanvas.transform.FindChild("img_citybg_1").FindChild("img_gold_1").
                          FindChild("txt_strength_1 (1)").GetComponent<Text>();
            txt.text = string.Empty + PlayerData.Diamond;


        }
        public void updateLevel()
        {
            Text txt = mCanvas.transform.FindChild("img_role").FindChild("txt_lv_1").GetComponent<Text>();
            // The stored role level is zero-based, so Level 0 displays as "LV. 1".
            txt.text = "LV. " + (PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].Level + 1);


        }
        public void updateExp()
        {
            Image slider = mCanvas.transform.FindChild("img_role").FindChild("role_blood_2").GetComponent<Image>();
            // Both values are cast to float because integer division would give 0 until the level
            // is complete. For example, 30 / 120 fills the bar to 0.25.
            slider.fillAmount = (float)PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].Experience / (float)PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].nextLevelExp();

        }
        public void keyBack()
        {
            Application.Quit();
            Camera.main.SendMessage("playClickSound");
        }
        /// <summary>
        /// Starts leaving the city screen. It marks the exit, removes any guide and disables the
        /// scene's EventSystem so no further taps register. It then hides the side buttons and
        /// animates everything out. The actual view switch waits for the last button tween.
        /// </summary>
        public void actionExit()
        {
            mExit = true;
            if (mTeachPanel != null)
            {
                Destroy(mTeachPanel.gameObject);
            }

            GameObject.Find("EventSystem").SetActive(false);
            mtxtGunTimeParent.SetActive(false);
            mCanvas.transform.FindChild("wpbg").gameObject.SetActive(false);
            mCanvas.transform.FindChild("btn_ads").gameObject.SetActive(false);
            mCanvas.transform.FindChild("package").gameObject.SetActive(false);
            mCanvas.transform.FindChild("btn_fb").gameObject.SetActive(false);
            mCanvas.transform.FindChild("btn_acode").gameObject.SetActive(false);
            mCanvas.transform.FindChild("btnDaily").gameObject.SetActive(false);
            var btnEqupDown = mCanvas.transform.FindChild("btn_cityequip_1").gameObject;
            var btnUpgrade = mCanvas.transform.FindChild("btn_cityupgrade_1").GetComponent<Button>();

            var btnSkill = mCanvas.transform.FindChild("btn_cityskill_1").GetComponent<Button>();
            var btnshop = mCanvas.transform.FindChild("btn_cityshop").GetComponent<Button>();

            var btnachive = mCanvas.transform.FindChild("btnachive").GetComponent<Button>();

            RectTransform rc1 = btnEqupDown.GetComponent<RectTransform>();
            RectTransform rc2 = btnUpgrade.GetComponent<RectTransform>();
            RectTransform rc3 = btnSkill.GetComponent<RectTransform>();
            RectTransform rc4 = btnshop.GetComponent<RectTransform>();
            RectTransform rc5 = btnachive.GetComponent<RectTransform>();
            Vector3 pos1 = rc1.localPosition;
            Vector3 pos2 = rc2.localPosition;
            Vector3 pos3 = rc3.localPosition;
            Vector3 pos4 = rc4.localPosition;
            Vector3 pos5 = rc5.localPosition;
            rc1.localPosition = pos1;
            rc2.localPosition = pos2;
            rc3.localPosition = pos3;
            rc4.localPosition = pos4;
            rc5.localPosition = pos5;
            // Each bottom button drops 200 units below its current y, with the same staggered
            // delays as the entrance. The achievement tween ends last, at 0.8 s, and triggers
            // actionExitCallback.
            Tweener tw1 = rc1.DOLocalMoveY(pos1.y - 200, 0.4f);
            Tweener tw2 = rc2.DOLocalMoveY(pos2.y - 200, 0.4f); tw2.SetDelay(0.2f);
            Tweener tw3 = rc3.DOLocalMoveY(pos3.y - 200, 0.4f); tw3.SetDelay(0.1f);
            Tweener tw4 = rc4.DOLocalMoveY(pos4.y - 200, 0.4f); tw4.SetDelay(0.3f);
            Tweener tw5 = rc5.DOLocalMoveY(pos5.y - 200, 0.4f); tw5.SetDelay(0.4f);
            tw5.OnComplete(actionExitCallback);

            var btnTask01 = mCanvas.transform.FindChild("img_citybg_5").GetComponent<Button>();
            var btnTask02 = mCanvas.transform.FindChild("img_citybg_6").GetComponent<Button>();

            RectTransform rcTask1 = btnTask01.GetComponent<RectTransform>();
            // The task cards rotate back to the edge-on angles they flipped in from.
            rcTask1.DOLocalRotate(new Vector3(-90, 0, 0), 0.5f);

            RectTransform rcTask2 = btnTask02.GetComponent<RectTransform>();
            rcTask2.DOLocalRotate(new Vector3(90, 0, 0), 0.5f);

            RectTransform rc = mCanvas.transform.FindChild("img_role").GetComponent<RectTransform>();
            RectTransform rc00 = mCanvas.transform.FindChild("img_citybg_1").FindChild("img_gold_1").GetComponent<RectTransform>();
            Vector3 v = rc.localPosition;
            Vector3 v1 = rc00.localPosition;
            rc.localPosition = v;
            rc00.localPosition = v1;
            // The role panel and currency bar rise 100 units, reversing their entrance drop.
            rc.DOLocalMoveY(v.y + 100, 0.5f);
            rc00.DOLocalMoveY(v1.y + 100, 0.5f);

            Image listview = mList.GetComponent<Image>();
            listview.DOFade(0f, 0.5f);
            mCanvas.transform.FindChild("img_cityjiantou_1").gameObject.SetActive(false);
            mCanvas.transform.FindChild("img_cityjiantou_2").gameObject.SetActive(false);
            mCanvas.transform.FindChild("img_citybg_2").gameObject.SetActive(false);
            int nnum = 0;

            // Shrinks up to the first 8 list cells that exist, 0.1 s apart in the order found.
            // Missing cells are skipped without adding delay, so with cells 0..5 present the last
            // one starts shrinking at 0.5 s.
            for (int i = 0; i < 8; i++)
            {
                var obj = mList.getCellAtIdx(i);
                if (obj != null)
                {
                    RectTransform rtemp = obj.GetComponent<RectTransform>();
                    Tweener txtw = rtemp.DOScale(0, 0.1f); txtw.SetDelay(nnum * 0.1f);
                    nnum++;
                }
            }

        }
        /// <summary>
        /// Runs when the exit tweens finish and lets UIManager load whichever view setNextView
        /// selected.
        /// </summary>
        void actionExitCallback()
        {
            UIManager manager = Camera.main.GetComponent<UIManager>();

            manager.loadView();

        }

        /// <summary>
        /// Removes every delegate from the static AdsScript.mVideoCallback, including any added by
        /// other objects, so a video result arriving later does not call back into this destroyed
        /// view.
        /// </summary>
        void OnDestroy()
        {
            if (AdsScript.mVideoCallback != null)
            {
                Delegate[] dg = AdsScript.mVideoCallback.GetInvocationList();
                for (int i = 0; i < dg.Length; i++)
                {
                    AdsScript.mVideoCallback -= (AdsScript.VideoComplete)dg[i];
                }
            }
        }
    }
}
