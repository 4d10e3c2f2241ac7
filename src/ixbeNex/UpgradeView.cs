/*
 * A Unity upgrade screen where the player browses weapons, equipment and two grenade items on a
 * rotating CircleList. From there the player can upgrade the selected weapon or equipment with
 * PlayerData.Gold, sell it, or buy grenades with PlayerData.Diamond. Awake fills listWeapon and
 * listEquip from PlayerData. Start wires the buttons and list callbacks, plays the entry tweens
 * and opens the weapon page. The page (mPageidx) and the selected index (mcurSelectedIdx) are
 * shared state: numberOfCircleList, CircleListCellReset, updateSelected and every key handler read
 * them, so the page must be set before the list reloads. Each purchase changes PlayerData,
 * refreshes the labels and calls PlayerData.savtoFile, and keyBack fades every child out before
 * UIManager loads the next view.
 */
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using lormeRel;

namespace ixbeNex
{
	/// <summary>
	/// One screen holds all upgrade, sell and grenade-purchase actions. Nearly every method finds
	/// its widgets by FindChild name paths under "Canvas", so renaming or moving a node in the
	/// prefab breaks the matching lookup.
	/// </summary>
	public class UpgradeView : BaseUI
	{
		/// <summary>
		/// Chooses what the CircleList shows. The weapon and equip pages are backed by listWeapon
		/// and listEquip. The items page has no backing list and always shows two fixed grenade
		/// cells.
		/// </summary>
		public enum upgrade_page {
			upgrade_page_weapon = 0,
			upgrade_page_equip,
			upgrade_page_items,
		}
		/// <summary>
		/// Cell index on the weapon page equals the index into this list, so mcurSelectedIdx
		/// indexes it directly; updateData rebuilds it.
		/// </summary>
		private List<playerWeapon> listWeapon = new List<playerWeapon>();

		/// <summary>
		/// Same role as listWeapon, for the equip page.
		/// </summary>
		private List<playerEquip> listEquip= new List<playerEquip>();

		/// <summary>
		/// A value of -1 means no cell is selected, and updateSelected then hides the detail panel.
		/// keyPages and sellCallBack reset it to -1 before reloading the list.
		/// </summary>
		private int mcurSelectedIdx = -1;

		private GameObject mCanvas;

		private CircleList mCircleList;

		/// <summary>
		/// Starts at the enum default (weapon page) until Start calls keyPages.
		/// </summary>
		private upgrade_page mPageidx;

		/// <summary>
		/// Upgrade-success animation, created on the first successful upgrade and then reused by
		/// restarting it.
		/// </summary>
		private SkeletonGraphic mUpgradeEft;

		/// <summary>
		/// Tutorial overlay. It is non-null only while the upgrade tutorial is running and is
		/// destroyed when that tutorial step completes.
		/// </summary>
		RectTransform mTeachPanel = null;

		/// <summary>
		/// Set once the tutorial upgrade has been done here, so that keyBack logs the extra
		/// tutorial event.
		/// </summary>
		bool teachback = false;


		/// <summary>
		/// Awake runs before Start, so both lists are filled before Start's keyPages asks the
		/// CircleList for its cell count.
		/// </summary>
		private void Awake()
		{
			updateData ();
		}

		/// <summary>
		/// Rebuilds both lists from scratch. Each role adds its equipped items in a fixed order:
		/// weapon slots 0, 1 and 2, then cap, vest, gloves, trousers and boots. Every item whose
		/// mIsUsed is false is added after that. For example, if role 0 has weapon slots {5, -1,
		/// 7}, listWeapon starts with the weapons for get-indices 5 and 7, and a negative slot adds
		/// nothing.
		/// </summary>
		public void updateData(){
			listEquip.Clear ();
			listWeapon.Clear ();
			// The order of roles in PlayerData.mListRole sets the order of the equipped items at
			// the top of each list.
			for (int i = 0; i < PlayerData.mListRole.Count; ++i) {
				int weaponGetIdx0 = PlayerData.mListRole [i].mCurUsedWeapon [0];
				int weaponGetIdx1 = PlayerData.mListRole [i].mCurUsedWeapon [1];
				int weaponGetIdx2 = PlayerData.mListRole [i].mCurUsedWeapon [2];
				if (weaponGetIdx0 >= 0) {
					listWeapon.Add (PlayerData.getWeaponByGetIdx (weaponGetIdx0));
				}
				if (weaponGetIdx1 >= 0) {
					listWeapon.Add (PlayerData.getWeaponByGetIdx (weaponGetIdx1));
				}
				if (weaponGetIdx2 >= 0) {
					listWeapon.Add (PlayerData.getWeaponByGetIdx (weaponGetIdx2));
				}
				// A negative value marks an empty equipment slot, the same convention as the
				// weapon slots above.
				if (PlayerData.mListRole [i].mCurUsedCap >= 0)
					listEquip.Add (PlayerData.getEquipByGetIdx (PlayerData.mListRole [i].mCurUsedCap));
				if (PlayerData.mListRole [i].mCurUsedVest >= 0)
					listEquip.Add (PlayerData.getEquipByGetIdx (PlayerData.mListRole [i].mCurUsedVest));
				if (PlayerData.mListRole [i].mCurUsedGloves >= 0)
					listEquip.Add (PlayerData.getEquipByGetIdx (PlayerData.mListRole [i].mCurUsedGloves));
				if (PlayerData.mListRole [i].mCurUsedTrousers >= 0)
					listEquip.Add (PlayerData.getEquipByGetIdx (PlayerData.mListRole [i].mCurUsedTrousers));
				if (PlayerData.mListRole [i].mCurUsedBoots >= 0)
					listEquip.Add (PlayerData.getEquipByGetIdx (PlayerData.mListRole [i].mCurUsedBoots));
			}
			// Unequipped weapons follow all equipped ones, in the order the collection enumerates
			// them.
			foreach (var item in PlayerData.mListWeapon) {
				if (!item.Value.mIsUsed ) {
					listWeapon.Add (item.Value);
				}
			}
			// Unequipped equipment is appended the same way, after every equipped piece.
			foreach (var item in PlayerData.mListEquip) {
				if (!item.Value.mIsUsed ) {
					listEquip.Add (item.Value);
				}
			}
		}
		/// <summary>
		/// Everything here depends on the prefab layout. The list callbacks must be registered
		/// before keyPages at the end triggers the first reload.
		/// </summary>
		private void Start()
		{
			mCanvas = transform.FindChild("Canvas").gameObject;
			mCircleList = mCanvas.transform.FindChild ("list_bg").GetComponent<CircleList> ();
			// CircleList asks these delegates for its cell count, for each cell's content, for
			// touch handling and for rotation updates. All of them read mPageidx.
			mCircleList.mGetCellNumber += numberOfCircleList;
			mCircleList.AddCellAtIndexDelegate(CircleListCellReset);
			mCircleList.fcellTouched += CricleCellTouched;
			mCircleList.fmoveCallback += CircleRotateMove;

			// Two separate widgets in the currency bar both open the shop.
			Button btnshopDialog =  mCanvas.transform.FindChild("img_upgradebg_1").FindChild("img_gold_1").FindChild("img_gold_3").GetComponent<Button>();
			btnshopDialog.onClick.AddListener(keyShopDialog);
			Button btnshopDialog2 =  mCanvas.transform.FindChild("img_upgradebg_1").FindChild("img_gold_1").FindChild("img_gold_1 (1)").FindChild("img_gold_2").GetComponent<Button>();
			btnshopDialog2.onClick.AddListener(keyShopDialog);

			Button btnWeapon =  mCanvas.transform.FindChild("img_upgradebg_1").FindChild("btn_upgradeweapon_1").GetComponent<Button>();
			Button btnEquip =  mCanvas.transform.FindChild("img_upgradebg_1").FindChild("btn_upgradeequip_1").GetComponent<Button>();
			Button btnItem =  mCanvas.transform.FindChild("img_upgradebg_1").FindChild("btn_upgradeitem_1").GetComponent<Button>();
			btnWeapon.onClick.AddListener(()=>{
				keyPages(upgrade_page.upgrade_page_weapon);
			});
			btnEquip.onClick.AddListener(()=>{
				keyPages(upgrade_page.upgrade_page_equip);
			});
			btnItem.onClick.AddListener(()=>{
				keyPages(upgrade_page.upgrade_page_items);
			});
			// Entry animation: each page button is moved 66 units down and tweened back to its
			// original y over 0.5 s. For example, a button at y=200 is placed at 134 and rises
			// back to 200.
			RectTransform btnWeaponTrs = btnWeapon.GetComponent<RectTransform>();
			RectTransform btnEquipTrs = btnEquip.GetComponent<RectTransform>();
			RectTransform btnItemTrs = btnItem.GetComponent<RectTransform>();
			Vector3 posWeapon = btnWeaponTrs.localPosition;
			posWeapon.y -= 66;
			btnWeaponTrs.localPosition  = posWeapon;
			Vector3 posEquip = btnEquipTrs.localPosition;
			posEquip.y -= 66;
			btnEquipTrs.localPosition = posEquip;
			Vector3 posItem = btnItemTrs.localPosition;
			posItem.y -= 66;
			btnItemTrs.localPosition = posItem;

			var tweener1 = btnWeaponTrs.DOLocalMoveY(posWeapon.y+66, 0.5f);
			var tweener2 = btnEquipTrs.DOLocalMoveY(posEquip.y+66, 0.5f);
			var tweener3 = btnItemTrs.DOLocalMoveY(posItem.y+66, 0.5f);
			// The delays stagger the three buttons by 0.1 s each, so the last tween ends at about
			// 0.7 s.
			tweener2.SetDelay (0.1f);
			tweener3.SetDelay (0.2f);
			// actionIn runs only after the last button has settled, so the tutorial highlight is
			// recomputed against the final layout.
			tweener3.OnComplete (actionIn);

			// The currency bar and the upper background start 100 units above their place and
			// slide down over 0.5 s.
			RectTransform imgGoldTrs= mCanvas.transform.FindChild("img_upgradebg_1").FindChild("img_gold_1").GetComponent<RectTransform>();
			RectTransform imgBgTrs= mCanvas.transform.FindChild("img_upgradebg_1").FindChild("img_upgradebg_2").GetComponent<RectTransform>();
			Vector3 posGold = imgGoldTrs.localPosition;
			posGold.y += 100;
			imgGoldTrs.localPosition = posGold;
			Vector3 posBg = imgBgTrs.localPosition;
			posBg.y += 100;
			imgBgTrs.localPosition = posBg;
			imgGoldTrs.DOLocalMoveY (posGold.y-100, 0.5f);
			imgBgTrs.DOLocalMoveY (posBg.y-100, 0.5f);

			// The detail panel starts 500 units to the right and slides in over 0.5 s.
			RectTransform imgEquipTrs = mCanvas.transform.FindChild("img_upgradebg_1").FindChild("txt_equipmentdata").GetComponent<RectTransform>();
			Vector3 posEquipment = imgEquipTrs.localPosition;
			posEquipment.x += 500;
			imgEquipTrs.localPosition = posEquipment;
			imgEquipTrs.DOLocalMoveX (posEquipment.x-500, 0.5f);

			Button btnupgrade =  mCanvas.transform.FindChild("img_upgradebg_1").FindChild("txt_equipmentdata").FindChild("bnt_bagupgrade_1").GetComponent<Button>();
			Button btnsell =  mCanvas.transform.FindChild("img_upgradebg_1").FindChild("txt_equipmentdata").FindChild("bnt_bagsell_1").GetComponent<Button>();
			btnupgrade.onClick.AddListener(keyUpGrade);
			btnsell.onClick.AddListener(keySell);

			Button btnBuyBomb =  mCanvas.transform.FindChild("img_upgradebg_1").FindChild("txt_equipmentdata").FindChild("btn_buyBomb").GetComponent<Button>();
			btnBuyBomb.onClick.AddListener(keyBuyBomb);

			Button btnback =  mCanvas.transform.FindChild("img_upgradebg_1").FindChild("img_gold_1").FindChild("btn_gold_1").GetComponent<Button>();
			btnback.onClick.AddListener(keyBack);
			// Opens the weapon page. This reloads the list and auto-selects cell 0 when one
			// exists. At this point mTeachPanel is still null, so the tutorial branch inside
			// CricleCellTouched does not run yet.
			keyPages (upgrade_page.upgrade_page_weapon);
			updateGold ();
			updateCrysatl ();

			// The tutorial is shown only until PlayerData.mIsTeachUpgrade is set. Its first step
			// points at list cell 0, which exists here because keyPages has already reloaded the
			// list.
			if (!PlayerData.mIsTeachUpgrade) {
				GameObject inst = GameObject.Instantiate<GameObject> (Resources.Load<GameObject> ("Prefabs/teachPanel"));
				mTeachPanel = inst.GetComponent<RectTransform> ();
				// Setting parent keeps the world position, so the local position and scale are
				// reset right after it to center the overlay on the canvas.
				mTeachPanel.parent = mCanvas.transform;
				mTeachPanel.localPosition = Vector2.zero;
				mTeachPanel.localScale = Vector3.one;
				GuidView targetObj = inst.GetComponent<GuidView> ();
				targetObj.setTargetObject (mCircleList.getCellAtIdx (0),mCanvas.transform as RectTransform,true);
				// The guide's text panel is hidden for this step, so only the highlight shows.
				targetObj.mTxtPanel.SetActive (false);
				androidMethd.onEvent ("teach-inupgradeview", "param,1");
			}
		}
		/// <summary>
		/// Called when the last entry tween completes. It refreshes the tutorial highlight's clip,
		/// but only when a tutorial panel exists.
		/// </summary>
		private void actionIn(){
			if (mTeachPanel != null) {
				GuidView targetObj = mTeachPanel.GetComponent<GuidView> ();
				targetObj.updateClip ();
			}
		}
		/// <summary>
		/// Opens the shop dialog. shopDialogExit refreshes both currency labels when the shop
		/// closes, because purchases there can change them.
		/// </summary>
		void keyShopDialog(){
			GameObject shop = GameObject.Instantiate<GameObject> (Resources.Load<GameObject> ("Prefabs/"+Config.mResRoottPath+"UI_shop1"));
			ShopDialog inst = shop.GetComponent<ShopDialog> ();
			inst.mCallBack += shopDialogExit;
			Camera.main.SendMessage ("playClickSound");
		}
		void shopDialogExit(){
			updateGold ();
			updateCrysatl ();
		}

