/*
 * Runs the arsenal shop screen. It gathers the weapons and equipment in Config whose BuyType is
 * not negative, shows them two per row in a ScrollList, and fills a detail panel for the picked
 * item. Start hooks the list and buttons to this view, slides the header and detail panel in, and
 * opens the weapon page. Tapping a slot sets mcurSelectedIdx, which updateSelected and keyBuy both
 * use as an index into whichever list mPageidx names. Leaving fades every UI element on the canvas
 * out; when the fade of img_arsenalbg_1 ends, the view calls UIManager.loadView and then hands
 * mNextView to setNextView.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using lormeRel;

namespace ixbeNex
{
	/// <summary>
	/// A BaseUI screen whose state lives in the fields below; all of it is rebuilt from Config and
	/// PlayerData, and nothing is passed in from outside.
	/// </summary>
	public class ArsenalView : BaseUI
	{
		/// <summary>
		/// Tab pages. Start wires buttons only for weapon and equip, and numberOfList gives
		/// upgrade_page_items 0 rows.
		/// </summary>
		public enum arseal_page
		{
			upgrade_page_weapon=0,
			upgrade_page_equip,
			upgrade_page_items,
		}
		GameObject mCanvas;
		ScrollList mList;
		/// <summary>
		/// Filled by updateData. A position in this list is the cidx stored in
		/// ArsealCellData.mUserData and later used as mcurSelectedIdx, so refilling the list
		/// changes what a stored index points at.
		/// </summary>
		List<structWeapon> listWeapon=new List<structWeapon>();
		List<structEquip> listEquip=new List<structEquip>();
		/// <summary>
		/// Decides which list every index-based method reads. Only keyPages sets it.
		/// </summary>
		arseal_page mPageidx;
		/// <summary>
		/// The slot object currently drawn with the highlighted box, kept so that IconTouched can
		/// switch it back to the plain box.
		/// </summary>
		GameObject mSelectedItems;
		/// <summary>
		/// List index of the highlighted slot. scrollListItem compares each cidx with it, so a
		/// recycled row shows the highlight on the right slot.
		/// </summary>
		int mSelectedCellIdx=0;
		/// <summary>
		/// Stays -1 only until Start calls keyPages, which resets it to 0. keyBuy and
		/// updateSelected index the lists with it.
		/// </summary>
		int mcurSelectedIdx=-1;

		/// <summary>
		/// Passed to UIManager.setNextView after the exit fade ends. keyToEquip sets it to
		/// ui_view_arsenal and keyBack to ui_view_none.
		/// </summary>
		ui_view mNextView = ui_view.ui_view_none;

		// Use this for initialization
		void Awake()
		{
			// Filling the lists in Awake means they exist before Start calls keyPages, which
			// reloads the scroll list from them.
			updateData ();
		}

		public void updateData()
		{
			// Clearing first stops a repeat call from adding every entry twice. The order follows
			// the enumeration order of the Config dictionaries.
			listEquip.Clear ();
			listWeapon.Clear ();
			foreach(KeyValuePair<int, structWeapon> kvp in Config.mWeapons)
			{
				structWeapon wp = kvp.Value;
				// A negative BuyType keeps the item out of the shop. keyBuy treats 0 as paid in
				// Gold and any other value as paid in Diamond.
				if(wp.BuyType>=0)
				{
					listWeapon.Add(wp);
				}
			}

			foreach(KeyValuePair<int, structEquip> kvp in Config.mEquips)
			{
				if(kvp.Value.BuyType>=0)
				{
					listEquip.Add(kvp.Value);
				}
			}
		}

		void Start()
		{
			mCanvas = transform.FindChild ("Canvas").gameObject;
			mList = mCanvas.transform.FindChild ("ListView").GetComponent<ScrollList> ();
			// The list's own cellNumber and tabCellAtIndex handlers come off before this view's
			// are added, so only numberOfList and scrollListItem answer the row count and cell
			// requests.
			mList.fCellNumber-=mList.cellNumber;
			mList.fcellAtIndex-=mList.tabCellAtIndex;
			mList.fCellNumber+=numberOfList;
			mList.fcellAtIndex+=scrollListItem;
			mList.fcellTouched+=cellTouched;


			// This button and the one below open the same shop dialog. That dialog refreshes both
			// currency texts when it closes.
			Button shopbtn=mCanvas.transform.FindChild("img_arsenalbg_1").FindChild("img_gold_1").FindChild("img_gold_3").GetComponent<Button>();
			shopbtn.onClick.AddListener(keyShopDialog);


			Button equipshopbtn=mCanvas.transform.FindChild("img_arsenalbg_1").FindChild("img_gold_1").FindChild("img_gold_1 (1)").FindChild("img_gold_2").GetComponent<Button>();
			equipshopbtn.onClick.AddListener(keyShopDialog);

			Button weaponbtn=mCanvas.transform.FindChild("img_arsenalbg_1").FindChild("btn_arsenalweapon_1").GetComponent<Button>();
			Button equipbtn=mCanvas.transform.FindChild("img_arsenalbg_1").FindChild("btn_arsenalequip_1").GetComponent<Button>();
			// Each tab button calls keyPages, which resets the selection to the first item of the
			// new page.
			weaponbtn.onClick.AddListener(()=>
			{
				keyPages(arseal_page.upgrade_page_weapon);
			});
			
			equipbtn.onClick.AddListener(()=>
			{
				keyPages(arseal_page.upgrade_page_equip);
			});


			RectTransform topLeft=mCanvas.transform.FindChild("img_arsenalbg_1").FindChild("img_gold_1").GetComponent<RectTransform>();
			RectTransform topRitht=mCanvas.transform.FindChild("img_arsenalbg_1").FindChild("img_arsenalbg_2").GetComponent<RectTransform>();

			// Each header block moves 100 units up and then tweens back to its first y over 0.5s,
			// which makes it slide in. For example, y 300 becomes 400 and tweens back to 300.
			Vector3 v3toplef=topLeft.localPosition;
			v3toplef.y+=100;
			topLeft.localPosition=v3toplef;
			Vector3 v3topri=topRitht.localPosition;
			v3topri.y+=100;
			topRitht.localPosition=v3topri;
			topLeft.DOLocalMoveY(v3toplef.y-100 , 0.5f);
			topRitht.DOLocalMoveY(v3topri.y-100 , 0.5f);


			RectTransform equipView = mCanvas.transform.FindChild ("img_arsenalbg_1").FindChild ("txt_equipmentdata").GetComponent<RectTransform>();
			Vector3 v3 = equipView.localPosition;
			// The detail panel slides in the same way, from 500 units to the right.
			v3.x += 500;
			equipView.localPosition = v3;
			equipView.DOLocalMoveX(v3.x-500 , 0.5f);

			Button buyBtn=mCanvas.transform.FindChild("img_arsenalbg_1").FindChild("txt_equipmentdata").FindChild("bnt_bagbuy_1").GetComponent<Button>();
			Button buyItemBtn=mCanvas.transform.FindChild("img_arsenalbg_1").FindChild("txt_equipmentdata").FindChild("btn_buyBomb").GetComponent<Button>();
			// The btn_buyBomb button leaves for the equip view instead of buying anything.
			buyItemBtn.onClick.AddListener(keyToEquip);
			buyBtn.onClick.AddListener (keyBuy);


			Button backbtn=mCanvas.transform.FindChild("img_arsenalbg_1").FindChild("img_gold_1").FindChild("btn_gold_1").GetComponent<Button>();
			backbtn.onClick.AddListener (keyBack);

			// Needs mList to be assigned above, because keyPages reloads the list and fills the
			// detail panel.
			keyPages (arseal_page.upgrade_page_weapon);
			updateGold ();
			updateCrystal ();


			// The gift dialog opens while PlayerData reports that weapon 10 is not owned. Its
			// callback only refreshes the gold text.
			if (!PlayerData.isGetWeapon (10)) 
			{
				GameObject giftDialog=Instantiate(Resources.Load<GameObject>("Prefabs/"+Config.mResRoottPath+"UI_shopgift"));
				GiftDialog dialog=giftDialog.GetComponent<GiftDialog>();
				dialog.mCallBack=packageCallBack;
			}



		}

		void packageCallBack()
		{
			updateGold ();
		}





		void keyShopDialog()
		{
			GameObject shopDialog=Instantiate(Resources.Load<GameObject>("Prefabs/"+Config.mResRoottPath+"UI_shop1"));
			ShopDialog dialog=shopDialog.GetComponent<ShopDialog>();
			dialog.mCallBack+=shopDialogExit;
			Camera.main.SendMessage ("playClickSound");
		}
		
		void shopDialogExit()
		{
			updateGold ();
			updateCrystal ();
		}


		void Update()
		{
			// Checked every frame. When Config.mupdateBuy is set and mcurBuyidx is 8 or more, a
			// Spine success animation is spawned and destroyed after 2.4s.
			if (Config.mupdateBuy) 
			{
				if(Config.mcurBuyidx>=8)
				{
					GameObject successPrefab = Resources.Load<GameObject> ("Prefabs/buy_inShopSuccess");
					
					GameObject successObj = Instantiate (successPrefab);
					Spine.Unity.SkeletonGraphic shopSuccess = successObj.GetComponent<Spine.Unity.SkeletonGraphic> ();
					// The object is parented first and then zeroed, so it sits at the canvas
					// origin.
					successObj.transform.parent = mCanvas.transform;
					successObj.transform.localPosition = Vector3.zero;

					if(Config.mcurBuyidx>=8)
					{
						shopSuccess.startingAnimation="buy2";
					}
					else
					{
						shopSuccess.startingAnimation="buy1";
					}

					// Initialize(true) rebuilds the skeleton, so the startingAnimation set above
					// is the one that plays.
					shopSuccess.Initialize (true);
					Destroy (successObj, 2.4f);
				}
			}
		}

		void actionIn()
		{
			
		}

		/// <summary>
		/// Rows hold two items each, so the row count is half the list length, rounded up. With 7
		/// weapons this gives 4 rows, showing indices 0 to 6. The items page and any other page
		/// have 0 rows.
		/// </summary>
		int numberOfList()
		{
			if(mPageidx==arseal_page.upgrade_page_weapon)
			{
				return (listWeapon.Count+1)/2;
			}
			else if(mPageidx==arseal_page.upgrade_page_equip)
			{
				return (listEquip.Count+1)/2;
			}
			return 0;
		}

		void keyToEquip()
		{
			// The equip view is set as the next view right away. mNextView is written after
			// actionExit has started, which still works because actionExitCallBack reads it only
			// when the 0.5s fade ends.
			UIManager manager=Camera.main.GetComponent<UIManager>();
			manager.setNextView(ui_view.ui_view_equip);
			actionExit ();
			mNextView = ui_view.ui_view_arsenal;
			Camera.main.SendMessage ("playClickSound");
		}


		void shodialogBuyCallback()
		{
			updateGold ();
			updateCrystal ();
		}



		void keyBuy()
		{
			// Uses the item at mcurSelectedIdx on the current page. Any page other than the weapon
			// page goes to the equip branch.
			if(mPageidx==arseal_page.upgrade_page_weapon)
			{
				structWeapon wp=listWeapon[mcurSelectedIdx];
				// When funds are short, the shop dialog opens with a toast and an error sound, and
				// the method returns before anything is charged or added.
				if(wp.BuyType==0)
				{
					if(PlayerData.Gold<wp.Price)
					{
						GameObject shopDialog=Instantiate(Resources.Load<GameObject>("Prefabs/"+Config.mResRoottPath+"UI_shop1"));
						ShopDialog dialog=shopDialog.GetComponent<ShopDialog>();
						dialog.mCallBack+=shodialogBuyCallback;
						dialog.setInitToast("need more cash");
						Camera.main.SendMessage ("playSoundError");
						return;
					}

					// The price is deducted before addWeapon and savtoFile, so the saved file
					// holds both the new balance and the new weapon.
					PlayerData.Gold-=wp.Price;
					updateGold();
					// Gold spends are reported through onUse, while Diamond spends go through
					// onPurchase with the item name and a quantity of 1.
					androidMethd.onUse("Cash",wp.Price);
				}
				else
				{
					if(PlayerData.Diamond<wp.Price)
					{
						GameObject shopDialog=Instantiate(Resources.Load<GameObject>("Prefabs/"+Config.mResRoottPath+"UI_shop1"));
						ShopDialog dialog=shopDialog.GetComponent<ShopDialog>();
						dialog.mCallBack+=shodialogBuyCallback;
						dialog.setInitToast("need more gold");
						Camera.main.SendMessage ("playSoundError");
						return;

					}

					PlayerData.Diamond-=wp.Price;
					updateCrystal();
					androidMethd.onPurchase(wp.mName,1,wp.Price);
				}

				PlayerData.addWeapon(wp.mId);
				PlayerData.savtoFile();
				androidMethd.onEvent("arsenalBuy","param,"+wp.mName);
                // The toast text depends on Config.resType: two Chinese variants, with English for
                // every other value.
                if (Config.resType == res_Location.res_Location_cht)
                    ShowToast((RectTransform)mCanvas.transform, "成功購買:" + wp.mName, Color.white, "UITexture/toast_0", 20);
                else if (Config.resType == res_Location.res_Location_ch)
                    ShowToast((RectTransform)mCanvas.transform, "购买成功:" + wp.mName, Color.white, "UITexture/toast_0", 20);
                else
                    ShowToast((RectTransform)mCanvas.transform, "you have got:" + wp.mName, Color.white, "UITexture/toast_0", 20);
            }
			else
			{
				// This branch mirrors the weapon branch, but for listEquip and addEquip.
				structEquip ep=listEquip[mcurSelectedIdx];
				if(ep.BuyType==0)
				{
					if(PlayerData.Gold<ep.Price)
					{
						GameObject shopDialog=Instantiate(Resources.Load<GameObject>("Prefabs/"+Config.mResRoottPath+"UI_shop1"));
						ShopDialog dialog=shopDialog.GetComponent<ShopDialog>();
						dialog.mCallBack+=shodialogBuyCallback;
						dialog.setInitToast("need more cash");
						Camera.main.SendMessage ("playSoundError");
						return;
						
					}
					
					PlayerData.Gold-=ep.Price;
					updateGold();
					androidMethd.onUse("Cash",ep.Price);
				}
				else
				{
					if(PlayerData.Diamond<ep.Price)
					{
						GameObject shopDialog=Instantiate(Resources.Load<GameObject>("Prefabs/"+Config.mResRoottPath+"UI_shop1"));
						ShopDialog dialog=shopDialog.GetComponent<ShopDialog>();
						dialog.mCallBack+=shodialogBuyCallback;
						dialog.setInitToast("need more gold");
						Camera.main.SendMessage ("playSoundError");
						return;
						
					}
					
					PlayerData.Diamond-=ep.Price;
					updateCrystal();
					androidMethd.onPurchase(ep.mName,1,ep.Price);
				}

				PlayerData.addEquip(ep.mId);
				PlayerData.savtoFile();
				androidMethd.onEvent("arsenalBuy","param,"+ep.mName);
                if (Config.resType == res_Location.res_Location_cht)
                    ShowToast((RectTransform)mCanvas.transform, "成功購買:" + ep.mName, Color.white, "UITexture/toast_0", 20);
                else if (Config.resType == res_Location.res_Location_ch)
                    ShowToast((RectTransform)mCanvas.transform, "购买成功:" + ep.mName, Color.white, "UITexture/toast_0", 20);
                else
                    ShowToast((RectTransform)mCanvas.transform, "you have got:" + ep.mName, Color.white, "UITexture/toast_0", 20);
            }
			// Reached only after a successful purchase on either page. The success effect is
			// centred on the canvas and destroyed after 1.7s.
			Camera.main.SendMessage ("playClickSound");
			GameObject successPrefab = Resources.Load<GameObject> ("Prefabs/buy_ItemSuccess");
			
			GameObject successObj = Instantiate (successPrefab);
			successObj.transform.parent = mCanvas.transform;
			successObj.transform.localPosition = Vector3.zero;
			Destroy (successObj, 1.7f);
		}

		/// <summary>
		/// Builds row idx. The two slots map to list indices idx*2 and idx*2+1, so row 3 shows
		/// items 6 and 7; a slot past the end of an odd-length list is hidden.
		/// </summary>
		public GameObject scrollListItem(TabviewView tabview,int idx)
		{
			// Reuses a recycled row when the tabview has one; otherwise it clones mList.mCellItem.
			GameObject cell = tabview.dequeueCell ();
			if (cell == null) {
				cell = GameObject.Instantiate (mList.mCellItem);
			}
			for (int slot = 0; slot<2; slot++) {
				int cidx=idx*2+slot;
				Transform itemBg=cell.transform.FindChild("item"+(slot+1));
				itemBg.gameObject.SetActive(cidx<(mPageidx==arseal_page.upgrade_page_weapon?listWeapon.Count:listEquip.Count));
				if(!itemBg.gameObject.activeSelf)
				{
					continue;
				}
				ArsealCellData celldata=itemBg.GetComponent<ArsealCellData>();
				// The ArsealCellData component and the click listener are added only the first
				// time a slot is used, so recycled cells don't pile up listeners. The listener
				// reads mUserData when clicked, so it follows whatever item the slot shows now.
				if(celldata==null)
				{
					celldata=itemBg.gameObject.AddComponent<ArsealCellData>();
					Button btn=itemBg.GetComponent<Button>();
					btn.onClick.AddListener(()=>
                    {
                        IconTouched(itemBg.gameObject);
                    });
				}

				if(mPageidx==arseal_page.upgrade_page_weapon)
				{
					structWeapon wp=listWeapon[cidx];
					celldata.mCllItemIdx=idx;
					celldata.mUserData=cidx;
					Image icon=itemBg.FindChild("icon").GetComponent<Image>();
					icon.sprite=Resources.Load<Sprite>(wp.mIcon);
					// Weapon icons are tilted by -20 degrees. The equip branch sets the rotation
					// back to zero because the same recycled cells serve both pages.
					icon.rectTransform.localRotation=Quaternion.Euler(new Vector3(0,0,-20));
				}
				else if(mPageidx==arseal_page.upgrade_page_equip)
				{
					structEquip ep=listEquip[cidx];
					celldata.mCllItemIdx=idx;
					celldata.mUserData=cidx;
					Image icon=itemBg.FindChild("icon").GetComponent<Image>();
					icon.rectTransform.localRotation=Quaternion.Euler(Vector3.zero);
					icon.sprite=Resources.Load<Sprite>(ep.mIcon);
				}
				Image img=itemBg.GetComponent<Image>();
				// Besides drawing the highlight, this records the slot in mSelectedItems so the
				// next tap can clear it.
				if(cidx==mSelectedCellIdx)
				{
					img.sprite=Resources.Load<Sprite>("UITexture/upgrade/upgrade_box_1");
					mSelectedItems=itemBg.gameObject;
				}
				else
				{
					img.sprite=Resources.Load<Sprite>("UITexture/upgrade/upgrade_box_2");
				}

				
			}
			return cell;
		}

		public void IconTouched(GameObject obj)
		{
			
			// Clears the previous highlight before the new one is drawn, so at most one slot is
			// marked through this field.
			if (mSelectedItems != null)
			{
				mSelectedItems.GetComponent<Image>().sprite = Resources.Load<Sprite>("UITexture/upgrade/upgrade_box_2");
			}
			Image img=obj.GetComponent<Image>();
			ArsealCellData celldata=obj.GetComponent<ArsealCellData>();
			mSelectedItems=obj;
			// Both selection indices take the list index that scrollListItem wrote into mUserData.
			mSelectedCellIdx=celldata.mUserData;
			mcurSelectedIdx=mSelectedCellIdx;
			img.sprite=Resources.Load<Sprite>("UITexture/upgrade/upgrade_box_1");
			updateSelected ();
			Camera.main.SendMessage ("playClickSound");
		}



		/// <summary>
		/// Subscribed to fcellTouched in Start. Selection happens through the slot buttons, which
		/// call IconTouched.
		/// </summary>
		public void cellTouched(GameObject cell,int idx)
		{

		}
		public void updateSelected()
		{
			// Fills the panel for mcurSelectedIdx. The weapon page shows the four weapon stats and
			// hides defense, movement and health; the equip page does the reverse.
			mCanvas.transform.FindChild ("img_arsenalbg_1").FindChild ("txt_equipmentdata").gameObject.SetActive (true);
			Image img=mCanvas.transform.FindChild ("img_arsenalbg_1").FindChild ("img_arsenalbg_4").FindChild ("img_arsenalgun_1").GetComponent<Image>();
			Text txtName=mCanvas.transform.FindChild ("img_arsenalbg_1").FindChild ("img_arsenalbg_4").FindChild ("txt_equipgun_1").GetComponent<Text>();
			Text txtdescpt=mCanvas.transform.FindChild ("img_arsenalbg_1").FindChild ("txt_equipmentdata").FindChild ("txt_bag_2").GetComponent<Text>();

			img.gameObject.SetActive (true);
			txtName.gameObject.SetActive (true);

            if (mPageidx==arseal_page.upgrade_page_weapon)
			{
				structWeapon wp = listWeapon[mcurSelectedIdx];
				img.sprite=Resources.Load<Sprite>(wp.mIcon);
				txtName.text=wp.mName;
				txtdescpt.text=wp.mDescrib;
				mCanvas.transform.FindChild ("img_arsenalbg_1").FindChild ("txt_equipmentdata").FindChild ("img_defense").gameObject.SetActive (false);
				mCanvas.transform.FindChild ("img_arsenalbg_1").FindChild ("txt_equipmentdata").FindChild ("img_movement").gameObject.SetActive (false);
				mCanvas.transform.FindChild ("img_arsenalbg_1").FindChild ("txt_equipmentdata").FindChild ("img_health").gameObject.SetActive (false);

				GameObject num=mCanvas.transform.FindChild ("img_arsenalbg_1").FindChild ("txt_equipmentdata").FindChild ("img_number2").gameObject;
				GameObject replace=mCanvas.transform.FindChild ("img_arsenalbg_1").FindChild ("txt_equipmentdata").FindChild ("img_replace2").gameObject;
				GameObject speed=mCanvas.transform.FindChild ("img_arsenalbg_1").FindChild ("txt_equipmentdata").FindChild ("img_speed2").gameObject;
				GameObject att=mCanvas.transform.FindChild ("img_arsenalbg_1").FindChild ("txt_equipmentdata").FindChild ("img_hit2").gameObject;
				num.SetActive (true);
				replace.SetActive (true);
				speed.SetActive (true);
				att.SetActive (true);

				Text t_num = num.transform.FindChild ("txt_number22").GetComponent<Text>();
				Text t_replace = replace.transform.FindChild ("txt_replace22").GetComponent<Text>();
				Text t_speed = speed.transform.FindChild ("txt_speed22").GetComponent<Text>();
				Text t_att = att.transform.FindChild ("txt_hit22").GetComponent<Text>();

				t_att.text = "" + wp.Atk;

				t_speed.text = ""+wp.FireRate;
				t_replace.text = "" +wp.BulletTime;
				t_num.text = ""+wp.BulletNUm;

				Image img1=mCanvas.transform.FindChild ("img_arsenalbg_1").FindChild ("txt_equipmentdata").FindChild ("golfIcon").GetComponent<Image>();
				// The currency icon follows BuyType, so it matches the currency that keyBuy will
				// charge.
				if(wp.BuyType==0)
				{
					img1.sprite=Resources.Load<Sprite>("UITexture/battle/battle_gold_1");
				}
				else
				{
					img1.sprite=Resources.Load<Sprite>("UITexture/battle/battle_gold_2");
				}
				Text price=mCanvas.transform.FindChild ("img_arsenalbg_1").FindChild ("txt_equipmentdata").FindChild ("txt_bar_1").GetComponent<Text>();
				price.text=""+wp.Price;
			}
			else if(mPageidx==arseal_page.upgrade_page_equip)
			{
				structEquip ep = listEquip[mcurSelectedIdx];
				img.sprite=Resources.Load<Sprite>(ep.mIcon);
				txtName.text=ep.mName;
				txtdescpt.text=ep.mDescrib;

				GameObject num=mCanvas.transform.FindChild ("img_arsenalbg_1").FindChild ("txt_equipmentdata").FindChild ("img_number2").gameObject;
				GameObject replace=mCanvas.transform.FindChild ("img_arsenalbg_1").FindChild ("txt_equipmentdata").FindChild ("img_replace2").gameObject;
				GameObject speed=mCanvas.transform.FindChild ("img_arsenalbg_1").FindChild ("txt_equipmentdata").FindChild ("img_speed2").gameObject;
				GameObject att=mCanvas.transform.FindChild ("img_arsenalbg_1").FindChild ("txt_equipmentdata").FindChild ("img_hit2").gameObject;
				num.SetActive (false);
				replace.SetActive (false);
				speed.SetActive (false);
				att.SetActive (false);

				GameObject def=mCanvas.transform.FindChild ("img_arsenalbg_1").FindChild ("txt_equipmentdata").FindChild ("img_defense").gameObject;
				GameObject move=mCanvas.transform.FindChild ("img_arsenalbg_1").FindChild ("txt_equipmentdata").FindChild ("img_movement").gameObject;
				GameObject hp=mCanvas.transform.FindChild ("img_arsenalbg_1").FindChild ("txt_equipmentdata").FindChild ("img_health").gameObject;
				def.SetActive (true);
				move.SetActive (true);
				hp.SetActive (true);

				// The equip stats reuse the txt_replace22, txt_speed22 and txt_hit22 child names
				// under the defense, movement and health groups.
				Text t_replace = def.transform.FindChild ("txt_replace22").GetComponent<Text>();
				Text t_speed = move.transform.FindChild ("txt_speed22").GetComponent<Text>();
				Text t_att = hp.transform.FindChild ("txt_hit22").GetComponent<Text>();
				t_replace.text = ""+ep.Defense;
				t_speed.text = ""+ep.MoveMole;
				t_att.text = ""+ep.AddHp;

				Image img1=mCanvas.transform.FindChild ("img_arsenalbg_1").FindChild ("txt_equipmentdata").FindChild ("golfIcon").GetComponent<Image>();
				if(ep.BuyType==0)
				{
					img1.sprite=Resources.Load<Sprite>("UITexture/battle/battle_gold_1");
				}
				else
				{
					img1.sprite=Resources.Load<Sprite>("UITexture/battle/battle_gold_2");
				}
				Text price=mCanvas.transform.FindChild ("img_arsenalbg_1").FindChild ("txt_equipmentdata").FindChild ("txt_bar_1").GetComponent<Text>();
				price.text=""+ep.Price;

			}
			// Setting alpha to 0 and tweening it to 1 over 0.5s fades the large icon in on every
			// selection.
			Color color=img.color;
			color.a=0;
			img.color=color;
			img.DOFade(1,0.5f);
		}
		public void keyPages(arseal_page pageidx)
		{
			// The selection is reset to index 0 before reloadData, so scrollListItem highlights
			// the first slot and updateSelected shows the same item.
			mcurSelectedIdx = 0;
			mSelectedCellIdx = 0;
			mPageidx=pageidx;
			mList.reloadData ();
			updateSelected ();
			Camera.main.SendMessage ("playClickSound");
			if(pageidx==arseal_page.upgrade_page_weapon)
			{
				androidMethd.onEvent("ArsenalPageWeapon","param,1");
			}
			else
			{
				// Every page that is not the weapon page, the items page included, logs the equip
				// page event.
				androidMethd.onEvent("ArsenalPageEquip","param,1");
			}
		}

		public void updateGold()
		{

			// Gold is shown under img_gold_1 (1), while Diamond uses txt_strength_1 (1) directly
			// under img_gold_1.
			Text txtGold = mCanvas.transform.FindChild ("img_arsenalbg_1").FindChild ("img_gold_1").FindChild ("img_gold_1 (1)").FindChild ("txt_strength_3").GetComponent<Text>();
			txtGold.text = "" + PlayerData.Gold;
		}

		public void updateCrystal()
		{
			Text txtCrystal = mCanvas.transform.FindChild ("img_arsenalbg_1").FindChild ("img_gold_1").FindChild ("txt_strength_1 (1)").GetComponent<Text>();
			txtCrystal.text = "" + PlayerData.Diamond;

		}


		public void keyBack()
		{
			// The city view is set as the next view right away, and mNextView is cleared, so
			// actionExitCallBack later passes ui_view_none.
			UIManager manager=Camera.main.GetComponent<UIManager>();
			manager.setNextView(ui_view.ui_view_city);
			mNextView = ui_view.ui_view_none;
			actionExit ();
			Camera.main.SendMessage ("playClickSound");
		}





		#region actions
		void actionExit()
		{

			// Turning off the EventSystem blocks further UI input while the fade runs.
			GameObject.Find ("EventSystem").SetActive(false);
			// The fade starts at the canvas root and walks every descendant.
			childrenFadeOut (mCanvas.GetComponent<RectTransform>());
		}

		/// <summary>
		/// Fades every node under trs over 0.5s: its Image, else its Text; a node with neither, such
		/// as the canvas root, is passed over. Only the tween on img_arsenalbg_1 finishes the exit,
		/// so that object must keep an Image.
		/// </summary>
		void childrenFadeOut(RectTransform trs)
		{
			Image img=trs.GetComponent<Image>();
			if(img)
			{
				Tweener t = img.DOFade(0, 0.5f);
				if(trs.gameObject.name=="img_arsenalbg_1")
				{
					t.OnComplete(actionExitCallBack);
				}
			}
			else
			{
				Text txt=trs.GetComponent<Text>();
				if(txt)
				{
					txt.DOFade(0,0.5f);
				}
			}

			for (int i = 0; i < trs.childCount; i++) 
			{
				childrenFadeOut(trs.GetChild(i)as RectTransform);
			}
			
		}

		void actionExitCallBack()
		{
			// Runs only from the img_arsenalbg_1 fade. It calls loadView first and then
			// setNextView with the value that keyBack or keyToEquip left in mNextView.
			UIManager manager=Camera.main.GetComponent<UIManager>();
			manager.loadView();
			manager.setNextView(mNextView);

		}


		#endregion
		
	}
}
