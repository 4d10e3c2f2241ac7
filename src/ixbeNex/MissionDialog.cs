/*
 * Shows the briefing popup for PlayerData.mCurFightLevel. Start shows a banner ad, fills the icon,
 * description and three star tasks from Config.mLevelData, and opens the panel with a scale tween.
 * The fight button stays hidden until that tween calls actionStart, which also refreshes the
 * tutorial guide if there is one. keyFight clears matching timed task slots and loads the loading
 * scene for the current language. keyExit plays a closing tween that destroys the dialog, and
 * OnDestroy removes the banner.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using lormeRel;

namespace ixbeNex
{
    public class MissionDialog : MonoBehaviour
    {

        private Transform mCanvas;

        private RectTransform mTeachPanel;

        void Start()
        {
            AdsScript.showBanner();
            mCanvas = transform.FindChild("Canvas");

            Button begin = mCanvas.FindChild("btn_missionfight").GetComponent<Button>();
            begin.gameObject.SetActive(false);
            begin.onClick.AddListener(keyFight);

            RectTransform obj = mCanvas.FindChild("img_missionbg_1").GetComponent<RectTransform>();
            // The panel starts at scale (0.05, 0, 0). Y grows to 1 over 0.3 seconds at once, while
            // X waits 0.2 seconds and then grows, so a thin strip opens and then widens;
            // actionStart runs at about 0.5 seconds.
            Vector3 scale = Vector3.zero;
            scale.x = 0.05f;

            obj.localScale = scale;
            var h = obj.DOScaleY(1, 0.3f);
            var w = obj.DOScaleX(1, 0.3f);
            w.SetEase(Ease.InOutQuint);
            w.SetDelay(0.2f);
            w.OnComplete(actionStart);

            Button exit = obj.FindChild("btn_missionback").GetComponent<Button>();
            exit.onClick.AddListener(keyExit);
            UnityEngine.UI.Image icon = obj.FindChild("img_mission_bg").GetComponent<UnityEngine.UI.Image>();
            icon.sprite = Resources.Load<Sprite>(Config.mLevelData[PlayerData.mCurFightLevel].mIcon);

            Text describ = obj.FindChild("txt_mission_1").GetComponent<Text>();
            describ.text = Config.mLevelData[PlayerData.mCurFightLevel].mDescrib;
            // There are exactly three star slots, so mTaskIds and the level's mStarNum row need at
            // least three entries. A filled star shows when the entry equals 1.
            for (int i = 0; i < 3; i++)
            {
                int taskId = Config.mLevelData[PlayerData.mCurFightLevel].mTaskIds[i];
                UnityEngine.UI.Image star = obj.FindChild("img_missionstar"+(i+1)).GetComponent<UnityEngine.UI.Image>();
                if (PlayerData.mStarNum[PlayerData.mCurFightLevel][i] == 1)
                {
                    star.sprite = Resources.Load<Sprite>("UITexture/city/city_star");
                }
                else {
                    star.sprite = Resources.Load<Sprite>("UITexture/city/city_star2");
                }
                star.SetNativeSize();
                Text t = star.transform.FindChild("txt_mission_"+(i+1)).GetComponent<Text>();
                t.text = Config.mStarTasks[taskId].mDescrib;
            }
            // The guide points at the fight button when the first teaching game is not done or
            // only level 1 is open. Because that button is inactive until actionStart, the guide's
            // clip is refreshed there.
            if ((!PlayerData.mIsTeachGame0) || PlayerData.OpenedLevel == 1) {
                GameObject obj1 = Instantiate(Resources.Load<GameObject>("Prefabs/teachPanel"));
                mTeachPanel = obj1.GetComponent<RectTransform>();
                mTeachPanel.SetParent(mCanvas.transform, false);
                mTeachPanel.localPosition = Vector2.zero;
                mTeachPanel.localScale = Vector3.one;
                GuidView mGuidView = obj1.GetComponent<GuidView>();
                mGuidView.setTargetObject(begin.gameObject, ((RectTransform)(mCanvas)), true);
                mGuidView.mTxtPanel.SetActive(false);
            }
        }

        public void actionStart() {
            Button begin = mCanvas.FindChild("btn_missionfight").GetComponent<Button>();
            begin.gameObject.SetActive(true);
            if (mTeachPanel != null)
            {
                GuidView mGuidView = mTeachPanel.GetComponent<GuidView>();
                mGuidView.updateClip();
            }
        }

        public void keyFight()
        {
            // If a task slot targets this level, its id is cleared to -1 and its timer is reset to
            // the matching Config delta.
            if (PlayerData.mTaskLevelId1 == PlayerData.mCurFightLevel)
            {
                PlayerData.mTaskLevelId1 = -1;
                PlayerData.mTaskLevelTime1 = Config.TaskLevel_Delta1;
            }
            if (PlayerData.mTaskLevelId0 == PlayerData.mCurFightLevel)
            {
                PlayerData.mTaskLevelId0 = -1;
                PlayerData.mTaskLevelTime0 = Config.TaskLevel_Delta0;
            }
            // The ch and cht resource types share the same loading scene; all others use the
            // default one.
            if (Config.resType == res_Location.res_Location_ch || Config.resType == res_Location.res_Location_cht)
            {
                SceneManager.LoadScene("LoadingScene-ch");
            }
            else {
                SceneManager.LoadScene("LoadingScene");
            }

            Camera.main.SendMessage("playClickSound");
        }

        public void Exit() {
            Destroy(gameObject);
            // Asks Unity to release assets that are no longer referenced, such as the sprites the
            // dialog loaded.
            Resources.UnloadUnusedAssets();
        }

        void OnDestroy() {
            AdsScript.DisBanner();
        }

        public void keyExit()
        {
            RectTransform obj = mCanvas.GetComponent<RectTransform>();
            RectTransform bg = obj.FindChild("img_missionbg_1").GetComponent<RectTransform>();
            // Reverses the opening tween. X narrows to 0.02 at once, Y collapses after 0.2
            // seconds, and Exit runs when the Y tween ends.
            var h = bg.DOScaleY(0, 0.3f);
            var w = bg.DOScaleX(0.02f, 0.3f);
            w.SetEase(Ease.InOutQuint);
            h.SetDelay(0.2f);
            h.OnComplete(Exit);

            Button begin = mCanvas.FindChild("btn_missionfight").GetComponent<Button>();
            // Hiding the fight button stops a level from starting while the dialog closes.
            begin.gameObject.SetActive(false);
            Camera.main.SendMessage("playClickSound");
        }
    }

}
