/*
 * A mission-failed result screen. Start reports the failure with the level name and failure type,
 * and slides the title down and the NPC in. It hides the upgrade button for players below level 2,
 * then scores the level's three star tasks against the stats gathered in Config. Met tasks are
 * listed first with filled stars, unmet ones after with hollow stars, and the player data is
 * saved. The title's tween ends by revealing the score image. Back and Retry first offer a gift
 * dialog when weapon 25 is not owned, leaving the scene change to ExitGiftDialog once that dialog
 * calls back.
 */
using UnityEngine;


using UnityEngine.UI;
using lormeRel;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using DG.Tweening;


namespace ixbeNex
{
	public class SettlementFaild : MonoBehaviour {

		// Use this for initialization
		GameObject mCanvas;
		/// <summary>
		/// Records which button opened the gift dialog: 0 for back, 1 for retry. It starts at 0 by
		/// default.
		/// </summary>
		int keyBackFlag;
		void Start () {
			
			if (!Config.mMusicEnable) 
			{
				
					GetComponent<AudioSource> ().Stop();
			}



			androidMethd.onMissionFaild(Config.mLevelData[PlayerData.mCurFightLevel].mName,Config.faildType);

			mCanvas = transform.FindChild ("Canvas").gameObject;

			RectTransform titleRect = mCanvas.transform.FindChild ("Title").GetComponent<RectTransform> ();

			Vector3 pos = titleRect.localPosition;

			// The title is placed 175 units above its resting spot and tweened back down over 0.5
			// s. For example, a rest y of 200 starts it at 375.
			pos.y += 175f;

			titleRect.localPosition = pos;
			// scoreactive runs when the title lands, making the score image visible.
			Tweener tween1 = titleRect.DOLocalMoveY (pos.y - 175f, 0.5f).OnComplete (scoreactive);

			RectTransform npcRect = mCanvas.transform.FindChild ("npc").GetComponent<RectTransform> ();
			
			pos = npcRect.localPosition;
			
			// The NPC starts 300 units left of its resting x and slides back in over the same 0.5
			// s.
			pos.x -= 300f;
			npcRect.localPosition = pos;
			Tweener tween2 = npcRect.DOLocalMoveX (pos.x + 300f, 0.5f);

			if (PlayerData.OpenedLevel < 2) 
			{
			
				mCanvas.transform.FindChild ("btn_upgrade").gameObject.SetActive (false);
			}

			LevelData itemLevelData =Config.mLevelData [PlayerData.mCurFightLevel];

			int roleLevel = PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].Level;

			// After the first loop each entry holds -1 for a met task or the task id for an unmet
			// one. The second loop uses this to list the unmet tasks.
			int[] taskids = new int[]{-1,-1,-1};

			// starNum is the index of the next free star/task slot in the UI.
			int starNum = 0;
		
			for (int j = 0; j < 3; j++) 
			{
				levelStarTast task_info =Config.mStarTasks[itemLevelData.mTaskIds[j]];
		
				bool flag = false;

				switch (task_info.mType) 
				{
				case (int)star_task_type.star_task_type_passLevel:
					flag=true;
					break;
				case (int)star_task_type.star_task_type_savecivilianNum:
					if(Config.mSaveCivilianNum>=task_info.mValue)
					{
						flag=true;
					}
					break;
				case (int)star_task_type.star_task_type_hpPecent:
					// The HP fraction is scaled to percent before the compare. For example, 0.75
					// becomes 75, which meets a task value of 70.
					if(Config.mHpPecnet*100f>=task_info.mValue)
					{
						flag=true;
					}
					break;
				case (int)star_task_type.star_task_typ_monsterpass:
	 				if(Config.mPassedMonsterNum>=task_info.mValue)
					{
						flag=true;
					}
					break;
				case (int)star_task_type.star_task_type_opendoor:
					if(Config.mOpenHideDoor)
					{
						flag=true;
					}	
					break;
				case (int)star_task_type.star_task_usehandgun:
					if(Config.mKeepUseHandGun)
					{
						flag=true;
					}
					break;
				case (int)star_task_type.star_task_type_gettargetnum:

					int collectNum=0;
					// Counts are summed across every entry. For example, {1:2, 3:4} gives 6.
					foreach(KeyValuePair<int,int> item in Config.mCollectionNum)
					{
						collectNum+=item.Value;
					}
					if(task_info.mValue<=collectNum)
					{
						flag=true;
					}
					break;
					
				case (int)star_task_type.star_task_type_viphp:
					if(Config.mVipHpPecent*100f>=task_info.mValue)
					{
						flag=true;
					}
					break;
				default:
					break;
				}
				
				if(flag)
				{
					// Met tasks take slots from star0 upward, in the level's task order.
					Image sp =mCanvas.transform.FindChild("star"+starNum).GetComponent<Image>();

					Text t = mCanvas.transform.FindChild("task"+starNum).GetComponent<Text>();

					t.text = task_info.mDescrib;

					sp.sprite = Resources.Load<Sprite>("UITexture/settle/settle_star");

					starNum++;

				}else
				{
					
					taskids[j]=task_info.mId;
				}	
			}



