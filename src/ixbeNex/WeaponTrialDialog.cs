using UnityEngine;
using UnityEngine.UI;
using lormeRel;

namespace ixbeNex
{
    /// <summary>
    /// Offer of weapon weaponIdx (10: AK47, shop item 11; 25: M134, shop item 12). "Use" hands the
    /// weapon to useCallback for a free trial (battle only, where a callback is set); "Buy" sells
    /// it for real money, and a finished purchase also hands it over. The caller sets weaponIdx
    /// and useCallback before Start.
    /// </summary>
    public class WeaponTrialDialog : BaseUI
    {
        public delegate void UseCallBack(int weaponIdx);
        public UseCallBack useCallback;
        [HideInInspector]
        public int weaponIdx = 25;

        private RectTransform mCanvas;
        private int mShopId;

        void Start()
        {
            mCanvas = transform.FindChild("Canvas").GetComponent<RectTransform>();
            mShopId = weaponIdx == 10 ? (int)shopItem.shopItem_11 : (int)shopItem.shopItem_12;
            structWeapon wp = Config.mWeapons[weaponIdx];
            shopData sd = Config.mShopDatas[mShopId];
            Transform bg = mCanvas.FindChild("img_trialbg");
            bg.FindChild("txt_name").GetComponent<Text>().text = wp.mName;
            bg.FindChild("img_icon").GetComponent<Image>().sprite = Resources.Load<Sprite>(wp.mIcon);

            Button btnUse = bg.FindChild("btn_use").GetComponent<Button>();
            Button btnBuy = bg.FindChild("btn_buy").GetComponent<Button>();
            Button btnClose = bg.FindChild("btn_close").GetComponent<Button>();
            btnBuy.transform.FindChild("txt_price").GetComponent<Text>().text = "$" + (sd.Price / 100f);
            btnBuy.onClick.AddListener(keyBuy);
            btnClose.onClick.AddListener(keyExit);
            // Without a callback (the city) there is nothing to try the weapon on.
            if (useCallback == null)
            {
                btnUse.gameObject.SetActive(false);
            }
            else
            {
                btnUse.onClick.AddListener(keyUse);
            }
        }

        void keyUse()
        {
            Camera.main.SendMessage("playClickSound");
            useCallback(weaponIdx);
            Destroy(gameObject);
        }

        void keyBuy()
        {
            Camera.main.SendMessage("playClickSound");
            shopData sd = Config.mShopDatas[mShopId];
            androidMethd.onEvent("buygift:" + mShopId, "view,trialDialog");
            androidMethd.Pauches(sd.mId, "weapon_" + weaponIdx, sd.mName, sd.Price / 100f, 0);
        }

        void Update()
        {
            // MianCamera.PauchesComplete adds the weapon and raises mupdateBuy for one frame.
            if (Config.mupdateBuy && Config.mcurBuyidx == mShopId)
            {
                if (useCallback != null)
                {
                    useCallback(weaponIdx);
                }
                Destroy(gameObject);
            }
        }

        void LateUpdate()
        {
            if (Config.mupdateBuy)
            {
                Config.mupdateBuy = false;
            }
        }

        void keyExit()
        {
            Camera.main.SendMessage("playClickSound");
            // BattleUi holds the battle on BuyDialog while the offer is open.
            if (Config.mGameState == Game_State.Game_State_BuyDialog)
            {
                Config.mGameState = Game_State.Game_State_Runing;
            }
            Destroy(gameObject);
        }
    }
}