		/// <summary>
		/// Supplies the cell count for the current page. The items page returns a fixed 2, which
		/// matches CircleListCellReset treating index 0 as the first grenade and any other index as
		/// the second.
		/// </summary>
		public int numberOfCircleList(){
			if (mPageidx == upgrade_page.upgrade_page_weapon) {
				return listWeapon.Count;
			} else if (mPageidx == upgrade_page.upgrade_page_equip) {
				return listEquip.Count;
			}
			return 2;
		}
		/// <summary>
		/// Rotation callback. A cell's scale grows linearly as its angle nears 0, using rate = 1 +
		/// (15 - |angle|) * 0.02 inside ±15 degrees and rate = 1 elsewhere. For example, angle 15
		/// gives 1.0, angle 5 gives about 1.2 and angle 0 gives 1.3. A cell that reaches rate ≥
		/// 1.2, within about 5 degrees of center, becomes the selection.
		/// </summary>
		public void CircleRotateMove(GameObject cell, int idx, float angle){
			float length = 15;
			float rate = 1.0f;
			if (Mathf.Abs (angle) < length) {
				rate = 1.0f + ((length - Mathf.Abs (angle)) *(0.3f / length));
			}
			// This branch runs on every callback where the cell stays near center, so the previous
			// cell is reset and updateSelected rebuilds the panel each time.
			if (rate >= 1.2f) {
				if(mcurSelectedIdx != -1){
					GameObject preCell = mCircleList.getCellAtIdx (mcurSelectedIdx);
					if (preCell != null) {
						preCell.transform.localScale = Vector3.one;
						Image preImage = preCell.GetComponent<Image> ();
						preImage.sprite = Resources.Load<Sprite> ("UITexture/equip/equip_bag_0");
					}
				}

				Image GameObjectImage = cell.GetComponent<Image> ();
				GameObjectImage.sprite = Resources.Load<Sprite> ("UITexture/equip/equip_bag_1");
				mcurSelectedIdx = idx;
				updateSelected (false);
			}
			// The scale is applied last, so this cell's rate takes effect even when the selection
			// branch has just reset it.
			cell.transform.localScale = Vector3.one * rate;
		}
		/// <summary>
		/// Cell factory for the CircleList. It reuses a cell from the list's queue or instantiates
		/// the template, then fills the icon, name and "used" badge for the current page. Scale is
		/// reset to 1 because a recycled cell may still carry a selection scale.
		/// </summary>
		public GameObject CircleListCellReset(CircleList list,int idx){
			GameObject retcell = list.dequeueCell();
			if (retcell == null) {
				retcell = GameObject.Instantiate<GameObject> (list.mObjectItem);
			}
			Image GameObjectImage = retcell.GetComponent<Image> ();
			Vector3 localScale = Vector3.one;
			retcell.transform.localScale = localScale;
			retcell.transform.localScale = localScale;
			Image imgIcon = retcell.transform.FindChild("img_baggun_1").GetComponent<Image> ();
			Text txtname = retcell.transform.FindChild("txt_baggun_1").GetComponent<Text> ();
			GameObject usedobj = retcell.transform.FindChild ("used").gameObject;
			// Equipped items (mIsUsed) show the "used" badge on the weapon and equip pages.
			if (mPageidx == upgrade_page.upgrade_page_weapon) {
				playerWeapon one = listWeapon [idx];
				txtname.text = one.getWpData ().mName;
				imgIcon.sprite = Resources.Load<Sprite> (one.getWpData ().mIcon);
				usedobj.SetActive (one.mIsUsed);
			} else if (mPageidx == upgrade_page.upgrade_page_equip) {
				playerEquip one = listEquip [idx];
				txtname.text = one.getEquipData ().mName;
				imgIcon.sprite = Resources.Load<Sprite> (one.getEquipData ().mIcon);
				usedobj.SetActive (one.mIsUsed);
			} else {
				// Grenade cells show the current stock count from PlayerData, with the label
				// language chosen by Config.resType. Traditional Chinese, simplified Chinese and
				// English have their own branches, and any other value falls through to English.
				if (idx == 0) {
					if (Config.resType == res_Location.res_Location_cht) {
						txtname.text = "手榴彈 X"+PlayerData.Bomb1;
					}
					else if (Config.resType == res_Location.res_Location_ch) {
						txtname.text = "手榴弹 X"+PlayerData.Bomb1;
					} else {
						txtname.text = "Grenade X"+PlayerData.Bomb1;
					}
				
					imgIcon.sprite = Resources.Load<Sprite>("UITexture/bom_1");
				} else {
					if (Config.resType == res_Location.res_Location_cht) {
						txtname.text = "減速彈 X"+PlayerData.Bomb2;
					}
					else if (Config.resType == res_Location.res_Location_ch) {
						txtname.text = "减速弹 X"+PlayerData.Bomb2;
					} else {
						txtname.text = "Cryo Grenade X" + PlayerData.Bomb2;
					}
					imgIcon.sprite = Resources.Load<Sprite>("UITexture/bom_2");
				}
				// Grenades are never shown as in use.
				usedobj.SetActive (false);
			}
			return retcell;
		}
		/// <summary>
		/// Selects a cell. It resets the previous selection, scales this cell to 1.1, swaps in the
		/// highlighted sprite, refreshes the detail panel without animation and plays a click
		/// sound. keyPages, sellCallBack and keyBuyBomb also call it directly to select a cell in
		/// code.
		/// </summary>
		public void CricleCellTouched(GameObject cell, int idx){
			if(mcurSelectedIdx != -1){
				GameObject preCell = mCircleList.getCellAtIdx (mcurSelectedIdx);
				if (preCell != null) {
					preCell.transform.localScale = Vector3.one;
					Image preImage = preCell.GetComponent<Image> ();
					preImage.sprite = Resources.Load<Sprite> ("UITexture/equip/equip_bag_0");
				}
			}
			Vector3 localScale = Vector3.one;
			localScale.z = 1.1f;
			localScale.x = 1.1f;
			localScale.y= 1.1f;
			cell.transform.localScale = localScale;

			Image GameObjectImage = cell.GetComponent<Image> ();
			GameObjectImage.sprite = Resources.Load<Sprite> ("UITexture/equip/equip_bag_1");
			mcurSelectedIdx = idx;
			updateSelected (false);
			Camera.main.SendMessage ("playClickSound");
			// Second tutorial step: once a cell has been picked, the guide moves from the list to
			// the upgrade button.
			if (!PlayerData.mIsTeachUpgrade && mTeachPanel != null) {
				GuidView guidview = mTeachPanel.gameObject.GetComponent<GuidView> ();
				GameObject targetObj = mCanvas.transform.FindChild("img_upgradebg_1").FindChild("txt_equipmentdata").FindChild("bnt_bagupgrade_1").gameObject;
				guidview.setTargetObject (targetObj,mCanvas.transform as RectTransform,false);
			}
		}
		/// <summary>
		/// Rebuilds the detail panel from mPageidx and mcurSelectedIdx. pectenAction chooses
		/// between a 0.2 s tween of the level bar and setting it instantly. The bar fill is level /
		/// 10, so level 4 gives 0.4. Level 10 or more is treated as the cap.
		/// </summary>
		public void updateSelected(bool pectenAction = false){
			mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").gameObject.SetActive (true);
			Image imgequipment = mCanvas.transform.FindChild("img_upgradebg_1").FindChild("img_upgradebg_4").FindChild("img_upgradegun_1").GetComponent<Image>();
			Text txtName = mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("img_upgradebg_4").FindChild ("txt_equipgun_1").GetComponent<Text> ();
			Text txtDescrib = mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("txt_bag_2").GetComponent<Text> ();
			Image imgLevel = mCanvas.transform.FindChild("img_upgradebg_1").FindChild("txt_equipmentdata").FindChild("img_upgradebar_4").FindChild("pecent").GetComponent<Image>();
			// With no selection, the whole detail panel and the large icon and name are hidden.
			if (mcurSelectedIdx == -1) {
				mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").gameObject.SetActive (false);
				imgequipment.gameObject.SetActive (false);
				txtName.gameObject.SetActive (false);
			} else {
				imgequipment.gameObject.SetActive (true);
				txtName.gameObject.SetActive (true);
				// The level bar is re-enabled here because the items branch hides it.
				mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("img_upgradebar_4").gameObject.SetActive(true);
				mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").gameObject.SetActive (true);
				if (mPageidx == upgrade_page.upgrade_page_weapon) {
					// Throws if mcurSelectedIdx is past the end of listWeapon. The callers set it
					// only from indices the list has just produced.
					playerWeapon Selectedweapon = listWeapon [mcurSelectedIdx];
					imgequipment.sprite = Resources.Load<Sprite> (Selectedweapon.getWpData ().mIcon);
					txtName.text = Selectedweapon.getWpData ().mName;
					txtDescrib.text = 	Selectedweapon.getWpData ().mDescrib;

					// Hides the equipment rows that the equip page may have left visible.
					mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("img_defense").gameObject.SetActive(false);
					mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("img_movement").gameObject.SetActive (false);
					mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("img_health").gameObject.SetActive (false);

					// Each page sets all three action buttons, so switching pages never leaves a
					// stale button visible.
					mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("btn_buyBomb").gameObject.SetActive (false);
					mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("bnt_bagupgrade_1").gameObject.SetActive (true);
					mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("bnt_bagsell_1").gameObject.SetActive (true);

					GameObject imgBulletNum = mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("img_number").gameObject;
					GameObject imgReload = mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("img_replace").gameObject;
					GameObject imgAtkInterval = mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("img_speed2").gameObject;
					GameObject imgDamage = mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("img_hit2").gameObject;
					imgBulletNum.SetActive (true);
					imgReload.SetActive (true);
					imgAtkInterval.SetActive (true);
					imgDamage.SetActive (true);
					Text numberBulletNum = imgBulletNum.transform.FindChild ("txt_hit22").GetComponent<Text> ();
					Text numberReload = imgReload.transform.FindChild ("txt_hit22").GetComponent<Text> ();
					Text numberAtkInterval = imgAtkInterval.transform.FindChild ("txt_hit22").GetComponent<Text> ();
					Text numberDamage = imgDamage.transform.FindChild ("txt_hit22").GetComponent<Text> ();

					numberDamage.text = "" + Selectedweapon.getAtk();
					numberAtkInterval.text = "" + Selectedweapon.getFireRate();
					numberReload.text = "" + Selectedweapon.getBulletTime();
					numberBulletNum.text = "" + Selectedweapon.getMaxBulletNumInCharge();

					Text numberBulletNum2 = imgBulletNum.transform.FindChild ("txt_hit2").GetComponent<Text> ();
					Text numberReload2 = imgReload.transform.FindChild ("txt_hit2").GetComponent<Text> ();
					Text numberAtkInterval2 = imgAtkInterval.transform.FindChild ("txt_hit2").GetComponent<Text> ();
					Text numberDamage2 = imgDamage.transform.FindChild ("txt_hit2").GetComponent<Text> ();

					// The weapon bar and the cap check both use the attack level only. keyUpGrade
					// raises all four weapon levels together, so they stay in step through that
					// path.
					if (pectenAction) {
						imgLevel.DOFillAmount (Selectedweapon.getLevel((int)weapon_attr_idx.weapon_attr_idx_atk)/10.0f,0.2f);
					} else {
						imgLevel.fillAmount = Selectedweapon.getLevel((int)weapon_attr_idx.weapon_attr_idx_atk)/10.0f;
					}
					// At the cap, the next-level values, the "becomes" arrows and the upgrade
					// button are all hidden.
					if (Selectedweapon.getLevel ((int)weapon_attr_idx.weapon_attr_idx_atk) >= 10) {//max level
						numberDamage2.gameObject.SetActive (false);
						numberAtkInterval2.gameObject.SetActive (false);
						numberReload2.gameObject.SetActive (false);
						numberBulletNum2.gameObject.SetActive (false);

						imgBulletNum.transform.FindChild ("img_upgradebecome_1").gameObject.SetActive (false);
						imgReload.transform.FindChild ("img_upgradebecome_1").gameObject.SetActive (false);
						imgAtkInterval.transform.FindChild ("img_upgradebecome_1").gameObject.SetActive (false);
						imgDamage.transform.FindChild ("img_upgradebecome_1").gameObject.SetActive (false);

						mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("bnt_bagupgrade_1").gameObject.SetActive (false);

					} else {
						numberDamage2.gameObject.SetActive (true);
						numberAtkInterval2.gameObject.SetActive (true);
						numberReload2.gameObject.SetActive (true);
						numberBulletNum2.gameObject.SetActive (true);

						imgBulletNum.transform.FindChild ("img_upgradebecome_1").gameObject.SetActive (true);
						imgReload.transform.FindChild ("img_upgradebecome_1").gameObject.SetActive (true);
						imgAtkInterval.transform.FindChild ("img_upgradebecome_1").gameObject.SetActive (true);
						imgDamage.transform.FindChild ("img_upgradebecome_1").gameObject.SetActive (true);

						// Each next-level value uses that attribute's own level + 1, though the
						// bar and price go by attack level.
						numberDamage2.text = "" + Selectedweapon.getAtkByLevel(Selectedweapon.getLevel((int)weapon_attr_idx.weapon_attr_idx_atk)+1);
						numberBulletNum2.text = "" + Selectedweapon.getMaxBulletNumInChargeByLevel(Selectedweapon.getLevel((int)weapon_attr_idx.weapon_attr_idx_bulletNum)+1);
						numberReload2.text = "" + Selectedweapon.getBulletTimeByLevel(Selectedweapon.getLevel((int)weapon_attr_idx.weapon_attr_idx_bulletTime)+1);
						numberAtkInterval2.text = "" + Selectedweapon.getFireRateByLecel(Selectedweapon.getLevel((int)weapon_attr_idx.weapon_attr_idx_rps)+1);

						mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("bnt_bagupgrade_1").gameObject.SetActive (true);
						Text upgradPrice = mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("bnt_bagupgrade_1").FindChild("txt_bar_1").GetComponent<Text>();
						// This is the same price that keyUpGrade checks and deducts for a weapon.
						upgradPrice.text = "" + Selectedweapon.getUpGradePrice (weapon_attr_idx.weapon_attr_idx_atk);
					}
				} else if (mPageidx == upgrade_page.upgrade_page_equip) {
					playerEquip Selectedequip = listEquip [mcurSelectedIdx];
					imgequipment.sprite = Resources.Load<Sprite> (Selectedequip.getEquipData ().mIcon);
					txtName.text = Selectedequip.getEquipData ().mName;
					txtDescrib.text = 	Selectedequip.getEquipData ().mDescrib;

					mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("btn_buyBomb").gameObject.SetActive (false);
					mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("bnt_bagupgrade_1").gameObject.SetActive (true);
					mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("bnt_bagsell_1").gameObject.SetActive (true);

					GameObject imgBulletNum = mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("img_number").gameObject;
					GameObject imgReload = mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("img_replace").gameObject;
					GameObject imgAtkInterval = mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("img_speed2").gameObject;
					GameObject imgDamage = mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("img_hit2").gameObject;
					// Hides the four weapon stat rows and shows the three equipment rows instead.
					imgBulletNum.SetActive (false);
					imgReload.SetActive (false);
					imgAtkInterval.SetActive (false);
					imgDamage.SetActive (false);

					GameObject imgdefens= mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("img_defense").gameObject;
					GameObject imgmove= mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("img_movement").gameObject;
					GameObject imghp= mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("img_health").gameObject;

					imgdefens.SetActive (true);
					imgmove.SetActive (true);
					imghp.SetActive (true);

					Text numberDef = imgdefens.transform.FindChild ("txt_hit22").GetComponent<Text> ();
					Text numberMove = imgmove.transform.FindChild ("txt_hit22").GetComponent<Text> ();
					Text numberHp = imghp.transform.FindChild ("txt_hit22").GetComponent<Text> ();
					numberDef.text = "" + Selectedequip.getDef();
					// Movement is read straight from the equipment data and has no level-dependent
					// value here.
					numberMove.text = "" + Selectedequip.getEquipData().MoveMole;
					numberHp.text = "" + Selectedequip.getHp();

					Text numberDef2 = imgdefens.transform.FindChild ("txt_hit2").GetComponent<Text> ();
					Text numberMove2 = imgmove.transform.FindChild ("txt_hit2").GetComponent<Text> ();
					Text numberHp2 = imghp.transform.FindChild ("txt_hit2").GetComponent<Text> ();
					// For equipment, the bar, the cap and the price all go by the hp level.
					// keyUpGrade raises hp and defense together.
					if (pectenAction) {
						imgLevel.DOFillAmount (Selectedequip.Level((int)equip_attr_idx.equip_attr_idx_hp)/10.0f,0.2f);
					} else {
						imgLevel.fillAmount = Selectedequip.Level((int)equip_attr_idx.equip_attr_idx_hp)/10.0f;
					}

					// At the cap, only the hp and defense next-values and arrows are hidden, and
					// the upgrade button goes too.
					if (Selectedequip.Level ((int)equip_attr_idx.equip_attr_idx_hp) >= 10) {//max level
						numberDef2.gameObject.SetActive (false);
						numberHp2.gameObject.SetActive (false);
						imghp.transform.FindChild ("img_upgradebecome_1").gameObject.SetActive (false);
						imgdefens.transform.FindChild ("img_upgradebecome_1").gameObject.SetActive (false);
						mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("bnt_bagupgrade_1").gameObject.SetActive (false);
					} else {
						mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("bnt_bagupgrade_1").gameObject.SetActive (true);
						numberHp2.text = "" + Selectedequip.getHpByLevel(Selectedequip.Level((int)equip_attr_idx.equip_attr_idx_hp)+1);
						numberDef2.text = "" + Selectedequip.getDefByLevel(Selectedequip.Level((int)equip_attr_idx.equip_attr_idx_def)+1);
						imghp.transform.FindChild ("img_upgradebecome_1").gameObject.SetActive (true);
						imgdefens.transform.FindChild ("img_upgradebecome_1").gameObject.SetActive (true);
						numberDef2.gameObject.SetActive (true);
						numberHp2.gameObject.SetActive (true);

						Text upgradPrice = mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("bnt_bagupgrade_1").FindChild("txt_bar_1").GetComponent<Text>();
						// This is the same price that keyUpGrade checks and deducts for equipment.
						upgradPrice.text = "" + Selectedequip.getUpgradePrice (equip_attr_idx.equip_attr_idx_hp);
					}
				} else {
					// Items page: the equipment rows and the level bar are hidden, and only the
					// buy button is shown.
					mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("img_defense").gameObject.SetActive(false);
					mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("img_movement").gameObject.SetActive (false);
					mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("img_health").gameObject.SetActive (false);
					mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("img_upgradebar_4").gameObject.SetActive (false);

					mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("btn_buyBomb").gameObject.SetActive (true);
					mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("bnt_bagupgrade_1").gameObject.SetActive (false);
					mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("bnt_bagsell_1").gameObject.SetActive (false);

					GameObject imgBulletNum = mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("img_number").gameObject;
					GameObject imgReload = mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("img_replace").gameObject;
					GameObject imgAtkInterval = mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("img_speed2").gameObject;
					GameObject imgDamage = mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("img_hit2").gameObject;
					imgBulletNum.SetActive (true);
					imgReload.SetActive (true);
					imgAtkInterval.SetActive (true);
					imgDamage.SetActive (true);
					Text numberBulletNum = imgBulletNum.transform.FindChild ("txt_hit22").GetComponent<Text> ();
					Text numberReload = imgReload.transform.FindChild ("txt_hit22").GetComponent<Text> ();
					Text numberAtkInterval = imgAtkInterval.transform.FindChild ("txt_hit22").GetComponent<Text> ();
					Text numberDamage = imgDamage.transform.FindChild ("txt_hit22").GetComponent<Text> ();

					// Stats that do not apply to grenades show " -". The damage row is filled per
					// grenade below.
					numberAtkInterval.text = " -";
					numberReload.text = " -";
					numberBulletNum.text = " -";

					// No next-level arrows or values apply to grenades.
					imgBulletNum.transform.FindChild ("img_upgradebecome_1").gameObject.SetActive(false);
					imgReload.transform.FindChild ("img_upgradebecome_1").gameObject.SetActive(false);
					imgAtkInterval.transform.FindChild ("img_upgradebecome_1").gameObject.SetActive(false);
					imgDamage.transform.FindChild ("img_upgradebecome_1").gameObject.SetActive(false);

					imgBulletNum.transform.FindChild ("txt_hit2").gameObject.SetActive(false);
					imgReload.transform.FindChild ("txt_hit2").gameObject.SetActive(false);
					imgAtkInterval.transform.FindChild ("txt_hit2").gameObject.SetActive(false);
					imgDamage.transform.FindChild ("txt_hit2").gameObject.SetActive(false);

					Text priceDesc  = mCanvas.transform.FindChild ("img_upgradebg_1").FindChild ("txt_equipmentdata").FindChild ("btn_buyBomb").FindChild ("price").GetComponent<Text>();


					// Index 0 is the first grenade and any other index is the second, the same
					// split used in CircleListCellReset and keyBuyBomb. The shown price of 10
					// matches the 10 Diamond that keyBuyBomb charges.
					if (mcurSelectedIdx == 0) {
						if (Config.resType == res_Location.res_Location_cht) {
							txtName.text = "手榴彈 X3";
							txtDescrib.text = "對範圍內敵人最大造成1500點傷害";
						}
						else if (Config.resType == res_Location.res_Location_ch) {
							txtName.text = "手榴弹 X3";
							txtDescrib.text = "对范围内敌人最大造成1500点伤害";
						}
						else {
							txtName.text = "Grenade X3";
							txtDescrib.text = "high explosive weapon max Damaged 1500";
						}
						imgequipment.sprite = Resources.Load<Sprite>("UITexture/bom_1");
						numberDamage.text = "1500";
						priceDesc.text = "10";
						
					} else {
						imgequipment.sprite = Resources.Load<Sprite>("UITexture/bom_2");
						numberDamage.text = "400";
						priceDesc.text = "10";
						if (Config.resType == res_Location.res_Location_cht) {
							txtName.text = "減速彈 X3";
							txtDescrib.text = "對範圍內敵人造成400點傷害,並減速";
						}
						else if (Config.resType == res_Location.res_Location_ch) {
							txtName.text = "减速弹 X3";
							txtDescrib.text = "對範圍內敵人造成400點傷害,并减速";
						}
						else {
							txtName.text = "Cryo Grenade X3";
							txtDescrib.text = "high explosive weapon Damaged 400 and slowing enemies";
						}
					}
				}
				// On every page with a selection, the large icon fades in from transparent over
				// 0.5 s.
				Color rc = imgequipment.color;
				rc.a = 0;
				imgequipment.color = rc;
				imgequipment.DOFade (1, 0.5f);
			}
		}
		/// <summary>
		/// Switches page. It clears the selection, reloads the list and auto-selects cell 0. If the
		/// page has no cells, updateSelected runs with -1 and hides the panel. One analytics event
		/// is logged per page.
		/// </summary>
		public void keyPages(upgrade_page pageidx){
			mcurSelectedIdx = -1;
			// mPageidx must be set before the reload, because the reload calls numberOfCircleList
			// and CircleListCellReset, which both read it.
			mPageidx = pageidx;

			mCircleList.reoadData (true); 
			// getCellAtIdx(0) returning null marks an empty page, for example no weapons at all.
			if (mCircleList.getCellAtIdx (0) != null) {
				CricleCellTouched (mCircleList.getCellAtIdx (0), 0);
			} else {
				updateSelected (false);
			}
			if (mPageidx == upgrade_page.upgrade_page_equip) {
				androidMethd.onEvent ("Upgrade_pageEquip", "param,1");
			} else if (mPageidx == upgrade_page.upgrade_page_items) {
				androidMethd.onEvent ("Upgrade_pageItem", "param,1");
			} else {
				androidMethd.onEvent ("Upgrade_Weapon", "param,1");
			}
			Camera.main.SendMessage ("playClickSound");
		}
		/// <summary>
		/// Shows PlayerData.Gold in the currency bar. Callers run it after any change to Gold.
		/// </summary>
		public void updateGold(){
			Text golds = mCanvas.transform.FindChild("img_upgradebg_1").FindChild("img_gold_1").FindChild("img_gold_1 (1)").FindChild("txt_strength_3").GetComponent<Text>();
			golds.text = "" + PlayerData.Gold;
		}
		/// <summary>
		/// Shows PlayerData.Diamond. Callers run it after shop visits and grenade purchases.
		/// </summary>
		private void updateCrysatl(){
			Text golds = mCanvas.transform.FindChild("img_upgradebg_1").FindChild("img_gold_1").FindChild("txt_strength_1 (1)").GetComponent<Text>();
			golds.text = "" + PlayerData.Diamond;
		}

