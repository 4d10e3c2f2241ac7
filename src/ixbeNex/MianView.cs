/*
 * Controls the title screen. Start wires the Panel tap to touchStart and hides the Facebook, save
 * and load buttons. touchStart ignores taps in the first second, then sends the UIManager to the
 * start cinema or the city view, based on the teaching flag. keyFaceBook subscribes
 * fbLoginCallBack before logging in. On a first successful login, that callback adds a one-time
 * reward, saves it and shows a toast and a dialog. OnDestroy removes every subscriber. DataBackUp
 * authenticates with Google and shows the cloud save and load buttons.
 */
using lormeRel;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace ixbeNex {
    public class MianView : BaseUI {
        private Canvas mCanves;
        private Button mPanel;
        /// <summary>
        /// Seconds since Start, added up in Update and used by touchStart to ignore early taps.
        /// </summary>
        private float mtime = 0;
        
        // Use this for initialization
        void Start()
        {
            mCanves = GameObject.Find("Canvas").GetComponent<Canvas>();

            mPanel = mCanves.transform.Find("Panel").GetComponent<Button>();
            mPanel.onClick.AddListener(touchStart);
            
            Transform fbt = mCanves.transform.FindChild("Panel").FindChild("btnfb");
            fbt.gameObject.SetActive(false);
            Button save = mCanves.transform.FindChild("Panel").FindChild("btnsave").GetComponent<Button>();
            Button load = mCanves.transform.FindChild("Panel").FindChild("btnload").GetComponent<Button>();
            save.onClick.AddListener(saveData);
            load.onClick.AddListener(LoadData);
            load.gameObject.SetActive(false);
            save.gameObject.SetActive(false);
        }

        void touchStart() {
            // Taps during the first second are ignored.
            if (mtime < 1)
                return;
            Camera.main.SendMessage("playClickSound");
            UIManager manager = Camera.main.GetComponent<UIManager>();
            // setNextView must come before loadView, which opens the chosen view.
            if (!PlayerData.mIsTeachGame0)
            {
                manager.setNextView(ui_view.ui_view_startcinema);
            }
            else {
                manager.setNextView(ui_view.ui_view_city);
            }
            manager.loadView();
        }

        public void keyStart()
        {
            touchStart();

            // The normal-login event is recorded only when no Facebook login is active.
            if (!FaceBookUtils.FaceBookInstance.isLogin) {
                androidMethd.onEvent("key_normalLogin", "param,1");
            }
        }

        public void keyFaceBook() {
            androidMethd.onEvent("click_fbLogin", "param,1");

            Camera.main.SendMessage("playClickSound");

            // Each press adds one more subscription. The gift flag keeps repeat calls from
            // granting twice, and OnDestroy removes them all.
            FaceBookUtils.FaceBookInstance.mLoginCallBack += new FaceBookUtils.FBLoginComplete(fbLoginCallBack);
            FaceBookUtils.FaceBookInstance.Login();
        }

        public void fbLoginCallBack(String result) {
            if (FaceBookUtils.FaceBookInstance.isLogin) {
                // The gift flag is set and written to file right away, so the 5 added to Diamond
                // is granted once across sessions.
                if (!PlayerData.misGetFbLoginGift) {
                    PlayerData.Diamond += 5;
                    PlayerData.misGetFbLoginGift = true;
                    PlayerData.savtoFile();

                    // The toast text is chosen by Config.resType, falling back to English for any
                    // other value.
                    if (Config.resType == res_Location.res_Location_cht)
                    {
                        ShowToast((RectTransform)mCanves.transform, "首次登錄獎勵金幣 +5", Color.white, "UITexture/img_toastbg", 20);
                    }
                    else if (Config.resType == res_Location.res_Location_ch)
                    {
                        ShowToast((RectTransform)mCanves.transform, "首次登录奖励金币 +5", Color.white, "UITexture/img_toastbg", 20);
                    }
                    else {
                        ShowToast((RectTransform)mCanves.transform, "First Login Gold +5", Color.white, "UITexture/img_toastbg", 20);
                    }
                    GameObject dialog = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/" + Config.mResRoottPath + "UI_watchad"));
                    DialogGet dg = dialog.GetComponent<DialogGet>();
                    // The dialog is given the same amount that was just added.
                    dg.num = 5;

                }


                Transform fbt = mCanves.transform.Find("Panel").FindChild("btnfb");
                if (FaceBookUtils.FaceBookInstance.isLogin)
                {
                    fbt.gameObject.SetActive(false);
                }
            }
        }

        public void DataBackUp() {
            Camera.main.SendMessage("playClickSound");
            GoogleGameUtils.Authenticate();

            Button save = mCanves.transform.FindChild("Panel").FindChild("btnsave").GetComponent<Button>();
            Button load = mCanves.transform.FindChild("Panel").FindChild("btnload").GetComponent<Button>();

            load.gameObject.SetActive(true);
            save.gameObject.SetActive(true);

            // The backup button is hidden once the save and load buttons it reveals are shown.
            mCanves.transform.FindChild("Panel").FindChild("backup").gameObject.SetActive(false);
        }

        public void saveData() {
            Camera.main.SendMessage("playClickSound");
            GoogleGameUtils.SaveToCloud(GoogleGameUtils.autoFileName);
        }

        public void LoadData() {
            Camera.main.SendMessage("playClickSound");
            GoogleGameUtils.LoadFromCloud();
        }
        void OnDestroy()
        {
            if (FaceBookUtils.FaceBookInstance.mLoginCallBack != null)
            {
                // The invocation list is a snapshot, so removing each delegate while looping over
                // it is unaffected. Afterwards the singleton keeps no handler that points at this
                // destroyed view.
                Delegate[] arrDel = FaceBookUtils.FaceBookInstance.mLoginCallBack.GetInvocationList();
                for (int i = 0; i < arrDel.Length; i++)
                {
                    FaceBookUtils.FaceBookInstance.mLoginCallBack -= (FaceBookUtils.FBLoginComplete)arrDel[i];
                }
            }
        }
        // Update is called once per frame
        void Update()
        {
            mtime += Time.deltaTime;
        }

        void OnGUI()
        {

        }

        void DailyRewardExit()
        {
            
        }

    }

}
