/*
 * Shows a gift pack offer for shop entry Shpoidx: Start slides img_shopgift1 down into view and
 * wires its buy and close buttons to keyBuy and keyExit. keyBuy passes the entry to
 * androidMethd.Pauches, and the dialog closes once Config.mupdateBuy is raised, which Update
 * detects and LateUpdate clears in the same frame. keyExit slides the panel up and destroys the
 * dialog when the tween ends.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using lormeRel;
namespace ixbeNex
{
    public class GiftDialog : BaseUI
    {
        RectTransform mCanvas;
        public delegate void DialogExit();
        /// <summary>
        /// Invoked as the slide-out starts, not after the dialog is destroyed.
        /// </summary>
        public DialogExit mCallBack;

        [TooltipAttribute("商品id")]
        public int Shpoidx= 8;
        bool mIsExit;

        void Start()
        {
            lormeRel.androidMethd.onEvent("ShowGiftDilog:" + Shpoidx, "shopid,1");
            mCanvas = transform.FindChild("Canvas").GetComponent<RectTransform>();

            RectTransform mgift2 = (RectTransform)(mCanvas.FindChild("img_shopgift1").transform);
            Button mBtnGift = mgift2.FindChild("btn_shopgift_1").GetComponent<Button>();
            Button mBtnclose = mgift2.FindChild("img_shopclose1").GetComponent<Button>();

            mBtnGift.onClick.AddListener(keyBuy);
            mBtnclose.onClick.AddListener(keyExit);

            Vector3 newpos = mgift2.localPosition;

            newpos.y += 500f;
            mgift2.localPosition = newpos;
            var tween = mgift2.DOLocalMoveY(newpos.y - 500f, 0.5f);
            tween.SetEase(Ease.InOutQuart);
        }

        void keyBuy()
        {
            androidMethd.onEvent("buygift:" + Shpoidx, "view,giftDialog");
            // Shpoidx must be a valid index into Config.mShopDatas.
            shopData mData = Config.mShopDatas[Shpoidx];
            // Entries 8 and 9 map to package_01 and package_02, any other index to package_03;
            // Price is divided by 100, so 199 is passed as 1.99.
            if (Shpoidx == 8)
            {
                androidMethd.Pauches(mData.mId, "package_01", mData.mName, mData.Price / 100f, 0);
            }else if (Shpoidx == 9)
            {
                androidMethd.Pauches(mData.mId, "package_02", mData.mName, mData.Price / 100f, 0);
            }else
            {
                androidMethd.Pauches(mData.mId, "package_03", mData.mName, mData.Price / 100f, 0);
            }
            Camera.main.SendMessage("playClickSound");
        }

        void Update()
        {
            if (Config.mupdateBuy)
            {
                keyExit();
            }
        }

        void LateUpdate()
        {
            // Every Update runs before any LateUpdate, so scripts reading mupdateBuy in Update see
            // it for exactly that one frame before it is cleared here.
            if (Config.mupdateBuy)
            {
                Config.mupdateBuy = false;
            }
        }

        void keyExit()
        {
            // The dialog leaves once: a second close tap or a purchase during the slide-out adds nothing.
            if (mIsExit)
                return;
            mIsExit = true;
            Camera.main.SendMessage("playClickSound");
            RectTransform mgift2 = (RectTransform)(mCanvas.FindChild("img_shopgift1").transform);
            Vector3 temppos = mgift2.localPosition;
            var tween = mgift2.DOLocalMoveY((temppos.y + 500f), 0.5f);
            tween.SetEase(Ease.InOutBack);
            tween.OnComplete(actionExit);
            if (mCallBack != null)
                mCallBack.Invoke();
        }

        void actionExit()
        {
            Destroy(gameObject);
        }
    }
}