		/// <summary>
		/// Sell button handler. An equipped item cannot be sold: a localized toast appears and
		/// nothing else happens. Any page other than the weapon page is treated as equipment, and
		/// updateSelected hides the sell button on the items page.
		/// </summary>
		public void keySell(){
			if (mPageidx == upgrade_page.upgrade_page_weapon) {
				if (listWeapon [mcurSelectedIdx].mIsUsed) {
					if (Config.resType == res_Location.res_Location_cht) {
						ShowToast ((RectTransform)mCanvas.transform, "先取下當前武器", Color.white, "UITexture/img_toastbg",20);

					}
					else if (Config.resType == res_Location.res_Location_ch) {
						ShowToast ((RectTransform)mCanvas.transform, "先脱下当前武器", Color.white, "UITexture/img_toastbg",20);

					} else {
						ShowToast ((RectTransform)mCanvas.transform, "put it off first", Color.white, "UITexture/img_toastbg",20);
					}
					return;
				}
			} else {
				if (listEquip [mcurSelectedIdx].mIsUsed) {
					if (Config.resType == res_Location.res_Location_cht) {
						ShowToast ((RectTransform)mCanvas.transform, "先取下當前裝備", Color.white, "UITexture/img_toastbg",20);
					}
					else if (Config.resType == res_Location.res_Location_ch) {
						ShowToast ((RectTransform)mCanvas.transform, "先脱下当前装备", Color.white, "UITexture/img_toastbg",20);

					} else {
						ShowToast ((RectTransform)mCanvas.transform, "put it off first", Color.white, "UITexture/img_toastbg",20);
					}
					return;
				}
			}
			// The sell dialog receives the selected item and reports back through sellCallBack.
			GameObject sellwindgetObj =  Resources.Load<GameObject> ("Prefabs/"+Config.mResRoottPath+"UI_equipbox 1");
			sellwindgetObj =	GameObject.Instantiate<GameObject> (sellwindgetObj);
			SellDialog innstDialog = sellwindgetObj.GetComponent<SellDialog>();
			if (mPageidx == upgrade_page.upgrade_page_weapon) {
				innstDialog.wpData = listWeapon[mcurSelectedIdx];
			}else{
				innstDialog.eqpData = listEquip[mcurSelectedIdx];
			}
			innstDialog.mExitCallback += sellCallBack;
			Camera.main.SendMessage ("playClickSound");
		}
		/// <summary>
		/// When selled is true, the sold item is gone from PlayerData, so both lists are rebuilt
		/// and the selection is reset. The list is reloaded, cell 0 is reselected if present and
		/// gold is refreshed. When selled is false, nothing changes.
		/// </summary>
		public void sellCallBack(bool selled){
			if (selled) {
				updateData ();
				mcurSelectedIdx = -1;
				mCircleList.reoadData (false); 
				if (mCircleList.getCellAtIdx (0) != null) {
					CricleCellTouched (mCircleList.getCellAtIdx (0), 0);
				} else {
					updateSelected (false);
				}
				updateGold ();
			}
		}

