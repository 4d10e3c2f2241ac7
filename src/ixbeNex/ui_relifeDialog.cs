/*
 * Builds the revive dialog and runs its two answers. The video button is hidden once
 * Config.mVideoRelifeNum reaches the limit. Otherwise it joins AdsScript.mVideoCallback, asks for
 * a rewarded video, and on a finished view counts it, logs it and revives mBulletUi's player. The
 * dialog leaves the callback on the answer and again in OnDestroy, so the shared delegate never
 * calls a destroyed dialog. Giving up closes the dialog and shows the mission failure.
 */
using UnityEngine;
using UnityEngine.UI;
using lormeRel;

namespace ixbeNex
{
    /// <summary>
    /// Revive offer opened by BattleUi when the hero dies: revive once per mission for watching a
    /// video (Config.mVideoRelifeNum, reset by LoadingScene); giving up fails the mission.
    /// </summary>
    public class ui_relifeDialog : BaseUI
    {
        [HideInInspector]
        public BattleUi mBulletUi;

        private const int mMaxVideoRelife = 1;
        private RectTransform mCanvas;

        void Start()
        {
            mCanvas = transform.FindChild("Canvas").GetComponent<RectTransform>();
            Transform bg = mCanvas.FindChild("img_relifebg");
            Button btnVideo = bg.FindChild("btn_video").GetComponent<Button>();
            Button btnGiveUp = bg.FindChild("btn_giveup").GetComponent<Button>();
            btnGiveUp.onClick.AddListener(keyGiveUp);
            // The check uses >= and not ==, so a count past the limit still hides the button; with
            // the limit 1, the first successful video uses up the mission's revive.
            if (Config.mVideoRelifeNum >= mMaxVideoRelife)
            {
                btnVideo.gameObject.SetActive(false);
            }
            else
            {
                btnVideo.onClick.AddListener(keyVideo);
            }
        }

        void keyVideo()
        {
            // One pending video at a time, as the views' ad buttons.
            if (AdsScript.mVideoCallback != null && AdsScript.mVideoCallback.GetInvocationList().Length > 0)
            {
                return;
            }
            Camera.main.SendMessage("playClickSound");
            AdsScript.mVideoCallback += videoCallBack;
            AdsScript.RequestVideo();
        }

        void videoCallBack(bool success, string platform)
        {
            // The callback leaves before anything else, so a second result cannot revive twice.
            // After a failure the button stays live, and keyVideo's check lets the player try
            // again.
            AdsScript.mVideoCallback -= videoCallBack;
            if (success)
            {
                Config.mVideoRelifeNum++;
                androidMethd.onEvent("relife_video", "param," + platform);
                relife();
            }
            else
            {
                string msg = "Video Reward faild";
                if (Config.resType == res_Location.res_Location_ch)
                {
                    msg = "获取广告奖励失败";
                }
                else if (Config.resType == res_Location.res_Location_cht)
                {
                    msg = "獲取廣告獎勵失敗";
                }
                ShowToast(mCanvas, msg, Color.white, "UITexture/img_toastbg", 20);
            }
        }

        void relife()
        {
            mBulletUi.mPlayer.relife();
            Destroy(gameObject);
        }

        void keyGiveUp()
        {
            Camera.main.SendMessage("playClickSound");
            // Destroy takes effect only at the end of the frame, so showMissionFaild still runs
            // while this dialog exists.
            Destroy(gameObject);
            mBulletUi.showMissionFaild();
        }

        void OnDestroy()
        {
            AdsScript.mVideoCallback -= videoCallBack;
        }
    }
}
