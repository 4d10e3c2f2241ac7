/*
 * Drives a shop screen: on start it finds its widgets under the "Canvas" child, slides the header,
 * role panel and item cards into place with DOTween, and wires eleven buy buttons to keyBuy with
 * fixed indexes 0 to 10. keyBuy either spends diamonds or gold from lormeRel.PlayerData and grants
 * cash, or hands the item to lormeRel.androidMethd.Pauches for an in-app purchase. Update redraws
 * the balances and plays a Spine success animation on any frame where Config.mupdateBuy is true,
 * and LateUpdate clears that flag. The back button fades every widget out, and the fade of
 * "img_shopbg_1" finishes by asking UIManager to load the next view.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

using System;
using Spine.Unity;

namespace ixbeNex
{
	public class ShopView : BaseUI {

		/// <summary>
		/// Root of every FindChild lookup in this class; Start must set it before any other method
		/// runs.
		/// </summary>
		private Transform mCanvas;
		/// <summary>
		/// Holds only the eight card buttons (buy1 to buy8) whose parent cards slide in from the
		/// right; the three scroll-view buttons are not added, so they do not animate.
		/// </summary>
		private List<Button> mBtns = new List<Button>();

		/// <summary>
		/// Seconds since the Unix epoch, taken in Start; keyBack subtracts it from the time at exit
		/// to get the seconds spent in the shop.
		/// </summary>
		private double mShopStartTime;
		void Start () {
			mCanvas = transform.FindChild ("Canvas");
			lormeRel.androidMethd.onEvent ("inshop", "param,1");
			System.TimeSpan diff = System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
			mShopStartTime = diff.TotalSeconds;
			Button back = mCanvas.FindChild ("img_shopbg_1").FindChild ("img_gold_1").FindChild ("btn_gold_1").GetComponent<Button>();
			back.onClick.AddListener (keyBack);

			// Each header element is raised 100 units and then tweened back down over 0.5 s, so it
			// ends where the layout placed it; a y of 20 becomes 120 and then returns to 20.
			RectTransform trs = mCanvas.FindChild ("img_role").GetComponent<RectTransform> ();
			Vector3 pos = trs.localPosition;
			pos.y += 100;
			trs.localPosition = pos;
			trs.DOLocalMoveY (pos.y - 100.0f, 0.5f);

			RectTransform top1 = mCanvas.FindChild ("img_shopbg_1").FindChild ("img_gold_1").GetComponent<RectTransform> ();
			Vector3 pos1 = top1.localPosition;
			pos1.y += 100;
			top1.localPosition = pos1;
			top1.DOLocalMoveY (pos1.y - 100.0f, 0.5f);

			RectTransform top1_2 = mCanvas.FindChild ("img_shopbg_1").FindChild ("img_shop").GetComponent<RectTransform> ();
			Vector3 pos1_2 = top1_2.localPosition;
			pos1_2.y += 100;
			top1_2.localPosition = pos1_2;
			top1_2.DOLocalMoveY (pos1_2.y - 100.0f, 0.5f);

			Button buy1 = mCanvas.FindChild ("img_shopbg_2").FindChild ("img_shopbg1").FindChild ("btn_shop1").GetComponent<Button>();
			Button buy2 = mCanvas.FindChild ("img_shopbg_2").FindChild ("img_shopbg3").FindChild ("btn_shop1").GetComponent<Button>();
			Button buy3 = mCanvas.FindChild ("img_shopbg_2").FindChild ("img_shopbg5").FindChild ("btn_shop1").GetComponent<Button>();
			Button buy4 = mCanvas.FindChild ("img_shopbg_2").FindChild ("img_shopbg7").FindChild ("btn_shop1").GetComponent<Button>();

			// The index passed to keyBuy picks the entry in Config.mShopDatas, so the order of
			// that list must match these buttons.
			buy1.onClick.AddListener (delegate {
				keyBuy (0);
			});

			buy2.onClick.AddListener (delegate {
				keyBuy (1);
			});

			buy3.onClick.AddListener (delegate {
				keyBuy (2);
			});

			buy4.onClick.AddListener (delegate {
				keyBuy (3);
			});

			mBtns.Add (buy1);
			mBtns.Add (buy2);
			mBtns.Add (buy3);
			mBtns.Add (buy4);

			Button buy5 = mCanvas.FindChild ("img_shopbg_2").FindChild ("img_shopbg2").FindChild ("btn_shop2").GetComponent<Button>();
			Button buy6 = mCanvas.FindChild ("img_shopbg_2").FindChild ("img_shopbg4").FindChild ("btn_shop2").GetComponent<Button>();
			Button buy7 = mCanvas.FindChild ("img_shopbg_2").FindChild ("img_shopbg6").FindChild ("btn_shop2").GetComponent<Button>();
			Button buy8 = mCanvas.FindChild ("img_shopbg_2").FindChild ("img_shopbg8").FindChild ("btn_shop2").GetComponent<Button>();

			buy5.onClick.AddListener (delegate {
				keyBuy (4);
			});

			buy6.onClick.AddListener (delegate {
				keyBuy (5);
			});

			buy7.onClick.AddListener (delegate {
				keyBuy (6);
			});

			buy8.onClick.AddListener (delegate {
				keyBuy (7);
			});

			Button buy9 = mCanvas.FindChild ("Scroll View").FindChild ("Content").FindChild ("btn_shopbg_1").GetComponent<Button>();
			buy9.onClick.AddListener (delegate {
				keyBuy(8);
			});

			Button buy10 = mCanvas.FindChild ("Scroll View").FindChild ("Content").FindChild ("btn_shopbg_1_2").GetComponent<Button>();
			buy10.onClick.AddListener (delegate {
				keyBuy(9);
			});

			Button buy11 = mCanvas.FindChild ("Scroll View").FindChild ("Content").FindChild ("btn_shopbg_1_1").GetComponent<Button>();
			buy11.onClick.AddListener (delegate {
				keyBuy(10);
			});

			mBtns.Add (buy5);
			mBtns.Add (buy6);
			mBtns.Add (buy7);
			mBtns.Add (buy8);

			// Each card's parent is pushed 500 units right and tweened back over 0.5 s; the cast
			// assumes the parent is a RectTransform.
			for (int i = 0; i < mBtns.Count; ++i) {
				RectTransform btn_position = (RectTransform)(mBtns [i].transform.parent);
				Vector3 localpos = btn_position.localPosition;
				localpos.x += 500.0f;
				btn_position.localPosition = localpos;
				btn_position.DOLocalMoveX (localpos.x - 500.0f, 0.5f);
			}

			UpdateRole ();
			UpdateGold ();
			updateCrystal ();

			// A gift dialog is shown while weapon 6 is not owned; its callback refreshes the gold
			// label after the dialog acts.
			if (!lormeRel.PlayerData.isGetWeapon (6)) {
				GameObject loadObj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/"+Config.mResRoottPath+"UI_shopgift1"));
				GiftDialog packageView = loadObj.GetComponent<GiftDialog>();
				packageView.mCallBack = packageCallBack;
			}
		}

		public void packageCallBack(){
			UpdateGold ();
		}

		/// <summary>
		/// Handles a buy button: it checks and deducts the price in the item's pay currency, or
		/// routes items with any other pay type to the platform purchase, then grants the reward,
		/// saves and plays feedback.
		/// </summary>
		void keyBuy(int idx)
		{
			lormeRel.shopData data = Config.mShopDatas [idx];


			// A failed balance check shows a localized toast, plays the error sound and returns,
			// so nothing is deducted or saved.
			if (data.mPayType == payType.payType_crytal) {
				if (lormeRel.PlayerData.Diamond < data.Price) {
					if (Config.resType == res_Location.res_Location_cht) {
						ShowToast (mCanvas.GetComponent<RectTransform> (), "金幣不足", Color.white, "UITexture/img_toastbg", 20);
					} else if (Config.resType == res_Location.res_Location_ch) {
						ShowToast (mCanvas.GetComponent<RectTransform> (), "现金不足", Color.white, "UITexture/img_toastbg", 20);
					} else {
						ShowToast (mCanvas.GetComponent<RectTransform> (), "need more gold", Color.white, "UITexture/img_toastbg", 20);
					}

					Camera.main.SendMessage ("playSoundError");
					return;
				}

				lormeRel.PlayerData.Diamond -= data.Price;
				updateCrystal ();
			} else if (data.mPayType == payType.payType_gold) {
				if (lormeRel.PlayerData.Gold < data.Price) {
					if (Config.resType == res_Location.res_Location_cht) {
						ShowToast (mCanvas.GetComponent<RectTransform> (), "現金不足", Color.white, "UITexture/img_toastbg", 20);
					} else if (Config.resType == res_Location.res_Location_ch) {
						ShowToast (mCanvas.GetComponent<RectTransform> (), "现金不足", Color.white, "UITexture/img_toastbg", 20);
					} else {
						ShowToast (mCanvas.GetComponent<RectTransform> (), "need more cash", Color.white, "UITexture/img_toastbg", 20);
					}

					Camera.main.SendMessage ("playSoundError");
					return;
				}
				
				lormeRel.PlayerData.Gold -= data.Price;
				UpdateGold ();
			} else {
				//需要调用真实的商品
				lormeRel.androidMethd.onEvent("click_buy","view,shop;item,"+data.mName);
				int jewelAmount = 0;
				string iapItemId = string.Empty;

				// mId picks the store product id and the gem count; any id not listed, 8 included,
				// falls to "package_01" with zero gems.
				if (data.mId == 4) {
					jewelAmount = 100;
					iapItemId = "gem_01";
				} else if (data.mId == 5) {
					jewelAmount = 250;
					iapItemId = "gem_02";
				} else if (data.mId == 6) {
					jewelAmount = 700;
					iapItemId = "gem_03";
				} else if (data.mId == 7) {
					jewelAmount = 1800;
					iapItemId = "gem_04";
				}else if(data.mId == 9){
					iapItemId = "package_02";
					lormeRel.androidMethd.onEvent("buygift:9","view,shop");
				}else if(data.mId == 10){
					iapItemId = "package_03";
					lormeRel.androidMethd.onEvent("buygift:10","view,shop");
				}else {
					iapItemId = "package_01";
					lormeRel.androidMethd.onEvent("buygift:8","view,shop");
				}

				// Price is divided by 100 to form the amount passed on, so a Price of 599 is sent
				// as 5.99.
				lormeRel.androidMethd.Pauches (data.mId,iapItemId,data.mName ,data.Price /100.0f, jewelAmount);

				Camera.main.SendMessage ("playClickSound");
				return;
			}

			string toastTips = string.Empty;
			// Only ids 0 to 3 grant cash; a diamond or gold purchase with any other id leaves
			// toastTips empty, so no reward toast shows, though the sound, save and animation
			// still run.
			switch ((shopItem)data.mId) {
			case shopItem.shopItem_0:
				lormeRel.PlayerData.Gold += 10000;
				toastTips = "cash X 10000";
				if (Config.resType == res_Location.res_Location_cht) {
					toastTips = "現金 X 10000";
				}else if (Config.resType == res_Location.res_Location_ch) {
					toastTips = "现金 X 10000";
				}

				// The third argument is the price divided by the cash amount, passed on to
				// onPurchase together with the amount granted.
				lormeRel.androidMethd.onPurchase ("Cash", 10000, data.Price/10000);

				break;
			case shopItem.shopItem_1:
				lormeRel.PlayerData.Gold += 60000;
				toastTips = "cash X 60000";
				if (Config.resType == res_Location.res_Location_cht) {
					toastTips = "現金 X 60000";
				}else if (Config.resType == res_Location.res_Location_ch) {
					toastTips = "现金 X 60000";
				}
				lormeRel.androidMethd.onPurchase ("Cash", 60000, data.Price/60000);
				break;
			case shopItem.shopItem_2:
				lormeRel.PlayerData.Gold += 270000;
				toastTips = "cash X 270000";
				if (Config.resType == res_Location.res_Location_cht) {
					toastTips = "現金 X 270000";
				}else if (Config.resType == res_Location.res_Location_ch) {
					toastTips = "现金 X 270000";
				}
				lormeRel.androidMethd.onPurchase ("Cash", 270000, data.Price/270000);
				break;
			case shopItem.shopItem_3:
				lormeRel.PlayerData.Gold += 830000;
				toastTips = "cash X 830000";
				if (Config.resType == res_Location.res_Location_cht) {
					toastTips = "現金 X 830000";
				}else if (Config.resType == res_Location.res_Location_ch) {
					toastTips = "现金 X 830000";
				}
				lormeRel.androidMethd.onPurchase ("Cash", 830000, data.Price/830000);
				break;
			}

			UpdateGold ();
			updateCrystal ();
			// The localized prefix is added here, so a shopItem_1 purchase in English reads "Get
			// cash X 60000".
			if (toastTips.Length > 0) {
				if (Config.resType == res_Location.res_Location_cht) {
					ShowToast (mCanvas.GetComponent<RectTransform> (), "獲得 " + toastTips, Color.white, "UITexture/img_toastbg", 20);
				} else if (Config.resType == res_Location.res_Location_ch) {
					ShowToast (mCanvas.GetComponent<RectTransform> (), "获得 " + toastTips, Color.white, "UITexture/img_toastbg", 20);
				} else {
					ShowToast (mCanvas.GetComponent<RectTransform> (), "Get " + toastTips, Color.white, "UITexture/img_toastbg", 20);
				}
			}
			Camera.main.SendMessage ("playeSound","ui_buyNormal");

			// Saving follows the balance change and the label refresh, so a completed diamond or
			// gold purchase is saved at once.
			lormeRel.PlayerData.savtoFile ();

			// The success animation is parented to the canvas at its centre and destroyed after
			// 2.4 s.
			GameObject loadobj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/buy_inShopSuccess"));
			loadobj.transform.parent = mCanvas;
			loadobj.transform.localPosition = Vector3.zero;
			SkeletonGraphic buildRum = loadobj.GetComponent<SkeletonGraphic>();
			buildRum.startingAnimation = "buy2";
			buildRum.Initialize(true);
			Destroy (loadobj, 2.4f);
		}
			
		// Update is called once per frame
		void Update () {
			// Redraws both balances and plays the success animation whenever Config.mupdateBuy is
			// true; index 8 or 9 in Config.mcurBuyidx selects "buy2", and any other index selects
			// "buy1".
			if (Config.mupdateBuy) {
				UpdateGold ();
				updateCrystal ();

				GameObject loadobj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/buy_inShopSuccess"));
				SkeletonGraphic buildRum = loadobj.GetComponent<SkeletonGraphic>();

				loadobj.transform.parent = mCanvas;
				loadobj.transform.localPosition = Vector3.zero;
				if (Config.mcurBuyidx == 8 || Config.mcurBuyidx == 9) {
					buildRum.startingAnimation = "buy2";
				} else {
					buildRum.startingAnimation = "buy1";
				}
				buildRum.Initialize(true);
				Destroy (loadobj, 2.4f);

			}
		}

		/// <summary>
		/// The flag is cleared after Update has run, so a flag that is set is seen for one frame
		/// and the animation plays once.
		/// </summary>
		void LateUpdate(){
			if (Config.mupdateBuy) {
				Config.mupdateBuy = false;
			}
		}
		void updateCrystal()
		{
			Text gold1 = mCanvas.FindChild ("img_shopbg_1").FindChild ("img_gold_1").FindChild ("txt_strength_1 (1)").GetComponent<Text>();
			gold1.text = "" + lormeRel.PlayerData.Diamond;
		}

		void UpdateGold()
		{
			
			Text gold1 = mCanvas.FindChild ("img_shopbg_1").FindChild ("img_gold_1").FindChild ("img_gold_1 (1)").FindChild ("txt_strength_3").GetComponent<Text>();
			gold1.text = "" + lormeRel.PlayerData.Gold;
		}

		void UpdateRole()
		{
			Text lv = mCanvas.FindChild ("img_role").FindChild ("txt_lv_1").GetComponent<Text> ();
			// Level is shown plus one, so a stored level of 0 shows as "LV. 1".
			lv.text = "LV. " + (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].Level + 1);
			Image exp = mCanvas.FindChild ("img_role").FindChild ("role_blood_2").GetComponent<Image> ();
			// The bar fill is experience divided by the amount for the next level; 30 of 120 fills
			// it to 0.25.
			exp.fillAmount = (float)lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].Experience / (float)lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].nextLevelExp ();
		}

		/// <summary>
		/// Time in the shop is measured first; the city view is queued only if UIManager has no
		/// next view yet, so a view set earlier takes priority.
		/// </summary>
		void keyBack()
		{
			System.TimeSpan diff = System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
			double epoch = diff.TotalSeconds;
			double remain = epoch - mShopStartTime;

			UIManager mg = Camera.main.GetComponent<UIManager> ();
			if (mg.NextView == ui_view.ui_view_none) {
				mg.setNextView (ui_view.ui_view_city);
			}
			actionExit ();
			Camera.main.SendMessage ("playClickSound");
		}

		void actionExit()
		{

			RectTransform rect = mCanvas.GetComponent<RectTransform> ();
			childrenFadeOut (rect);
		}

		/// <summary>
		/// Recursively fades every Image and Text under trs to zero over 0.5 s; a node with no
		/// Image is expected to carry a Text. Only the tween of the object named "img_shopbg_1"
		/// loads the next view, so renaming that object stops the screen from leaving.
		/// </summary>
		void childrenFadeOut(RectTransform trs)
		{
			Image img = trs.GetComponent<Image> ();
			if (img) {
				Tweener tp = img.DOFade (0.0f, 0.5f);
				if (trs.gameObject.name == "img_shopbg_1") {
					tp.OnComplete (actionExitCallBack);
				}
			} else {
				Text t = trs.GetComponent<Text> ();
				t.DOFade (0.0f, 0.5f);
			}

			for (int i = 0; i < trs.childCount; ++i) {
				childrenFadeOut ((RectTransform)trs.GetChild (i));
			}
		}
		/// <summary>
		/// Runs when the fade of "img_shopbg_1" completes and asks UIManager to load the view that
		/// keyBack queued.
		/// </summary>
		void actionExitCallBack()
		{
			UIManager mg = Camera.main.GetComponent<UIManager> ();

			mg.loadView ();
		}
	}
}