		/// <summary>
		/// Refreshes both currencies after a shop opened from a failed purchase closes.
		/// </summary>
		void shodialogBuyCallback(){
			updateGold ();
			updateCrysatl();
		}
		/// <summary>
		/// Main upgrade button. For a weapon, all four attribute levels rise by one at the
		/// attack-level price. For example, at attack level 3 the price is getUpGradePrice(atk),
		/// all four levels go up by one and the bar tweens to 0.4. For equipment, hp and defense
		/// rise together at the hp-level price.
		/// </summary>
		public void keyUpGrade(){
			if (mPageidx == upgrade_page.upgrade_page_weapon) {
				playerWeapon Selectedweapon = listWeapon[mcurSelectedIdx];
				// A capped item returns without charging. The button is also hidden at the cap.
				if (Selectedweapon.getLevel ((int)weapon_attr_idx.weapon_attr_idx_atk) >= 10) {//max level
					return;
				}
				// With too little gold, the shop opens with a toast, and currencies refresh when
				// it closes. Nothing is charged and the tutorial does not advance.
				if(PlayerData.Gold < Selectedweapon.getUpGradePrice (weapon_attr_idx.weapon_attr_idx_atk)) {
					GameObject shop = GameObject.Instantiate<GameObject> (Resources.Load<GameObject> ("Prefabs/"+Config.mResRoottPath+"UI_shop1"));
					ShopDialog inst = shop.GetComponent<ShopDialog> ();
					inst.setInitToast ("need more cash");
					inst.mCallBack += shodialogBuyCallback;
					Camera.main.SendMessage ("playSoundError");
					return;
				}
				androidMethd.onUse("Cash",Selectedweapon.getUpGradePrice (weapon_attr_idx.weapon_attr_idx_atk));
				// Gold is deducted before the levels change, so the price matches the pre-upgrade
				// attack level.
				PlayerData.Gold -= Selectedweapon.getUpGradePrice (weapon_attr_idx.weapon_attr_idx_atk);
				Selectedweapon.setLevel ((int)weapon_attr_idx.weapon_attr_idx_atk, Selectedweapon.getLevel ((int)weapon_attr_idx.weapon_attr_idx_atk) + 1);
				Selectedweapon.setLevel ((int)weapon_attr_idx.weapon_attr_idx_bulletNum, Selectedweapon.getLevel ((int)weapon_attr_idx.weapon_attr_idx_bulletNum) + 1);
				Selectedweapon.setLevel ((int)weapon_attr_idx.weapon_attr_idx_bulletTime, Selectedweapon.getLevel ((int)weapon_attr_idx.weapon_attr_idx_bulletTime) + 1);
				Selectedweapon.setLevel ((int)weapon_attr_idx.weapon_attr_idx_rps, Selectedweapon.getLevel ((int)weapon_attr_idx.weapon_attr_idx_rps) + 1);
				// Passing true makes the level bar tween to its new fill.
				updateSelected (true);

				updateGold ();
				// The analytics event carries the attack level after the upgrade.
				androidMethd.onEvent("upgradeGun","name,"+Selectedweapon.getWpData().mName+"-"+Selectedweapon.getLevel((int)weapon_attr_idx.weapon_attr_idx_atk));
				// The effect object is created on first use and then restarted with
				// Initialize(true) for each upgrade.
				if (mUpgradeEft == null) {
					GameObject ins = GameObject.Instantiate<GameObject> (Resources.Load<GameObject> ("Prefabs/"+Config.mResRoottPath+"ui_upgradeSuccess"));
					mUpgradeEft = ins.GetComponent<SkeletonGraphic> ();
					mUpgradeEft.rectTransform.parent = mCanvas.GetComponent<RectTransform> ();
					mUpgradeEft.rectTransform.localPosition = Vector2.zero;
				}
				mUpgradeEft.Initialize (true);
				Camera.main.SendMessage ("playeSound","ui_addSkill");

				PlayerData.savtoFile ();
			} else {
				// The upgrade button is hidden on the items page, so this branch serves the
				// equipment page.
				playerEquip Selectedequip = listEquip[mcurSelectedIdx];
				if (Selectedequip.Level ((int)equip_attr_idx.equip_attr_idx_hp) >= 10) {//max level
					return;
				}
				if(PlayerData.Gold < Selectedequip.getUpgradePrice (equip_attr_idx.equip_attr_idx_hp)) {
					GameObject shop = GameObject.Instantiate<GameObject> (Resources.Load<GameObject> ("Prefabs/"+Config.mResRoottPath+"UI_shop1"));
					ShopDialog inst = shop.GetComponent<ShopDialog> ();
					inst.mCallBack += shodialogBuyCallback;
					inst.setInitToast ("need more cash");
					Camera.main.SendMessage ("playSoundError");
					return;
				}
				// Same order as the weapon branch: charge, raise hp and defense, log the new hp
				// level, then refresh and save.
				PlayerData.Gold -= Selectedequip.getUpgradePrice (equip_attr_idx.equip_attr_idx_hp);
				androidMethd.onUse("Cash",Selectedequip.getUpgradePrice (equip_attr_idx.equip_attr_idx_hp));
				Selectedequip.SetLevel ((int)equip_attr_idx.equip_attr_idx_hp, Selectedequip.Level((int)equip_attr_idx.equip_attr_idx_hp) + 1);
				Selectedequip.SetLevel ((int)equip_attr_idx.equip_attr_idx_def, Selectedequip.Level((int)equip_attr_idx.equip_attr_idx_def) + 1);
				androidMethd.onEvent ("upgradeEquip","name,"+Selectedequip.getEquipData().mName+"-"+Selectedequip.Level((int)equip_attr_idx.equip_attr_idx_hp));
				updateGold ();
				updateSelected (true);

				if (mUpgradeEft == null) {
					GameObject ins = GameObject.Instantiate<GameObject> (Resources.Load<GameObject> ("Prefabs/"+Config.mResRoottPath+"ui_upgradeSuccess"));
					mUpgradeEft = ins.GetComponent<SkeletonGraphic> ();
					mUpgradeEft.rectTransform.parent = mCanvas.GetComponent<RectTransform> ();
					mUpgradeEft.rectTransform.localPosition = Vector2.zero;
				}
				mUpgradeEft.Initialize (true);
				Camera.main.SendMessage ("playeSound","ui_addSkill");

				PlayerData.savtoFile ();
			}
			Camera.main.SendMessage ("playClickSound");

			// Tutorial completion runs only after a successful upgrade, because every failure path
			// above returns first. It marks the tutorial done, removes the overlay, saves again
			// and places an arrow on the back button.
			if (!PlayerData.mIsTeachUpgrade && mTeachPanel != null) {
				PlayerData.mIsTeachUpgrade = true;
				GameObject.Destroy (mTeachPanel.gameObject);
				androidMethd.onEvent ("teach", "tid,5");
				PlayerData.savtoFile ();
				androidMethd.onEvent ("teach-1", "tid,5");
				Transform btnTrs = mCanvas.transform.FindChild("img_upgradebg_1").FindChild("img_gold_1").FindChild("btn_gold_1");
				GameObject arrowGameObj = GameObject.Instantiate<GameObject> (Resources.Load<GameObject> ("Prefabs/teachArrow"));
				RectTransform arrowTrs = arrowGameObj.GetComponent<RectTransform> ();
				arrowTrs.parent = mCanvas.transform as RectTransform ;
				// The arrow takes the back button's world position, so it lines up regardless of
				// its own parent's layout.
				arrowTrs.position = btnTrs.position;

				androidMethd.onEvent ("teach-keyupgradeview", "param,1");
				// From now on keyBack also logs the tutorial back event.
				teachback = true;
			}
		}
		/// <summary>
		/// Fills a four-row layout, one row per weapon attribute under img_upgradebar_1 to
		/// img_upgradebar_4: attack, reload time, magazine size and fire rate in that order. Each
		/// row shows the current value, the level + 1 value, a level/10 bar and that attribute's
		/// own price.
		/// </summary>
		private void updateWeaponLevelUpAttr(){
			Text hitValue = mCanvas.transform.FindChild ("img_upgradebar_1").FindChild ("img_hit2").FindChild ("txt_hit22").GetComponent<Text> ();
			Text hitValue2 = mCanvas.transform.FindChild ("img_upgradebar_1").FindChild ("img_hit2").FindChild ("txt_hit2").GetComponent<Text> ();
			Text replaceValue = mCanvas.transform.FindChild ("img_upgradebar_2").FindChild ("img_replace").FindChild ("txt_hit22").GetComponent<Text> ();
			Text replaceValue2 = mCanvas.transform.FindChild ("img_upgradebar_2").FindChild ("img_replace").FindChild ("txt_hit2").GetComponent<Text> ();
			Text numberValue = mCanvas.transform.FindChild ("img_upgradebar_3").FindChild ("img_number").FindChild ("txt_hit22").GetComponent<Text> ();
			Text numberValue2 = mCanvas.transform.FindChild ("img_upgradebar_3").FindChild ("img_number").FindChild ("txt_hit2").GetComponent<Text> ();
			Text speedValue = mCanvas.transform.FindChild ("img_upgradebar_4").FindChild ("img_replace").FindChild ("txt_hit22").GetComponent<Text> ();
			Text speedValue2 = mCanvas.transform.FindChild ("img_upgradebar_4").FindChild ("img_replace").FindChild ("txt_hit2").GetComponent<Text> ();

			playerWeapon Selectedweapon = listWeapon[mcurSelectedIdx];
			hitValue.text = "" + Selectedweapon.getAtk();
			hitValue2.text = "" + Selectedweapon.getAtkByLevel(Selectedweapon.getLevel((int)weapon_attr_idx.weapon_attr_idx_atk)+1);
			numberValue.text = "" + Selectedweapon.getMaxBulletNumInCharge();
			numberValue2.text = "" + Selectedweapon.getMaxBulletNumInChargeByLevel(Selectedweapon.getLevel((int)weapon_attr_idx.weapon_attr_idx_bulletNum)+1);
			replaceValue.text = "" + Selectedweapon.getBulletTime();
			replaceValue2.text = "" + Selectedweapon.getBulletTimeByLevel(Selectedweapon.getLevel((int)weapon_attr_idx.weapon_attr_idx_bulletTime)+1);
			speedValue.text = "" + Selectedweapon.getFireRate();
			speedValue2.text = "" + Selectedweapon.getFireRateByLecel(Selectedweapon.getLevel((int)weapon_attr_idx.weapon_attr_idx_rps)+1);

			Image imgLevel = mCanvas.transform.FindChild("img_upgradebar_1").FindChild("pecent").GetComponent<Image>();
			Image imgLevel1 = mCanvas.transform.FindChild("img_upgradebar_2").FindChild("pecent").GetComponent<Image>();
			Image imgLevel2 = mCanvas.transform.FindChild("img_upgradebar_3").FindChild("pecent").GetComponent<Image>();
			Image imgLevel3 = mCanvas.transform.FindChild("img_upgradebar_4").FindChild("pecent").GetComponent<Image>();
			imgLevel.DOFillAmount (Selectedweapon.getLevel((int)weapon_attr_idx.weapon_attr_idx_atk)/10.0f,0.2f);
			imgLevel1.DOFillAmount (Selectedweapon.getLevel((int)weapon_attr_idx.weapon_attr_idx_bulletTime)/10.0f,0.2f);
			imgLevel2.DOFillAmount (Selectedweapon.getLevel((int)weapon_attr_idx.weapon_attr_idx_bulletNum)/10.0f,0.2f);
			imgLevel3.DOFillAmount (Selectedweapon.getLevel((int)weapon_attr_idx.weapon_attr_idx_rps)/10.0f,0.2f);
			Text gold0= mCanvas.transform.FindChild ("img_upgradebar_1").FindChild ("txt_bar_1").GetComponent<Text> ();
			Text gold1= mCanvas.transform.FindChild ("img_upgradebar_2").FindChild ("txt_bar_1").GetComponent<Text> ();
			Text gold2= mCanvas.transform.FindChild ("img_upgradebar_3").FindChild ("txt_bar_1").GetComponent<Text> ();
			Text gold3= mCanvas.transform.FindChild ("img_upgradebar_4").FindChild ("txt_bar_1").GetComponent<Text> ();
			gold0.text = "" + Selectedweapon.getUpGradePrice (weapon_attr_idx.weapon_attr_idx_atk);
			gold1.text = "" + Selectedweapon.getUpGradePrice (weapon_attr_idx.weapon_attr_idx_bulletTime);
			gold2.text = "" + Selectedweapon.getUpGradePrice (weapon_attr_idx.weapon_attr_idx_bulletNum);
			gold3.text = "" + Selectedweapon.getUpGradePrice (weapon_attr_idx.weapon_attr_idx_rps);
			// Each attribute is capped on its own level. At 10 or more its price and button are
			// hidden and its next-value shows " -", overwriting the value set above.
			if (Selectedweapon.getLevel ((int)weapon_attr_idx.weapon_attr_idx_atk) >= 10) {
				gold0.gameObject.SetActive (false);
				hitValue2.text = " -";
				mCanvas.transform.FindChild ("img_upgradebar_1").FindChild ("btn_upgrade_1").gameObject.SetActive (false);
			} else {
				gold0.gameObject.SetActive (true);
				mCanvas.transform.FindChild ("img_upgradebar_1").FindChild ("btn_upgrade_1").gameObject.SetActive (true);
			}

			if (Selectedweapon.getLevel ((int)weapon_attr_idx.weapon_attr_idx_bulletTime) >= 10) {
				gold1.gameObject.SetActive (false);
				replaceValue2.text = " -";
				mCanvas.transform.FindChild ("img_upgradebar_2").FindChild ("btn_upgrade_1").gameObject.SetActive (false);
			} else {
				gold1.gameObject.SetActive (true);
				mCanvas.transform.FindChild ("img_upgradebar_2").FindChild ("btn_upgrade_1").gameObject.SetActive (true);
			}

			if (Selectedweapon.getLevel ((int)weapon_attr_idx.weapon_attr_idx_bulletNum) >= 10) {
				gold2.gameObject.SetActive (false);
				numberValue2.text = " -";
				mCanvas.transform.FindChild ("img_upgradebar_3").FindChild ("btn_upgrade_1").gameObject.SetActive (false);
			} else {
				gold2.gameObject.SetActive (true);
				mCanvas.transform.FindChild ("img_upgradebar_3").FindChild ("btn_upgrade_1").gameObject.SetActive (true);
			}

			if (Selectedweapon.getLevel ((int)weapon_attr_idx.weapon_attr_idx_rps) >= 10) {
				gold3.gameObject.SetActive (false);
				speedValue2.text = " -";
				mCanvas.transform.FindChild ("img_upgradebar_4").FindChild ("btn_upgrade_1").gameObject.SetActive (false);
			} else {
				gold3.gameObject.SetActive (true);
				mCanvas.transform.FindChild ("img_upgradebar_4").FindChild ("btn_upgrade_1").gameObject.SetActive (true);
			}
		}

