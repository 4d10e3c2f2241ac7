using UnityEngine;

using DG.Tweening;
using UnityEngine.UI;
using System;
using Spine;
#if UNITY_ANDROID 
using Spine.Unity;
#endif



namespace ixbeNex
{
    public class DailyReward : BaseUI
    {
        private int mCurOpenedBoxIdx = -1;
        private GameObject mopenBoxAnima;

        public delegate void DailyRewardExit();
        public DailyRewardExit exitCallBack;
        private bool showrate;
        // Use this for initialization
        void Start()
        {
            AdsScript.showBanner();
            RectTransform rt =
                transform.FindChild("Canvas").FindChild("img_registerbg_1").GetComponent<RectTransform>();
            Vector3 ve = rt.localPosition;
            ve.y += 300;
            rt.localPosition = ve;
            Tweener t = rt.DOLocalMoveY(ve.y - 300, 0.5f);
            t.SetEase(Ease.OutBack);
            t.OnComplete(actionInComplete);

            for (int j = 0; j < 7; j++)
            {
                Transform btnDay =
                transform.FindChild("Canvas").FindChild("img_registerbg_1").FindChild("btn_register_" + (j + 1));
                Transform img = btnDay.FindChild("register_" + (j + 1));
                Transform img2 = btnDay.FindChild("gou");
                // A finished week with a reward due starts over (actionInComplete resets the day),
                // so none of its days shows as claimed.
                if (j < lormeRel.PlayerData.mRewardDay && !(lormeRel.PlayerData.mCanGetDailyReward && lormeRel.PlayerData.mRewardDay >= 7))
                {
                    Image image = img.GetComponent<Image>();
                    image.color = Color.gray;
                    img2.gameObject.SetActive(true);
                    #if UNITY_ANDROID
                    SkeletonGraphic spine = img2.GetComponent<SkeletonGraphic>();
                    spine.startingAnimation = "animation2";
                    spine.startingLoop = true;
                    spine.Initialize(true);
                    #endif
                }

            }
        }
        void actionInComplete()
        {
            if (lormeRel.PlayerData.mCanGetDailyReward == false)
            {
                Button button =
                    transform.FindChild("Canvas").FindChild("img_registerbg_1").FindChild("btn_registerback").GetComponent<Button>();
                button.onClick.AddListener(delegate()
                {
                    keyExit();	
                });
                return;
            }

            if (!PlayerPrefs.HasKey("rate") && lormeRel.PlayerData.OpenedLevel > 2)
            {
                showrate = true;
            }
        
            if (lormeRel.PlayerData.mRewardDay >= 7)
            {
                lormeRel.PlayerData.mRewardDay = 0;
            }
            lormeRel.PlayerData.mCanGetDailyReward = false;
            Transform btnDay =
                transform.FindChild("Canvas").FindChild("img_registerbg_1").FindChild("btn_register_" + (lormeRel.PlayerData.mRewardDay + 1));
            Transform img = btnDay.FindChild("register_" + (lormeRel.PlayerData.mRewardDay + 1));
            Transform img2 = btnDay.FindChild("gou");
            Image image = img.GetComponent<Image>();

            Tweener t = image.DOColor(Color.gray, 1.0f);
            t.OnComplete(actionGeted);
            img2.gameObject.SetActive(true);
            #if UNITY_ANDROID 
            SkeletonGraphic spine = img2.GetComponent<SkeletonGraphic>();
            spine.AnimationState.Complete += spinecomplete;
            #endif
            lormeRel.PlayerData.mRewardDay += 1;
            lormeRel.androidMethd.onEvent("dailyReward", "day," + lormeRel.PlayerData.mRewardDay);
            if (lormeRel.PlayerData.mRewardDay > 7)
                lormeRel.PlayerData.mRewardDay = 1;
			string get = string.Empty;

            switch (lormeRel.PlayerData.mRewardDay)
            {
                case 1:
                    lormeRel.PlayerData.Gold += 1000;
                    get = "Gold x1000";
                    lormeRel.androidMethd.onPurchase("Cash", 1000, 0);
                    if(Config.resType == res_Location.res_Location_cht)
                    {
                        get = "現金 X 1000";
                    }else if(Config.resType == res_Location.res_Location_ch)
                    {
                        get = "现金 X 1000";
                    }
                    break;
                case 2:
                    lormeRel.PlayerData.Bomb1 += 3;
                    lormeRel.PlayerData.Bomb2 += 3;
                    get = "Grenade x3,Cryo Grenade X";
                    lormeRel.androidMethd.onPurchase("Bomb1", 3, 0);
                    lormeRel.androidMethd.onPurchase("Bomb2", 3, 0);
                    if(Config.resType == res_Location.res_Location_cht)
                    {
                        get = "手榴彈 X3,減速彈 X3";
                    }else if(Config.resType == res_Location.res_Location_ch)
                    {
                        get = "手榴弹 X 3,减速弹 X3";
                    }
                    break;
                case 3:
                    {
                        lormeRel.playerWeapon p = lormeRel.PlayerData.addWeapon(12);
                        get = p.getWpData().mName + "X 1";
                        lormeRel.androidMethd.onPurchase(p.getWpData().mName, 1, 0);
                        lormeRel.androidMethd.onEvent("getWeapon", "name," + p.getWpData().mName + ";des,每日奖励3天");
                    }
                    break;
                case 4:
                    lormeRel.PlayerData.Gold += 3000;
                    get = "Cash x3000";
                    if(Config.resType == res_Location.res_Location_cht)
                    {
                        get = "現金 X 3000";
                    }else if(Config.resType == res_Location.res_Location_ch)
                    {
                        get = "现金 X 3000";
                    }
                    lormeRel.androidMethd.onPurchase("Cash", 3000, 0);
                    break;
                case 5:
                    lormeRel.PlayerData.Gold += 5000;
                    get = "Cash x5000";
                    if(Config.resType == res_Location.res_Location_cht)
                    {
                        get = "現金 X 5000";
                    }else if(Config.resType == res_Location.res_Location_ch)
                    {
                        get = "现金 X 5000";
                    }

                    lormeRel.androidMethd.onPurchase("Cash", 5000, 0);
                    break;
                case 6:
                    lormeRel.PlayerData.HpNum += 5;
                    get = "HP x5";
                    if(Config.resType == res_Location.res_Location_cht)
                    {
                        get = "血包 X 5";
                    }else if(Config.resType == res_Location.res_Location_ch)
                    {
                        get = "血包 X 5";
                    }
                    lormeRel.androidMethd.onPurchase("HP", 5, 0);
                    break;
                case 7:
                    lormeRel.PlayerData.Diamond += 30;
                    get = "Gold x30";
                    if(Config.resType == res_Location.res_Location_cht)
                    {
                        get = "金幣 X 30";
                    }else if(Config.resType == res_Location.res_Location_ch)
                    {
                        get = "金币 X 30";
                    }
                    lormeRel.androidMethd.onTdReward("daily reward 7th day", 30);
                    break;
            }

            if ((get != null) && (get.Length > 0))
                ShowToast(transform.FindChild("Canvas").GetComponent<RectTransform>(), get, Color.white, "UITexture/img_toastbg"
                    , 20);

            lormeRel.PlayerData.savtoFile();

        }

