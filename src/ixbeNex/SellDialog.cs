/*
 * Pops up a detail box for one owned weapon or piece of equipment so the player can keep or sell
 * it. The caller sets wpData or eqpData and may set disSell or mExitCallback; Update fills icon,
 * price and name once an item is there. Start opens the box with a scale tween and reveals its
 * buttons when it ends; keep, back and sell play the reverse tween, then Exit tells mExitCallback
 * whether the item was sold.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using lormeRel;

namespace ixbeNex
{
	public class SellDialog : MonoBehaviour {


		public delegate void dialogExit(bool selled);
		/// <summary>
		/// When true by the time Start runs, Start strips the sell button's listeners, including
		/// keySell added there.
		/// </summary>
		[HideInInspector]
		public bool disSell=false;//是否显示sell 按钮

		//ui 界面
		private GameObject mCanvas;
		//装备类型
		private playerWeapon mPwp;
		private playerEquip mPequip;

		public dialogExit mExitCallback = null;

		/// <summary>
		/// Set once an item has been shown, so Update fills the UI only one time.
		/// </summary>
		private bool mflushdata=false;

		//是否出售了物品
		private bool mselled=false;

		/// <summary>
		/// Write-only; the UI picks the value up on the next Update, so it can be set after
		/// instantiation.
		/// </summary>
		public playerWeapon wpData{ set {mPwp=value;} }

		public playerEquip eqpData{ set {mPequip=value;} }


		void Start () {
			
			AdsScript.showBanner ();
			mCanvas=transform.FindChild ("Canvas").gameObject;
			Button btn_back=mCanvas.transform.FindChild ("img_equipbox_1").FindChild("btn_equipboxback_1").GetComponent<Button> ();
			btn_back.onClick.AddListener (keyExit);


			//留着按钮
			Button btnKeep=mCanvas.transform.FindChild("btn_keep").GetComponent<Button>();
			btnKeep.onClick.AddListener(keyKeep);
			//出售按钮
			Button btnsell=mCanvas.transform.FindChild("btn_sell2").GetComponent<Button>();
			btnsell.onClick.AddListener(keySell);

			RectTransform rect=mCanvas.GetComponent<RectTransform>();
			RectTransform bg=rect.FindChild("img_equipbox_1").GetComponent<RectTransform>();
			if (disSell) {
				btnsell.onClick.RemoveAllListeners ();
				
			}
			// Starts at x 0.05 and y 0: height grows to 1 in 0.3 s, and width grows from 0.2 s to
			// 0.5 s, opening from a thin line.
			Vector3 startvec = Vector3.zero;
			startvec.x = 0.05f;
			bg.localScale=startvec;
			var t01=bg.DOScaleY(1,0.3f);
			var t02=bg.DOScaleX(1,0.3f).SetEase(Ease.InOutQuint).SetDelay(0.2f);

			RectTransform trs1=rect.FindChild("btn_keep").GetComponent<RectTransform>();
			RectTransform trs2=rect.FindChild("btn_sell2").GetComponent<RectTransform>();
			RectTransform trs3=rect.FindChild("txt_equipgun_1").GetComponent<RectTransform>();

			// Buttons and name stay hidden until the width tween ends and actionStart shows them.
			trs1.gameObject.SetActive(false);
			trs2.gameObject.SetActive(false);
			trs3.gameObject.SetActive(false);
			t02.OnComplete(actionStart);




		}

		// Update is called once per frame
		void Update () {


			if (mflushdata) {
				return;
			}

			if (mPwp != null) {
				mflushdata = true;
				// If both mPwp and mPequip are set, both blocks run and the equipment values are
				// the ones left shown.
				structWeapon wpdata = Config.mWeapons [mPwp.mWeaponId];
				setIcon (Resources.Load<Sprite> (wpdata.mIcon));
				setPrice (mPwp.getSellPrice ());
				setName (wpdata.mName);
			}
			if (mPequip != null) {
				mflushdata = true;
				structEquip eqpdata = mPequip.getEquipData ();
				setIcon (Resources.Load<Sprite> (eqpdata.mIcon));
				setPrice (mPequip.getSellPrice ());
				setName (eqpdata.mName);
			}

		}

		public void DisSell()
		{

			// Looks up the canvas itself because it may be called before Start has set mCanvas;
			// setIcon, setPrice and setName do the same.
			if (mCanvas == null) {
				mCanvas=transform.FindChild ("Canvas").gameObject;
			}
			Button btnsell=mCanvas.transform.FindChild("btn_sell2").GetComponent<Button>();
			Image img=btnsell.GetComponent <Image> ();
			img.color = Color.gray;
			// Disabling the Button and the Image raycast keeps taps from reaching it even though
			// its listeners stay.
			btnsell.enabled = false;
			img.raycastTarget = false;
			mCanvas.transform.FindChild ("btn_sell2").FindChild ("txt_sell").gameObject.SetActive (false);
		}
		public void actionStart()
		{
			RectTransform rect=mCanvas.GetComponent<RectTransform>();
			RectTransform trs1=rect.FindChild("btn_keep").GetComponent<RectTransform>();
			RectTransform trs2=rect.FindChild("btn_sell2").GetComponent<RectTransform>();
			RectTransform trs3=rect.FindChild("txt_equipgun_1").GetComponent<RectTransform>();

			trs1.gameObject.SetActive(true);
			trs2.gameObject.SetActive(true);
			trs3.gameObject.SetActive(true);
		}
		public void keyExit()
		{
			RectTransform rect=mCanvas.GetComponent<RectTransform>();
			RectTransform bg=rect.FindChild("img_equipbox_1").GetComponent<RectTransform>();
			// Closing reverses the opening: width shrinks to 0.02 at once and height to 0 from 0.2
			// s, so Exit, tied to the height tween, runs about 0.5 s later.
			var t01=bg.DOScaleY(0,0.3f).SetDelay(0.2f);
			var t02=bg.DOScaleX(0.02f,0.3f).SetEase(Ease.InOutQuint);

			RectTransform trs1=rect.FindChild("btn_keep").GetComponent<RectTransform>();
			RectTransform trs2=rect.FindChild("btn_sell2").GetComponent<RectTransform>();
			RectTransform trs3=rect.FindChild("txt_equipgun_1").GetComponent<RectTransform>();

			trs1.gameObject.SetActive(false);
			trs2.gameObject.SetActive(false);
			trs3.gameObject.SetActive(false);
			t01.OnComplete(Exit);
			Camera.main.SendMessage ("playClickSound");
		}

		public void keyKeep()
		{

			RectTransform rect=mCanvas.GetComponent<RectTransform>();
			RectTransform bg=rect.FindChild("img_equipbox_1").GetComponent<RectTransform>();
			var t01=bg.DOScaleY(0,0.3f).SetDelay(0.2f);
			var t02=bg.DOScaleX(0.02f,0.3f).SetEase(Ease.InOutQuint);

			RectTransform trs1=rect.FindChild("btn_keep").GetComponent<RectTransform>();
			RectTransform trs2=rect.FindChild("btn_sell2").GetComponent<RectTransform>();
			RectTransform trs3=rect.FindChild("txt_equipgun_1").GetComponent<RectTransform>();

			trs1.gameObject.SetActive(false);
			trs2.gameObject.SetActive(false);
			trs3.gameObject.SetActive(false);
			t01.OnComplete(Exit);
			Camera.main.SendMessage ("playClickSound");
		}

		public void keySell()
		{
			Camera.main.SendMessage ("playeSound","ui_addSkill");

			if (mPwp != null) {
				// Gold goes up by the sell price, and the sale is reported through androidMethd
				// with the item name.
				PlayerData.Gold += mPwp.getSellPrice ();
				androidMethd.onPurchase ("Cash", mPwp.getSellPrice (), 0);
				androidMethd.onUse ("Sell:" + mPwp.getWpData ().mName, 1);

				androidMethd.onEvent ("sell", "name," + mPwp.getWpData ().mName);

				// An equipped weapon is unlinked first: roles are scanned in order and the first
				// slot holding mId is set to -1. With the weapon in slot 1 of role 2, roles 0 and
				// 1 miss, role 2 slot 0 misses, slot 1 becomes -1 and the loop stops.
				if (mPwp.mIsUsed) {
					//delete used weapon
					for (int i = 0; i < PlayerData.mListRole.Count; i++) {
						
						if (PlayerData.mListRole [i].mCurUsedWeapon [0] == mPwp.mId) {
							PlayerData.mListRole [i].mCurUsedWeapon [0] = -1;
							break;
						}
						else if (PlayerData.mListRole [i].mCurUsedWeapon [1] == mPwp.mId) {
							PlayerData.mListRole [i].mCurUsedWeapon [1] = -1;
							break;
						}
						else if (PlayerData.mListRole [i].mCurUsedWeapon [2] == mPwp.mId) {
							PlayerData.mListRole [i].mCurUsedWeapon [2] = -1;
							break;
						}
						
					}
				}
				PlayerData.mListWeapon.Remove (mPwp.mId);
			}

			if (mPequip != null) {
				PlayerData.Gold += mPequip.getSellPrice ();
				androidMethd.onPurchase ("Cash", mPequip.getSellPrice (), 0);
				androidMethd.onUse ("Sell:" + mPequip.getEquipData ().mName, 1);
				androidMethd.onEvent ("sell", "name," + mPequip.getEquipData ().mName);
				// Same scan for equipment, over the cap, vest, gloves, trousers and boots slots,
				// stopping at the first match.
				if (mPequip.mIsUsed) {

					//delete used equip
					for (int i = 0; i < PlayerData.mListRole.Count; i++) {
						

						if (PlayerData.mListRole [i].mCurUsedCap == mPequip.mId) {
							PlayerData.mListRole [i].mCurUsedCap = -1;
							break;
						}
						else if (PlayerData.mListRole [i].mCurUsedVest == mPequip.mId) {
							PlayerData.mListRole [i].mCurUsedVest = -1;
							break;
						}
						else if (PlayerData.mListRole [i].mCurUsedGloves == mPequip.mId) {
							PlayerData.mListRole [i].mCurUsedGloves = -1;
							break;
						}
						else if (PlayerData.mListRole [i].mCurUsedTrousers == mPequip.mId) {
							PlayerData.mListRole [i].mCurUsedTrousers = -1;
							break;
						}
						else if (PlayerData.mListRole [i].mCurUsedBoots == mPequip.mId) {
							PlayerData.mListRole [i].mCurUsedBoots = -1;
							break;
						}
					}
				}
				PlayerData.mListEquip.Remove (mPequip.mId);
			}
			// Set before keyExit so the callback fired by Exit after the close tween reports the
			// sale; the save runs now, not when the box closes.
			mselled = true;
			keyExit ();
			PlayerData.savtoFile ();
		}

		public void setIcon(Sprite sp)
		{
			if (mCanvas == null) {
				mCanvas=transform.FindChild ("Canvas").gameObject;
			}
			Image img=mCanvas.transform.FindChild ("img_equipbox_1").FindChild ("img_mission_bg").GetComponent<Image> ();
			img.sprite = sp;
		}

		public void setPrice(float price)
		{

			if (mCanvas == null) {
				mCanvas=transform.FindChild ("Canvas").gameObject;
			}
			Text txt=mCanvas.transform.FindChild("btn_sell2").FindChild("txt_sell").GetComponent<Text>();
			// Concatenating with an empty string turns the float into text, so 120 shows as 120
			// and 12.5 as 12.5.
			txt.text = "" + price;

		}

		public void setName(string name)
		{

			if (mCanvas == null) {
				mCanvas=transform.FindChild ("Canvas").gameObject;
			}
			Text txt=mCanvas.transform.FindChild ("txt_equipgun_1").GetComponent<Text> ();
			txt.text = name;

		}

		public void Exit()
		{
			
			AdsScript.DisBanner ();
			if (mExitCallback != null) {
				// The callback runs before the box is destroyed and before unused assets are
				// unloaded.
				mExitCallback.Invoke(mselled);
			}
			GameObject.Destroy (gameObject);
			Resources.UnloadUnusedAssets ();
		}
	}
}