		/// <summary>
		/// Equipment counterpart with two rows: hp under img_upgradebar_5 and defense under
		/// img_upgradebar_6. Each is capped separately at level 10, with the same hide and " -"
		/// rules as the weapon rows.
		/// </summary>
		private void updateEquipLevelUpAttr(){
			Text hpValue = mCanvas.transform.FindChild ("img_upgradebar_5").FindChild ("img_health").FindChild ("txt_hit22").GetComponent<Text> ();
			Text hpValue2 = mCanvas.transform.FindChild ("img_upgradebar_5").FindChild ("img_health").FindChild ("txt_hit2").GetComponent<Text> ();
			Text defValue = mCanvas.transform.FindChild ("img_upgradebar_6").FindChild ("img_defense").FindChild ("txt_hit22").GetComponent<Text> ();
			Text defValue2 = mCanvas.transform.FindChild ("img_upgradebar_6").FindChild ("img_defense").FindChild ("txt_hit2").GetComponent<Text> ();
			playerEquip Selectedequip = listEquip[mcurSelectedIdx];
			hpValue.text =  "" + Selectedequip.getHp();
			hpValue2.text =  "" + Selectedequip.getHpByLevel(Selectedequip.Level((int)equip_attr_idx.equip_attr_idx_hp) + 1);
			defValue.text = "" + Selectedequip.getDef();
			defValue2.text = "" + Selectedequip.getDefByLevel(Selectedequip.Level((int)equip_attr_idx.equip_attr_idx_def) + 1);

			Text gold5= mCanvas.transform.FindChild ("img_upgradebar_5").FindChild ("txt_bar_1").GetComponent<Text> ();
			Text gold6= mCanvas.transform.FindChild ("img_upgradebar_6").FindChild ("txt_bar_1").GetComponent<Text> ();
			// Prices here are prefixed with "&  ".
			gold5.text = "&  " + Selectedequip.getUpgradePrice (equip_attr_idx.equip_attr_idx_hp);
			gold6.text = "&  " + Selectedequip.getUpgradePrice (equip_attr_idx.equip_attr_idx_def);
			if (Selectedequip.Level((int)equip_attr_idx.equip_attr_idx_hp) >= 10) {
				gold5.gameObject.SetActive (false);
				mCanvas.transform.FindChild ("img_upgradebar_5").FindChild ("btn_upgrade_1").gameObject.SetActive (false);
				hpValue2.text = " -";
			} else {
				gold5.gameObject.SetActive (true);
				mCanvas.transform.FindChild ("img_upgradebar_5").FindChild ("btn_upgrade_1").gameObject.SetActive (true);
			}

			if (Selectedequip.Level ((int)equip_attr_idx.equip_attr_idx_def) >= 10) {
				gold6.gameObject.SetActive (false);
				mCanvas.transform.FindChild ("img_upgradebar_6").FindChild ("btn_upgrade_1").gameObject.SetActive (false);
				defValue2.text = " -";
			} else {
				gold6.gameObject.SetActive (true);
				mCanvas.transform.FindChild ("img_upgradebar_6").FindChild ("btn_upgrade_1").gameObject.SetActive (true);
			}
			Image imgLevel = mCanvas.transform.FindChild("img_upgradebar_5").FindChild("pecent").GetComponent<Image>();
			Image imgLevel1 = mCanvas.transform.FindChild("img_upgradebar_6").FindChild("pecent").GetComponent<Image>();
			imgLevel.DOFillAmount (Selectedequip.Level((int)equip_attr_idx.equip_attr_idx_hp)/10.0f,0.2f);
			imgLevel1.DOFillAmount (Selectedequip.Level((int)equip_attr_idx.equip_attr_idx_def)/10.0f,0.2f);
		}