        void boxOpenCompelete(TrackEntry entry)
        {
            GameObject.Destroy(mopenBoxAnima, 0.2f);
            mopenBoxAnima = null;
            lormeRel.structBox box = Config.mBox[mCurOpenedBoxIdx];
            int rd = UnityEngine.Random.Range(1, 100);
            int weightSum = 0;
            int dropIdx = -1;
            for (int j = 0; j < box.mWpsRdm.Length; j++)
            {
                weightSum += box.mWpsRdm[j];
                if (weightSum >= rd)
                {
                    dropIdx = j;
                    break;
                }
            }

            GameObject gobox = Resources.Load<GameObject>("Prefabs/" + Config.mResRoottPath + "UI_equipbox 1");
            gobox = GameObject.Instantiate(gobox);
            SellDialog ret = gobox.GetComponent<SellDialog>();

            if (dropIdx >= 0)
            {
                lormeRel.playerWeapon p = lormeRel.PlayerData.addWeapon(box.mDropWps[dropIdx]);
                ret.wpData = p;
                lormeRel.androidMethd.onEvent("getWeapon", "name," + p.getWpData().mName + ";des,每日奖励开宝箱");
            }
            else
            {
                rd = UnityEngine.Random.Range(1, 100);
                weightSum = 0;
                dropIdx = -1;
                for (int j = 0; j < box.mEpsRdm.Length; j++)
                {
                    weightSum += box.mEpsRdm[j];
                    if (weightSum >= rd)
                    {
                        dropIdx = j;
                        break;
                    }

                }
                lormeRel.playerEquip p = lormeRel.PlayerData.addEquip(box.mDropEps[dropIdx]);
                mCurOpenedBoxIdx = -1;
                ret.eqpData = p;
                lormeRel.androidMethd.onEvent("getEquip", "name," + p.getEquipData().mName + ";des,每日奖励开宝箱");
            }

            mCurOpenedBoxIdx = -1;

            ret.mExitCallback += exitDailog;
            actionGeted();
            lormeRel.PlayerData.savtoFile();

        }

        void exitDailog(bool param)
        {
            gameObject.SetActive(false);
            gameObject.SetActive(true);
        }


        void spinecomplete(TrackEntry entry)
        {
            actionGeted();
        }

        void actionGeted()
        {
            Button button =
            transform.FindChild("Canvas").FindChild("img_registerbg_1").FindChild("btn_registerback").GetComponent<Button>();
            // Both the tick's tween and, on Android, its animation end call this: one listener only.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(delegate()
            {
                keyExit();
            });
        }

        void keyExit()
        {
            AdsScript.DisBanner();
            Image btn = transform.FindChild("Canvas").FindChild("img_registerbg_1").FindChild("btn_registerback").GetComponent<Image>();
            btn.raycastTarget = false;
            btn.GetComponent<Button>().enabled = false;
            RectTransform rt = (RectTransform)transform.FindChild("Canvas").FindChild("img_registerbg_1");
            Tweener t = rt.DOScaleY(0, 0.5f);
            t.OnComplete(exitActionEnd);
            Camera.main.SendMessage("playClickSound");
            if (showrate)
            {
                showrate = false;
                GameObject goAppraise =
                    Resources.Load<GameObject>("Prefabs/" + Config.mResRoottPath + "UI_appraise");
                GameObject.Instantiate(goAppraise);
            }
        }

        void exitActionEnd()
        {
            if (exitCallBack != null)
                exitCallBack();
            GameObject.Destroy(gameObject);
        }



    }
}
