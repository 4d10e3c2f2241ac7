/*
 * Runs the achievement screen. Start replaces the scroll list's data callbacks with this class's,
 * slides the header panels in and hooks up the buttons. The list asks numberOfList for its row
 * count and scrollListItem to fill each row's three cells from Config.mAchives and the player's
 * stored progress. Touching a finished cell claims its reward through IconTouched, which stores a
 * negative marker so later binds show the cell as done. keyBack recomputes the global
 * pending-achievement flag before returning to the city view.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace ixbeNex {
	public class Achivement : MonoBehaviour {
		public Canvas mCancas;

		private ScrollList mList;
	
		// Use this for initialization
		void Start () {
			mList = mCancas.transform.FindChild ("ListView").GetComponent<ScrollList>();
			// The list's own default callbacks are removed before this screen's are added, so
			// reloadData uses only numberOfList and scrollListItem.
			mList.fCellNumber -= new TabviewView.cellNumberCountForTabview(mList.cellNumber);
			mList.fcellAtIndex -= new TabviewView.objectCellAtIdx (mList.tabCellAtIndex);
			mList.fCellNumber += new TabviewView.cellNumberCountForTabview (numberOfList);
			mList.fcellAtIndex += new TabviewView.objectCellAtIdx (scrollListItem);
			mList.fcellTouched += new TabviewView.onTabCellTouched (cellTouched);
			mList.reloadData();

			RectTransform roleTr = (RectTransform)mCancas.transform.FindChild ("img_role");
			RectTransform goldTr1 = (RectTransform)mCancas.transform.FindChild ("img_gold_1");
			Vector3 pos1 = roleTr.localPosition;
			// Both panels are first pushed 200 units up and then tweened back to their original
			// height over 0.3 seconds, so pos1.y - 200 is where they started.
			pos1.y+=200;
			roleTr.localPosition=pos1;
			Vector3 pos2 = goldTr1.localPosition;
			pos2.y += 200;
			goldTr1.localPosition = pos2;

			roleTr.DOLocalMoveY (pos1.y - 200, 0.3f);
			goldTr1.DOLocalMoveY (pos2.y - 200, 0.3f);

			Button gameplayBtn = mCancas.transform.FindChild ("btnGameplay").GetComponent<Button> ();
			gameplayBtn.onClick.AddListener (keyGamePlay);
			// The back button is a child of the gold panel.
			GameObject backBtn=mCancas.transform.FindChild ("img_gold_1").FindChild ("btn_gold_1").gameObject;
			Button button = backBtn.GetComponent<Button> ();
			button.onClick.AddListener(keyBack);

			updateCrystal ();
			updateGold ();
			updateHeroPre ();
		}

		private void keyGamePlay()
		{
			Camera.main.SendMessage ("playClickSound");
			// When the player is not signed in, only the request flag is set and authentication
			// starts. Otherwise pending achievements are flushed before the achievement UI is
			// shown.
			if (!GoogleGameUtils.Authenticated) {
				GoogleGameUtils.requestAchivement = true;
				GoogleGameUtils.Authenticate ();
			} else {
				GoogleGameUtils.flushAchivement ();
				GoogleGameUtils.showAchimentUI ();
			}
		}

		private int numberOfList()
		{
			// Each row holds three achievements, so the count is Length / 3 plus one. For example,
			// 10 stored values give 1 + 3 = 4 rows; slots past the configured achievements are
			// hidden in scrollListItem.
			return 1 + lormeRel.PlayerData.mAchiveValues.Length / 3;
		}

		private GameObject scrollListItem(TabviewView tabview,int idx)
		{
			// A recycled row is reused when there is one; the cell template is instantiated only
			// when dequeueCell returns null.
			GameObject result = tabview.dequeueCell ();
			if (result == null) {
				result = GameObject.Instantiate (mList.mCellItem);
			}

			for (int i = 0; i < 3; ++i) {
				// This is the achievement index for slot i of row idx; for example, row 2 slot 1
				// is 7. Slots with no config entry are hidden.
				int pos = idx*3 + i;
				Transform trs = result.transform.FindChild("cell_item_" + i);
				if (!Config.mAchives.ContainsKey (pos)) {
					trs.gameObject.SetActive (false);
				}else{
					trs.gameObject.SetActive (true);
					AchiveCellData cellData = trs.GetComponent<AchiveCellData>();
					// The data component and click listener are added only the first time a cell
					// object is bound, so a reused cell never gets a second listener. The listener
					// reads mCllItemIdx, which is refreshed on every bind.
					if(cellData==null)
					{
						cellData = trs.gameObject.AddComponent<AchiveCellData>();
						GameObject fObj = trs.gameObject;
						Button btn = trs.GetComponent<Button>();
						btn.onClick.AddListener(delegate{IconTouched(fObj);});
					}

					cellData.mCllItemIdx = pos;
					Text nameTxt = trs.FindChild("name").GetComponent<Text>();
					Text descTxt = trs.FindChild("describ").GetComponent<Text>();
					Text progressTxt = trs.FindChild("txt_progress").GetComponent<Text>();
					bool isComplete = false;
					bool isDone = false;

					// Achievement id 18 stores its progress as a bit mask rather than a count.
					if(Config.mAchives[pos].mId==18)
					{
						int num = 0;
						int val = lormeRel.PlayerData.getAchiveValues(pos);

						// A negative stored value means the reward was already claimed
						// (IconTouched writes one). It is shown as full progress and done.
						if(val<0)
						{
							num = Config.mAchives[pos].Values;
							isDone = true;
							isComplete = false;
						}
						else
						{
							// Counts the set bits among the low 14 bits; for example, a value of
							// 11 (binary 1011) gives 3.
							for(int n = 0;n<14;++n)
							{
								int a=1<<n;
								if((val&a)>0){
									num++;
								}
							}

							// Progress is capped at the target so the text never exceeds it; 5 of
							// 4 shows 4/4 and marks the cell claimable.
							if(num>=Config.mAchives[pos].Values)
							{
								num = Config.mAchives[pos].Values;
								isComplete = true;
							}
						}
						progressTxt.text = num + "/" + Config.mAchives[pos].Values;
					}
					else
					{
						int num = lormeRel.PlayerData.getAchiveValues(pos);
						if(num<0)
						{
							isDone = true;
							num = Config.mAchives[pos].Values;
						}
						else if(num>=Config.mAchives[pos].Values)
						{
							num = Config.mAchives[pos].Values;
							isComplete = true;
						}

						progressTxt.text = num + "/" + Config.mAchives[pos].Values;
					}

					Image icomImg = trs.FindChild("icon").GetComponent<Image>();

					nameTxt.text = Config.mAchives[pos].mName;
					descTxt.text = Config.mAchives[pos].mDescrib;
					icomImg.sprite=Resources.Load<Sprite>(Config.mAchives[pos].mIcon);
					int rewardType = Config.mAchives[pos].mRewardType;

					Image rewardImg = trs.FindChild("Image").GetComponent<Image>();
					Text rewardTxt = rewardImg.transform.FindChild("Text").GetComponent<Text>();
					rewardTxt.text="X "+Config.mAchives[pos].RewadrNum;

					// Reward types 0 to 4 map to gift sprites; any other type leaves the prefab's
					// sprite unchanged.
					if(Config.mAchives[pos].mRewardType==0)
					{
						rewardImg.sprite=Resources.Load<Sprite>("UITexture/achievement/achievevment_gift_1");
					}else if(Config.mAchives[pos].mRewardType==1)
					{
						rewardImg.sprite = Resources.Load<Sprite>("UITexture/achievement/achievevment_gift_3");
					}else if(Config.mAchives[pos].mRewardType==2)
					{
						rewardImg.sprite = Resources.Load<Sprite>("UITexture/achievement/achievevment_gift_4");
					}
					else if(Config.mAchives[pos].mRewardType==3)
					{
						rewardImg.sprite = Resources.Load<Sprite>("UITexture/achievement/achievevment_gift_5");
					}
					else if(Config.mAchives[pos].mRewardType==4)
					{
						rewardImg.sprite = Resources.Load<Sprite>("UITexture/achievement/achievevment_gift_2");
					}
					rewardImg.SetNativeSize();
				
					GameObject animaObj = trs.FindChild("anima").gameObject;
					GameObject complateObj =trs.FindChild("complete").gameObject;

					// The anima object marks a claimable reward and the complete object a claimed
					// one. Both are hidden while in progress, which also clears state left on a
					// recycled cell.
					if(isComplete)
					{
						animaObj.SetActive(true);
						complateObj.SetActive(false);
					}
					else if(isDone){

						animaObj.SetActive(false);
						complateObj.SetActive(true);
					}
					else
					{
						animaObj.SetActive(false);
						complateObj.SetActive(false);
					}
				}
			}
			return result;
		}

		public void cellTouched(GameObject cell,int idx){

		}

		public void IconTouched(GameObject obj)
		{
			Camera.main.SendMessage ("playClickSound");
			AchiveCellData data = obj.GetComponent<AchiveCellData>();
			int idx = data.mCllItemIdx;
			// For id 18 the progress is the count of set bits in the mask, as the cell shows it.
			int val = lormeRel.PlayerData.getAchiveProgress (idx);
			// The reward is paid only when the target is reached; below it, the touch just plays
			// the click sound.
			if (val >= Config.mAchives [idx].Values) {
				//get reward
				int rewardType = Config.mAchives[idx].mRewardType;
				string rewardIcon=string.Empty;

				if(rewardType==0){
					lormeRel.PlayerData.Gold+=Config.mAchives[idx].RewadrNum;
					rewardIcon="UITexture/achievement/achievevment_gift_1";
				}else if(rewardType==1){
					lormeRel.PlayerData.Bomb1+=Config.mAchives[idx].RewadrNum;
					rewardIcon="UITexture/achievement/achievevment_gift_3";
				}else if(rewardType==2){
					lormeRel.PlayerData.Bomb2+=Config.mAchives[idx].RewadrNum;
					rewardIcon="UITexture/achievement/achievevment_gift_4";
				}else if(rewardType==3){
					lormeRel.PlayerData.HpNum+=Config.mAchives[idx].RewadrNum;
					rewardIcon="UITexture/achievement/achievevment_gift_5";
				}else if(rewardType==4){
					lormeRel.PlayerData.Diamond+=Config.mAchives[idx].RewadrNum;
					rewardIcon="UITexture/achievement/achievevment_gift_2";
				}

				// The large negative value marks the achievement as claimed, which scrollListItem
				// shows as done on its next bind. Saving right away stores the reward and the
				// marker together.
				lormeRel.PlayerData.setAvhiveValue(idx,-10000000);
				lormeRel.PlayerData.savtoFile();
				GameObject animaObj = obj.transform.FindChild("anima").gameObject;
				GameObject complateObj =obj.transform.FindChild("complete").gameObject;
				animaObj.SetActive(false);
				complateObj.SetActive(true);

				// The reward dialog is loaded from the prefab path under Config.mResRoottPath and
				// given the amount and icon. The header texts are then refreshed, since gold or
				// diamonds may have changed.
				GameObject alert=GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/"+Config.mResRoottPath+"UI_watchad"));
				DialogGet dialogGet = alert.GetComponent<DialogGet>();
				dialogGet.num=Config.mAchives[idx].RewadrNum;
				dialogGet.mRewardicom = rewardIcon;

				updateCrystal();
				updateGold();
			}
		}

		private void keyBack()
		{
			Config.hasAchivement = false;
			// Sets hasAchivement if any achievement's progress reaches its target, stopping at the
			// first match. Index 18 is first converted from its bit mask to a bit count.
			for(int i=0;i<Config.mAchives.Count;++i)
			{
				int val = lormeRel.PlayerData.getAchiveValues(i);
				if(i==18&&val>=0)
				{
					int num = val;
					val = 0;
					for(int n = 0;n<14;++n)
					{
						int a=1<<n;
						if((num&a)>0){
							val++;
						}
					}
				}
				if(Config.mAchives[i].Values<=val)
				{
					Config.hasAchivement=true;
					break;
				}
			}
			// Leaves this screen by queuing the city view and loading it through the camera's
			// UIManager.
			UIManager mUIManager=Camera.main.GetComponent<UIManager>();
			mUIManager.setNextView(ui_view.ui_view_city);
			mUIManager.loadView();
			Camera.main.SendMessage ("playClickSound");
		}

		private void updateCrystal(){
			// The diamond count is shown in a text inside the gold panel.
			Text crystalTxt = mCancas.transform.FindChild ("img_gold_1").FindChild ("txt_strength_1 (1)").GetComponent<Text> ();
			crystalTxt.text = string.Empty + lormeRel.PlayerData.Diamond;
		}
	
		private void updateGold(){
			Text goldTxt = mCancas.transform.FindChild ("img_gold_1").FindChild ("img_gold_1 (1)").FindChild ("txt_strength_3").GetComponent<Text> ();
			goldTxt.text = string.Empty + lormeRel.PlayerData.Gold;
		}

		private void updateHeroPre(){
			Image prgImg=mCancas.transform.FindChild ("img_role").FindChild ("role_blood_2").GetComponent<Image> ();
			Text levTxt = mCancas.transform.FindChild ("img_role").FindChild ("txt_lv_1").GetComponent<Text> ();

			// The fill is the current role's experience over its next-level experience; for
			// example, 30 of 120 gives 0.25.
			prgImg.fillAmount = (float)lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].Experience
				/ (float)lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].nextLevelExp ();

			// Level is stored from zero, so level 0 displays as LV. 1.
			levTxt.text = "LV. " + (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].Level + 1);
		}
	}
}