			int realStarNum =starNum;

			// This pass continues from the slot where the first stopped, so unmet tasks fill the
			// slots after the met ones. If tasks 0 and 2 are met, slots 0 and 1 show them with
			// filled stars and slot 2 shows task 1 with a hollow star.
			for(int i=0;i<3;i++){

				if(taskids[i]>=0)
				{
					levelStarTast task_info =Config.mStarTasks[taskids[i]];

					Image sp =mCanvas.transform.FindChild("star"+starNum).GetComponent<Image>();
					
					Text t = mCanvas.transform.FindChild("task"+starNum).GetComponent<Text>();

					t.text = task_info.mDescrib;

					sp.sprite = Resources.Load<Sprite>("UITexture/settle/settle_star2");

					starNum++;
				}
			}



		



			Image score = mCanvas.transform.FindChild ("score").GetComponent<Image> ();

			// The score image starts at 2.5 times its size and shrinks to 1 after a 0.5 s delay.
			// That delay matches the title's slide, at whose end the hidden image is shown, so it
			// appears large and settles.
			score.rectTransform.localScale = score.rectTransform.localScale * 2.5f;

			Tweener tween = score.rectTransform.DOScale (1.0f, 0.3f).SetDelay (0.5f).SetEase(Ease.InQuint);

		

			score.gameObject.SetActive (false);

		
			PlayerData.savtoFile();

		}

		void scoreactive(){
		



			Image score =   mCanvas.transform.FindChild ("score").GetComponent<Image> ();

			score.gameObject.SetActive (true);

		
			
		}
		
		// Update is called once per frame
		void Update () {

				
			
		}

		void ExitGiftDialog(){
			// The flag set by keyBack or keyRetry decides where the player goes once the gift
			// dialog is done.
			if (keyBackFlag == 0) 
			{
				androidMethd.onEvent ("faild_clickBack","param,1");
				SceneManager.LoadScene ("UIScene");
			} else 
			{
				SceneManager.LoadScene ("LoadingScene");
				androidMethd.onEvent ("faild_clicRetry","param,1");

			}
		}


		public void keyBack(){

			
			
			Camera.main.SendMessage ("playClickSound");


			// Without weapon 25 the scene change is deferred. ExitGiftDialog is handed to the
			// dialog as its callback and does the loading on this path.
			if (!PlayerData.isGetWeapon (25)) 
			{
				GameObject go = Object.Instantiate (Resources.Load<GameObject> ("Prefabs/" + Config.mResRoottPath + "UI_shopgift2"));
				
				GiftDialog diloag = go.GetComponent<GiftDialog> ();
				
				diloag.mCallBack = ExitGiftDialog;
				
				keyBackFlag = 0;

			}else{

				androidMethd.onEvent ("faild_clickBack","param,1");
				SceneManager.LoadScene ("UIScene");
			}
		}


		public void keyUpgrade(){
			Camera.main.SendMessage ("playClickSound");
			androidMethd.onEvent ("faild_clickupgrade","param,1");
			// The requested view is stored before loading UIScene, so that scene opens on the
			// upgrade view.
			UIManager.next_PrefabView = ui_view.ui_view_upgrade;

			SceneManager.LoadScene ("UIScene");
		}
		
		public void keyRetry(){
		

			
			Camera.main.SendMessage ("playClickSound");

			if (!PlayerData.isGetWeapon (25)) 
			{
				GameObject go = Object.Instantiate (Resources.Load<GameObject> ("Prefabs/" + Config.mResRoottPath + "UI_shopgift2"));
				
				GiftDialog diloag = go.GetComponent<GiftDialog> ();
				
				diloag.mCallBack = ExitGiftDialog;
				
				keyBackFlag = 1;
				
			}else{

				SceneManager.LoadScene ("LoadingScene");
			
				androidMethd.onEvent ("faild_clicRetry","param,1");
			}
		}



	}
}
