/*
 * Runs a dialog offering share, invite and page-visit actions through FaceBookInstance and
 * androidMethd, each able to pay a one-time Diamond reward. Start drops the img_contact_1 panel
 * into place, and exit slides it back up before destroying the object. share and invite hook a
 * result handler on FaceBookInstance; on success, when the matching Config flag is still set, the
 * handler clears that flag, stores it in PlayerPrefs, adds 5 Diamond and saves PlayerData. It then
 * shows a toast in the language picked by Config.resType, refreshes cityView, opens a UI_watchad
 * dialog showing the amount and unhooks itself. toFacebookWeb pays 2 Diamond the same way before
 * opening the page.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using lormeRel;
using static FaceBookUtils;
namespace ixbeNex
{
    public class FaceBookDialog : BaseUI
    {
        GameObject mCanvas;
        /// <summary>
        /// Set by whoever opens the dialog; every reward path calls updateCrystal on it, so it must
        /// be assigned before a reward can be paid.
        /// </summary>
        [HideInInspector]
        public CityView cityView;
        void Start()
        {
            // Start depends on the children Canvas and Canvas/img_contact_1 existing.
            mCanvas = transform.FindChild("Canvas").gameObject;

            RectTransform contactPanel = (RectTransform)mCanvas.transform.FindChild("img_contact_1");
            Vector3 newpos = contactPanel.localPosition;

            // Raising the panel 500 units and tweening it back to its original height makes it
            // drop in from above over 0.5 s.
            newpos.y += 500f;
            contactPanel.localPosition = newpos;
            var tween = contactPanel.DOLocalMoveY(contactPanel.localPosition.y - 500f, 0.5f);
            tween.SetEase(Ease.InOutQuart);
        }

        public void share()
        {
            androidMethd.onEvent("share", "param,1");
            // The click sound needs a playClickSound method on a component of the main camera;
            // SendMessage with default options logs an error when nothing receives it.
            Camera.main.SendMessage("playClickSound");
            // One handler at most, however often it is tapped before the callback arrives; it is
            // removed inside shareCallBack, or when the dialog is destroyed.
            FaceBookInstance.mShareCallBack -= shareCallBack;
            FaceBookInstance.mShareCallBack += shareCallBack;
            FaceBookInstance.shareLink(@"https://play.google.com/store/apps/details?id=com.calletia.sas","title" , "come with me attack the zombies", "https://pbs.twimg.com/media/C_dzNAqVwAEgk5f.png"); 
        }

        public void invite()
        {
            androidMethd.onEvent("invite", "param,1");
            Camera.main.SendMessage("playClickSound");
            
            // Removed again at the end of inviteSuccess, or when the dialog is destroyed; an extra
            // tap before the SDK calls back adds no second handler.
            FaceBookInstance.mInviteCallBack -= inviteSuccess;
            FaceBookInstance.mInviteCallBack += inviteSuccess;
            FaceBookInstance.InviteFriends("https://fb.me/YOUR_APP_LINK_ID","https://pbs.twimg.com/media/C_dzNAqVwAEgk5f.png");
        }

        /// <summary>
        /// Success with the reward flag still set pays out, success afterwards only shows Success,
        /// and failure shows the SDK's result text as the toast.
        /// </summary>
        void inviteSuccess(bool success, string result)
        {
            if (success)
            {
                 if(Config.mFaceBookinviteReward)
                {
                    // The flag is cleared before anything is paid, so it pays once per flag;
                    // PlayerPrefs stores bool.ToString(), so the saved text is False.
                    Config.mFaceBookinviteReward = false;
                    string key = "fbinvite";
                    string value = Config.mFaceBookinviteReward.ToString();
                    PlayerPrefs.SetString(key, value);
                    PlayerPrefs.Save();

                    PlayerData.Diamond += 5;
                    PlayerData.savtoFile();
                    androidMethd.onTdReward("fbinvite", 5);
                    // res_Location_cht and res_Location_ch each get their own Chinese text; any
                    // other value falls back to English.
                    if (Config.resType == res_Location.res_Location_cht)
                    {
                        ShowToast(mCanvas.transform as RectTransform, "每天首次邀請好友獎勵5金幣", Color.white, "UITexture/img_toastbg", 20);

                    }
                    else if (Config.resType == res_Location.res_Location_ch)
                    {
                        ShowToast(mCanvas.transform as RectTransform, "每天首次邀请好友奖励5金币", Color.white, "UITexture/img_toastbg", 20);

                    }
                    else
                    {
                        ShowToast(mCanvas.transform as RectTransform, "Reward 5 gold for the first time each day", Color.white, "UITexture/img_toastbg", 20);
                    }
                    cityView.updateCrystal();
                    // The prefab path is built from Config.mResRoottPath, and the prefab must
                    // carry a DialogGet, since num is set without a null check.
                    GameObject dialog = Instantiate(Resources.Load<GameObject>("Prefabs/" + Config.mResRoottPath + "UI_watchad"));
                    DialogGet dialogGet = dialog.GetComponent<DialogGet>();
                    dialogGet.num = 5;
                }else
                {
                    ShowToast(mCanvas.transform as RectTransform, "Success", Color.white, "UITexture/img_toastbg", 20);

                }
                   
            }else
            {
                ShowToast(mCanvas.transform as RectTransform, result, Color.white, "UITexture/img_toastbg", 20);
            }
            FaceBookInstance.mInviteCallBack -= inviteSuccess;
        }

        void shareCallBack(bool success, string result)
        {
            if (success)
            {
                // Same flow as inviteSuccess, stored under the key fbshre and reported with the
                // tag fbshare.
                if (Config.mFaceBookShareReward)
                {
                    Config.mFaceBookShareReward = false;
                    string key = "fbshre";
                    string value = Config.mFaceBookShareReward.ToString();
                    PlayerPrefs.SetString(key, value);
                    PlayerPrefs.Save();
                    PlayerData.Diamond += 5;
                    androidMethd.onTdReward("fbshare", 5);
                    PlayerData.savtoFile();
                    if (Config.resType == res_Location.res_Location_cht)
                    {
                        ShowToast(mCanvas.transform as RectTransform, "每天首次分享獎勵5金幣", Color.white, "UITexture/img_toastbg", 20);

                    }
                    else if (Config.resType == res_Location.res_Location_ch)
                    {
                        ShowToast(mCanvas.transform as RectTransform, "每天首次分享奖励5金币", Color.white, "UITexture/img_toastbg", 20);

                    }
                    else
                    {
                        ShowToast(mCanvas.transform as RectTransform, "Reward 5 gold for the first time each day", Color.white, "UITexture/img_toastbg", 20);

                    }
                    cityView.updateCrystal();
                    GameObject dialog = Instantiate(Resources.Load<GameObject>("Prefabs/" + Config.mResRoottPath + "UI_watchad"));
                    DialogGet dialogGet = dialog.GetComponent<DialogGet>();
                    dialogGet.num = 5;
                }
                else
                {
                    ShowToast(mCanvas.transform as RectTransform, "Success", Color.white, "UITexture/img_toastbg", 20);

                }

            }
            else
            {
                ShowToast(mCanvas.transform as RectTransform, result, Color.white, "UITexture/img_toastbg", 20);
            }
            FaceBookInstance.mShareCallBack -= shareCallBack;
        }

        /// <summary>
        /// Adding 500 to the current height reverses Start's drop; InOutBack pulls back slightly
        /// before moving off.
        /// </summary>
        public void exit()
        {
            Camera.main.SendMessage("playClickSound");
            RectTransform contactPanel = (RectTransform)mCanvas.transform.FindChild("img_contact_1");
            var tween = contactPanel.DOLocalMoveY(contactPanel.localPosition.y + 500f, 0.5f);

            tween.OnComplete(actionExitComplete);
            tween.SetEase(Ease.InOutBack);
        }

        /// <summary>
        /// Destroying the object runs OnDestroy, which unhooks both result handlers.
        /// </summary>
        void actionExitComplete()
        {
            Destroy(gameObject);
        }

        void OnDestroy()
        {
            // A callback that arrives after the dialog is gone finds no handler on it.
            FaceBookInstance.mShareCallBack -= shareCallBack;
            FaceBookInstance.mInviteCallBack -= inviteSuccess;
        }

        public void toFacebookWeb()
        {
            // The 2 Diamond reward is paid only while Config.mFaceBookWebReward is true, and
            // clearing it first makes later taps skip it; the event report, click sound and toWeb
            // call below run on every tap.
            if (Config.mFaceBookWebReward)
            {
                Config.mFaceBookWebReward = false;
                string key = "fbWeb";
                string value = Config.mFaceBookWebReward.ToString();
                PlayerPrefs.SetString(key, value);
                PlayerPrefs.Save();

                PlayerData.Diamond += 2;
                androidMethd.onTdReward("ToFbWeb", 2);
                PlayerData.savtoFile();
                if (Config.resType == res_Location.res_Location_cht)
                {
                    ShowToast(mCanvas.transform as RectTransform, "每天首次前往主頁獎勵2金幣", Color.white, "UITexture/img_toastbg", 20);

                }
                else if (Config.resType == res_Location.res_Location_ch)
                {
                    ShowToast(mCanvas.transform as RectTransform, "每天首次前往主页奖励2金币", Color.white, "UITexture/img_toastbg", 20);

                }
                else
                {
                    ShowToast(mCanvas.transform as RectTransform, "Reward 2 gold for the first time each day", Color.white, "UITexture/img_toastbg", 20);

                }
                cityView.updateCrystal();
                GameObject dialog = Instantiate(Resources.Load<GameObject>("Prefabs/" + Config.mResRoottPath + "UI_watchad"));
                DialogGet dialogGet = dialog.GetComponent<DialogGet>();
                dialogGet.num = 2;
            }
                androidMethd.onEvent("reportBug", "param,1");
            Camera.main.SendMessage("playClickSound");
            androidMethd.toWeb("https://www.facebook.com/Zombie-ShootPandemic-Survivor-122824568271440");
        }
    }
}
