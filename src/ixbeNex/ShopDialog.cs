/*
 * Implements a shop popup that slides its panel in when it starts and slides it out before
 * destroying itself on exit. It wires eight buttons to indexes 0–7 of Config.mShopDatas. keyBuy
 * either pays with Diamond or Gold and grants the item locally, or, for any other pay type, hands
 * the purchase to androidMethd and returns without granting anything. When Config.mupdateBuy is
 * true, Update invokes mCallBack and plays a success animation, and LateUpdate then clears the
 * flag. setInitToast must be called before Start for its message to appear when the dialog opens.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;
using lormeRel;
using Spine.Unity;

namespace ixbeNex
{
	public class ShopDialog : BaseUI 
	{
		/// <summary>
		/// Parameterless callback; it is invoked on exit and after every purchase that reaches the
		/// reward step, plus once per frame in which Config.mupdateBuy is seen true.
		/// </summary>
		public delegate void BuyCallBack ();
		Transform mCanvas;
		public BuyCallBack mCallBack;
		/// <summary>
		/// Message shown once when the dialog opens; null or empty means no toast.
		/// </summary>
		string initToast=string.Empty;

		public ShopDialog()
		{
		}
		// Use this for initialization
		void Start ()
		{
			// keyBack, showToast, keyBuy and Update all use mCanvas, so they fail if they run
			// before Start has set it.
			mCanvas = transform.FindChild ("Canvas");
			Button btnExit = mCanvas.FindChild ("DialogBg").FindChild ("btnExit").GetComponent<Button> ();
			btnExit.onClick.AddListener (keyBack);

			androidMethd.onEvent ("ShopDialog", "param,1");
			// The first four cards use child btn_shop1 under odd backgrounds 1, 3, 5 and 7 and map
			// to shop indexes 0–3.
			Button btnBuy1 = mCanvas.FindChild ("DialogBg").FindChild ("img_shopbg1").FindChild ("btn_shop1").GetComponent<Button> ();
			Button btnBuy2 = mCanvas.FindChild ("DialogBg").FindChild ("img_shopbg3").FindChild ("btn_shop1").GetComponent<Button> ();
			Button btnBuy3 = mCanvas.FindChild ("DialogBg").FindChild ("img_shopbg5").FindChild ("btn_shop1").GetComponent<Button> ();
			Button btnBuy4 = mCanvas.FindChild ("DialogBg").FindChild ("img_shopbg7").FindChild ("btn_shop1").GetComponent<Button> ();


			btnBuy1.onClick.AddListener (delegate {
				keyBuy (0);
			});
			btnBuy2.onClick.AddListener (delegate {
				keyBuy (1);
			});
			btnBuy3.onClick.AddListener (delegate {
				keyBuy (2);
			});
			btnBuy4.onClick.AddListener (delegate {
				keyBuy (3);
			});
			// The other four cards use btn_shop2 under even backgrounds 2, 4, 6 and 8 and map to
			// indexes 4–7.
			Button btnShop1 = mCanvas.FindChild ("DialogBg").FindChild ("img_shopbg2").FindChild ("btn_shop2").GetComponent<Button> ();
			Button btnShop2 = mCanvas.FindChild ("DialogBg").FindChild ("img_shopbg4").FindChild ("btn_shop2").GetComponent<Button> ();
			Button btnShop3 = mCanvas.FindChild ("DialogBg").FindChild ("img_shopbg6").FindChild ("btn_shop2").GetComponent<Button> ();
			Button btnShop4 = mCanvas.FindChild ("DialogBg").FindChild ("img_shopbg8").FindChild ("btn_shop2").GetComponent<Button> ();
			btnShop1.onClick.AddListener (delegate {
				keyBuy (4);
			});
			btnShop2.onClick.AddListener (delegate {
				keyBuy (5);
			});
			btnShop3.onClick.AddListener (delegate {
				keyBuy (6);
			});
			btnShop4.onClick.AddListener (delegate {
				keyBuy (7);
			});
			// The panel is raised 500 units and then tweened back to its original y over 0.5 s;
			// for example, y = 0 starts at 500 and settles at 0, with the OutBack overshoot.
			RectTransform rtf = (RectTransform)mCanvas.FindChild ("DialogBg");
			Vector3 v = rtf.localPosition;
			v.y += 500;
			rtf.localPosition = v;
			Tweener tp;
			tp=rtf.DOLocalMoveY ( v.y-500,0.5f,false );
			tp.SetEase (Ease.OutBack);
			if(initToast!=null&&initToast.Length>0)
			{
				ShowToast ((RectTransform)(mCanvas.gameObject.transform), initToast,Color.white,"UITexture/img_toastbg",20);
			}

		}
		void keyBack()
		{
			Camera.main.SendMessage ("playClickSound");
			RectTransform rtf = (RectTransform)mCanvas.FindChild ("DialogBg");
			Vector3 v = rtf.localPosition;

			// Reverses the opening motion by raising the panel 500 units; the object is destroyed
			// only when the tween completes, while mCallBack fires immediately rather than after
			// the animation.
			Tweener tp = rtf.DOLocalMoveY ( v.y +500,0.5f,false );
			tp.SetEase (Ease.InBack);
			tp.OnComplete (actionExit);

			if (mCallBack != null)
				mCallBack ();
		}
		void actionExit()
		{
			
			Destroy (gameObject);
		}
		public void setInitToast(string str)
		{
			initToast = str;
		}
		void Update()
		{
			// While the flag is true, each run adds a new effect under the canvas, invokes the
			// callback and removes the effect after 2.4 s; mcurBuyidx 8 or 9 selects the "buy2"
			// animation and any other value selects "buy1".
			if (Config.mupdateBuy == true) {
				if (mCallBack != null)
					mCallBack ();

				GameObject niGameObject;
				niGameObject = (GameObject)UnityEngine.Object.Instantiate (Resources.Load<GameObject> ("Prefabs/buy_inShopSuccess"));
				SkeletonGraphic sg = niGameObject.GetComponent<SkeletonGraphic> ();
				// Parenting under the canvas at local zero centres the effect on the dialog.
				niGameObject.transform.parent = mCanvas;
				niGameObject.transform.localPosition = Vector3.zero;
				if (Config.mcurBuyidx == 8 || Config.mcurBuyidx == 9)
					sg.startingAnimation = "buy2";
				else
					sg.startingAnimation = "buy1";
				sg.Initialize (true);
				Destroy (niGameObject, 2.4f);
			}

		}
		void LateUpdate()
		{
			// Clearing here, after all Update calls of the frame, lets Update see the flag exactly
			// once per time it is set.
			if (Config.mupdateBuy == true) {
				Config.mupdateBuy = false;
			}
			
		}
		public void showToast( string str)
		{
			ShowToast ((RectTransform)(mCanvas.gameObject.transform), str,Color.white,"UITexture/img_toastbg",20);
		}
		void keyBuy(int idx)
		{
			// idx comes from the buttons, but the product, the reward and the bundle all depend on
			// sd.mId.
			shopData sd = Config.mShopDatas [idx];
			// When the balance is short, a localized toast and an error sound are shown and the
			// method returns with no state changed; otherwise the price is deducted first.
			if (sd.mPayType == payType.payType_crytal) {
				if (PlayerData.Diamond < sd.Price) {
					
					if (Config.resType == res_Location.res_Location_cht) {
						ShowToast (mCanvas.GetComponent<RectTransform> (), "金幣不夠", Color.white, "UITexture/img_toastbg", 20);
					} else if (Config.resType == res_Location.res_Location_ch) {
						ShowToast (mCanvas.GetComponent<RectTransform> (), "金币不够", Color.white, "UITexture/img_toastbg", 20);
					}else {
						ShowToast (mCanvas.GetComponent<RectTransform> (), "need more gold", Color.white, "UITexture/img_toastbg", 20);
					}
					Camera.main.SendMessage ("playSoundError");
					return;
				}
				PlayerData.Diamond -= sd.Price;
			} else if (sd.mPayType == payType.payType_gold) {
				if (PlayerData.Gold < sd.Price) {

					if (Config.resType == res_Location.res_Location_cht) {
						ShowToast (mCanvas.GetComponent<RectTransform> (), "現金不足", Color.white, "UITexture/img_toastbg", 20);
					} else if (Config.resType == res_Location.res_Location_ch) {
						ShowToast (mCanvas.GetComponent<RectTransform> (), "金币不够", Color.white, "UITexture/img_toastbg", 20);
					}else {
						ShowToast (mCanvas.GetComponent<RectTransform> (), "need more cash", Color.white, "UITexture/img_toastbg", 20);
					}					Camera.main.SendMessage ("playSoundError");
					return;
				}
				PlayerData.Gold -= sd.Price;
			} else {
				// Only mId values 4 to 7 get a product id and an amount; any other mId sends an
				// empty pid and 0. The price is divided by 100 as a float, so a Price of 99 is
				// reported as 0.99. Nothing is granted or saved on this path.
				int num = 0;
				string pid = string.Empty;
				if (sd.mId == 4) {
					num = 100;
					pid = "gem_01";
				} else if (sd.mId == 5) {
					num = 250;
					pid = "gem_02";
				} else if (sd.mId == 6) {
					num = 700;
					pid = "gem_03";
				} else if (sd.mId == 7) {
					num = 1800;
					pid = "gem_04";
				}
				androidMethd.onEvent ("click_buy", "view,shopDialog;item,"+sd.mName);
				androidMethd.Pauches (sd.mId, pid, sd.mName, sd.Price / 100.0f, num);
				Camera.main.SendMessage ("playClickSound");
				return;
			}
			// This point is reached only after Diamond or Gold has been deducted.
			Camera.main.SendMessage ("playClickSound");
			string str = string.Empty;
			// The items labelled "cash" (0–3) add to Gold, and those labelled "gold" (4–7) add to
			// Diamond. An mId that matches no case leaves str empty, so no toast appears, but the
			// sound, the save, the callback and the effect still run.
			switch ((shopItem)sd.mId) {
			case shopItem.shopItem_0:
				PlayerData.Gold += 10000;
				str = "cash X 10000";
				if(Config.resType == res_Location.res_Location_cht)
				{
					str="現金 X 10000";
				}
				else if(Config.resType == res_Location.res_Location_ch)
				{
				str="现金 X 10000";
				}
				androidMethd.onPurchase ("Cash",10000,sd.Price/10000);
				break;
			case shopItem.shopItem_1:
				PlayerData.Gold += 60000;
				str = "cash X 60000";
				if(Config.resType == res_Location.res_Location_cht)
				{
					str="現金 X60000";
				}
				else if(Config.resType == res_Location.res_Location_ch)
				{
				str="现金 X 60000";
				}
				androidMethd.onPurchase ("Cash",60000,sd.Price/60000);
				break;
			case shopItem.shopItem_2:
				PlayerData.Gold += 270000;
				str = "cash X 270000";
				if(Config.resType == res_Location.res_Location_cht)
				{
					str="現金 X 270000";
				}
				else if(Config.resType == res_Location.res_Location_ch)
				{
				str="现金 X 270000";
				}
				androidMethd.onPurchase ("Cash",270000,sd.Price/270000);
				break;
			case shopItem.shopItem_3:
				PlayerData.Gold += 830000;
				str = "cash X 830000";
				if(Config.resType == res_Location.res_Location_cht)
				{
					str="現金 X 830000";
				}
				else if(Config.resType == res_Location.res_Location_ch)
				{
				str="现金 X 830000";
				}
				androidMethd.onPurchase ("Cash",830000,sd.Price/830000);
				break;		
			case shopItem.shopItem_4:
				PlayerData.Diamond += 200;
				str = "gold X 200";
				break;
			case shopItem.shopItem_5:
				PlayerData.Diamond += 1200;
				str = "gold X 1200";
				break;
			case shopItem.shopItem_6:
				PlayerData.Diamond += 2700;
				str = "gold X 2700";
				break;
			case shopItem.shopItem_7:
				PlayerData.Diamond += 8300;
				str = "gold X 8300";
				break;
			case shopItem.shopItem_8:
				PlayerData.Gold += 20000;
				PlayerData.Bomb1 += 20;
				PlayerData.HpNum += 10;
				PlayerData.addWeapon (10);
				str = "cash X20000,Grenade X20,Hp X10,Gun AK47";
				break;
			}

			// The reward text gets a localized prefix that follows Config.resType, the same way
			// the balance messages do.
			if (str.Length > 0) {

				if(Config.resType == res_Location.res_Location_cht)
				{
					ShowToast (mCanvas.GetComponent<RectTransform> (), "獲得 " + str, Color.white, "UITexture/img_toastbg", 20);
				}
				else if(Config.resType == res_Location.res_Location_ch)
				{
					ShowToast (mCanvas.GetComponent<RectTransform> (), "获得 " + str, Color.white, "UITexture/img_toastbg", 20);
				}
				else{
					ShowToast (mCanvas.GetComponent<RectTransform> (), "Get " + str, Color.white, "UITexture/img_toastbg", 20);
				}
			}
			Camera.main.SendMessage ("playeSound", "ui_buyNormal");
			// Persists both the deduction and the grant together.
			PlayerData.savtoFile ();
			if (mCallBack != null)
				mCallBack ();
			GameObject niGameObject;
			niGameObject = (GameObject)UnityEngine.Object.Instantiate (Resources.Load<GameObject> ("Prefabs/buy_inShopSuccess"));
			SkeletonGraphic sg = niGameObject.GetComponent<SkeletonGraphic> ();
			niGameObject.transform.parent = mCanvas;
			niGameObject.transform.localPosition = Vector3.zero;
			// Unlike Update, this path always uses "buy2".
			sg.startingAnimation = "buy2";
			sg.Initialize (true);
			Destroy (niGameObject, 2.4f);
		}

	}
}