		/// <summary>
		/// Buys 3 of the selected grenade for 10 Diamond. Index 0 adds to PlayerData.Bomb1 and any
		/// other index adds to Bomb2. For example, with 25 Diamond and Bomb1 at 2, the result is 15
		/// Diamond, Bomb1 at 5 and the cell label showing X5.
		/// </summary>
		public void keyBuyBomb(){
			// With fewer than 10 Diamond, the shop opens and nothing is bought.
			if (PlayerData.Diamond < 10) {
				GameObject shop = GameObject.Instantiate<GameObject> (Resources.Load<GameObject> ("Prefabs/"+Config.mResRoottPath+"UI_shop1"));
				ShopDialog inst = shop.GetComponent<ShopDialog> ();
				inst.setInitToast ("need more gold");
				inst.mCallBack += shodialogBuyCallback;
				Camera.main.SendMessage ("playSoundError");
				return;
			}
			if (mcurSelectedIdx == 0) {
				PlayerData.Bomb1 += 3;
				PlayerData.Diamond -= 10;
				androidMethd.onPurchase("bomb1",3,3.3333333f);
				androidMethd.onEvent ("buyBomb1", "param,1;view,upgradeview");
				if (Config.resType == res_Location.res_Location_cht) {
					// The toast confirms the purchase in the language chosen by Config.resType.
					ShowToast ((RectTransform)mCanvas.transform, "手榴彈 +3", Color.white, "UITexture/toast_0",20);
				}
				else if (Config.resType == res_Location.res_Location_ch) {
					ShowToast ((RectTransform)mCanvas.transform, "手榴弹 +3", Color.white, "UITexture/toast_0",20);
				} else {
					ShowToast ((RectTransform)mCanvas.transform, "Grenade +3", Color.white, "UITexture/toast_0",20);
				}
			} else {
				PlayerData.Bomb2 += 3;
				PlayerData.Diamond -= 10;
				androidMethd.onPurchase("bomb2",3,3.3333333f);
				androidMethd.onEvent ("buyBomb2", "param,1;view,upgradeview");
				if (Config.resType == res_Location.res_Location_cht) {
					ShowToast ((RectTransform)mCanvas.transform, "減速彈 +3", Color.white, "UITexture/toast_0",20);
				}
				else if (Config.resType == res_Location.res_Location_ch) {
					ShowToast ((RectTransform)mCanvas.transform, "减速弹 +3", Color.white, "UITexture/toast_0",20);
				} else {
					ShowToast ((RectTransform)mCanvas.transform, "Cryo Grenade +3", Color.white, "UITexture/toast_0",20);
				}
			}
			updateCrysatl ();
			// The reload rebuilds the cells so the new count shows. The same cell is then
			// reselected, because a reload does not keep the highlight.
			mCircleList.reoadData (false);
			CricleCellTouched (mCircleList.getCellAtIdx (mcurSelectedIdx), mcurSelectedIdx);
			Camera.main.SendMessage ("playeSound","ui_buyGrenades");

			PlayerData.savtoFile ();
			// A short purchase effect is parented to the canvas and destroyed after 1.7 s.
			GameObject ins = GameObject.Instantiate<GameObject> (Resources.Load<GameObject> ("Prefabs/buy_ItemSuccess"));
			ins.transform.parent = mCanvas.transform;
			ins.transform.localPosition = Vector3.zero;
			GameObject.Destroy (ins, 1.7f);
		}

