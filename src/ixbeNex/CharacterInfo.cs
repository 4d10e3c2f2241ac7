/*
 * Shows the current role's stats in a panel that slides down into place, with a banner ad shown
 * while the panel is open. Start reads the role at PlayerData.mCurUsedPlayIdx once, so the texts
 * do not refresh while the panel is open. keyExit hides the banner and destroys the panel.
 */
using UnityEngine;
using lormeRel;
using DG.Tweening;
using UnityEngine.UI;


namespace ixbeNex
{
    public class CharacterInfo : MonoBehaviour
    {

        private Transform mCanvas;
        private RectTransform mRoot;
        void Start()
        {
            mCanvas = transform.FindChild("Canvas");
            AdsScript.showBanner();
            mRoot = (RectTransform)mCanvas.FindChild("img_infobg_1");

            // The panel starts 450 units above its rest position and eases to local y 0 over 0.5s
            // with an overshoot (OutBack).
            Vector3 localPos = mRoot.localPosition;
            localPos.y += 450f;
            mRoot.localPosition = localPos;
            Tweener move = mRoot.DOLocalMoveY(0f, 0.5f).SetEase(Ease.OutBack);
            Button exitButton = mRoot.FindChild("btn_info_1").GetComponent<Button>();
            exitButton.onClick.AddListener(keyExit);
            Text lvText = mRoot.FindChild("txt_lv_1").GetComponent<Text>();
            // Level is shown plus one, so a stored Level of 0 reads LV. 1.
            lvText.text ="LV. "+ (PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].Level + 1).ToString();

            Text defText = mRoot.FindChild("txt_equipmentdata").FindChild("img_number2").FindChild("txt_number22").GetComponent<Text>();
            Text roleHpText = mRoot.FindChild("txt_equipmentdata").FindChild("img_replace2").FindChild("txt_replace22").GetComponent<Text>();
            Text roleSpeedText = mRoot.FindChild("txt_equipmentdata").FindChild("img_speed2").FindChild("txt_speed22").GetComponent<Text>();
            Text roleHitDamText = mRoot.FindChild("txt_equipmentdata").FindChild("img_hit2").FindChild("txt_hit22").GetComponent<Text>();
           
           
            // Holds the highest damage value for indexes 0 to 2, each truncated to int; for
            // example 12.7, 30.2 and 18 give 30. Because it starts at 0, values that are all at or
            // below zero show 0.
            float maxD = 0;
            
            for (int i = 0; i < 3; i++)
            {
               int damage = (int)PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].getDamage(i);
               if (damage > maxD)
               {
                   maxD = damage;
               }
            }
            // The label named defText shows defence, while maxD goes into the hit
            // field.
            defText.text = string.Empty + PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].getDef();
            roleHpText.text = string.Empty + PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].getRoleHp();
            roleSpeedText.text = string.Empty + PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].getMoveSpeed(-1);
            roleHitDamText.text = string.Empty + maxD;

            Image expBar = mRoot.FindChild("role_blood_2").GetComponent<Image>();
            // The bar shows progress toward the next level: Experience 50 with nextLevelExp 200
            // fills it to 0.25.
            expBar.fillAmount = (float)PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].Experience/(float)PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].nextLevelExp();
        }
        void Update()
        {
            
        }
        void keyExit()
        {
            AdsScript.DisBanner();
            GameObject.Destroy(this.gameObject);
            Camera.main.SendMessage("playClickSound");
        }
    }
}
