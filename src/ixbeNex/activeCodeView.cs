using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using lormeRel;

namespace ixbeNex
{
    /// <summary>
    /// Gift-code entry. A known code gives its gold and diamonds once (remembered in PlayerPrefs
    /// as "acode_CODE"), then mRewardCallBack lets the opener refresh its balances.
    /// </summary>
    public class activeCodeView : BaseUI
    {
        public delegate void RewardCallBack();
        public RewardCallBack mRewardCallBack;

        // code -> { gold, diamonds }
        private static Dictionary<string, int[]> mCodes = new Dictionary<string, int[]>
        {
            { "ZOMBIE2017", new int[]{ 5000, 20 } },
        };

        private RectTransform mCanvas;
        private InputField mInput;

        void Start()
        {
            mCanvas = transform.FindChild("Canvas").GetComponent<RectTransform>();
            Transform bg = mCanvas.FindChild("img_codebg");
            mInput = bg.FindChild("input_code").GetComponent<InputField>();
            bg.FindChild("btn_ok").GetComponent<Button>().onClick.AddListener(keyOk);
            bg.FindChild("btn_close").GetComponent<Button>().onClick.AddListener(keyExit);
        }

        void keyOk()
        {
            string code = mInput.text.Trim().ToUpper();
            int[] reward;
            if (!mCodes.TryGetValue(code, out reward) || PlayerPrefs.GetInt("acode_" + code, 0) == 1)
            {
                Camera.main.SendMessage("playSoundError");
                ShowToast(mCanvas, "invalid code", Color.white, "UITexture/img_toastbg", 20);
                return;
            }
            Camera.main.SendMessage("playClickSound");
            PlayerPrefs.SetInt("acode_" + code, 1);
            PlayerPrefs.Save();
            PlayerData.Gold += reward[0];
            PlayerData.Diamond += reward[1];
            PlayerData.savtoFile();
            androidMethd.onTdReward("activeCode", reward[1]);
            ShowToast(mCanvas, "Cash X" + reward[0] + ",Gold X" + reward[1], Color.white, "UITexture/img_toastbg", 20);
            mInput.text = string.Empty;
            if (mRewardCallBack != null)
            {
                mRewardCallBack();
            }
        }

        void keyExit()
        {
            Camera.main.SendMessage("playClickSound");
            Destroy(gameObject);
        }
    }
}