		/// <summary>
		/// Raises one weapon attribute by one level at that attribute's price, then refreshes the
		/// four-row layout. The tutorial is ended before the gold check, so it closes even when the
		/// purchase then fails.
		/// </summary>
		public void keyUpGradeWeapon(weapon_attr_idx attridx){
			if (!PlayerData.mIsTeachUpgrade && mTeachPanel != null) {
				PlayerData.mIsTeachUpgrade = true;
				GameObject.Destroy (mTeachPanel.gameObject);
				androidMethd.onEvent ("teach", "tid,5");
				androidMethd.onEvent ("teach-1", "tid,5");
			}

			playerWeapon Selectedweapon = listWeapon[mcurSelectedIdx];
			if(PlayerData.Gold < Selectedweapon.getUpGradePrice (attridx)) {
				GameObject shop = GameObject.Instantiate<GameObject> (Resources.Load<GameObject> ("Prefabs/"+Config.mResRoottPath+"UI_shop1"));
				ShopDialog inst = shop.GetComponent<ShopDialog> ();
				inst.setInitToast ("need more cash");
				inst.mCallBack += shodialogBuyCallback;
				Camera.main.SendMessage ("playSoundError");
				return;
			}
			androidMethd.onUse("Cash",Selectedweapon.getUpGradePrice (attridx));
			PlayerData.Gold -= Selectedweapon.getUpGradePrice (attridx);
			// Only this attribute's level changes; the other three stay as they are.
			Selectedweapon.setLevel ((int)attridx, Selectedweapon.getLevel ((int)attridx) + 1);
			updateWeaponLevelUpAttr ();
			updateGold ();
			// The analytics payload carries the attribute and its new level.
			androidMethd.onEvent("upgradeGun","name,"+Selectedweapon.getWpData().mName + ";levelidx,"+attridx+";level,"+Selectedweapon.getLevel ((int)attridx));
			if (mUpgradeEft == null) {
				GameObject ins = GameObject.Instantiate<GameObject> (Resources.Load<GameObject> ("Prefabs/"+Config.mResRoottPath+"ui_upgradeSuccess"));
				mUpgradeEft = ins.GetComponent<SkeletonGraphic> ();
				mUpgradeEft.rectTransform.parent = mCanvas.GetComponent<RectTransform> ();
				mUpgradeEft.rectTransform.localPosition = Vector2.zero;
			}
			mUpgradeEft.Initialize (true);
			Camera.main.SendMessage ("playeSound","ui_addSkill");


			PlayerData.savtoFile ();
		}

