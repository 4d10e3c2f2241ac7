/*
 * Shows a pop-up that offers one of three consumable packs, chosen by mBuyType, and charges
 * Diamond for it. Start opens the panel with a two-axis scale tween and fills in the localized
 * name, price and art. It hides the buy button and name until actionIn runs when the widening
 * tween ends. keyBuy checks the balance, then either opens the shop dialog or deducts the price,
 * grants three items, saves PlayerData and calls buyCallback. keyExit plays the closing tween,
 * after which actionExitComplete sets the game state to running and destroys the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using lormeRel;

namespace ixbeNex
{
    public class BuyDialog : BaseUI
    {
        /// <summary>
        /// Found in Start; actionIn, keyBuy and keyExit all reach their controls through it, so
        /// none of them works before Start has run.
        /// </summary>
        private Canvas mCanvas;
        [HideInInspector]
        public buyType mBuyType;
        public delegate void buySuccessCallBck(buyType type);
        /// <summary>
        /// Invoked with the bought type after a successful purchase, and by shopdialogCallBack when
        /// the shop dialog reports back; when it is null nobody is notified.
        /// </summary>
        public buySuccessCallBck buyCallback;

        void Start()
        {
            mCanvas = transform.FindChild("Canvas").GetComponent<Canvas>();
            RectTransform contentBg = (RectTransform)mCanvas.transform.Find("img_equipbox_1");
            // The panel starts at scale (0.05, 0, 0) and is invisible. DOScaleY raises it to full
            // height over 0.3s while it is still a thin sliver, then after a 0.2s delay DOScaleX
            // widens it over 0.3s, so the opening ends at about 0.5s.
            Vector3 _scale = Vector3.zero;
            _scale.x = 0.05f;
            contentBg.localScale = _scale;
            Tweener scaleY = contentBg.DOScaleY(1, 0.3f);
            Tweener scaleX = contentBg.DOScaleX(1, 0.3f).SetEase(Ease.InOutQuint).SetDelay(0.2f);
            Button escBtn = mCanvas.transform.FindChild("img_equipbox_1").FindChild("btn_equipboxback_1").GetComponent<Button>();
            escBtn.onClick.AddListener(keyExit);

            Button buyBnt = mCanvas.transform.FindChild("btn_sell2").GetComponent<Button>();
            Transform nameTrans = mCanvas.transform.FindChild("txt_equipgun_1");
            buyBnt.onClick.AddListener(keyBuy);
            // The button and name stay hidden during the opening animation; the OnComplete of
            // scaleX calls actionIn to show them.
            buyBnt.gameObject.SetActive(false);
            nameTrans.gameObject.SetActive(false);
            scaleX.OnComplete(actionIn);

            Image item_icon = mCanvas.transform.FindChild("img_equipbox_1").FindChild("imgtite").GetComponent<Image>();
            Image bg = mCanvas.transform.FindChild("img_equipbox_1").FindChild("img_mission_bg").GetComponent<Image>();
            Text mNameText = nameTrans.GetComponent<Text>();
            Text bntText = buyBnt.transform.FindChild("txt_sell").GetComponent<Text>();
            // Each branch sets the background, a localized name (cht text, then ch text, otherwise
            // English) and the price label, and reports a BuyItemDialog event naming the item. The
            // HP branch leaves item_icon as it is in the prefab.
            if (mBuyType == buyType.buyType_bomb)
            {
                
                bg.sprite = Resources.Load<Sprite>("UITexture/bom_3");
                if (Config.resType == res_Location.res_Location_cht)
                {
                    mNameText.text = "手榴彈 X3";
                }
                else
                {
                    if (Config.resType == res_Location.res_Location_ch)
                    {
                        mNameText.text = "手榴弹 X3";
                    }
                    else
                    {
                        mNameText.text = "Grenade X3";
                    }
                }

                // This label matches FinalBuy in keyBuy, so a price change has to be made in both
                // places.
                bntText.text = "10";
                item_icon.sprite = Resources.Load<Sprite>("UITexture/firstaid/firstaid_4");
                androidMethd.onEvent("BuyItemDialog", "param,Grenade");
            }
            else if (mBuyType == buyType.buyType_bomb1)
            {
                bg.sprite = Resources.Load<Sprite>("UITexture/bom_4");
                if (Config.resType == res_Location.res_Location_cht)
                {
                    mNameText.text = "減速彈 X3";
                }
                else
                {
                    if (Config.resType == res_Location.res_Location_ch)
                    {
                        mNameText.text = "减速弹 X3";
                    }
                    else
                    {
                        mNameText.text = "Cryo Grenade X3";
                    }
                }
                bntText.text = "10";
                item_icon.sprite = Resources.Load<Sprite>("UITexture/firstaid/firstaid_5");
                androidMethd.onEvent("BuyItemDialog", "param,Cryo Grenade");
            }
            else if (mBuyType == buyType.buyType_hp)
            {
                bg.sprite = Resources.Load<Sprite>("UITexture/firstaid/firstaid_2");
                if (Config.resType == res_Location.res_Location_cht)
                {
                    mNameText.text = "獲得 3血包:每個恢復 40% HP";
                }
                else
                {
                    if (Config.resType == res_Location.res_Location_ch)
                    {
                        mNameText.text = "获得 3血包:每个恢复 40% HP";
                    }
                    else
                    {
                        mNameText.text = "Get 3 Remedy:Recovery 40% HP";
                    }
                }
                bntText.text = "10";
                androidMethd.onEvent("BuyItemDialog", "param,HP");
            }
        }

        /// <summary>
        /// Runs once the widening tween finishes and re-enables the two controls hidden in Start.
        /// </summary>
        void actionIn()
        {
            RectTransform mCanvasRect = mCanvas.GetComponent<RectTransform>();
            RectTransform buyRect = mCanvasRect.FindChild("btn_sell2").GetComponent<RectTransform>();
            RectTransform textRect = mCanvasRect.FindChild("txt_equipgun_1").GetComponent<RectTransform>();
            buyRect.gameObject.SetActive(true);
            textRect.gameObject.SetActive(true);

        }
        /// <summary>
        /// Subscribed to the shop dialog's mCallBack in keyBuy when the balance is short; it
        /// forwards to buyCallback only if one is set.
        /// </summary>
        void shopdialogCallBack()
        {
            if (buyCallback != null)
            {
                buyCallback(buyType.buyType_bomb);
            }
        }
        void keyBuy()
        {
            Camera.main.SendMessage("playClickSound");
            // Every shown type costs 10. With Diamond 25 a purchase leaves 15; with Diamond 9 the
            // branch below runs instead.
            int FinalBuy = 10;
            if (mBuyType == buyType.buyType_bomb)
            {
                FinalBuy = 10;
            }
            else if (mBuyType == buyType.buyType_bomb1)
            {
                FinalBuy = 10;
            }
            else if (mBuyType == buyType.buyType_hp)
            {
                FinalBuy = 10;
            }
            // On a short balance nothing is deducted or granted; the shop prefab under
            // Config.mResRoottPath opens on top and this dialog stays open.
            if (PlayerData.Diamond < FinalBuy)
            {
                Camera.main.SendMessage("playSoundError");
                GameObject shopdialog = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/" + Config.mResRoottPath + "UI_shop1"));
                ShopDialog dialog = shopdialog.GetComponent<ShopDialog>();
                dialog.mCallBack += shopdialogCallBack;
                dialog.setInitToast("need more gold");
                return;
            }
            // This line is only reached with at least FinalBuy Diamond, so the subtraction cannot
            // take the balance below zero.
            PlayerData.Diamond -= FinalBuy;
            if (mBuyType == buyType.buyType_bomb)
            {
                // Each pack adds 3 to its own counter (Bomb1, Bomb2 or HpNum), reports a purchase
                // and a buy event, and shows a localized toast on the canvas.
                PlayerData.Bomb1+=3;
                androidMethd.onPurchase("bomb1",3, 3.3333333f);

                if (Config.resType == res_Location.res_Location_cht)
                {
                    ShowToast((RectTransform)mCanvas.transform, "手榴彈 +3", Color.white, "UITexture/toast_0",20);
                }
                else
                {
                    if (Config.resType == res_Location.res_Location_ch)
                    {
                        ShowToast((RectTransform)mCanvas.transform, "手榴弹 +3", Color.white, "UITexture/toast_0", 20);
                    }
                    else
                    {
                        ShowToast((RectTransform)mCanvas.transform, "Grenade +3", Color.white, "UITexture/toast_0", 20);
                    }
                }
                androidMethd.onEvent("buyBomb1", "param,1;view,buydialog");
            }
            else if (mBuyType == buyType.buyType_bomb1)
            {
                PlayerData.Bomb2 += 3;
                androidMethd.onPurchase("bomb2", 3, 3.3333333f);
                androidMethd.onEvent("buyBomb2", "param,1;view,buydialog");
                if (Config.resType == res_Location.res_Location_cht)
                {
                    ShowToast((RectTransform)mCanvas.transform, "減速彈 +3", Color.white, "UITexture/toast_0", 20);
                }
                else
                {
                    if (Config.resType == res_Location.res_Location_ch)
                    {
                        ShowToast((RectTransform)mCanvas.transform, "减速弹 +3", Color.white, "UITexture/toast_0", 20);
                    }
                    else
                    {
                        ShowToast((RectTransform)mCanvas.transform, "Cryo Grenade +3", Color.white, "UITexture/toast_0", 20);
                    }
                }
            }
            else if (mBuyType == buyType.buyType_hp)
            {
                PlayerData.HpNum += 3;
                androidMethd.onPurchase("HP", 3, 3.3333333f);
                androidMethd.onEvent("buyHP", "param,1;view,buydialog");
                if (Config.resType == res_Location.res_Location_ch || Config.resType == res_Location.res_Location_cht)
                {
                    ShowToast((RectTransform)mCanvas.transform, "血包 +3", Color.white, "UITexture/toast_0", 20);
                }
                else
                {
                    ShowToast((RectTransform)mCanvas.transform, "Remedy +3", Color.white, "UITexture/toast_0", 20);
                }
            }
            // Saving after the change keeps the deducted Diamond and the new items together. The
            // dialog stays open, so another tap buys again.
            PlayerData.savtoFile();

            if (buyCallback != null)
            {
                buyCallback(mBuyType);
            }
        }
        void keyExit()
        {
            // Disabling the dialog's EventSystem stops further taps on buy or close while the
            // closing tween runs.
            transform.FindChild("EventSystem").gameObject.SetActive(false);
            RectTransform mCanvasRect = mCanvas.GetComponent<RectTransform>();
            RectTransform contentBg = mCanvasRect.FindChild("img_equipbox_1").GetComponent<RectTransform>();
            // This reverses the opening: X narrows to 0.02 straight away over 0.3s, while Y waits
            // 0.2s and then collapses to 0. scaleY therefore ends last, and its OnComplete
            // triggers the teardown.
            Tweener scaleY = contentBg.DOScaleY(0, 0.3f).SetDelay(0.2f);
            Tweener scaleX = contentBg.DOScaleX(0.02f, 0.3f).SetEase(Ease.InOutQuint);
            RectTransform buyRect = mCanvasRect.FindChild("btn_sell2").GetComponent<RectTransform>();
            RectTransform textRect = mCanvasRect.FindChild("txt_equipgun_1").GetComponent<RectTransform>();
            buyRect.gameObject.SetActive(false);
            textRect.gameObject.SetActive(false);
            scaleY.OnComplete(actionExitComplete);
            Camera.main.SendMessage("playClickSound");
        }
        void actionExitComplete()
        {
            // Sets the game state to running whatever it was before, then destroys the dialog and
            // unloads assets that are no longer used.
            Config.mGameState = Game_State.Game_State_Runing;
            GameObject.Destroy(this.gameObject);
            Resources.UnloadUnusedAssets();
        }
    }
}
