/*
 * Drives the loadout screen, where the current role's three weapon slots, five armour slots and
 * two grenade stocks are viewed, worn, taken off, sold or bought. Start builds per-slot lists from
 * PlayerData through updateWeapon and updateEquip, wires the buttons and the ScrollList delegates,
 * then plays slide-in tweens. The shared state is the list type in mListType and the selected row
 * in mcurSelectedIdx, where -1 means the bag button showing the worn item. Each tap sets those two
 * fields first and then calls reloadData, updateGetItem, updateAttributeData and updateSelected,
 * which all index the same cached lists, so the lists must be rebuilt after any change and before
 * the next reload. An optional guide panel walks first-time players through putting on a weapon
 * and an armour piece, and actionExit plays the exit tweens before handing control to UIManager.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using lormeRel;

namespace ixbeNex
{
	/// <summary>
	/// Equipment screen component. Every handler below assumes Start has already cached mCanvas and
	/// mscroll and filled the per-type lists.
	/// </summary>
	public class EquipView : BaseUI
	{
		/// <summary>
		/// Root "Canvas" child, found in Start. Every UI lookup in this class walks down from it by
		/// child name, so renaming a child in the prefab breaks the matching FindChild chain.
		/// </summary>
		GameObject mCanvas;
		/// <summary>
		/// List widget. Start replaces its cell factory, count and touch callbacks with
		/// scrollListItem, ScrollCellNum and cellTouched.
		/// </summary>
		ScrollList mscroll;
		/// <summary>
		/// Besides choosing what the scroll view shows, this picks the slot that put-on, sell and
		/// both stat panels act on.
		/// </summary>
		List_Cell mListType = List_Cell.List_Cell_handgun;//列表状态（主武器，副武器1，副武器2，头盔，备胸，手套，裤子，鞋子，手榴弹）
		/// <summary>
		/// Page shown. 0 is the weapon page (equip_btn_1 to 4 visible) and 1 is the armour page
		/// (equip_btn_5 to 9). updateBtnsVisiable and the two page handlers read it.
		/// </summary>
		int mCurState = 0;
		/// <summary>
		/// Selected row, as an index into the list picked by mListType. -1 means no row is selected
		/// and the bag button with the worn item is active; keyPutOn treats that as take-off and
		/// keySell refuses it. Reset this whenever the list is rebuilt or reordered, because the
		/// same index can then name a different item.
		/// </summary>
		int mcurSelectedIdx = -1;
		/// <summary>
		/// Guide overlay, created in Start only while a tutorial step is unfinished and null
		/// otherwise. The armour put-on step or actionExit destroys it.
		/// </summary>
		RectTransform mTeachPanel = null;
		/// <summary>
		/// Set when keyEquip has moved the armour guide to the first cell. The next cellTouched
		/// then moves the guide to the put-on button and clears the flag.
		/// </summary>
		bool mteachAddEquip = false;
		/// <summary>
		/// Set when the weapon tutorial ends on the back button, so that keyBack logs one event and
		/// clears it.
		/// </summary>
		bool misTeachBack = false;
		/// <summary>
		/// Rebuilt by updateWeapon from every GUN_TYPE_HG weapon, with the worn one first. Scroll
		/// row indexes and mcurSelectedIdx point into this list while the primary slot is open.
		/// </summary>
		List<playerWeapon> mHandGuns = new List<playerWeapon>();//这里是主武器
		/// <summary>
		/// Holds every non-HG weapon. Both secondary slots read this one list, so a weapon worn in
		/// slot 2 also appears, flagged as worn, when slot 1 is open.
		/// </summary>
		List<playerWeapon> mOtherGuns = new List<playerWeapon> ();//这里是副武器
		/// <summary>
		/// Armour lists keyed by EQUIP_TYPE. Start must create all five keys before updateEquip
		/// runs, because updateEquip and every reader index them without checks.
		/// </summary>
		Dictionary<EQUIP_TYPE,List<playerEquip>> mEquipsByType = new Dictionary<EQUIP_TYPE,List<playerEquip>>();
		/// <summary>
		/// Values 0 to 2 equal the indexes of the role's mCurUsedWeapon array and are cast to int
		/// for the role stat getters. Values 3 to 7 are armour and 8 is the grenades.
		/// updateAttributeData splits on this order with "&lt;= List_Cell_gunother1" and "&lt;
		/// List_Cell_bomb", so inserting or reordering members changes which panel is shown.
		/// </summary>
		public enum List_Cell
		{
			List_Cell_handgun = 0,
			List_Cell_gunother0,
			List_Cell_gunother1,
			List_Cell_toukui,
			List_Cell_beixing,
			List_Cell_shoutao,
			List_Cell_kuzi,
			List_Cell_xiezi,
			List_Cell_bomb,
		}
		/// <summary>
		/// The order of steps matters. The lists are filled before anything touches the scroll
		/// view, handlers are wired, and the header texts are written. Only then do
		/// keySelectedGetItem and keyWeapon(0) select the primary slot, which reloads the list
		/// through the delegates installed here.
		/// </summary>
		void Start ()
		{
			// Creates the five armour lists up front. updateEquip clears keys 0 to 4 by cast, and
			// the indexer throws if any key is missing.
			mEquipsByType[EQUIP_TYPE.EQUIP_TYPE_CLOTH] = new List<playerEquip>();
			mEquipsByType[EQUIP_TYPE.EQUIP_TYPE_TOUKUI] = new List<playerEquip>();
			mEquipsByType[EQUIP_TYPE.EQUIP_TYPE_SHOUTAO] = new List<playerEquip>();
			mEquipsByType[EQUIP_TYPE.EQUIP_TYPE_KUZI] = new List<playerEquip>();
			mEquipsByType[EQUIP_TYPE.EQUIP_TYPE_XIEZI] = new List<playerEquip>();
			mCanvas = transform.FindChild ("Canvas").gameObject;
			RectTransform roleModel = mCanvas.transform.FindChild ("img_role").GetComponent<RectTransform> ();
			// Each header panel is moved 100 units up and tweened back to its layout position over
			// 0.5 s, so it slides down into place. actionExit plays the reverse.
			Vector3 curPosRole = roleModel.localPosition;
			curPosRole.y += 100;
			roleModel.localPosition = curPosRole;
			roleModel.DOLocalMoveY (curPosRole.y - 100, 0.5f);
			RectTransform equipBgNbox = mCanvas.transform.FindChild ("img_equipbg_1").FindChild ("img_equipbg_2").GetComponent<RectTransform> ();
			Vector3 curPosequipBoxN = equipBgNbox.localPosition;
			curPosequipBoxN.y += 100;
			equipBgNbox.localPosition = curPosequipBoxN;
			equipBgNbox.DOLocalMoveY (curPosequipBoxN.y - 100, 0.5f);
			RectTransform equipGoldBox = mCanvas.transform.FindChild ("img_equipbg_1").FindChild ("img_gold_1").GetComponent<RectTransform> ();
			Vector3 curPosGoldBox = equipGoldBox.localPosition;
			curPosGoldBox.y += 100;
			equipGoldBox.localPosition = curPosGoldBox;
			equipGoldBox.DOLocalMoveY (curPosGoldBox.y - 100, 0.5f);
			// The grenade buy button starts hidden. Only keyBomb shows it, and the other list
			// handlers hide it again.
			Button buyBombBtn = mCanvas.transform.FindChild ("img_equipgun_1").FindChild ("buyBomb").GetComponent<Button> ();
			buyBombBtn.gameObject.SetActive(false);
			buyBombBtn.onClick.AddListener (keyBuyBomb);
			// Back button. It is also the final target of the weapon tutorial guide in keyPutOn.
			GameObject backBtnObj = mCanvas.transform.FindChild ("img_equipbg_1").FindChild ("img_gold_1").FindChild ("btn_gold_1").gameObject;
			// Fills the cached lists before any list or stat refresh below reads them by index.
			updateWeapon ();
			updateEquip ();

			/****交互按键的事件*****/
			Button btnGetAds = mCanvas.transform.FindChild ("btn_ads").GetComponent<Button>();
			Button weaponBtn = mCanvas.transform.FindChild ("btn_weapon").GetComponent<Button> ();
			Button equipBtn = mCanvas.transform.FindChild ("btn_equip").GetComponent<Button> ();
			Button shopBtn = mCanvas.transform.FindChild ("btn_shop").GetComponent<Button> ();
			Button upgradeBtn = mCanvas.transform.FindChild ("btn_upgrade").GetComponent<Button> ();
			RectTransform btn0Rect = weaponBtn.GetComponent<RectTransform>();
			RectTransform btn1Rect = equipBtn.GetComponent<RectTransform>();
			RectTransform btn2Rect = shopBtn.GetComponent<RectTransform>();
			RectTransform btn3Rect = upgradeBtn.GetComponent<RectTransform>();
			// The tab buttons start turned 90 degrees about X, which puts them edge-on, and rotate
			// flat over 0.5 s. Each starts 0.1 s after the previous one, so the fourth finishes at
			// 0.8 s. actionExit rotates them back.
			btn0Rect.localRotation = Quaternion.Euler(new Vector3(90,0,0));
			btn1Rect.localRotation = Quaternion.Euler (new Vector3(90,0,0));
			btn2Rect.localRotation = Quaternion.Euler (new Vector3(90,0,0));
			btn3Rect.localRotation = Quaternion.Euler (new Vector3(90,0,0));
			Tweener tw0 = btn0Rect.DOLocalRotate(Vector3.zero,0.5f);
			Tweener tw1 = btn1Rect.DOLocalRotate(Vector3.zero,0.5f);
			Tweener tw2 = btn2Rect.DOLocalRotate(Vector3.zero,0.5f);
			Tweener tw3 = btn3Rect.DOLocalRotate(Vector3.zero,0.5f);
			tw1.SetDelay (0.1f);
			tw2.SetDelay (0.2f);
			tw3.SetDelay (0.3f);

			RectTransform btnAdsTrans = (RectTransform)btnGetAds.transform;
			Vector3 curPosAds = btnAdsTrans.localPosition;
			// The ads button enters from 200 units to the right over 0.5 s.
			curPosAds.x += 200;
			btnAdsTrans.localPosition = curPosAds;
			btnAdsTrans.DOLocalMoveX (curPosAds.x - 200,0.5f);

			btnGetAds.onClick.AddListener (keyAds);
			// Hidden once the remaining rewarded-video count in Config.mAdsNum reaches zero.
			// adsCallBack hides it the same way after the last reward.
			if (Config.mAdsNum <= 0) {
				btnGetAds.gameObject.SetActive (false);
			}
			weaponBtn.onClick.AddListener (keyWaponePage);
			equipBtn.onClick.AddListener (keyEquipPage);
			shopBtn.onClick.AddListener (keyShop);
			upgradeBtn.onClick.AddListener (keyUpgrade);
			// Both currency icons open the same shop dialog.
			Button shopDialogBtn = mCanvas.transform.FindChild ("img_equipbg_1").FindChild ("img_gold_1").FindChild ("img_gold_3").GetComponent<Button> ();
			shopDialogBtn.onClick.AddListener (keyShopDialog);
			Button shopDialogBtn1 = mCanvas.transform.FindChild ("img_equipbg_1").FindChild ("img_gold_1").FindChild ("img_gold_1 (1)").FindChild("img_gold_2").GetComponent<Button> ();
			shopDialogBtn1.onClick.AddListener (keyShopDialog);

			Button w0Btn = mCanvas.transform.FindChild ("equip_btn_1").GetComponent<Button> ();
			Button w1Btn = mCanvas.transform.FindChild ("equip_btn_2").GetComponent<Button> ();
			Button w2Btn = mCanvas.transform.FindChild ("equip_btn_3").GetComponent<Button> ();
			Button w3Btn = mCanvas.transform.FindChild ("equip_btn_4").GetComponent<Button> ();
			RectTransform w0BtnRect = w0Btn.GetComponent<RectTransform>();
			RectTransform w1BtnRect = w1Btn.GetComponent<RectTransform>();
			RectTransform w2BtnRect = w2Btn.GetComponent<RectTransform>();
			RectTransform w3BtnRect = w3Btn.GetComponent<RectTransform>();
			// The four weapon slot buttons are shifted 250 units left and slide back over 0.4 s,
			// staggered by 0.1 s.
			Vector3 curPos0 = w0BtnRect.localPosition;
			curPos0.x -= 250;
			w0BtnRect.localPosition = curPos0;
			Vector3 curPos1 = w1BtnRect.localPosition;
			curPos1.x -= 250;
			w1BtnRect.localPosition = curPos1;
			Vector3 curPos2 = w2BtnRect.localPosition;
			curPos2.x -= 250;
			w2BtnRect.localPosition = curPos2;
			Vector3 curPos3 = w3BtnRect.localPosition;
			curPos3.x -= 250;
			w3BtnRect.localPosition = curPos3;
			Tweener tw0wb = w0BtnRect.DOLocalMoveX (curPos0.x + 250, 0.4f);
			Tweener tw1wb = w1BtnRect.DOLocalMoveX (curPos1.x + 250, 0.4f);
			Tweener tw2wb = w2BtnRect.DOLocalMoveX (curPos2.x + 250, 0.4f);
			Tweener tw3wb = w3BtnRect.DOLocalMoveX (curPos3.x + 250, 0.4f);
			tw1wb.SetDelay (0.1f);
			tw2wb.SetDelay (0.2f);
			tw3wb.SetDelay (0.3f);
			// actionIn runs when the fourth, most-delayed slide ends, about 0.7 s after Start (0.3
			// s delay plus 0.4 s). At that point all four buttons have come to rest, including
			// equip_btn_2, which the first-run guide targets.
			tw3wb.OnComplete (actionIn);
			// Buttons 1 to 3 pass the slot index that keyWeapon maps to List_Cell 0 to 2. Button 4
			// opens the grenade list instead.
			w0Btn.onClick.AddListener (delegate() {
				keyWeapon (0);
			});
			w1Btn.onClick.AddListener (delegate() {
				keyWeapon (1);
			});
			w2Btn.onClick.AddListener (delegate() {
				keyWeapon (2);
			});
			w3Btn.onClick.AddListener (keyBomb);//这里是副武器手榴弹和数量
			Button w4Btn = mCanvas.transform.FindChild ("equip_btn_5").GetComponent<Button> ();
			Button w5Btn = mCanvas.transform.FindChild ("equip_btn_6").GetComponent<Button> ();
			Button w6Btn = mCanvas.transform.FindChild ("equip_btn_7").GetComponent<Button> ();
			Button w7Btn = mCanvas.transform.FindChild ("equip_btn_8").GetComponent<Button> ();
			Button w8Btn = mCanvas.transform.FindChild ("equip_btn_9").GetComponent<Button> ();
			// Armour buttons 5 to 9 map in this order: TOUKUI, CLOTH, SHOUTAO, KUZI, XIEZI.
			// keyEquipPage uses the same mapping to pick the guide target.
			w4Btn.onClick.AddListener (delegate() {
				keyEquip (EQUIP_TYPE.EQUIP_TYPE_TOUKUI);
			});
			w5Btn.onClick.AddListener (delegate() {
				keyEquip (EQUIP_TYPE.EQUIP_TYPE_CLOTH);
			});
			w6Btn.onClick.AddListener (delegate() {
				keyEquip (EQUIP_TYPE.EQUIP_TYPE_SHOUTAO);
			});
			w7Btn.onClick.AddListener (delegate() {
				keyEquip (EQUIP_TYPE.EQUIP_TYPE_KUZI);
			});
			w8Btn.onClick.AddListener (delegate() {
				keyEquip (EQUIP_TYPE.EQUIP_TYPE_XIEZI);
			});
			mscroll = mCanvas.transform.FindChild ("ListView").gameObject.GetComponent<ScrollList> ();
			// Detaches the list's default cell and count handlers before attaching this view's, so
			// the list asks only scrollListItem and ScrollCellNum.
			mscroll.fcellAtIndex -= mscroll.tabCellAtIndex;
			mscroll.fCellNumber -= mscroll.cellNumber;
			mscroll.fcellAtIndex += scrollListItem;
			mscroll.fCellNumber += ScrollCellNum;
			mscroll.fcellTouched += cellTouched;
			// The bag button shows the worn item. Tapping it clears the row selection.
			Button getItemSBtn = mCanvas.transform.FindChild ("btn_bag_1").GetComponent<Button> ();
			getItemSBtn.onClick.AddListener (keySelectedGetItem);
			// Sell and put-on sit under the preview panel. cellTouched, updateGetItem and
			// updateSelected restyle them on each change.
			Button btnSell = mCanvas.transform.FindChild ("img_equipgun_1").FindChild("btn_sell_1").GetComponent<Button>();
			Button btnPutOn = mCanvas.transform.FindChild ("img_equipgun_1").FindChild ("btn_on_1").GetComponent<Button> ();
			btnSell.onClick.AddListener (keySell);
			btnPutOn.onClick.AddListener (keyPutOn);
			Button btnBack = backBtnObj.GetComponent<Button> ();
			btnBack.onClick.AddListener (keyBack);
			/*****交互-end*****/
			//更新元宝，经验，等级，金币，人物部分为当前使用的人物
			updateGold();
			updateCrystal();
			updateLevel();
			updateExp();
			// mCurState is still 0 here, so the weapon buttons show and the armour buttons hide.
			updateBtnsVisiable ();//按钮刷新显示为初始化
			// Set before updateGetItem and updateAttributeData so both read the primary slot.
			// keyWeapon(0) sets it again when it reloads.
			mListType = List_Cell.List_Cell_handgun;
			// With false this is a plain refresh of the bag and preview. The take-off styling
			// comes from keySelectedGetItem.
			updateGetItem (false);
			updateAttributeData ();
			keySelectedGetItem ();
			// Reloads the scroll list for the primary slot. If the weapon tutorial is running,
			// this also moves its guide to the first cell.
			keyWeapon (0);

			// First tutorial: until PlayerData.mIsTeachAddeuip is set, a guide points at
			// equip_btn_2, and later handlers move it step by step. The armour tutorial starts
			// only after that one is done, and only if the player owns any equipment.
			if(!PlayerData.mIsTeachAddeuip){
				GameObject go = GameObject.Instantiate (Resources.Load<GameObject>("Prefabs/teachPanel"));
				mTeachPanel = go.GetComponent<RectTransform> ();
				// Setting parent keeps the world transform, so local position and scale are reset
				// afterwards to place the panel at the canvas centre at scale one.
				mTeachPanel.parent = mCanvas.transform;
				mTeachPanel.localPosition = Vector2.zero;
				mTeachPanel.localScale = Vector3.one;
				GuidView gd = go.GetComponent<GuidView> ();
				gd.setTargetObject (w1Btn.gameObject, mCanvas.transform as RectTransform,false);
				// The text follows Config.resType: traditional Chinese, simplified Chinese,
				// otherwise English. Every toast and label below uses the same three-way choice.
				if (Config.resType == res_Location.res_Location_cht) {
					gd.setDescrib ("點擊選擇武器欄",0.5f);
				} else if (Config.resType == res_Location.res_Location_ch) {
					gd.setDescrib ("点击选择武器栏",0.5f);
				} else {
					gd.setDescrib ("Tap here go to select main weapon",0.5f);
				}
				gd.setTextPanelPos (new Vector2(0,0));
			}else if(!PlayerData.mIsTeachEquip && PlayerData.mListEquip.Count>0){
				GameObject go = GameObject.Instantiate (Resources.Load<GameObject>("Prefabs/teachPanel"));
				mTeachPanel = go.GetComponent<RectTransform> ();
				mTeachPanel.parent = mCanvas.transform;
				mTeachPanel.localPosition = Vector2.zero;
				mTeachPanel.localScale = Vector3.one;
				GuidView gd = go.GetComponent<GuidView> ();
				gd.setTargetObject (equipBtn.gameObject, mCanvas.transform as RectTransform,false);
				if (Config.resType == res_Location.res_Location_cht) {
					gd.setDescrib ("點擊選擇裝備頁",0.5f);
				} else if (Config.resType == res_Location.res_Location_ch) {
					gd.setDescrib ("点击选择装备页",0.5f);
				} else {
					gd.setDescrib ("Tap here go to select equip",0.5f);
				}
				gd.setTextPanelPos (new Vector2(100,0));
			}
		}

		/// <summary>
		/// Opens the shop dialog prefab from the resource folder named by Config.mResRoottPath.
		/// shopDialogExit refreshes the two currency texts when the dialog closes, since purchases
		/// there change them.
		/// </summary>
		void keyShopDialog(){
			GameObject go = Instantiate (Resources.Load<GameObject> ("Prefabs/"+Config.mResRoottPath+"UI_shop1"));
			ShopDialog sd = go.GetComponent<ShopDialog>();
			sd.mCallBack += shopDialogExit;
			// SendMessage calls playClickSound on the components of the main camera's object; the
			// other sound calls in this class work the same way.
			Camera.main.SendMessage ("playClickSound");
		}
		void shopDialogExit(){
			updateGold ();
			updateCrystal ();
		}
		/// <summary>
		/// Returns early while any handler is still attached to the shared video callback. A second
		/// tap during a pending video therefore neither requests another video nor subscribes
		/// twice.
		/// </summary>
		void keyAds(){
			if (AdsScript.mVideoCallback != null) {
				System.Delegate[] dels = AdsScript.mVideoCallback.GetInvocationList ();
				if (dels != null && dels.Length > 0)
					return;
			}
			androidMethd.onEvent("click_ads","view,equipView");
			Camera.main.SendMessage ("playClickSound");
			// Subscribes before requesting, so the handler is in place whenever the result
			// arrives. adsCallBack unsubscribes itself.
			AdsScript.mVideoCallback += adsCallBack;
			AdsScript.RequestVideo ();
		}
		/// <summary>
		/// Detaches every handler from the static video callback, including any attached by other
		/// objects. The callback can then no longer reach this destroyed view.
		/// </summary>
		void OnDestroy(){
			if (AdsScript.mVideoCallback != null) {
				System.Delegate[] dels = AdsScript.mVideoCallback.GetInvocationList ();
				for(int i=0;i<dels.Length;i++){
					AdsScript.mVideoCallback-=(AdsScript.VideoComplete)dels[i];
				}
			}
		}
		/// <summary>
		/// On success, adds 2 Diamond, decrements and persists the remaining count, and hides the
		/// ads button at zero. Example: mAdsNum 1 becomes 0, is saved, and the button disappears.
		/// In both cases the handler unsubscribes at the end, which also lets keyAds run again.
		/// </summary>
		void adsCallBack(bool success,string param){
			if (success) {
				PlayerData.Diamond += 2;
				updateCrystal ();
				Config.mAdsNum --;
				// Stored under "AdsNum" and saved at once, so the remaining count survives a
				// restart.
				PlayerPrefs.SetInt ("AdsNum", Config.mAdsNum);
				PlayerPrefs.Save ();
				if (Config.mAdsNum <= 0) {
					mCanvas.transform.FindChild ("btn_ads").gameObject.SetActive (false);
				}
				lormeRel.androidMethd.onTdReward ("ads", 2);
				if (Config.resType == res_Location.res_Location_cht) {
					ShowToast (mCanvas.transform as RectTransform, "金幣 X2", UnityEngine.Color.white, "UITexture/img_toastbg", 20);
				} else if (Config.resType == res_Location.res_Location_ch) {
					ShowToast (mCanvas.transform as RectTransform, "金币 X2", UnityEngine.Color.white, "UITexture/img_toastbg", 20);
				} else {
					ShowToast (mCanvas.transform as RectTransform, "Gold X2", UnityEngine.Color.white, "UITexture/img_toastbg", 20);
				}
				GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/"+Config.mResRoottPath + "UI_watchad"));
			} else {
				if (Config.resType == res_Location.res_Location_cht) {
					ShowToast (mCanvas.transform as RectTransform, "獲取廣告獎勵失敗", UnityEngine.Color.white, "UITexture/img_toastbg", 20);
				} else if (Config.resType == res_Location.res_Location_ch) {
					ShowToast (mCanvas.transform as RectTransform, "获取广告失败", UnityEngine.Color.white, "UITexture/img_toastbg", 20);
				} else {
					ShowToast (mCanvas.transform as RectTransform, "Video Reward faild", UnityEngine.Color.white, "UITexture/img_toastbg", 20);
				}
			}
			AdsScript.mVideoCallback -= adsCallBack;
		}
		/// <summary>
		/// Refreshes the guide's cut-out only when a guide exists, after the slot buttons have
		/// reached their final positions.
		/// </summary>
		void actionIn(){
			if (mTeachPanel != null) {
				GuidView gd = mTeachPanel.GetComponent<GuidView> ();
				gd.updateClip ();
			}
		}
		/// <summary>
		/// Splits PlayerData.mListWeapon by gun type and puts worn weapons at the front. Example,
		/// all HG in visiting order: A unused, B worn, C unused. Add A gives [A], Insert B at 0
		/// gives [B, A], Add C gives [B, A, C]. In mOtherGuns, two worn weapons end up at the front
		/// in reverse visiting order. The Contains checks skip a weapon object that appears twice.
		/// </summary>
		void updateWeapon(){
			mHandGuns.Clear ();
			mOtherGuns.Clear ();
			foreach (KeyValuePair<int, playerWeapon> kvp in PlayerData.mListWeapon) {
				// Config.mWeapons is indexed by the weapon's template id and supplies the gun
				// type.
				structWeapon wd = Config.mWeapons [kvp.Value.mWeaponId];
				if (wd.mGunType == GUN_TYPE.GUN_TYPE_HG && !mHandGuns.Contains (kvp.Value)) {
					if (kvp.Value.mIsUsed) {
						// Insert and continue, so a worn weapon is not also added at the end.
						mHandGuns.Insert (0, kvp.Value);
						continue;
					}
					mHandGuns.Add (kvp.Value);
				} else if (wd.mGunType != GUN_TYPE.GUN_TYPE_HG && !mOtherGuns.Contains (kvp.Value)) {
					if (kvp.Value.mIsUsed) {
						mOtherGuns.Insert(0,kvp.Value);
						continue;
					}
					mOtherGuns.Add (kvp.Value);
				} 
			}
		}
		/// <summary>
		/// Moves the selection to the bag button. If the selected cell is still on screen, it loses
		/// its highlight and scale. mcurSelectedIdx becomes -1, then the preview is refreshed in
		/// take-off mode (updateGetItem(true)) along with the stats for the worn item. Many
		/// handlers end with this call to drop a row index that a reload or reorder may have
		/// invalidated.
		/// </summary>
		public void keySelectedGetItem(){
			
			Image getItemS = mCanvas.transform.FindChild ("btn_bag_1").GetComponent<Image>();
			if (mcurSelectedIdx != -1) {
				GameObject go = mscroll.getCellAtIdx (mcurSelectedIdx);
				if (go != null) {
					Image cellImg = go.GetComponent<Image> ();
					cellImg.sprite = Resources.Load<Sprite> ("UITexture/equip/equip_bag_0");
					go.transform.localScale = Vector3.one;
				}
				mcurSelectedIdx = -1;
			}
			getItemS.sprite = Resources.Load<Sprite> ("UITexture/equip/equip_bag_1");
			updateGetItem (true);
			updateAttributeData ();
			Camera.main.SendMessage ("playClickSound");
		}
		/// <summary>
		/// Same scheme as updateWeapon for armour. Every list is cleared, then each owned piece
		/// goes into the list for its template's type, with worn pieces at the front. The loop
		/// casts 0 to 4 to EQUIP_TYPE, so it relies on the five types having exactly those values.
		/// </summary>
		void updateEquip(){
			for(int i=0;i<5;i++){
				mEquipsByType[(EQUIP_TYPE)i].Clear();
			}
			foreach (KeyValuePair<int,playerEquip> kvp in PlayerData.mListEquip) {
				structEquip equipData = Config.mEquips [kvp.Value.mEquipId];
				if (!mEquipsByType [equipData.mEquipTpe].Contains (kvp.Value)) {
					if (kvp.Value.mIsUsed) {
						mEquipsByType [equipData.mEquipTpe].Insert (0, kvp.Value);
						continue;
					}
					mEquipsByType [equipData.mEquipTpe].Add (kvp.Value);
				}
			}
		}
		/// <summary>
		/// Queues the shop view in UIManager and starts the exit tweens. It also stores
		/// ui_view_equip in mNextView, which actionExitCallback passes to setNextView after
		/// loadView.
		/// </summary>
		void keyShop(){
			UIManager uimana = Camera.main.GetComponent<UIManager> ();
			uimana.setNextView (ui_view.ui_view_shop);
			actionExit ();
			mNextView = ui_view.ui_view_equip;
			Camera.main.SendMessage ("playClickSound");
			androidMethd.onEvent ("equip_pageShop", "param,1");
		}
		/// <summary>
		/// Same sequence as keyShop, with the upgrade view queued.
		/// </summary>
		void keyUpgrade(){
			UIManager uimana = Camera.main.GetComponent<UIManager> ();
			uimana.setNextView (ui_view.ui_view_upgrade);
			actionExit ();
			mNextView = ui_view.ui_view_equip;
			Camera.main.SendMessage ("playClickSound");
			androidMethd.onEvent ("equip_pageUpgrade", "param,1");
		}
		/// <summary>
		/// Does nothing when the weapon page is already shown. Otherwise it switches the buttons
		/// and opens the primary slot list.
		/// </summary>
		void keyWaponePage(){
			if (mCurState == 0)
				return;
			mCurState = 0;
			updateBtnsVisiable ();
			mListType = List_Cell.List_Cell_handgun;
			keyWeapon (0);
			androidMethd.onEvent ("equip_pageWeapon", "param,1");
		}
		/// <summary>
		/// Switches to the armour page and opens the helmet list. During the armour tutorial it
		/// moves the guide to the slot button whose type matches PlayerData.mListEquip[1] and hides
		/// the guide text. keyEquip continues the tutorial when that same type is opened.
		/// </summary>
		void keyEquipPage(){
			if (mCurState == 1)
				return;
			mCurState = 1;
			updateBtnsVisiable ();
			mListType = List_Cell.List_Cell_toukui;
			keyEquip (EQUIP_TYPE.EQUIP_TYPE_TOUKUI);//默认选中第一个
			androidMethd.onEvent ("equip_pageEquip", "param,1");
			if(!PlayerData.mIsTeachEquip && PlayerData.mListEquip.Count>0){
				// keyEquip reads the same entry, mListEquip[1], so both tutorial steps point at
				// the same armour type.
				playerEquip pe = PlayerData.mListEquip[1];
				GameObject go = null;
				if (pe.getEquipData().mEquipTpe == EQUIP_TYPE.EQUIP_TYPE_TOUKUI) {
					go = mCanvas.transform.FindChild ("equip_btn_5").gameObject;
				}else if (pe.getEquipData().mEquipTpe == EQUIP_TYPE.EQUIP_TYPE_CLOTH) {
					go = mCanvas.transform.FindChild ("equip_btn_6").gameObject;
				}else if (pe.getEquipData().mEquipTpe == EQUIP_TYPE.EQUIP_TYPE_SHOUTAO) {
					go = mCanvas.transform.FindChild ("equip_btn_7").gameObject;
				}else if (pe.getEquipData().mEquipTpe == EQUIP_TYPE.EQUIP_TYPE_KUZI) {
					go = mCanvas.transform.FindChild ("equip_btn_8").gameObject;
				}else if (pe.getEquipData().mEquipTpe == EQUIP_TYPE.EQUIP_TYPE_XIEZI) {
					go = mCanvas.transform.FindChild ("equip_btn_9").gameObject;
				}
				GuidView gd = mTeachPanel.GetComponent<GuidView> ();
				gd.setTargetObject (go, mCanvas.transform as RectTransform,false);
				gd.mTxtPanel.SetActive (false);
				androidMethd.onEvent ("teach-equipview_equippage", "param,1");
			}
		}
		/// <summary>
		/// Opens one weapon slot list. idx 0 to 2 choose List_Cell 0 to 2; any other idx keeps the
		/// current type. The selection is cleared before reloadData so no cell is drawn
		/// highlighted, and keySelectedGetItem then selects the bag button. During the weapon
		/// tutorial the guide moves to the first cell of the new list.
		/// </summary>
		void keyWeapon(int idx){
			// Hides the grenade-only buy button and restores the bag button that keyBomb hides.
			mCanvas.transform.FindChild ("img_equipgun_1").FindChild ("buyBomb").gameObject.SetActive (false);
			mCanvas.transform.FindChild ("btn_bag_1").gameObject.SetActive (true);
			//改变scoll中的视图
			if (idx == 0) {
				mListType = List_Cell.List_Cell_handgun;
			}else if (idx == 1) {
				mListType = List_Cell.List_Cell_gunother0;
			}else if (idx == 2) {
				mListType = List_Cell.List_Cell_gunother1;
			}
			// false skips the fade and take-off styling, which keySelectedGetItem applies right
			// after.
			updateGetItem (false);
			mcurSelectedIdx = -1;
			// reloadData pulls the cell count and cells through ScrollCellNum and scrollListItem
			// for the new mListType.
			mscroll.reloadData ();
			updateAttributeData ();
			keySelectedGetItem ();
			Camera.main.SendMessage ("playClickSound");
			// Cell 0 holds the worn weapon when there is one, because updateWeapon lists worn
			// entries first.
			if (!PlayerData.mIsTeachAddeuip && mTeachPanel != null) {
				GuidView gd = mTeachPanel.gameObject.GetComponent<GuidView> ();
				GameObject target = mscroll.getCellAtIdx (0);
				gd.setTargetObject (target,mCanvas.transform as RectTransform,false);
				if (Config.resType == res_Location.res_Location_cht) {
					gd.setDescrib ("選擇武器並穿上它",0.0f);
				} else if (Config.resType == res_Location.res_Location_ch) {
					gd.setDescrib ("选择武器并穿上它",0.0f);
				} else {
					gd.setDescrib ("Tap here go to select weapon and put it on",0.0f);
				}
				gd.setTextPanelPos (new Vector2(0,0));
				if (!PlayerData.mIsTeachAddeuip) {
					androidMethd.onEvent ("teach-equipview-keyweapon", "param,1");
				}
			}
		}
		/// <summary>
		/// Shows the two-entry grenade list with the first entry preselected (mcurSelectedIdx 0).
		/// It hides the bag, sell and put-on buttons and shows the buy button. keyBuyBomb reads the
		/// same index to decide which stock to add to.
		/// </summary>
		void keyBomb(){
			mListType = List_Cell.List_Cell_bomb;
			mCanvas.transform.FindChild ("img_equipgun_1").FindChild ("buyBomb").gameObject.SetActive(true);
			mCanvas.transform.FindChild ("btn_bag_1").gameObject.SetActive (false);
			Button btnSell = mCanvas.transform.FindChild ("img_equipgun_1").FindChild("btn_sell_1").GetComponent<Button>();
			Button btnPutOn = mCanvas.transform.FindChild ("img_equipgun_1").FindChild ("btn_on_1").GetComponent<Button> ();
			// Grenades cannot be sold or worn here, so both buttons are hidden.
			btnSell.gameObject.SetActive (false);
			btnPutOn.gameObject.SetActive (false);
			mcurSelectedIdx = 0;
			mscroll.reloadData ();
			updateAttributeData ();
			// The preview shows the three-pack for the preselected entry.
			updateSelected();
			Camera.main.SendMessage ("playClickSound");
		}
		void shodialogBuyCallback(){
			updateGold ();
			updateCrystal ();
		}
		/// <summary>
		/// Costs 10 Diamond for 3 of the selected grenade: index 0 adds to Bomb1, any other index
		/// to Bomb2. With fewer than 10 Diamond it opens the shop dialog instead and spends
		/// nothing. Example: Diamond 25 and Bomb1 4 become 15 and 7.
		/// </summary>
		void keyBuyBomb(){
			if (PlayerData.Diamond < 10) {
				GameObject go = Instantiate (Resources.Load<GameObject> ("Prefabs/"+Config.mResRoottPath+"UI_shop1"));
				ShopDialog sd = go.GetComponent<ShopDialog>();
				sd.mCallBack += shodialogBuyCallback;
				sd.setInitToast ("need more gold");
				Camera.main.SendMessage ("playSoundError");
			} else {
				if (mcurSelectedIdx == 0) {
					PlayerData.Bomb1 += 3;
					androidMethd.onPurchase ("bomb1", 3, 3.3333333f);
					androidMethd.onEvent ("buyBomb1","param,1;view,equipview");
					if (Config.resType == res_Location.res_Location_cht) {
						ShowToast (mCanvas.transform as RectTransform, "手榴彈 +3", UnityEngine.Color.white, "UITexture/img_toastbg", 20);
					} else if (Config.resType == res_Location.res_Location_ch) {
						ShowToast (mCanvas.transform as RectTransform, "手榴弹 +3", UnityEngine.Color.white, "UITexture/img_toastbg", 20);
					} else {
						ShowToast (mCanvas.transform as RectTransform, "Grenade +3", UnityEngine.Color.white, "UITexture/toast_0", 20);
					}
				} else {
					PlayerData.Bomb2 += 3;
					androidMethd.onPurchase ("bomb2", 3, 3.3333333f);
					androidMethd.onEvent ("buyBomb2","param,1;view,equipview");
					if (Config.resType == res_Location.res_Location_cht) {
						ShowToast (mCanvas.transform as RectTransform, "減速彈 +3", UnityEngine.Color.white, "UITexture/img_toastbg", 20);
					} else if (Config.resType == res_Location.res_Location_ch) {
						ShowToast (mCanvas.transform as RectTransform, "减速弹 +3", UnityEngine.Color.white, "UITexture/img_toastbg", 20);
					} else {
						ShowToast (mCanvas.transform as RectTransform, "Cryo Grenade +3", UnityEngine.Color.white, "UITexture/toast_0", 20);
					}
				}
				// The cost is deducted after the stock changes. reloadData redraws the "X n"
				// counts in both cells, and savtoFile persists the purchase.
				PlayerData.Diamond -= 10;
				mscroll.reloadData ();
				updateCrystal ();
				Camera.main.SendMessage ("playeSound","ui_buyGrenades");
				PlayerData.savtoFile ();
				GameObject go1 = GameObject.Instantiate (Resources.Load<GameObject>("Prefabs/buy_ItemSuccess"));
				go1.transform.parent = mCanvas.transform;
				go1.transform.localPosition = Vector3.zero;
				// The success effect removes itself after 1.7 s.
				Destroy (go1, 1.7f);
			}
		}
		/// <summary>
		/// Maps an EQUIP_TYPE to its List_Cell (CLOTH goes to List_Cell_beixing) and reloads the
		/// same way keyWeapon does. During the armour tutorial, when the opened type matches
		/// mListEquip[1], the guide moves to the first cell, and mteachAddEquip hands the next step
		/// to cellTouched.
		/// </summary>
		void keyEquip(EQUIP_TYPE eqpType){
			if (eqpType == EQUIP_TYPE.EQUIP_TYPE_TOUKUI) {
				mListType = List_Cell.List_Cell_toukui;
			}else if (eqpType == EQUIP_TYPE.EQUIP_TYPE_CLOTH) {
				mListType = List_Cell.List_Cell_beixing;
			}else if (eqpType == EQUIP_TYPE.EQUIP_TYPE_SHOUTAO) {
				mListType = List_Cell.List_Cell_shoutao;
			}else if (eqpType == EQUIP_TYPE.EQUIP_TYPE_KUZI) {
				mListType = List_Cell.List_Cell_kuzi;
			}else if (eqpType == EQUIP_TYPE.EQUIP_TYPE_XIEZI) {
				mListType = List_Cell.List_Cell_xiezi;
			}
			// keyBomb may have hidden the bag button; the armour lists need it again.
			mCanvas.transform.FindChild ("btn_bag_1").gameObject.SetActive (true);
			updateGetItem (false);
			mcurSelectedIdx = -1;
			mscroll.reloadData ();
			updateAttributeData ();
			keySelectedGetItem ();
			Camera.main.SendMessage ("playClickSound");
			if(!PlayerData.mIsTeachEquip && PlayerData.mListEquip.Count>0){
				if(PlayerData.mListEquip[1].getEquipData().mEquipTpe == eqpType){
					GuidView gd = mTeachPanel.GetComponent<GuidView> ();
					gd.setTargetObject (mscroll.getCellAtIdx (0), mCanvas.transform as RectTransform,false);
					gd.mTxtPanel.SetActive (false);
					mteachAddEquip = true;
					androidMethd.onEvent ("teach-equipview_equipType", "param,1");
				}
			}
		}
		/// <summary>
		/// Cell factory the scroll list calls for row idx. It reuses a queued cell when one exists,
		/// so every property that differs between rows is set here each time: highlight, scale,
		/// icon rotation and the worn flag. idx indexes the list chosen by mListType and must be
		/// below ScrollCellNum for that type.
		/// </summary>
		public GameObject scrollListItem(TabviewView tabview,int idx){
			// dequeueCell returns a recycled cell or null; null is handled by creating a new one.
			GameObject cell = tabview.dequeueCell ();
			if (cell == null) {
				cell = GameObject.Instantiate (mscroll.mCellItem);
			}
			Image cellBgImg = cell.GetComponent<Image> ();
			Vector3 cellScale = Vector3.one;
			// Only the row in mcurSelectedIdx gets the selected background and 1.1 scale. All
			// other rows are reset, which clears any state left on a recycled cell.
			if (mcurSelectedIdx == idx) {
				cellBgImg.sprite = Resources.Load<Sprite>("UITexture/equip/equip_bag_1");
				cellScale.z = 1.1f;
				cellScale.x = 1.1f;
				cellScale.y = 1.1f;
				cell.transform.localScale = cellScale;
			} else {
				cellBgImg.sprite = Resources.Load<Sprite> ("UITexture/equip/equip_bag_0");
				cell.transform.localScale = Vector3.one;
			}
			Image imgGun = cell.transform.Find("guns").GetComponent<Image>();
			Text txtName = cell.transform.Find ("txt_bagbom_1").GetComponent<Text> ();
			// Hidden first, and shown again only for an item marked mIsUsed.
			cell.transform.Find ("useflag").gameObject.SetActive (false);
			switch (mListType) {
			case List_Cell.List_Cell_handgun:
				{
					playerWeapon pw = mHandGuns [idx];
					imgGun.sprite = Resources.Load<Sprite> (pw.getWpData ().mIcon);
					// Weapon icons tilt 20 degrees about Z. Armour and grenade rows set the
					// rotation back to zero because cells are recycled.
					imgGun.rectTransform.localRotation = Quaternion.Euler (new Vector3 (0,0,-20));
					txtName.text = pw.getWpData ().mName;
					if (pw.mIsUsed) {
						cell.transform.Find ("useflag").gameObject.SetActive (true);
					}
					break;
				}
			case List_Cell.List_Cell_gunother0:
			// Both secondary slots list mOtherGuns, so a weapon worn in either secondary slot
			// shows its flag in both lists.
			case List_Cell.List_Cell_gunother1:
				{
					playerWeapon pw1 = mOtherGuns [idx];
					imgGun.sprite = Resources.Load<Sprite> (pw1.getWpData ().mIcon);
					imgGun.rectTransform.localRotation = Quaternion.Euler (new Vector3 (0,0,-20));
					txtName.text = pw1.getWpData ().mName;
					if (pw1.mIsUsed) {
						cell.transform.Find ("useflag").gameObject.SetActive (true);
					}
					break;
				}
			case List_Cell.List_Cell_toukui:
				{
					// Each armour row reads the list for the type bound to its List_Cell: toukui
					// reads TOUKUI, beixing reads CLOTH, and the rest follow keyEquip's mapping.
					playerEquip pe = mEquipsByType [EQUIP_TYPE.EQUIP_TYPE_TOUKUI] [idx];
					imgGun.sprite = Resources.Load<Sprite> (pe.getEquipData ().mIcon);
					imgGun.rectTransform.localRotation = Quaternion.Euler (Vector3.zero);
					txtName.text = pe.getEquipData ().mName;
					if (pe.mIsUsed) {
						cell.transform.Find ("useflag").gameObject.SetActive (true);
					}
					break;
				}
			case List_Cell.List_Cell_beixing:
				{
					playerEquip pe = mEquipsByType [EQUIP_TYPE.EQUIP_TYPE_CLOTH] [idx];
					imgGun.sprite = Resources.Load<Sprite> (pe.getEquipData ().mIcon);
					imgGun.rectTransform.localRotation = Quaternion.Euler (Vector3.zero);
					txtName.text = pe.getEquipData ().mName;
					if (pe.mIsUsed) {
						cell.transform.Find ("useflag").gameObject.SetActive (true);
					}
					break;
				}
			case List_Cell.List_Cell_shoutao:
				{
					playerEquip pe = mEquipsByType [EQUIP_TYPE.EQUIP_TYPE_SHOUTAO] [idx];
					imgGun.sprite = Resources.Load<Sprite> (pe.getEquipData ().mIcon);
					imgGun.rectTransform.localRotation = Quaternion.Euler (Vector3.zero);
					txtName.text = pe.getEquipData ().mName;
					if (pe.mIsUsed) {
						cell.transform.Find ("useflag").gameObject.SetActive (true);
					}
					break;
				}
			case List_Cell.List_Cell_kuzi:
				{
					playerEquip pe = mEquipsByType [EQUIP_TYPE.EQUIP_TYPE_KUZI] [idx];
					imgGun.sprite = Resources.Load<Sprite> (pe.getEquipData ().mIcon);
					imgGun.rectTransform.localRotation = Quaternion.Euler (Vector3.zero);
					txtName.text = pe.getEquipData ().mName;
					if (pe.mIsUsed) {
						cell.transform.Find ("useflag").gameObject.SetActive (true);
					}
					break;
				}
			case List_Cell.List_Cell_xiezi:
				{
					playerEquip pe = mEquipsByType [EQUIP_TYPE.EQUIP_TYPE_XIEZI] [idx];
					imgGun.sprite = Resources.Load<Sprite> (pe.getEquipData ().mIcon);
					imgGun.rectTransform.localRotation = Quaternion.Euler (Vector3.zero);
					txtName.text = pe.getEquipData ().mName;
					if (pe.mIsUsed) {
						cell.transform.Find ("useflag").gameObject.SetActive (true);
					}
					break;
				}
			// Row 0 is the Bomb1 stock and any other row is Bomb2. The counts come straight from
			// PlayerData, so a reload after a purchase shows the new numbers.
			case List_Cell.List_Cell_bomb:
				{
					if(idx == 0){
						imgGun.sprite = Resources.Load<Sprite>("UITexture/bom_1");
						// English default, replaced by the locale branch below.
						txtName.text = "Grenade X"+PlayerData.Bomb1;
						if (Config.resType == res_Location.res_Location_cht) {
							txtName.text = "手榴彈 X" + PlayerData.Bomb1;
						} else if (Config.resType == res_Location.res_Location_ch) {
							txtName.text = "手榴弹 X" + PlayerData.Bomb1;
						} else {
							txtName.text = "Grenade X" + PlayerData.Bomb1;
						}
					}else{
						imgGun.sprite = Resources.Load<Sprite> ("UITexture/bom_2");
						if (Config.resType == res_Location.res_Location_cht) {
							txtName.text = "減速彈 X" + PlayerData.Bomb2;
						} else if (Config.resType == res_Location.res_Location_ch) {
							txtName.text = "减速弹 X" + PlayerData.Bomb2;
						} else {
							txtName.text = "Cryo Grenade X" + PlayerData.Bomb2;
						}
					}
					imgGun.rectTransform.localRotation = Quaternion.Euler (Vector3.zero);
					break;
				}
			}
			return cell;
		}
		/// <summary>
		/// Must return the size of the list that scrollListItem reads for the same mListType, or
		/// cell indexes go out of range. Both secondary slots share mOtherGuns.
		/// </summary>
		public int ScrollCellNum(){
			switch (mListType) {
			case List_Cell.List_Cell_handgun:
				{
					return mHandGuns.Count;
				}
			case List_Cell.List_Cell_gunother0:
			case List_Cell.List_Cell_gunother1:
				{
					return mOtherGuns.Count;
				}
			case List_Cell.List_Cell_toukui:
				{
					return mEquipsByType [EQUIP_TYPE.EQUIP_TYPE_TOUKUI].Count;
				}
			case List_Cell.List_Cell_kuzi:
				{
					return mEquipsByType [EQUIP_TYPE.EQUIP_TYPE_KUZI].Count;
				}
			case List_Cell.List_Cell_shoutao:
				{
					return mEquipsByType [EQUIP_TYPE.EQUIP_TYPE_SHOUTAO].Count;
				}
			case List_Cell.List_Cell_xiezi:
				{
					return mEquipsByType [EQUIP_TYPE.EQUIP_TYPE_XIEZI].Count;
				}
			case List_Cell.List_Cell_beixing:
				{
					return mEquipsByType [EQUIP_TYPE.EQUIP_TYPE_CLOTH].Count;
				}
			case List_Cell.List_Cell_bomb:
				{
					// The grenade list always has two rows, matching the "0 or other" split in
					// scrollListItem and keyBuyBomb.
					return 2;
				}
			}
			// Reached only for a value outside the enum.
			return 0;
		}
		/// <summary>
		/// Queues the city view. mNextView is ui_view_none, so actionExitCallback passes none to
		/// setNextView. When misTeachBack is set, it also logs the end of the weapon tutorial once.
		/// </summary>
		void keyBack(){
			if (misTeachBack) {
				misTeachBack = false;
				androidMethd.onEvent ("teach-equip_keyback", "param,1");
			}
			UIManager uimana = Camera.main.GetComponent<UIManager> ();
			uimana.setNextView (ui_view.ui_view_city);
			actionExit ();
			mNextView = ui_view.ui_view_none;
			Camera.main.SendMessage ("playClickSound");
		}
		/// <summary>
		/// Level is stored from 0 and shown from 1, so Level 0 displays "LV. 1".
		/// </summary>
		public void updateLevel(){
			GameObject go = mCanvas.transform.FindChild ("img_role").FindChild ("txt_lv_1").gameObject;
			Text lvTxt = go.GetComponent<Text> ();
			lvTxt.text = "LV. " + (PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].Level+1);
		}

		public void updateGold(){
			Text goldTxt = mCanvas.transform.FindChild ("img_equipbg_1").FindChild ("img_gold_1").FindChild ("img_gold_1 (1)").FindChild("txt_strength_3").GetComponent<Text> ();
			goldTxt.text = "" + PlayerData.Gold;
		}
		/// <summary>
		/// Shows PlayerData.Diamond. It is called after every change to Diamond in this class.
		/// </summary>
		void updateCrystal(){
			GameObject go = mCanvas.transform.FindChild ("img_equipbg_1").FindChild ("img_gold_1").FindChild ("txt_strength_1 (1)").gameObject;
			Text crystalTxt = go.GetComponent<Text> ();
			crystalTxt.text = "" + PlayerData.Diamond;
		}
		/// <summary>
		/// The fill ratio is Experience / nextLevelExp of the current role. The float casts make 30
		/// of 120 give 0.25 rather than a truncated 0.
		/// </summary>
		public void updateExp(){
			GameObject go = mCanvas.transform.FindChild ("img_role").FindChild ("role_blood_2").gameObject;
			Image imgExp = go.GetComponent<Image> ();
			imgExp.fillAmount = (float)PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].Experience / (float)PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].nextLevelExp ();
		}
		/// <summary>
		/// Shows the slot buttons for the page in mCurState. 0 shows the four weapon buttons. 1
		/// shows the five armour buttons and also hides the grenade buy button, which only the
		/// weapon page uses. Any other value changes nothing.
		/// </summary>
		private void updateBtnsVisiable(){
			if (mCurState == 0) {//显示 “武器” 按钮 隐藏 “装备” 按钮
				mCanvas.transform.FindChild ("equip_btn_1").gameObject.SetActive (true);
				mCanvas.transform.FindChild ("equip_btn_2").gameObject.SetActive (true);
				mCanvas.transform.FindChild ("equip_btn_3").gameObject.SetActive (true);
				mCanvas.transform.FindChild ("equip_btn_4").gameObject.SetActive (true);//武器按钮状态-end
				mCanvas.transform.FindChild ("equip_btn_5").gameObject.SetActive (false);
				mCanvas.transform.FindChild ("equip_btn_6").gameObject.SetActive (false);
				mCanvas.transform.FindChild ("equip_btn_7").gameObject.SetActive (false);
				mCanvas.transform.FindChild ("equip_btn_8").gameObject.SetActive (false);
				mCanvas.transform.FindChild ("equip_btn_9").gameObject.SetActive (false);//装备按钮状态-end
			}else if (mCurState == 1) {//显示 “装备” 按钮 隐藏 “武器” 按钮
				mCanvas.transform.FindChild ("equip_btn_1").gameObject.SetActive (false);
				mCanvas.transform.FindChild ("equip_btn_2").gameObject.SetActive (false);
				mCanvas.transform.FindChild ("equip_btn_3").gameObject.SetActive (false);
				mCanvas.transform.FindChild ("equip_btn_4").gameObject.SetActive (false);//武器按钮状态
				mCanvas.transform.FindChild ("equip_btn_5").gameObject.SetActive (true);
				mCanvas.transform.FindChild ("equip_btn_6").gameObject.SetActive (true);
				mCanvas.transform.FindChild ("equip_btn_7").gameObject.SetActive (true);
				mCanvas.transform.FindChild ("equip_btn_8").gameObject.SetActive (true);
				mCanvas.transform.FindChild ("equip_btn_9").gameObject.SetActive (true);//装备按钮状态
				mCanvas.transform.FindChild ("img_equipgun_1").FindChild ("buyBomb").gameObject.SetActive (false);
			}
		}
		/// <summary>
		/// Fills the bag button and the large preview with the item worn in the slot for mListType,
		/// read from the current role's slot ids. An empty slot (-1) shows a placeholder icon and
		/// "EMPTY" and hides sell and put-on. With selecetdSelected true, as keySelectedGetItem
		/// passes it, the preview fades in and the buttons switch to take-off mode. The grenade
		/// type matches no case and leaves both widgets as they were.
		/// </summary>
		public void updateGetItem(bool selecetdSelected = false){
			// btn_bag_1 is the bag button. img_equipgun_1 is the large preview, which also holds
			// sell and put-on.
			Transform getItemTrans = mCanvas.transform.FindChild ("btn_bag_1");
			Transform getedTrans = mCanvas.transform.FindChild ("img_equipgun_1");
			Image Eimg = getedTrans.GetComponent<Image> ();
			Text Etxt = getedTrans.FindChild ("txt_equipgun_1").GetComponent<Text> ();
			Button btnSell = getedTrans.FindChild("btn_sell_1").GetComponent<Button>();
			Button btnPutOn = getedTrans.FindChild ("btn_on_1").GetComponent<Button> ();

			Image Bimg = getItemTrans.FindChild ("img_baggun_1").GetComponent<Image> ();
			Text Btxt = getItemTrans.FindChild ("txt_baggun_1").GetComponent<Text> ();
			// Alpha is set to 0, then tweened to 1 over 0.5 s.
			if (selecetdSelected) {
				Color colorE = Eimg.color;
				colorE.a = 0;
				Eimg.color = colorE;
				Eimg.DOFade (1, 0.5f);
			}
			switch (mListType) {
			case List_Cell.List_Cell_handgun:
				{
					// Slot 0 holds the primary weapon's id, or -1 when empty. getWeaponByGetIdx
					// resolves the id to the owned weapon.
					if (PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].mCurUsedWeapon[0] == -1) {
						Bimg.sprite = Resources.Load<Sprite> ("UITexture/gun_1");
						Btxt.text = "EMPTY";
						Etxt.text = "EMPTY";
						Eimg.sprite = Bimg.sprite;
						btnPutOn.gameObject.SetActive (false);
						btnSell.gameObject.SetActive (false);
					} else {
						int id = PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].mCurUsedWeapon[0];
						playerWeapon pw = PlayerData.getWeaponByGetIdx (id);
						structWeapon wd = Config.mWeapons [pw.mWeaponId];
						Bimg.sprite = Resources.Load<Sprite> (wd.mIcon);
						Eimg.sprite = Bimg.sprite;
						Btxt.text = wd.mName;
						Etxt.text = wd.mName;
						btnPutOn.gameObject.SetActive (true);
						btnSell.gameObject.SetActive (true);
						// Take-off mode: the worn item cannot be sold, so sell is greyed and stops
						// receiving taps, and put-on shows the "off" sprite. Put-on is also greyed
						// when slots 1 and 2 are both empty, the case in which keyPutOn refuses to
						// take this weapon off.
						if (selecetdSelected) {
							Image selledImg = btnSell.GetComponent<Image> ();
							selledImg.color = Color.gray;
							selledImg.raycastTarget = false;
							Image putonImg = btnPutOn.GetComponent<Image> ();
							putonImg.sprite = Resources.Load<Sprite> ("UITexture/"+Config.mResRoottPath + "equip/equip_off_1");
							putonImg.color = Color.white;
							if (PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [1] == -1 && PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [2] == -1) {
								putonImg.color = Color.gray;
							}
						}
					}
					break;
				}
			case List_Cell.List_Cell_gunother0:
				{
					// Same as the primary case, for slot 1. The grey check uses the other two
					// slots, 0 and 2.
					if (PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].mCurUsedWeapon[1] == -1) {
						Bimg.sprite = Resources.Load<Sprite> ("UITexture/gun_2");
						Btxt.text = "EMPTY";
						Etxt.text = "EMPTY";
						Eimg.sprite = Bimg.sprite;
						btnPutOn.gameObject.SetActive (false);
						btnSell.gameObject.SetActive (false);
					} else {
						int id = PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].mCurUsedWeapon[1];
						playerWeapon pw = PlayerData.getWeaponByGetIdx (id);
						structWeapon wd = Config.mWeapons [pw.mWeaponId];
						Bimg.sprite = Resources.Load<Sprite> (wd.mIcon);
						Btxt.text = wd.mName;
						Etxt.text = wd.mName;
						Eimg.sprite = Bimg.sprite;
						btnPutOn.gameObject.SetActive (true);
						btnSell.gameObject.SetActive (true);
						if (selecetdSelected) {
							Image selledImg = btnSell.GetComponent<Image> ();
							selledImg.color = Color.gray;
							selledImg.raycastTarget = false;
							Image putonImg = btnPutOn.GetComponent<Image> ();
							putonImg.sprite = Resources.Load<Sprite> ("UITexture/"+Config.mResRoottPath + "equip/equip_off_1");
							putonImg.color = Color.white;
							if (PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [0] == -1 && PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [2] == -1) {
								putonImg.color = Color.gray;
							}
						}
					}
					break;
				}
			case List_Cell.List_Cell_gunother1:
				{
					// Same again for slot 2, with the grey check on slots 0 and 1.
					if (PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].mCurUsedWeapon[2] == -1) {
						Bimg.sprite = Resources.Load<Sprite> ("UITexture/gun_3");
						Btxt.text = "EMPTY";
						Etxt.text = "EMPTY";
						Eimg.sprite = Bimg.sprite;
						btnPutOn.gameObject.SetActive (false);
						btnSell.gameObject.SetActive (false);
					} else {
						int id = PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].mCurUsedWeapon[2];
						playerWeapon pw = PlayerData.getWeaponByGetIdx (id);
						structWeapon wd = Config.mWeapons [pw.mWeaponId];
						Bimg.sprite = Resources.Load<Sprite> (wd.mIcon);
						Btxt.text = wd.mName;
						Etxt.text = wd.mName;
						Eimg.sprite = Bimg.sprite;
						btnPutOn.gameObject.SetActive (true);
						btnSell.gameObject.SetActive (true);
						if (selecetdSelected) {
							Image selledImg = btnSell.GetComponent<Image> ();
							selledImg.color = Color.gray;
							selledImg.raycastTarget = false;
							Image putonImg = btnPutOn.GetComponent<Image> ();
							putonImg.sprite = Resources.Load<Sprite> ("UITexture/"+Config.mResRoottPath + "equip/equip_off_1");
							putonImg.color = Color.white;
							if (PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [1] == -1 && PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [0] == -1) {
								putonImg.color = Color.gray;
							}
						}
					}
					break;
				}
			// The armour slots follow the weapon pattern with their own slot field. They have no
			// last-item check, so this code does not grey put-on.
			case List_Cell.List_Cell_toukui:
				{
					if (PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].mCurUsedCap == -1){
						Bimg.sprite = Resources.Load<Sprite> ("UITexture/clothes_1");
						Btxt.text = "EMPTY";
						Etxt.text = "EMPTY";
						Eimg.sprite = Bimg.sprite;
						btnPutOn.gameObject.SetActive (false);
						btnSell.gameObject.SetActive (false);
					} else {
						// getEquipByGetIdx resolves the slot's stored id to the owned piece.
						playerEquip pe = PlayerData.getEquipByGetIdx (PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].mCurUsedCap);
						structEquip se = pe.getEquipData ();
						Bimg.sprite = Resources.Load<Sprite> (se.mIcon);
						Btxt.text = se.mName;
						Etxt.text = se.mName;
						Eimg.sprite = Bimg.sprite;
						btnPutOn.gameObject.SetActive (true);
						btnSell.gameObject.SetActive (true);
						if (selecetdSelected) {
							Image selledImg = btnSell.GetComponent<Image> ();
							selledImg.color = Color.gray;
							selledImg.raycastTarget = false;
							Image putonImg = btnPutOn.GetComponent<Image> ();
							putonImg.sprite = Resources.Load<Sprite> ("UITexture/"+Config.mResRoottPath + "equip/equip_off_1");
						}
					}
					break;
				}
			case List_Cell.List_Cell_beixing:
				{
					if (PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].mCurUsedVest == -1) {
						Bimg.sprite = Resources.Load<Sprite> ("UITexture/clothes_2");
						Btxt.text = "EMPTY";
						Etxt.text = "EMPTY";
						Eimg.sprite = Bimg.sprite;
						btnPutOn.gameObject.SetActive (false);
						btnSell.gameObject.SetActive (false);
					} else {
						playerEquip pe = PlayerData.getEquipByGetIdx (PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].mCurUsedVest);
						structEquip se = pe.getEquipData ();
						Bimg.sprite = Resources.Load<Sprite> (se.mIcon);
						Btxt.text = se.mName;
						Etxt.text = se.mName;
						Eimg.sprite = Bimg.sprite;
						btnPutOn.gameObject.SetActive (true);
						btnSell.gameObject.SetActive (true);
						if (selecetdSelected) {
							Image selledImg = btnSell.GetComponent<Image> ();
							selledImg.color = Color.gray;
							selledImg.raycastTarget = false;
							Image putonImg = btnPutOn.GetComponent<Image> ();
							putonImg.sprite = Resources.Load<Sprite> ("UITexture/"+Config.mResRoottPath + "equip/equip_off_1");
						}
					}
					break;
				}
			case List_Cell.List_Cell_shoutao:
				{
					if (PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].mCurUsedGloves == -1) {
						Bimg.sprite = Resources.Load<Sprite> ("UITexture/clothes_3");
						Btxt.text = "EMPTY";
						Etxt.text = "EMPTY";
						Eimg.sprite = Bimg.sprite;
						btnPutOn.gameObject.SetActive (false);
						btnSell.gameObject.SetActive (false);
					} else {
						playerEquip pe = PlayerData.getEquipByGetIdx (PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].mCurUsedGloves);
						structEquip se = pe.getEquipData ();
						Bimg.sprite = Resources.Load<Sprite> (se.mIcon);
						Btxt.text = se.mName;
						Etxt.text = se.mName;
						Eimg.sprite = Bimg.sprite;
						btnPutOn.gameObject.SetActive (true);
						btnSell.gameObject.SetActive (true);
						if (selecetdSelected) {
							Image selledImg = btnSell.GetComponent<Image> ();
							selledImg.color = Color.gray;
							selledImg.raycastTarget = false;
							Image putonImg = btnPutOn.GetComponent<Image> ();
							putonImg.sprite = Resources.Load<Sprite>("UITexture/"+ Config.mResRoottPath + "equip/equip_off_1");
						}
					}
					break;
				}
			case List_Cell.List_Cell_kuzi:
				{
					if (PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].mCurUsedTrousers == -1) {
						Bimg.sprite = Resources.Load<Sprite> ("UITexture/clothes_4");
						Btxt.text = "EMPTY";
						Etxt.text = "EMPTY";
						Eimg.sprite = Bimg.sprite;
						btnPutOn.gameObject.SetActive (false);
						btnSell.gameObject.SetActive (false);
					} else {
						playerEquip pe = PlayerData.getEquipByGetIdx (PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].mCurUsedTrousers);
						structEquip se = pe.getEquipData ();
						Bimg.sprite = Resources.Load<Sprite> (se.mIcon);
						Btxt.text = se.mName;
						Etxt.text = se.mName;
						Eimg.sprite = Bimg.sprite;
						btnPutOn.gameObject.SetActive (true);
						btnSell.gameObject.SetActive (true);
						if (selecetdSelected) {
							Image selledImg = btnSell.GetComponent<Image> ();
							selledImg.color = Color.gray;
							selledImg.raycastTarget = false;
							Image putonImg = btnPutOn.GetComponent<Image> ();
							putonImg.sprite = Resources.Load<Sprite> ("UITexture/"+Config.mResRoottPath + "equip/equip_off_1");
						}
					}
					break;
				}
			case List_Cell.List_Cell_xiezi:
				{
					if (PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].mCurUsedBoots == -1) {
						Bimg.sprite = Resources.Load<Sprite> ("UITexture/clothes_5");
						Btxt.text = "EMPTY";
						Etxt.text = "EMPTY";
						Eimg.sprite = Bimg.sprite;
						btnPutOn.gameObject.SetActive (false);
						btnSell.gameObject.SetActive (false);
					} else {
						playerEquip pe = PlayerData.getEquipByGetIdx (PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].mCurUsedBoots);
						structEquip se = pe.getEquipData ();
						Bimg.sprite = Resources.Load<Sprite> (se.mIcon);
						Btxt.text = se.mName;
						Etxt.text = se.mName;
						Eimg.sprite = Bimg.sprite;
						btnPutOn.gameObject.SetActive (true);
						btnSell.gameObject.SetActive (true);
						if (selecetdSelected) {
							Image selledImg = btnSell.GetComponent<Image> ();
							selledImg.color = Color.gray;
							selledImg.raycastTarget = false;
							Image putonImg = btnPutOn.GetComponent<Image> ();
							putonImg.sprite = Resources.Load<Sprite> ("UITexture/"+Config.mResRoottPath + "equip/equip_off_1");
						}
					}
					break;
				}
			}
		}
		/// <summary>
		/// Moves the selection to the tapped row. The previous cell, if still on screen, gets the
		/// plain background and scale 1; the new one gets the selected background and 1.1 scale;
		/// the bag button loses its highlight. Sell and put-on are reset to the enabled "on" state,
		/// and updateSelected then switches them to take-off mode if the row's item is worn. For
		/// grenades both buttons stay hidden.
		/// </summary>
		public void cellTouched(GameObject cell,int idx){
			// mcurSelectedIdx may still be -1 here. A null result is skipped.
			GameObject preCell = mscroll.getCellAtIdx (mcurSelectedIdx);
			if (preCell != null) {
				Image cellBgImg = preCell.GetComponent<Image> ();
				cellBgImg.sprite = Resources.Load<Sprite> ("UITexture/equip/equip_bag_0");
				preCell.transform.localScale = Vector3.one;
			}
			// Assigned before updateAttributeData and updateSelected, which both read it.
			mcurSelectedIdx = idx;
			Image imgCell = cell.GetComponent<Image> ();
			imgCell.sprite = Resources.Load<Sprite> ("UITexture/equip/equip_bag_1");
			updateAttributeData ();
			Vector3 cellScale = Vector3.one;
			cellScale.z = 1.1f;
			cellScale.x = 1.1f;
			cellScale.y = 1.1f;
			cell.transform.localScale = cellScale;
			Image getGun = mCanvas.transform.FindChild ("btn_bag_1").GetComponent<Image> ();
			// The bag button's selected background is cleared because a row now holds the
			// selection.
			getGun.sprite = Resources.Load<Sprite> ("UITexture/equip/equip_bag_0");
			Transform getedTrans = mCanvas.transform.FindChild ("img_equipgun_1");
			Image btnSell = getedTrans.FindChild("btn_sell_1").GetComponent<Image>();
			Image btnPutOn = getedTrans.FindChild ("btn_on_1").GetComponent<Image> ();
			btnSell.color = new Color(255, 255, 255);
			btnSell.raycastTarget = true;
			// Reset to the "on" state before updateSelected decides.
			btnPutOn.sprite = Resources.Load<Sprite>("UITexture/"+Config.mResRoottPath + "equip/equip_on_1");
			btnPutOn.color = Color.white;
			// Grenade rows keep sell and put-on hidden, as keyBomb left them.
			if (mListType != List_Cell.List_Cell_bomb) {
				btnSell.gameObject.SetActive (true);
				btnPutOn.gameObject.SetActive (true);
			}
			Camera.main.SendMessage ("playClickSound");
			updateSelected();
			// Weapon tutorial: once a row is chosen, the guide moves to the put-on button.
			if (!PlayerData.mIsTeachAddeuip && mTeachPanel != null) {
				GuidView gd = mTeachPanel.gameObject.GetComponent<GuidView> ();
				GameObject target = mCanvas.transform.FindChild ("img_equipgun_1").FindChild ("btn_on_1").gameObject;
				gd.setTargetObject (target, mCanvas.transform as RectTransform,false);
				if (Config.resType == res_Location.res_Location_cht) {
					gd.setDescrib ("選擇武器並穿上它",0.0f);
				} else if (Config.resType == res_Location.res_Location_ch) {
					gd.setDescrib ("选择武器并穿上它",0.0f);
				} else {
					gd.setDescrib ("Tap here go to select weapon and put it on",0.0f);
				}
				gd.setTextPanelPos (new Vector2(-160,0));
				if (!PlayerData.mIsTeachAddeuip) {
					androidMethd.onEvent ("teach-equipview-selectweapon", "param,1");
				}
			}
			// Armour tutorial step set up by keyEquip. The guide moves to put-on and the flag is
			// cleared so this runs once.
			if (mteachAddEquip) {
				mteachAddEquip = false;
				GuidView gd = mTeachPanel.gameObject.GetComponent<GuidView> ();
				GameObject target = mCanvas.transform.FindChild ("img_equipgun_1").FindChild ("btn_on_1").gameObject;
				gd.setTargetObject (target, mCanvas.transform as RectTransform,false);
				androidMethd.onEvent ("teach-equipview_selectequip", "param,1");
			}
		}
		/// <summary>
		/// Shows the selected row's item in the large preview with a 0.5 s fade-in. If that item is
		/// worn, sell is greyed and disabled and put-on shows the "off" sprite, since keyPutOn
		/// takes a worn item off. It indexes the cached lists by mcurSelectedIdx with no -1 check,
		/// so its callers (cellTouched and keyBomb) set a row first. For grenades the preview shows
		/// the three-pack that keyBuyBomb sells.
		/// </summary>
		public void updateSelected(){
			Transform getedTrans = mCanvas.transform.FindChild ("img_equipgun_1");
			Image getedImg = getedTrans.GetComponent<Image> ();
			Text txtGet = getedTrans.FindChild ("txt_equipgun_1").GetComponent<Text> ();
			Color getColor = getedImg.color;
			getColor.a  = 0;
			getedImg.color = getColor;
			getedImg.DOFade (1, 0.5f);
			Image btnSell = mCanvas.transform.FindChild ("img_equipgun_1").FindChild ("btn_sell_1").GetComponent<Image>();
			Image btnPutOn = getedTrans.FindChild ("btn_on_1").GetComponent<Image> ();
			switch (mListType) {
			case List_Cell.List_Cell_handgun:
				{
					playerWeapon pw = mHandGuns [mcurSelectedIdx];
					structWeapon wd = Config.mWeapons [pw.mWeaponId];
					getedImg.sprite = Resources.Load<Sprite> (wd.mIcon);
					txtGet.text = wd.mName;
					if (pw.mIsUsed) {
						btnSell.color = Color.grey;
						btnSell.raycastTarget = false;
						btnPutOn.sprite = Resources.Load<Sprite> ("UITexture/"+Config.mResRoottPath + "equip/equip_off_1");

					}
					break;
				}
			case List_Cell.List_Cell_gunother0:
				{
					playerWeapon pw1 = mOtherGuns [mcurSelectedIdx];
					structWeapon wd1 = Config.mWeapons [pw1.mWeaponId];
					getedImg.sprite = Resources.Load<Sprite> (wd1.mIcon);
					txtGet.text = wd1.mName;
					if (pw1.mIsUsed) {
						btnSell.color = Color.grey;
						btnSell.raycastTarget = false;
						btnPutOn.sprite = Resources.Load<Sprite> ("UITexture/"+Config.mResRoottPath + "equip/equip_off_1");

					}
					break;
				}
			case List_Cell.List_Cell_gunother1:
				{
					playerWeapon pw2 = mOtherGuns [mcurSelectedIdx];
					structWeapon wd2 = Config.mWeapons [pw2.mWeaponId];
					getedImg.sprite = Resources.Load<Sprite> (wd2.mIcon);
					txtGet.text = wd2.mName;
					if (pw2.mIsUsed) {
						btnSell.color = Color.grey;
						btnSell.raycastTarget = false;
						btnPutOn.sprite = Resources.Load<Sprite> ("UITexture/"+Config.mResRoottPath + "equip/equip_off_1");

					}
					break;
				}
			case List_Cell.List_Cell_toukui:
				{
					playerEquip pe = mEquipsByType [EQUIP_TYPE.EQUIP_TYPE_TOUKUI] [mcurSelectedIdx];
					structEquip se = pe.getEquipData ();
					getedImg.sprite = Resources.Load<Sprite> (se.mIcon);
					txtGet.text = se.mName;
					if (pe.mIsUsed) {
						btnSell.color = Color.grey;
						btnSell.raycastTarget = false;
						btnPutOn.sprite = Resources.Load<Sprite> ("UITexture/"+Config.mResRoottPath + "equip/equip_off_1");

					}
					break;
				}
			case List_Cell.List_Cell_beixing:
				{
					playerEquip pe = mEquipsByType [EQUIP_TYPE.EQUIP_TYPE_CLOTH] [mcurSelectedIdx];
					structEquip se = pe.getEquipData ();
					getedImg.sprite = Resources.Load<Sprite> (se.mIcon);
					txtGet.text = se.mName;
					if (pe.mIsUsed) {
						btnSell.color = Color.grey;
						btnSell.raycastTarget = false;
						btnPutOn.sprite = Resources.Load<Sprite> ("UITexture/"+Config.mResRoottPath + "equip/equip_off_1");

					}
					break;
				}
			case List_Cell.List_Cell_shoutao:
				{
					playerEquip pe = mEquipsByType [EQUIP_TYPE.EQUIP_TYPE_SHOUTAO] [mcurSelectedIdx];
					structEquip se = pe.getEquipData ();
					getedImg.sprite = Resources.Load<Sprite> (se.mIcon);
					txtGet.text = se.mName;
					if (pe.mIsUsed) {
						btnSell.color = Color.grey;
						btnSell.raycastTarget = false;
						btnPutOn.sprite = Resources.Load<Sprite> ("UITexture/"+Config.mResRoottPath + "equip/equip_off_1");

					}
					break;
				}
			case List_Cell.List_Cell_kuzi:
				{
					playerEquip pe = mEquipsByType [EQUIP_TYPE.EQUIP_TYPE_KUZI] [mcurSelectedIdx];
					structEquip se = pe.getEquipData ();
					getedImg.sprite = Resources.Load<Sprite> (se.mIcon);
					txtGet.text = se.mName;
					if (pe.mIsUsed) {
						btnSell.color = Color.grey;
						btnSell.raycastTarget = false;
						btnPutOn.sprite = Resources.Load<Sprite> ("UITexture/"+Config.mResRoottPath + "equip/equip_off_1");

					}
					break;
				}
			case List_Cell.List_Cell_xiezi:
				{
					playerEquip pe = mEquipsByType [EQUIP_TYPE.EQUIP_TYPE_XIEZI] [mcurSelectedIdx];
					structEquip se = pe.getEquipData ();
					getedImg.sprite = Resources.Load<Sprite> (se.mIcon);
					txtGet.text = se.mName;
					if (pe.mIsUsed) {
						btnSell.color = Color.grey;
						btnSell.raycastTarget = false;
						btnPutOn.sprite = Resources.Load<Sprite> ("UITexture/"+Config.mResRoottPath + "equip/equip_off_1");

					}
					break;
				}
			case List_Cell.List_Cell_bomb:
				{
					// Index 0 is Bomb1's pack. The text names the three that a purchase adds, not
					// the current stock.
					if(mcurSelectedIdx == 0){
						getedImg.sprite = Resources.Load<Sprite>("UITexture/bom_1");
						if (Config.resType == res_Location.res_Location_cht) {
							txtGet.text = "手榴彈 X3";
						} else if (Config.resType == res_Location.res_Location_ch) {
							txtGet.text = "手榴彈 X3";
						} else {
							txtGet.text = "Grenade X3";
						}
					}else{
						getedImg.sprite = Resources.Load<Sprite> ("UITexture/bom_2");
						if (Config.resType == res_Location.res_Location_cht) {
							txtGet.text = "減速彈 X3";
						} else if (Config.resType == res_Location.res_Location_ch) {
							txtGet.text = "减速弹 X3";
						} else {
							txtGet.text = "Cryo Grenade X3";
						}
					}
					break;
				}
			}
		}
		/// <summary>
		/// Fills the two stat panels for mListType. Weapon slots show the role's damage, fire rate,
		/// bullet time and clip size next to the selected or worn weapon, plus the differences.
		/// Armour slots show the role's health, move speed and defence next to the selected or worn
		/// piece. Grenades get a fixed panel. Each branch first toggles which of the four panel
		/// objects are active.
		/// </summary>
		public void updateAttributeData(){
			// The enum order decides the branch: values 0 to 2 (weapon slots) take this one, 3 to
			// 7 (armour) the next, and 8 (grenades) the last.
			if (mListType <= List_Cell.List_Cell_gunother1) {
				mCanvas.transform.FindChild ("txt_character data1").gameObject.SetActive (false);
				mCanvas.transform.FindChild ("txt_equipmentdata1").gameObject.SetActive (false);
				mCanvas.transform.FindChild ("txt_character data").gameObject.SetActive(true);
				mCanvas.transform.FindChild ("txt_equipmentdata").gameObject.SetActive(true);
				//更新左边的角色属性信息
				Text txtHit = mCanvas.transform.FindChild ("txt_character data").FindChild ("img_hit").FindChild ("txt_hit22").GetComponent<Text>();
				// Role stats for this weapon slot; the List_Cell value doubles as the slot index.
				txtHit.text = ""+PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].getDamage ((int)mListType);
				Text txtSpeed = mCanvas.transform.FindChild ("txt_character data").FindChild ("img_speed").FindChild ("txt_speed22").GetComponent<Text>();
				txtSpeed.text = ""+PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].getFireRate((int)mListType);
				Text txtReplace = mCanvas.transform.FindChild ("txt_character data").FindChild ("img_replace").FindChild ("txt_replace22").GetComponent<Text>();
				txtReplace.text = ""+PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].getBulletTime((int)mListType);
				Text txtNumber = mCanvas.transform.FindChild ("txt_character data").FindChild ("img_number").FindChild ("txt_number22").GetComponent<Text>();
				txtNumber.text = ""+PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].getMaxBulletNum((int)mListType);

				//更新右边的武器信息
				Text txtHit22 = mCanvas.transform.FindChild ("txt_equipmentdata").FindChild ("img_hit2").FindChild ("txt_hit22").GetComponent<Text>();

				float hit22 = 0;
				// A selected row takes priority. With -1 the worn weapon in the slot is shown, and
				// an empty slot leaves 0.
				if (mcurSelectedIdx >= 0) {
					if (mListType == List_Cell.List_Cell_handgun) {
						hit22 = mHandGuns [mcurSelectedIdx].getAtk ();
					} else {
						// Both secondary types read mOtherGuns.
						hit22 = mOtherGuns [mcurSelectedIdx].getAtk ();
					}
				} else {
					// curUseds holds the current role's three weapon slot ids, with -1 for an
					// empty slot.
					int[] curUseds = PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon;
					if (mListType == List_Cell.List_Cell_handgun) {
						if (curUseds [0] != -1) {
							playerWeapon pw = PlayerData.getWeaponByGetIdx (curUseds [0]);
							hit22 = pw.getAtk ();
						}
					} else if(mListType == List_Cell.List_Cell_gunother0) {
						if (curUseds [1] != -1) {
							playerWeapon pw = PlayerData.getWeaponByGetIdx (curUseds [1]);
							hit22 = pw.getAtk ();
						}
					}else if(mListType == List_Cell.List_Cell_gunother1) {
						if (curUseds [2] != -1) {
							playerWeapon pw = PlayerData.getWeaponByGetIdx (curUseds [2]);
							hit22 = pw.getAtk ();
						}
					}
				}
				// Zero or below shows " -".
				if (hit22 <= 0)
					txtHit22.text = " -";
				else
					txtHit22.text = "" + hit22;
				Text txtSpeed22 = mCanvas.transform.FindChild ("txt_equipmentdata").FindChild ("img_speed2").FindChild ("txt_speed22").GetComponent<Text>();
				float speed22 = 0;
				if (mcurSelectedIdx >= 0) {
					if (mListType == List_Cell.List_Cell_handgun) {
						speed22 = mHandGuns [mcurSelectedIdx].getFireRate ();
					} else {
						speed22 = mOtherGuns [mcurSelectedIdx].getFireRate();
					}
				} else {
					int[] curUseds = PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon;
					if (mListType == List_Cell.List_Cell_handgun) {
						if (curUseds [0] != -1) {
							playerWeapon pw = PlayerData.getWeaponByGetIdx (curUseds [0]);
							speed22 = pw.getFireRate();
						}
					} else if(mListType == List_Cell.List_Cell_gunother0) {
						if (curUseds [1] != -1) {
							playerWeapon pw = PlayerData.getWeaponByGetIdx (curUseds [1]);
							speed22 = pw.getFireRate();
						}
					}else if(mListType == List_Cell.List_Cell_gunother1) {
						if (curUseds [2] != -1) {
							playerWeapon pw = PlayerData.getWeaponByGetIdx (curUseds [2]);
							speed22 = pw.getFireRate();
						}
					}
				}
				if (speed22 <= 0)
					txtSpeed22.text = " -";
				else
					txtSpeed22.text = "" + speed22;
				Text txtReplace22 = mCanvas.transform.FindChild ("txt_equipmentdata").FindChild ("img_replace2").FindChild ("txt_replace22").GetComponent<Text>();
				float rep22 = 0;
				if (mcurSelectedIdx >= 0) {
					if (mListType == List_Cell.List_Cell_handgun) {
						rep22 = mHandGuns [mcurSelectedIdx].getBulletTime();
					} else {
						rep22 = mOtherGuns [mcurSelectedIdx].getBulletTime ();
					}
				} else {
					int[] curUseds = PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon;
					if (mListType == List_Cell.List_Cell_handgun) {
						if (curUseds [0] != -1) {
							playerWeapon pw = PlayerData.getWeaponByGetIdx (curUseds [0]);
							rep22 = pw.getBulletTime();
						}
					} else if(mListType == List_Cell.List_Cell_gunother0) {
						if (curUseds [1] != -1) {
							playerWeapon pw = PlayerData.getWeaponByGetIdx (curUseds [1]);
							rep22 = pw.getBulletTime();
						}
					}else if(mListType == List_Cell.List_Cell_gunother1) {
						if (curUseds [2] != -1) {
							playerWeapon pw = PlayerData.getWeaponByGetIdx (curUseds [2]);
							rep22 = pw.getBulletTime();
						}
					}
				}
				if (rep22 <= 0)
					txtReplace22.text = " -";
				else
					txtReplace22.text = "" + rep22;
				Text txtNumber22 = mCanvas.transform.FindChild ("txt_equipmentdata").FindChild ("img_number2").FindChild ("txt_number22").GetComponent<Text>();
				int num22 = 0;
				if (mcurSelectedIdx >= 0) {
					if (mListType == List_Cell.List_Cell_handgun) {
						num22 = mHandGuns [mcurSelectedIdx].getMaxBulletNumInCharge ();
					} else {
						num22 = mOtherGuns [mcurSelectedIdx].getMaxBulletNumInCharge ();
					}
				} else {
					int[] curUseds = PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon;
					if (mListType == List_Cell.List_Cell_handgun) {
						if (curUseds [0] != -1) {
							playerWeapon pw = PlayerData.getWeaponByGetIdx (curUseds [0]);
							num22 = pw.getMaxBulletNumInCharge();
						}
					} else if(mListType == List_Cell.List_Cell_gunother0) {
						if (curUseds [1] != -1) {
							playerWeapon pw = PlayerData.getWeaponByGetIdx (curUseds [1]);
							num22 = pw.getMaxBulletNumInCharge();
						}
					}else if(mListType == List_Cell.List_Cell_gunother1) {
						if (curUseds [2] != -1) {
							playerWeapon pw = PlayerData.getWeaponByGetIdx (curUseds [2]);
							num22 = pw.getMaxBulletNumInCharge();
						}
					}
				}
				// Clip size is an int and shows " -" only when it is exactly 0.
				if (num22 == 0)
					txtNumber22.text = " -";
				else
					txtNumber22.text = "" + num22;
				Text txtHit2 = mCanvas.transform.FindChild ("txt_equipmentdata").FindChild ("img_hit2").FindChild ("txt_hit2").GetComponent<Text>();
					
				Text txtSpeed2 = mCanvas.transform.FindChild ("txt_equipmentdata").FindChild ("img_speed2").FindChild ("txt_speed2").GetComponent<Text>();
					
				Text txtReplace2 = mCanvas.transform.FindChild ("txt_equipmentdata").FindChild ("img_replace2").FindChild ("txt_replace2").GetComponent<Text>();
					
				Text txtNumber2 = mCanvas.transform.FindChild ("txt_equipmentdata").FindChild ("img_number2").FindChild ("txt_number2").GetComponent<Text>();
				// With no row selected, the difference texts are hidden. Otherwise each shows the
				// selected value minus the role value: green when higher, red when lower, hidden
				// when equal. Example: weapon attack 120 against role damage 100 gives "+20" in
				// green.
				if (mcurSelectedIdx == -1) {
					txtHit2.gameObject.SetActive (false);
					txtSpeed2.gameObject.SetActive (false);
					txtReplace2.gameObject.SetActive (false);
					txtNumber2.gameObject.SetActive (false);
				} else {
					txtHit2.gameObject.SetActive (true);
					txtSpeed2.gameObject.SetActive (true);
					txtReplace2.gameObject.SetActive (true);
					txtNumber2.gameObject.SetActive (true);
					float hitN = 0;
					float rateN = 0;
					float repN = 0;
					int numN = 0;
					// Slot id for this weapon type, used only by the bullet-time test below.
					int curUsedId = PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [(int)mListType];
					if (mListType == List_Cell.List_Cell_handgun) {
						// The role getters take the slot index, so this compares the row's weapon
						// with the role's figure for that same slot.
						hitN = mHandGuns [mcurSelectedIdx].getAtk () - PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].getDamage ((int)mListType);
						repN = mHandGuns [mcurSelectedIdx].getBulletTime () - PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].getBulletTime ((int)mListType);
						rateN = mHandGuns [mcurSelectedIdx].getFireRate () - PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].getFireRate ((int)mListType);
						numN = mHandGuns [mcurSelectedIdx].getMaxBulletNumInCharge() - PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].getMaxBulletNum ((int)mListType);
					} else {
						hitN = mOtherGuns [mcurSelectedIdx].getAtk () - PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].getDamage ((int)mListType);
						repN = mOtherGuns [mcurSelectedIdx].getBulletTime () - PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].getBulletTime ((int)mListType);
						rateN = mOtherGuns [mcurSelectedIdx].getFireRate () - PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].getFireRate ((int)mListType);
						numN = mOtherGuns [mcurSelectedIdx].getMaxBulletNumInCharge() - PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].getMaxBulletNum ((int)mListType);
					}

					if (hitN > 0) {
						txtHit2.color = Color.green;
						txtHit2.text = "+" + hitN;
					} else if (hitN < 0) {
						txtHit2.color = Color.red;
						txtHit2.text = "" + hitN;
					} else {
						txtHit2.gameObject.SetActive (false);
					}
					// Bullet time counts the other way: a larger value is worse, so a positive
					// change is red and a negative one green. The red branch applies only when
					// something is worn in the slot (curUsedId >= 0).
					if (repN > 0 && curUsedId >= 0) {
						txtReplace2.color = Color.red;
						txtReplace2.text = "+" + Mathf.Abs (repN);
					} else if (repN < 0) {
						txtReplace2.color = Color.green;
						txtReplace2.text = "" + repN;
					} else if (repN == 0) {
						txtReplace2.gameObject.SetActive (false);
					}
					if (rateN > 0) {
						txtSpeed2.color = Color.green;
						txtSpeed2.text = "+" + rateN;
					} else if (rateN < 0) {
						txtSpeed2.color = Color.red;
						txtSpeed2.text = "" + rateN;
					} else {
						txtSpeed2.gameObject.SetActive (false);
					}
					if (numN > 0) {
						txtNumber2.color = Color.green;
						txtNumber2.text = "+" + numN;
					} else if (numN < 0) {
						txtNumber2.color = Color.red;
						txtNumber2.text = "" + numN;
					} else {
						txtNumber2.gameObject.SetActive (false);
					}
				}
			} else if(mListType < List_Cell.List_Cell_bomb){
				// Armour panels replace the weapon panels.
				mCanvas.transform.FindChild ("txt_character data1").gameObject.SetActive (true);
				mCanvas.transform.FindChild ("txt_equipmentdata1").gameObject.SetActive (true);
				mCanvas.transform.FindChild ("txt_character data").gameObject.SetActive(false);
				mCanvas.transform.FindChild ("txt_equipmentdata").gameObject.SetActive(false);
				Text txtHit = mCanvas.transform.FindChild ("txt_character data1").FindChild ("img_health").FindChild ("txt_hit22").GetComponent<Text>();
				Text txtSpeed = mCanvas.transform.FindChild ("txt_character data1").FindChild ("img_movement").FindChild ("txt_speed22").GetComponent<Text>();
				Text txtReplace = mCanvas.transform.FindChild ("txt_character data1").FindChild ("img_defense").FindChild ("txt_replace22").GetComponent<Text>();
				// getMoveSpeed is passed -1 for the role's own value.
				txtHit.text = ""+PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].getRoleHp();
				txtSpeed.text = ""+PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].getMoveSpeed(-1);
				txtReplace.text = ""+PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].getDef();
				Text txtHit22 = mCanvas.transform.FindChild ("txt_equipmentdata1").FindChild ("img_health (1)").FindChild ("txt_hit22").GetComponent<Text>();
				Text txtSpeed22 = mCanvas.transform.FindChild ("txt_equipmentdata1").FindChild ("img_movement (1)").FindChild ("txt_speed22").GetComponent<Text>();
				Text txtReplace22 = mCanvas.transform.FindChild ("txt_equipmentdata1").FindChild ("img_defense (1)").FindChild ("txt_replace22").GetComponent<Text>();
				Text txtHit2 = mCanvas.transform.FindChild ("txt_equipmentdata1").FindChild ("img_health (1)").FindChild ("txt_oft").GetComponent<Text>();
				Text txtSpeed2 = mCanvas.transform.FindChild ("txt_equipmentdata1").FindChild ("img_movement (1)").FindChild ("txt_oft").GetComponent<Text>();
				Text txtReplace2 = mCanvas.transform.FindChild ("txt_equipmentdata1").FindChild ("img_defense (1)").FindChild ("txt_oft").GetComponent<Text>();
				// pe is the piece worn in the current slot, or null if the slot is -1. curPe is
				// the selected row's piece, or pe when no row is selected.
				playerEquip pe = null;
				if (mListType == List_Cell.List_Cell_toukui && PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedCap >= 0) {
					pe = PlayerData.getEquipByGetIdx (PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedCap);
				} else if (mListType == List_Cell.List_Cell_beixing && PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedVest >= 0) {
					pe = PlayerData.getEquipByGetIdx (PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedVest);
				} else if (mListType == List_Cell.List_Cell_shoutao && PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedGloves >= 0) {
					pe = PlayerData.getEquipByGetIdx (PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedGloves);
				} else if (mListType == List_Cell.List_Cell_kuzi && PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedTrousers >= 0) {
					pe = PlayerData.getEquipByGetIdx (PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedTrousers);
				} else if (mListType == List_Cell.List_Cell_xiezi && PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedBoots >= 0) {
					pe = PlayerData.getEquipByGetIdx (PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedBoots);
				}
				playerEquip curPe = null;
				if (mListType == List_Cell.List_Cell_toukui && mcurSelectedIdx != -1) {
					curPe = mEquipsByType [EQUIP_TYPE.EQUIP_TYPE_TOUKUI] [mcurSelectedIdx];
				} else if (mListType == List_Cell.List_Cell_beixing && mcurSelectedIdx != -1) {
					curPe = mEquipsByType [EQUIP_TYPE.EQUIP_TYPE_CLOTH] [mcurSelectedIdx];
				} else if (mListType == List_Cell.List_Cell_shoutao && mcurSelectedIdx != -1) {
					curPe = mEquipsByType [EQUIP_TYPE.EQUIP_TYPE_SHOUTAO] [mcurSelectedIdx];
				} else if (mListType == List_Cell.List_Cell_kuzi && mcurSelectedIdx != -1) {
					curPe = mEquipsByType [EQUIP_TYPE.EQUIP_TYPE_KUZI] [mcurSelectedIdx];
				} else if (mListType == List_Cell.List_Cell_xiezi && mcurSelectedIdx != -1) {
					curPe = mEquipsByType [EQUIP_TYPE.EQUIP_TYPE_XIEZI] [mcurSelectedIdx];
				}
				if (curPe == null && mcurSelectedIdx == -1) {
					curPe = pe;
				}
				txtHit22.gameObject.SetActive (true);
				txtSpeed22.gameObject.SetActive (true);
				txtReplace22.gameObject.SetActive (true);
				// Nothing to show: an empty slot with no row selected.
				if (curPe == null) {
					txtHit22.text = " -";
					txtSpeed22.text = " -";
					txtReplace22.text = " -";
				} else {
					txtHit22.text = "" + curPe.getHp ();
					txtSpeed22.text = "" + curPe.getEquipData ().MoveMole;
					txtReplace22.text = "" + curPe.getDef ();
				}
				if (curPe == null) {
					txtHit2.gameObject.SetActive (false);
					txtSpeed2.gameObject.SetActive (false);
					txtReplace2.gameObject.SetActive (false);
				}else{
					txtHit2.gameObject.SetActive (true);
					txtSpeed2.gameObject.SetActive (true);
					txtReplace2.gameObject.SetActive (true);
					// Differences are selected minus worn. Move speed is coloured the other way: a
					// higher value is red and a lower one green. Example: worn hp 50 and def 10
					// against selected hp 80 and def 8 gives "+30" in green and "-2" in red.
					if (pe != null) {
						float hitN = curPe.getHp () - pe.getHp ();
						float moveN = curPe.getEquipData ().MoveMole - pe.getEquipData ().MoveMole;
						float repN = curPe.getDef () - pe.getDef ();
						if (hitN > 0) {
							txtHit2.text = "+" + hitN;
							txtHit2.color = Color.green;
						} else if (hitN < 0) {
							txtHit2.text = "" + hitN;
							txtHit2.color = Color.red;
						} else {
							txtHit2.gameObject.SetActive (false);
						}
						if (moveN > 0) {
							txtSpeed2.text = "+" + moveN;
							txtSpeed2.color = Color.red;
						} else if (moveN < 0) {
							txtSpeed2.text = "" + moveN;
							txtSpeed2.color = Color.green;
						} else {
							txtSpeed2.gameObject.SetActive (false);
						}
						if (repN > 0) {
							txtReplace2.text = "+" + repN;
							txtReplace2.color = Color.green;
						} else if (repN < 0) {
							txtReplace2.text = "" + repN;
							txtReplace2.color = Color.red;
						} else {
							txtReplace2.gameObject.SetActive (false);
						}
					} else {
						txtHit2.gameObject.SetActive (true);
						txtSpeed2.gameObject.SetActive (true);
						txtReplace2.gameObject.SetActive (true);
						txtHit2.text = "+" + curPe.getHp ();
						txtHit2.color = Color.green;
						txtSpeed2.text = "+" + curPe.getEquipData ().MoveMole;
						txtSpeed2.color = Color.green;
						txtReplace2.text = "+" + curPe.getDef ();
						txtReplace2.color = Color.green;
					}
				}
			}else{
				mCanvas.transform.FindChild ("txt_character data1").gameObject.SetActive (true);
				mCanvas.transform.FindChild ("txt_equipmentdata1").gameObject.SetActive (false);
				mCanvas.transform.FindChild ("txt_character data").gameObject.SetActive(false);
				mCanvas.transform.FindChild ("txt_equipmentdata").gameObject.SetActive(true);
				Text txtHit = mCanvas.transform.FindChild ("txt_character data1").FindChild ("img_health").FindChild ("txt_hit22").GetComponent<Text>();
				Text txtSpeed = mCanvas.transform.FindChild ("txt_character data1").FindChild ("img_movement").FindChild ("txt_speed22").GetComponent<Text>();
				Text txtReplace = mCanvas.transform.FindChild ("txt_character data1").FindChild ("img_defense").FindChild ("txt_replace22").GetComponent<Text>();
				txtHit.text = ""+PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].getRoleHp();
				txtSpeed.text = ""+PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].getMoveSpeed(-1);
				txtReplace.text = ""+PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].getDef();
				Text txtHit22 = mCanvas.transform.FindChild ("txt_equipmentdata").FindChild ("img_hit2").FindChild ("txt_hit22").GetComponent<Text>();
				Text txtSpeed22 = mCanvas.transform.FindChild ("txt_equipmentdata").FindChild ("img_speed2").FindChild ("txt_speed22").GetComponent<Text>();
				Text txtReplace22 = mCanvas.transform.FindChild ("txt_equipmentdata").FindChild ("img_replace2").FindChild ("txt_replace22").GetComponent<Text>();
				Text txtNumber22 = mCanvas.transform.FindChild ("txt_equipmentdata").FindChild ("img_number2").FindChild ("txt_number22").GetComponent<Text>();
				Text txtHit2 = mCanvas.transform.FindChild ("txt_equipmentdata").FindChild ("img_hit2").FindChild ("txt_hit2").GetComponent<Text>();
				Text txtSpeed2 = mCanvas.transform.FindChild ("txt_equipmentdata").FindChild ("img_speed2").FindChild ("txt_speed2").GetComponent<Text>();
				Text txtReplace2 = mCanvas.transform.FindChild ("txt_equipmentdata").FindChild ("img_replace2").FindChild ("txt_replace2").GetComponent<Text>();
				Text txtNumber2 = mCanvas.transform.FindChild ("txt_equipmentdata").FindChild ("img_number2").FindChild ("txt_number2").GetComponent<Text>();
				if (mcurSelectedIdx == 0) {
					txtHit22.text = "1500";
				} else {
					txtHit22.text = "400";
				}
				txtSpeed22.text = " -";
				txtReplace22.text = " -";
				txtNumber22.text = " -";
				txtHit2.gameObject.SetActive(false);
				txtSpeed2.gameObject.SetActive(false);
				txtReplace2.gameObject.SetActive(false);
				txtNumber2.gameObject.SetActive(false);
			}
		}
		/// <summary>
		/// One button both wears and removes, depending on the selection. With mcurSelectedIdx -1
		/// (bag button) it takes off whatever the current slot holds. With a row selected, it takes
		/// that item off if it is the one worn in this slot; otherwise it puts it on and marks the
		/// replaced piece as unused. Weapons must keep at least one of the three slots filled: a
		/// take-off that would empty all three shows a toast and an error sound and changes
		/// nothing.
		/// </summary>
		public void keyPutOn(){
			if (mcurSelectedIdx == -1) {
				switch (mListType) {
				case List_Cell.List_Cell_handgun:
					{
						// Refuses when slots 1 and 2 are both empty, because removing slot 0 would
						// leave no weapon.
						if (PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [1] == -1 && PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [2] == -1) {
							if (Config.resType == res_Location.res_Location_cht) {
								ShowToast (mCanvas.transform as RectTransform, "至少需要帶上壹件裝備", UnityEngine.Color.white, "UITexture/img_toastbg", 20);
							} else if (Config.resType == res_Location.res_Location_ch) {
								ShowToast (mCanvas.transform as RectTransform, "至少需要帶上一件裝备", UnityEngine.Color.white, "UITexture/img_toastbg", 20);
							} else {
								ShowToast (mCanvas.transform as RectTransform, "At least carry one weapon", UnityEngine.Color.white, "UITexture/img_toastbg", 20);
							}
							Camera.main.SendMessage ("playSoundError");
							return;
						}
						// updateGetItem hides put-on for an empty slot, so this path runs with a
						// weapon in slot 0.
						playerWeapon pw = PlayerData.getWeaponByGetIdx (PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [0]);
						pw.mIsUsed = false;
						PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [0] = -1;
						// The worn flag changed, so the lists are rebuilt to keep worn items first
						// before the reload below.
						updateWeapon ();
						Camera.main.SendMessage ("playeSound","ui_unequipWeapon");
						break;
					}
				case List_Cell.List_Cell_gunother0:
					{
						if (PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [0] == -1 && PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [2] == -1) {
							if (Config.resType == res_Location.res_Location_cht) {
								ShowToast (mCanvas.transform as RectTransform, "至少需要帶上壹件裝備", UnityEngine.Color.white, "UITexture/img_toastbg", 20);
							} else if (Config.resType == res_Location.res_Location_ch) {
								ShowToast (mCanvas.transform as RectTransform, "至少需要帶上一件裝备", UnityEngine.Color.white, "UITexture/img_toastbg", 20);
							} else {
								ShowToast (mCanvas.transform as RectTransform, "At least carry one weapon", UnityEngine.Color.white, "UITexture/img_toastbg", 20);
							}
							Camera.main.SendMessage ("playSoundError");
							return;
						}
						playerWeapon pw = PlayerData.getWeaponByGetIdx (PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [1]);
						pw.mIsUsed = false;
						PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [1] = -1;
						updateWeapon ();
						Camera.main.SendMessage ("playeSound","ui_unequipWeapon");
						break;
					}
				case List_Cell.List_Cell_gunother1:
					{
						if (PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [1] == -1 && PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [0] == -1) {
							if (Config.resType == res_Location.res_Location_cht) {
								ShowToast (mCanvas.transform as RectTransform, "至少需要帶上壹件裝備", UnityEngine.Color.white, "UITexture/img_toastbg", 20);
							} else if (Config.resType == res_Location.res_Location_ch) {
								ShowToast (mCanvas.transform as RectTransform, "至少需要帶上一件裝备", UnityEngine.Color.white, "UITexture/img_toastbg", 20);
							} else {
								ShowToast (mCanvas.transform as RectTransform, "At least carry one weapon", UnityEngine.Color.white, "UITexture/img_toastbg", 20);
							}
							Camera.main.SendMessage ("playSoundError");
							return;
						}
						playerWeapon pw = PlayerData.getWeaponByGetIdx (PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [2]);
						pw.mIsUsed = false;
						PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [2] = -1;
						updateWeapon ();
						Camera.main.SendMessage ("playeSound","ui_unequipWeapon");
						break;
					}
				case List_Cell.List_Cell_toukui:
					{
						// Same take-off for armour, without the minimum check. The slot is filled
						// here because put-on is hidden when it is empty.
						playerEquip pe = PlayerData.getEquipByGetIdx (PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedCap);
						pe.mIsUsed = false;
						PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedCap = -1;
						updateEquip ();
						Camera.main.SendMessage ("playeSound","ui_unequipArmour");
						break;
					}
				case List_Cell.List_Cell_beixing:
					{
						playerEquip pe = PlayerData.getEquipByGetIdx (PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedVest);
						pe.mIsUsed = false;
						PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedVest = -1;
						updateEquip ();
						Camera.main.SendMessage ("playeSound","ui_unequipArmour");
						break;
					}
				case List_Cell.List_Cell_shoutao:
					{
						playerEquip pe = PlayerData.getEquipByGetIdx (PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedGloves);
						pe.mIsUsed = false;
						PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedGloves = -1;
						updateEquip ();
						Camera.main.SendMessage ("playeSound","ui_unequipArmour");
						break;
					}
				case List_Cell.List_Cell_kuzi:
					{
						playerEquip pe = PlayerData.getEquipByGetIdx (PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedTrousers);
						pe.mIsUsed = false;
						PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedTrousers = -1;
						updateEquip ();
						Camera.main.SendMessage ("playeSound","ui_unequipArmour");
						break;
					}
				case List_Cell.List_Cell_xiezi:
					{
						playerEquip pe = PlayerData.getEquipByGetIdx (PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedBoots);
						pe.mIsUsed = false;
						PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedBoots = -1;
						updateEquip ();
						Camera.main.SendMessage ("playeSound","ui_unequipArmour");
						break;
					}
				}
				// Redraws the list, bag button and stats from the rebuilt lists. The selection is
				// already -1 on this path.
				mscroll.reloadData ();
				updateGetItem (false);
				updateAttributeData ();
			} else {
				switch (mListType) {
				case List_Cell.List_Cell_handgun:
					{
						// A worn handgun can only be in slot 0, so mIsUsed together with identity
						// means this row is already worn here.
						playerWeapon oldPw = PlayerData.getWeaponByGetIdx (PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [0]);
						if (oldPw != null) {
							if (oldPw.mIsUsed == true && mHandGuns [mcurSelectedIdx] == oldPw) {
								if (PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [1] == -1 && PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [2] == -1) {
									if (Config.resType == res_Location.res_Location_cht) {
										ShowToast (mCanvas.transform as RectTransform, "至少需要帶上壹件裝備", UnityEngine.Color.white, "UITexture/img_toastbg", 20);
									} else if (Config.resType == res_Location.res_Location_ch) {
										ShowToast (mCanvas.transform as RectTransform, "至少需要帶上一件裝备", UnityEngine.Color.white, "UITexture/img_toastbg", 20);
									} else {
										ShowToast (mCanvas.transform as RectTransform, "At least carry one weapon", UnityEngine.Color.white, "UITexture/img_toastbg", 20);
									}
									Camera.main.SendMessage ("playSoundError");
									return;
								}
								oldPw.mIsUsed = false;
								PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [0] = -1;
								updateWeapon ();
								Camera.main.SendMessage ("playeSound","ui_unequipWeapon");
								break;
							}
							// Swap: the old weapon is released before the new one is assigned.
							oldPw.mIsUsed = false;
						}
						playerWeapon pw = mHandGuns [mcurSelectedIdx];
						// The slot stores the weapon's own mId, which getWeaponByGetIdx resolves
						// later.
						PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [0] = pw.mId;
						pw.mIsUsed = true;
						// mUsedRoleId records which role wears the weapon.
						pw.mUsedRoleId = PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mRoleId;
						updateWeapon ();
						Camera.main.SendMessage ("playeSound","ui_equipArmour");
						// The weapon tutorial ends here. The flag is set, the guide moves to the
						// back button with its text hidden, and misTeachBack lets keyBack log the
						// step.
						if (!PlayerData.mIsTeachAddeuip && mTeachPanel != null) {
							PlayerData.mIsTeachAddeuip = true;
							GuidView gd1 = mTeachPanel.gameObject.GetComponent<GuidView> ();
							GameObject target = mCanvas.transform.FindChild ("img_equipbg_1").FindChild ("img_gold_1").FindChild ("btn_gold_1").gameObject;
							gd1.setTargetObject (target,mCanvas.transform as RectTransform,false);
							gd1.mTxtPanel.SetActive (false);
							misTeachBack = true;
						}
						break;
					}
				case List_Cell.List_Cell_gunother0:
					{
						playerWeapon oldPw1 = PlayerData.getWeaponByGetIdx (PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [1]);
						playerWeapon newPw1 = mOtherGuns [mcurSelectedIdx];
						// The row is worn but not in this slot, so it is worn in slot 2. That slot
						// is cleared and the weapon released instead of moved. This is refused
						// when slots 1 and 0 are both empty. Example: slots [-1, -1, 7] with
						// weapon 7 chosen here gives the toast, because clearing slot 2 would
						// leave no weapon.
						if (newPw1.mIsUsed == true && oldPw1 != newPw1) {
							if (PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [1] == -1 && PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [0] == -1) {
								if (Config.resType == res_Location.res_Location_cht) {
									ShowToast (mCanvas.transform as RectTransform, "至少需要帶上壹件裝備", UnityEngine.Color.white, "UITexture/img_toastbg", 20);
								} else if (Config.resType == res_Location.res_Location_ch) {
									ShowToast (mCanvas.transform as RectTransform, "至少需要帶上一件裝备", UnityEngine.Color.white, "UITexture/img_toastbg", 20);
								} else {
									ShowToast (mCanvas.transform as RectTransform, "At least carry one weapon", UnityEngine.Color.white, "UITexture/img_toastbg", 20);
								}
								Camera.main.SendMessage ("playSoundError");
								return;
							}
							PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [2] = -1;
							newPw1.mIsUsed = false;
							newPw1.mUsedRoleId = -1;
							updateWeapon ();
							Camera.main.SendMessage ("playeSound","ui_unequipWeapon");
							break;
						} else {
							// Otherwise this is the same toggle or swap as the primary slot, with
							// slots 0 and 2 checked before a take-off.
							if (oldPw1 != null) {
								if (oldPw1.mIsUsed == true && mOtherGuns [mcurSelectedIdx] == oldPw1) {
									if (PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [0] == -1 && PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [2] == -1) {
										if (Config.resType == res_Location.res_Location_cht) {
											ShowToast (mCanvas.transform as RectTransform, "至少需要帶上壹件裝備", UnityEngine.Color.white, "UITexture/img_toastbg", 20);
										} else if (Config.resType == res_Location.res_Location_ch) {
											ShowToast (mCanvas.transform as RectTransform, "至少需要帶上一件裝备", UnityEngine.Color.white, "UITexture/img_toastbg", 20);
										} else {
											ShowToast (mCanvas.transform as RectTransform, "At least carry one weapon", UnityEngine.Color.white, "UITexture/img_toastbg", 20);
										}
										Camera.main.SendMessage ("playSoundError");
										return;
									}
									oldPw1.mIsUsed = false;
									PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [1] = -1;
									updateWeapon ();
									Camera.main.SendMessage ("playeSound","ui_unequipWeapon");
									break;
								}
								oldPw1.mIsUsed = false;
							}
							PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [1] = newPw1.mId;
							newPw1.mIsUsed = true;
							newPw1.mUsedRoleId = PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mRoleId;
							updateWeapon ();
							Camera.main.SendMessage ("playeSound","ui_equipArmour");
							if (!PlayerData.mIsTeachAddeuip && mTeachPanel != null) {
								PlayerData.mIsTeachAddeuip = true;
								GuidView gd1 = mTeachPanel.gameObject.GetComponent<GuidView> ();
								GameObject target = mCanvas.transform.FindChild ("img_equipbg_1").FindChild ("img_gold_1").FindChild ("btn_gold_1").gameObject;
								gd1.setTargetObject (target,mCanvas.transform as RectTransform,false);
								gd1.mTxtPanel.SetActive (false);
								misTeachBack = true;
								androidMethd.onEvent ("teach", "tid,4");
								androidMethd.onEvent ("teach-1", "tid,4");
								androidMethd.onEvent ("teach-equipview-putonweaponp", "param,1");
							}
						}
						break;
					}
				case List_Cell.List_Cell_gunother1:
					{
						// Mirror of slot 1: a row worn in slot 1 is taken off from there, and the
						// check uses slots 2 and 0.
						playerWeapon newPw1 = mOtherGuns [mcurSelectedIdx];
						playerWeapon oldPw1 = PlayerData.getWeaponByGetIdx (PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [2]);
						if (newPw1.mIsUsed == true && oldPw1 != newPw1) {
							if (PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [2] == -1 && PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [0] == -1) {
								if (Config.resType == res_Location.res_Location_cht) {
									ShowToast (mCanvas.transform as RectTransform, "至少需要帶上壹件裝備", UnityEngine.Color.white, "UITexture/img_toastbg", 20);
								} else if (Config.resType == res_Location.res_Location_ch) {
									ShowToast (mCanvas.transform as RectTransform, "至少需要帶上一件裝备", UnityEngine.Color.white, "UITexture/img_toastbg", 20);
								} else {
									ShowToast (mCanvas.transform as RectTransform, "At least carry one weapon", UnityEngine.Color.white, "UITexture/img_toastbg", 20);
								}
								Camera.main.SendMessage ("playSoundError");
								return;
							}
							PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [1] = -1;
							newPw1.mIsUsed = false;
							newPw1.mUsedRoleId = -1;
							updateWeapon ();
							Camera.main.SendMessage ("playeSound","ui_unequipWeapon");
							break;
						} else {
							if (oldPw1 != null) {
								if (oldPw1.mIsUsed == true && mOtherGuns [mcurSelectedIdx] == oldPw1) {
									if (PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [1] == -1 && PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [0] == -1) {
										if (Config.resType == res_Location.res_Location_cht) {
											ShowToast (mCanvas.transform as RectTransform, "至少需要帶上壹件裝備", UnityEngine.Color.white, "UITexture/img_toastbg", 20);
										} else if (Config.resType == res_Location.res_Location_ch) {
											ShowToast (mCanvas.transform as RectTransform, "至少需要帶上一件裝备", UnityEngine.Color.white, "UITexture/img_toastbg", 20);
										} else {
											ShowToast (mCanvas.transform as RectTransform, "At least carry one weapon", UnityEngine.Color.white, "UITexture/img_toastbg", 20);
										}
										Camera.main.SendMessage ("playSoundError");
										return;
									}
									oldPw1.mIsUsed = false;
									PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [2] = -1;
									updateWeapon ();
									Camera.main.SendMessage ("playeSound","ui_unequipWeapon");
									break;
								}
								oldPw1.mIsUsed = false;
							}
							PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [2] = newPw1.mId;
							newPw1.mIsUsed = true;
							newPw1.mUsedRoleId = PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mRoleId;
							updateWeapon ();
							Camera.main.SendMessage ("playeSound","ui_equipArmour");
							// On this slot the tutorial guide moves to the upgrade tab with a
							// text, instead of to the back button.
							if (!PlayerData.mIsTeachAddeuip && mTeachPanel != null) {
								PlayerData.mIsTeachAddeuip = true;
								GuidView gd1 = mTeachPanel.gameObject.GetComponent<GuidView> ();
								GameObject target = mCanvas.transform.FindChild ("btn_upgrade").gameObject;
								gd1.setTargetObject (target, mCanvas.transform as RectTransform,false);
								if (Config.resType == res_Location.res_Location_cht) {
									gd1.setDescrib ("選擇強化界面",0);
								} else if (Config.resType == res_Location.res_Location_ch) {
									gd1.setDescrib ("选择強化界面",0);
								} else {
									gd1.setDescrib ("Tap here go to Upgrade page",0);
								}
								gd1.setTextPanelPos (new Vector2(0,0));
							}
						}
						break;
					}
				case List_Cell.List_Cell_toukui:
					{
						// Any put-on tap with a row selected in an armour slot ends the armour
						// tutorial. The flag is saved in PlayerPrefs under "teachequip" as a bool
						// string, and the guide is destroyed.
						if (!PlayerData.mIsTeachEquip) {
							PlayerData.mIsTeachEquip = true;
							PlayerPrefs.SetString ("teachequip", PlayerData.mIsTeachEquip.ToString ());
							PlayerPrefs.Save ();
							Destroy (mTeachPanel.gameObject);
							androidMethd.onEvent ("teach", "tid,7");
							androidMethd.onEvent ("teach-1", "tid,7");
							androidMethd.onEvent ("teach-equipview_putonquip", "param,1");
						}
						//当前选择的是五个中的某一个选项
						playerEquip newPlayerEquip = mEquipsByType [EQUIP_TYPE.EQUIP_TYPE_TOUKUI] [mcurSelectedIdx];
						playerEquip oldPlayerEquip = PlayerData.getEquipByGetIdx (PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedCap);
						if (oldPlayerEquip != null) {
							// Tapping put-on on the piece already worn here takes it off. Armour
							// has no minimum.
							if (oldPlayerEquip.mIsUsed == true && newPlayerEquip == oldPlayerEquip) {//已装备
								oldPlayerEquip.mIsUsed = false;
								PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedCap = -1;
								updateEquip ();
								Camera.main.SendMessage ("playeSound","ui_unequipArmour");
								break;
							}
							oldPlayerEquip.mIsUsed = false;
						}
							
						// The slot takes the new piece's mId; the old piece, if any, was released
						// just above.
						PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedCap = newPlayerEquip.mId;
						newPlayerEquip.mIsUsed = true;
						newPlayerEquip.mUsedRoleId = PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mRoleId;
						updateEquip ();
						Camera.main.SendMessage ("playeSound","ui_equipArmour");

						break;
					}
				case List_Cell.List_Cell_beixing:
					{
						if (!PlayerData.mIsTeachEquip) {
							PlayerData.mIsTeachEquip = true;
							PlayerPrefs.SetString ("teachequip", PlayerData.mIsTeachEquip.ToString ());
							PlayerPrefs.Save ();
							Destroy (mTeachPanel.gameObject);
							androidMethd.onEvent ("teach", "tid,7");
							androidMethd.onEvent ("teach-1", "tid,7");
							androidMethd.onEvent ("teach-equipview_putonquip", "param,1");
						}
						//当前选择的是五个中的某一个选项
						playerEquip oldPlayerEquip = PlayerData.getEquipByGetIdx (PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedVest);
						playerEquip newPlayerEquip = mEquipsByType [EQUIP_TYPE.EQUIP_TYPE_CLOTH] [mcurSelectedIdx];
						if (oldPlayerEquip != null) {
							if (oldPlayerEquip.mIsUsed == true && oldPlayerEquip == newPlayerEquip) {//已装备
								oldPlayerEquip.mIsUsed = false;
								PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedVest = -1;
								updateEquip ();
								Camera.main.SendMessage ("playeSound","ui_unequipArmour");
								break;
							}
							oldPlayerEquip.mIsUsed = false;
						}
							
						PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedVest = newPlayerEquip.mId;
						newPlayerEquip.mIsUsed = true;
						newPlayerEquip.mUsedRoleId = PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mRoleId;
						updateEquip ();
						Camera.main.SendMessage ("playeSound","ui_equipArmour");

						break;
					}
				case List_Cell.List_Cell_shoutao:
					{
						if (!PlayerData.mIsTeachEquip) {
							PlayerData.mIsTeachEquip = true;
							PlayerPrefs.SetString ("teachequip", PlayerData.mIsTeachEquip.ToString ());
							PlayerPrefs.Save ();
							Destroy (mTeachPanel.gameObject);
							androidMethd.onEvent ("teach", "tid,7");
							androidMethd.onEvent ("teach-1", "tid,7");
							androidMethd.onEvent ("teach-equipview_putonquip", "param,1");
						}
						//当前选择的是五个中的某一个选项
						playerEquip oldPlayerEquip = PlayerData.getEquipByGetIdx (PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedGloves);
						playerEquip newPlayerEquip = mEquipsByType [EQUIP_TYPE.EQUIP_TYPE_SHOUTAO] [mcurSelectedIdx];
						if (oldPlayerEquip != null) {
							if (oldPlayerEquip.mIsUsed == true && oldPlayerEquip == newPlayerEquip) {//已装备
								oldPlayerEquip.mIsUsed = false;
								PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedGloves = -1;
								updateEquip ();
								Camera.main.SendMessage ("playeSound","ui_unequipArmour");
								break;
							}
							oldPlayerEquip.mIsUsed = false;
						}
							
						PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedGloves = newPlayerEquip.mId;
						newPlayerEquip.mIsUsed = true;
						newPlayerEquip.mUsedRoleId = PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mRoleId;
						updateEquip ();
						Camera.main.SendMessage ("playeSound","ui_equipArmour");

						break;
					}
				case List_Cell.List_Cell_kuzi:
					{
						if (!PlayerData.mIsTeachEquip) {
							PlayerData.mIsTeachEquip = true;
							PlayerPrefs.SetString ("teachequip", PlayerData.mIsTeachEquip.ToString ());
							PlayerPrefs.Save ();
							Destroy (mTeachPanel.gameObject);
							androidMethd.onEvent ("teach", "tid,7");
							androidMethd.onEvent ("teach-1", "tid,7");
							androidMethd.onEvent ("teach-equipview_putonquip", "param,1");
						}
						//当前选择的是五个中的某一个选项
						playerEquip oldPlayerEquip = PlayerData.getEquipByGetIdx (PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedTrousers);
						playerEquip newPlayerEquip = mEquipsByType [EQUIP_TYPE.EQUIP_TYPE_KUZI] [mcurSelectedIdx];
						if (oldPlayerEquip != null) {
							if (oldPlayerEquip.mIsUsed == true && oldPlayerEquip == newPlayerEquip) {//已装备
								oldPlayerEquip.mIsUsed = false;
								PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedTrousers = -1;
								updateEquip ();
								Camera.main.SendMessage ("playeSound","ui_unequipArmour");
								break;
							}
							oldPlayerEquip.mIsUsed = false;
						}
							
						PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedTrousers = newPlayerEquip.mId;
						newPlayerEquip.mIsUsed = true;
						newPlayerEquip.mUsedRoleId = PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mRoleId;
						updateEquip ();
						Camera.main.SendMessage ("playeSound","ui_equipArmour");

						break;
					}
				case List_Cell.List_Cell_xiezi:
					{
						if (!PlayerData.mIsTeachEquip) {
							PlayerData.mIsTeachEquip = true;
							PlayerPrefs.SetString ("teachequip", PlayerData.mIsTeachEquip.ToString ());
							PlayerPrefs.Save ();
							Destroy (mTeachPanel.gameObject);
							androidMethd.onEvent ("teach", "tid,7");
							androidMethd.onEvent ("teach-1", "tid,7");
							androidMethd.onEvent ("teach-equipview_putonquip", "param,1");
						}
						//当前选择的是五个中的某一个选项
						playerEquip oldPlayerEquip = PlayerData.getEquipByGetIdx (PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedBoots);
						playerEquip newPlayerEquip = mEquipsByType [EQUIP_TYPE.EQUIP_TYPE_XIEZI] [mcurSelectedIdx];
						if (oldPlayerEquip != null) {
							if (oldPlayerEquip.mIsUsed == true && oldPlayerEquip == newPlayerEquip) {//已装备
								oldPlayerEquip.mIsUsed = false;
								PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedBoots = -1;
								updateEquip ();
								Camera.main.SendMessage ("playeSound","ui_unequipArmour");
								break;
							}
							oldPlayerEquip.mIsUsed = false;
						}
							
						PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mCurUsedBoots = newPlayerEquip.mId;
						newPlayerEquip.mIsUsed = true;
						newPlayerEquip.mUsedRoleId = PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].mRoleId;
						updateEquip ();
						Camera.main.SendMessage ("playeSound","ui_equipArmour");

						break;
					}
				}
				// Reload first, then keySelectedGetItem. The rebuilt list may have moved items, so
				// the row index is dropped and the bag button selected.
				mscroll.reloadData ();
				updateGetItem (false);
				keySelectedGetItem ();
				updateAttributeData ();
				// Achievement 6 keeps the highest equipped count seen: with 3 stored and 4 items
				// now worn, 4 is stored.
				if (PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].getEquipedNum () > PlayerData.getAchiveValues(6)) {
					PlayerData.setAvhiveValue (6,PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].getEquipedNum ());
				}
				// Changes from this path are written to file.
				PlayerData.savtoFile ();
			}
		}
		/// <summary>
		/// Opens the sell dialog for the selected row's weapon or armour. With no row selected it
		/// only plays the error sound. The dialog reports back through sellCallBack.
		/// </summary>
		public void keySell(){
			if (mcurSelectedIdx == -1) {
				Camera.main.SendMessage ("playSoundError");
				return;
			}
			// Dialog prefab from the folder named by Config.mResRoottPath.
			GameObject go = Resources.Load<GameObject> ("Prefabs/"+Config.mResRoottPath + "UI_equipbox 1");
			go = GameObject.Instantiate (go);
			SellDialog sd = go.GetComponent<SellDialog> ();
			// The grenade list matches no case here; keyBomb hides its sell button.
			switch (mListType) {
			case List_Cell.List_Cell_handgun:
				{
					playerWeapon pw = mHandGuns [mcurSelectedIdx];
					sd.wpData = pw;
					break;
				}
			case List_Cell.List_Cell_gunother0:
				{
					playerWeapon pw = mOtherGuns [mcurSelectedIdx];
					sd.wpData = pw;
					break;
				}
			case List_Cell.List_Cell_gunother1:
				{
					playerWeapon pw = mOtherGuns [mcurSelectedIdx];
					sd.wpData = pw;
					break;
				}
			case List_Cell.List_Cell_toukui:
				{
					playerEquip pe = mEquipsByType [EQUIP_TYPE.EQUIP_TYPE_TOUKUI] [mcurSelectedIdx];
					sd.eqpData = pe;
					break;
				}
			case List_Cell.List_Cell_beixing:
				{
					playerEquip pe = mEquipsByType [EQUIP_TYPE.EQUIP_TYPE_CLOTH] [mcurSelectedIdx];
					sd.eqpData = pe;
					break;
				}
			case List_Cell.List_Cell_shoutao:
				{
					playerEquip pe = mEquipsByType [EQUIP_TYPE.EQUIP_TYPE_SHOUTAO] [mcurSelectedIdx];
					sd.eqpData = pe;
					break;
				}
			case List_Cell.List_Cell_kuzi:
				{
					playerEquip pe = mEquipsByType [EQUIP_TYPE.EQUIP_TYPE_KUZI] [mcurSelectedIdx];
					sd.eqpData = pe;
					break;
				}
			case List_Cell.List_Cell_xiezi:
				{
					playerEquip pe = mEquipsByType [EQUIP_TYPE.EQUIP_TYPE_XIEZI] [mcurSelectedIdx];
					sd.eqpData = pe;
					break;
				}
			}
			// sellCallBack receives whether the item was actually sold.
			sd.mExitCallback += sellCallBack;
			Camera.main.SendMessage ("playClickSound");
		}
		/// <summary>
		/// After a sale, the lists are rebuilt, the selection reset to the bag button, the list
		/// reloaded and the gold text refreshed. Nothing changes if the dialog closed without a
		/// sale.
		/// </summary>
		public void sellCallBack(bool selled){
			if (selled) {
				updateEquip ();
				updateWeapon ();
				mcurSelectedIdx = -1;
				keySelectedGetItem ();
				mscroll.reloadData ();
				updateGold ();
			}
		}
		/// <summary>
		/// Plays the leave animation, the reverse of Start: panels move up 100, tabs rotate back to
		/// edge-on, slot buttons slide 250 left, and the preview images fade out. Input is cut by
		/// deactivating the object named "EventSystem". The last slot tween calls
		/// actionExitCallback, which switches views.
		/// </summary>
		public void actionExit(){
			if (mTeachPanel != null) {
				// The guide is removed at once rather than animated.
				Destroy (mTeachPanel.gameObject);
			}
			// The ads button is hidden immediately, without a tween.
			mCanvas.transform.FindChild ("btn_ads").gameObject.SetActive (false);
			//关闭而且不接收触摸事件
			GameObject.Find("EventSystem").SetActive(false);
			RectTransform roleModel = mCanvas.transform.FindChild ("img_role").GetComponent<RectTransform> ();
			Vector3 curPosRole = roleModel.localPosition;
			// Tween targets are taken from the current positions, so each panel moves 100 up from
			// wherever it is.
			roleModel.DOLocalMoveY (curPosRole.y + 100, 0.5f);
			RectTransform equipBgNbox = mCanvas.transform.FindChild ("img_equipbg_1").FindChild ("img_equipbg_2").GetComponent<RectTransform> ();
			Vector3 curPosequipBoxN = equipBgNbox.localPosition;
			equipBgNbox.DOLocalMoveY (curPosequipBoxN.y + 100, 0.5f);
			RectTransform equipGoldBox = mCanvas.transform.FindChild ("img_equipbg_1").FindChild ("img_gold_1").GetComponent<RectTransform> ();
			Vector3 curPosGoldBox = equipGoldBox.localPosition;
			equipGoldBox.DOLocalMoveY (curPosGoldBox.y + 100, 0.5f);
			Button weaponBtn = mCanvas.transform.FindChild ("btn_weapon").GetComponent<Button> ();
			Button equipBtn = mCanvas.transform.FindChild ("btn_equip").GetComponent<Button> ();
			Button shopBtn = mCanvas.transform.FindChild ("btn_shop").GetComponent<Button> ();
			Button upgradeBtn = mCanvas.transform.FindChild ("btn_upgrade").GetComponent<Button> ();
			RectTransform btn0Rect = weaponBtn.GetComponent<RectTransform>();
			RectTransform btn1Rect = equipBtn.GetComponent<RectTransform>();
			RectTransform btn2Rect = shopBtn.GetComponent<RectTransform>();
			RectTransform btn3Rect = upgradeBtn.GetComponent<RectTransform>();
			Tweener tw0 = btn0Rect.DOLocalRotate(new Vector3(90,0,0),0.5f);
			Tweener tw1 = btn1Rect.DOLocalRotate(new Vector3(90,0,0),0.5f);
			Tweener tw2 = btn2Rect.DOLocalRotate(new Vector3(90,0,0),0.5f);
			Tweener tw3 = btn3Rect.DOLocalRotate(new Vector3(90,0,0),0.5f);
			tw1.SetDelay (0.1f);
			tw2.SetDelay (0.2f);
			tw3.SetDelay (0.3f);
			Button w0Btn = mCanvas.transform.FindChild ("equip_btn_1").GetComponent<Button> ();
			Button w1Btn = mCanvas.transform.FindChild ("equip_btn_2").GetComponent<Button> ();
			Button w2Btn = mCanvas.transform.FindChild ("equip_btn_3").GetComponent<Button> ();
			Button w3Btn = mCanvas.transform.FindChild ("equip_btn_4").GetComponent<Button> ();
			RectTransform w0BtnRect = w0Btn.GetComponent<RectTransform>();
			RectTransform w1BtnRect = w1Btn.GetComponent<RectTransform>();
			RectTransform w2BtnRect = w2Btn.GetComponent<RectTransform>();
			RectTransform w3BtnRect = w3Btn.GetComponent<RectTransform>();
			Vector3 curPos0 = w0BtnRect.localPosition;
			Vector3 curPos1 = w1BtnRect.localPosition;
			Vector3 curPos2 = w2BtnRect.localPosition;
			Vector3 curPos3 = w3BtnRect.localPosition;
			Tweener tw0wb = w0BtnRect.DOLocalMoveX (curPos0.x - 250, 0.4f);
			Tweener tw1wb = w1BtnRect.DOLocalMoveX (curPos1.x - 250, 0.4f);
			Tweener tw2wb = w2BtnRect.DOLocalMoveX (curPos2.x - 250, 0.4f);
			Tweener tw3wb = w3BtnRect.DOLocalMoveX (curPos3.x - 250, 0.4f);
			tw1wb.SetDelay (0.1f);
			tw2wb.SetDelay (0.2f);
			tw3wb.SetDelay (0.3f);
			// actionExitCallback waits for the 0.3 s-delayed 0.4 s slide, about 0.7 s after this
			// call.
			tw3wb.OnComplete (actionExitCallback);
			Image exImg = mCanvas.transform.FindChild ("img_equipgun_1").GetComponent<Image> ();
			exImg.DOFade (0, 0.5f);
			// Fades every Image under the preview, including the sell and put-on buttons.
			Image[] imgs = exImg.GetComponentsInChildren<Image> ();
			for (int i = 0; i < imgs.Length; i++) {
				imgs [i].DOFade (0, 0.5f);
			}
			// Text objects are hidden outright, since only Images are faded.
			mCanvas.transform.FindChild ("img_equipgun_1").FindChild ("txt_equipgun_1").gameObject.SetActive(false);
			mCanvas.transform.FindChild ("txt_character data1").gameObject.SetActive (false);
			mCanvas.transform.FindChild ("txt_equipmentdata1").gameObject.SetActive (false);
			mCanvas.transform.FindChild ("txt_character data").gameObject.SetActive(false);
			mCanvas.transform.FindChild ("txt_equipmentdata").gameObject.SetActive(false);
		}
		/// <summary>
		/// Runs after the exit tweens. It calls UIManager.loadView, then passes mNextView (set by
		/// keyShop, keyUpgrade or keyBack) to setNextView.
		/// </summary>
		void actionExitCallback(){
			UIManager uimana = Camera.main.GetComponent<UIManager> ();
			uimana.loadView ();
			uimana.setNextView (mNextView);
		}
		/// <summary>
		/// View handed to UIManager after the load. It is ui_view_none unless keyShop or keyUpgrade
		/// set it.
		/// </summary>
		ui_view mNextView = ui_view.ui_view_none;
	}
}
