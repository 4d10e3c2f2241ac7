using UnityEngine;
using UnityEngine.UI;

namespace ixbeNex
{
    /// <summary>
    /// Gift-code dialog. Codes are checked by the maker's code service, which this build has no
    /// part of, so no code is known here; closing hands mRewardCallBack on so the opener refreshes
    /// its balances.
    /// </summary>
    public class activeCodeView : BaseUI
    {
        public delegate void RewardCallBack();
        public RewardCallBack mRewardCallBack;

        void Start()
        {
            transform.FindChild("Canvas/img_codebg/btn_close").GetComponent<Button>().onClick.AddListener(keyExit);
        }

        void keyExit()
        {
            Camera.main.SendMessage("playClickSound");
            if (mRewardCallBack != null)
            {
                mRewardCallBack();
            }
            Destroy(gameObject);
        }
    }
}