		/// <summary>
		/// Equipment counterpart of keyUpGradeWeapon. It raises one attribute, then refreshes the
		/// two-row layout and saves.
		/// </summary>
		public void keyUpgradeEquip(equip_attr_idx attridx){
			playerEquip Selectedequip = listEquip[mcurSelectedIdx];
			if(PlayerData.Gold < Selectedequip.getUpgradePrice (attridx)) {
				GameObject shop = GameObject.Instantiate<GameObject> (Resources.Load<GameObject> ("Prefabs/"+Config.mResRoottPath+"UI_shop1"));
				ShopDialog inst = shop.GetComponent<ShopDialog> ();
				inst.setInitToast ("need more cash");
				inst.mCallBack += shodialogBuyCallback;
				Camera.main.SendMessage ("playSoundError");
				return;
			}
			PlayerData.Gold -= Selectedequip.getUpgradePrice (attridx);
			androidMethd.onUse("Cash",Selectedequip.getUpgradePrice (attridx));
			Selectedequip.SetLevel ((int)attridx, Selectedequip.Level ((int)attridx) + 1);
			androidMethd.onEvent("upgradeEquip","name,"+Selectedequip.getEquipData().mName + ";levelidx,"+attridx+";level,"+Selectedequip.Level ((int)attridx));
			updateEquipLevelUpAttr ();
			updateGold ();
			if (mUpgradeEft == null) {
				GameObject ins = GameObject.Instantiate<GameObject> (Resources.Load<GameObject> ("Prefabs/"+Config.mResRoottPath+"ui_upgradeSuccess"));
				mUpgradeEft = ins.GetComponent<SkeletonGraphic> ();
				mUpgradeEft.rectTransform.parent = mCanvas.GetComponent<RectTransform> ();
				mUpgradeEft.rectTransform.localPosition = Vector2.zero;
			}
			mUpgradeEft.Initialize (true);
			Camera.main.SendMessage ("playeSound","ui_addSkill");

			PlayerData.savtoFile ();
		}

		/// <summary>
		/// Back button. A view already queued in UIManager is kept; otherwise the city view is
		/// queued. The load itself happens only after the exit fade.
		/// </summary>
		public void keyBack(){
			if (teachback) {
				androidMethd.onEvent ("teach-upgradeviewkeyback", "param,1");
			}
			UIManager ui =	Camera.main.GetComponent<UIManager> ();
			if (ui.NextView == ui_view.ui_view_none) {
				ui.setNextView (ui_view.ui_view_city);
			}
			actionExit ();
			Camera.main.SendMessage ("playClickSound");
		}
		/// <summary>
		/// Disables the EventSystem so no input reaches the screen during the fade. childrenFadeOut
		/// then starts every fade under the canvas.
		/// </summary>
		private void actionExit(){
			GameObject.Find ("EventSystem").SetActive (false);
			childrenFadeOut (mCanvas.GetComponent<RectTransform> ());
		}
		/// <summary>
		/// Fades every Image or Text under trs to 0 over 0.5 s, recursively. A node with neither,
		/// such as the canvas root, is passed over.
		/// </summary>
		private void childrenFadeOut(RectTransform trs){
			Image img = trs.GetComponent<Image> ();
			if (img) {
				Tweener tween = img.DOFade (0, 0.5f);
				// The view load is attached to img_upgradebg_1's fade only. Every fade lasts 0.5
				// s, so it fires as the whole screen finishes fading. If that node had no Image,
				// no load would be triggered.
				if (trs.gameObject.name == "img_upgradebg_1") {
					tween.OnComplete (actionExitCallBack);
				}
			} else {
				Text text = trs.GetComponent<Text> ();
				if (text) {
					text.DOFade (0, 0.5f);
				}
			}
				
				
			// Every child is cast to RectTransform, so the canvas tree must contain only UI
			// transforms.
			for (int i = 0; i < trs.childCount; ++i) {
				childrenFadeOut ((RectTransform)trs.GetChild (i));
			}
		}
		/// <summary>
		/// Loads whichever view keyBack or an earlier caller queued in UIManager.
		/// </summary>
		private void actionExitCallBack(){
			UIManager ui =	Camera.main.GetComponent<UIManager> ();
			ui.loadView ();
		}
	}
}
