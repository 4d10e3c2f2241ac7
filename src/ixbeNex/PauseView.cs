/*
 * Runs the in-game pause screen: Awake sets the game state to paused, and Start fills the level
 * goal and the music, sound and gore icons from Config, plays a staggered entry animation and may
 * then freeze time. Toggle handlers flip the matching Config flag and swap its icon. A control
 * mode change goes through a confirm dialog that keeps the pending choice in mAutoContralTemp
 * until OK commits it to Config.mAutoContral. Resume and quit both set the time scale back to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using lormeRel;

namespace ixbeNex
{
	public class PauseView : MonoBehaviour
	{
		private bool mexit = false;

		/// <summary>
		/// Hidden from the Inspector, so the code that opens this view must assign it before Start,
		/// because flushContralState calls reflshShoot on it.
		/// </summary>
		[HideInInspector]
		public BattleUi mBulletUi;

		/// <summary>
		/// Confirm dialog opened by setAutoContral or setCustomContral; either of its buttons
		/// destroys it.
		/// </summary>
		private GameObject mContralDialog;
		/// <summary>
		/// Control mode the open dialog would apply: true for auto, false for custom; copied into
		/// Config.mAutoContral only on OK.
		/// </summary>
		private bool mAutoContralTemp;

		void Awake()
		{
			Config.mGameState = Game_State.Game_State_Pause;
		}
		void Start()
		{
			if (PlayerData.OpenedLevel >  2) {
				AdsScript.RequestInterstitial ();
			}

			Transform trsCanvas = transform.FindChild ("Canvas");

			Image imgBg = trsCanvas.FindChild ("img_pausedbg_1").GetComponent<Image> ();
			Image imgBg2=imgBg.transform.FindChild ("img_pausedbg_2").GetComponent<Image>();
			Image btn_paused_music=trsCanvas.FindChild("btn_paused_music").GetComponent<Image>();
			Image btn_paused_sfx=trsCanvas.FindChild("btn_paused_sfx").GetComponent<Image>();

			Image btn_paused_gore=trsCanvas.FindChild("btn_paused_gore").GetComponent<Image>();

			Text txt_target=trsCanvas.FindChild("txt_target_1").GetComponent<Text>();


			// Indexed by the current fight level, so mCurFightLevel must be a valid key into
			// Config.mLevelData.
			txt_target.text=Config.mLevelData[lormeRel.PlayerData.mCurFightLevel].mDescrib;

			if(Config.mSoundEnable)
			{
				btn_paused_sfx.sprite=Resources.Load<Sprite> ("UITexture/"+Config.mResRoottPath+"paused/paused_sfx");		
			}
			else
			{
				btn_paused_sfx.sprite=Resources.Load<Sprite> ("UITexture/"+Config.mResRoottPath+"paused/paused_unsfx");		
			}

			if(!Config.mMusicEnable)
			{
				btn_paused_music.sprite=Resources.Load<Sprite> ("UITexture/"+Config.mResRoottPath+"paused/paused_unmusic");		
			}
			else
			{
				btn_paused_music.sprite=Resources.Load<Sprite> ("UITexture/"+Config.mResRoottPath+"paused/paused_muisc");		
			}

			if(Config.mBloodEnable)
			{
				btn_paused_gore.sprite=Resources.Load<Sprite> ("UITexture/"+Config.mResRoottPath+"paused/paused_gore");		
			}
			else
			{
				btn_paused_gore.sprite=Resources.Load<Sprite> ("UITexture/"+Config.mResRoottPath+"paused/paused_ungore");		
			}


			imgBg.DOFade(1,1);
			Vector2 trstemp=imgBg2.rectTransform.localPosition;
			trstemp.y+=45;
			imgBg2.rectTransform.localPosition=trstemp;
			// Lifts the inner panel 45 units, then tweens it to y 242.5 after 0.2 s, so it drops
			// into place.
			var ta=imgBg2.rectTransform.DOLocalMoveY(242.5f,0.3f).SetDelay(0.2f);
			var tb=btn_paused_music.DOFade(1,0.3f).SetDelay(0.4f);
			var tc=btn_paused_sfx.DOFade(1,0.3f).SetDelay(0.3f);
			// The gore fade starts last and ends at 0.8 s, so the other entry tweens finish before
			// time is frozen; time keeps running if the state left Pause meanwhile or an
			// interstitial request is flagged.
			var td=btn_paused_gore.DOFade(1,0.3f).SetDelay(0.5f).OnComplete(()=>{
				if(Config.mGameState==Game_State.Game_State_Pause && !Config.mRequestIntisAds)
				{
					Time.timeScale=0;
				}
			});

			flushContralState ();
			//check show teaching
			if (Config.isteachingChangeContral) {
				// The control tutorial shows only once; the panel then scales from 2x down to
				// normal in 0.5 s.
				Config.isteachingChangeContral = false;
				trsCanvas.FindChild ("Panel").localScale = Vector3.one*2;
				trsCanvas.FindChild ("Panel").DOScale (Vector3.one, 0.5f);
				Text text = trsCanvas.FindChild ("Panel").FindChild ("Text").GetComponent<Text> ();
				var t5 = text.DOFade (1, 0.3f).SetDelay (0.5f);

			} else {
				Destroy (trsCanvas.FindChild ("Panel").gameObject);
			}


		}

		private static TweenCallback tc;
		public void touchPanel()
		{
			Transform trsCanvas = transform.FindChild ("Canvas");
			Destroy (trsCanvas.FindChild ("Panel").gameObject);

		}
		// Update is called once per frame
		void Update () {
			

		}

		public void keyBlood(GameObject obj)
		{
			// Flips the gore flag, swaps the icon and sets each object the bloodeft tag search
			// returns active or inactive to match.
			Config.mBloodEnable=!Config.mBloodEnable;
			Image btn_paused_blood=obj.GetComponent<Image>();

			if(Config.mBloodEnable)
			{
				btn_paused_blood.sprite=Resources.Load<Sprite> ("UITexture/"+Config.mResRoottPath+"paused/paused_gore");		
			}
			else
			{
				btn_paused_blood.sprite=Resources.Load<Sprite> ("UITexture/"+Config.mResRoottPath+"paused/paused_ungore");		
			}

			GameObject[] blood=GameObject.FindGameObjectsWithTag("bloodeft");
			for(int i=0;i<blood.Length;i++)
			{
				blood[i].SetActive(Config.mBloodEnable);
			}

			Camera.main.SendMessage ("playClickSound");
		}

		void OnDestroy()
		{
			// Hides the banner whenever the pause view goes away.
			AdsScript.DisBanner ();
		}
		public void keyMusic(GameObject obj)
		{
			// Unlike keySound, this acts at once: the main camera's AudioSource is stopped or
			// restarted through AudioManager.
			Config.mMusicEnable=!Config.mMusicEnable;
			AudioSource source=Camera.main.GetComponent<AudioSource>();

			Image btn_paused_music=obj.GetComponent<Image>();

			if(!Config.mMusicEnable)
			{
				AudioManager.stopMusic(source);
				btn_paused_music.sprite=Resources.Load<Sprite> ("UITexture/"+Config.mResRoottPath+"paused/paused_unmusic");		
			}
			else
			{
				AudioManager.playMusic(source);
				btn_paused_music.sprite=Resources.Load<Sprite> ("UITexture/"+Config.mResRoottPath+"paused/paused_muisc");		
			}
			Camera.main.SendMessage ("playClickSound");
		}

		public void keySound(GameObject obj)
		{
			// Only the flag and icon change here; nothing is stopped or started.
			Config.mSoundEnable=!Config.mSoundEnable;
			Image btn_paused_sound=obj.GetComponent<Image>();

			if(Config.mSoundEnable)
			{
				btn_paused_sound.sprite=Resources.Load<Sprite> ("UITexture/"+Config.mResRoottPath+"paused/paused_sfx");		
			}
			else
			{
				btn_paused_sound.sprite=Resources.Load<Sprite> ("UITexture/"+Config.mResRoottPath+"paused/paused_unsfx");		
			}
			
			Camera.main.SendMessage ("playClickSound");
		}

		public void keyQuit()
		{
			// Flags an interstitial request and reports the level as failed with reason user quit
			// before leaving the battle.
			Config.mRequestIntisAds = true;
			Config.faildType = "user quit";
			androidMethd.onMissionFaild (Config.mLevelData [lormeRel.PlayerData.mCurFightLevel].mName,Config.faildType);

			// Restored before the scene load, since Start may have set it to 0 and the time scale
			// is global, so it would stay frozen in UIScene.
			Time.timeScale=1;
			lormeRel.GameObjectPool.getInstance ().ClearAll ();
			UnityEngine.SceneManagement.SceneManager.LoadScene ("UIScene");

			Camera.main.SendMessage ("playClickSound");

			androidMethd.onEvent ("pause_clickQuit", "param,1");
		}
		public void keyResume()
		{
			// Undoes the freeze from Start and returns the state to running before this view is
			// removed.
			Time.timeScale=1;
			Config.mGameState=Game_State.Game_State_Runing;
			Destroy (gameObject);
			Camera.main.SendMessage ("playClickSound");
			androidMethd.onEvent ("pause_clickResume", "param,1");

		}

		public void setAutoContral(Transform trs1)
		{

			Camera.main.SendMessage ("playClickSound");

			// Picking the mode already in use only plays the click; no dialog opens.
			if (Config.mAutoContral) {
				return;
			}
			//show tip dialog

			mAutoContralTemp = true;
			mContralDialog = Object.Instantiate (Resources.Load<GameObject> ("Prefabs/UI_ContralDialog"));
			Transform dgtrs=mContralDialog.transform.FindChild("Canvas").FindChild("img_missionbg_1");
			Button btnok=dgtrs.FindChild("btnok").GetComponent<Button>();
			Button btncalcel=dgtrs.FindChild("btncalcel").GetComponent<Button>();
			Text textTip=dgtrs.FindChild("Text").GetComponent<Text>();

			Image imgTip=dgtrs.FindChild("Image").GetComponent<Image>();

			imgTip.sprite=Resources.Load<Sprite> ("UITexture/guide_1");

			btnok.onClick.AddListener(ContralBtnok);
			btncalcel.onClick.AddListener(ContralBtnCancel);
			textTip.text="This mode is suit new player, Do you want to choose this mode?";
		}

		public void setCustomContral(Transform trs1)
		{

			Camera.main.SendMessage ("playClickSound");


			if (!Config.mAutoContral) {
				return;
			}

			//show tip dialog
			mAutoContralTemp = false;
			mContralDialog = Object.Instantiate (Resources.Load<GameObject> ("Prefabs/UI_ContralDialog"));
			Transform dgtrs=mContralDialog.transform.FindChild("Canvas").FindChild("img_missionbg_1");
			Button btnok=dgtrs.FindChild("btnok").GetComponent<Button>();
			Button btncalcel=dgtrs.FindChild("btncalcel").GetComponent<Button>();
			Text textTip=dgtrs.FindChild("Text").GetComponent<Text>();

			Image imgTip=dgtrs.FindChild("Image").GetComponent<Image>();

			imgTip.sprite=Resources.Load<Sprite> ("UITexture/guide_2");

			btnok.onClick.AddListener(ContralBtnok);
			btncalcel.onClick.AddListener(ContralBtnCancel);
			textTip.text="This mode is suit skillful player, Do you want to choose this mode?";
		}

		private void ContralBtnok()
		{

			Camera.main.SendMessage ("playClickSound");

			// Commits the pending choice, then redraws the mode flags and refreshes mBulletUi
			// through flushContralState.
			Config.mAutoContral = mAutoContralTemp;

			flushContralState ();
			Destroy (mContralDialog);

			//update the weapon parent
			this.gameObject.SetActive (false);
			// Together with the line above, this disables and re-enables the view so its
			// components and children get OnDisable and OnEnable again.
			this.gameObject.SetActive (true);


			if (!Config.mAutoContral) {
				androidMethd.onEvent ("control_custom", "param,1");
			} else {
				androidMethd.onEvent ("control_auto", "param,1");
			}

		}

		private void ContralBtnCancel()
		{

			Camera.main.SendMessage ("playClickSound");


			// Cancel leaves Config.mAutoContral as it was and only closes the dialog.
			Destroy (mContralDialog);

			//update the weapon parent
			this.gameObject.SetActive (false);
			this.gameObject.SetActive (true);
		}

		private void flushContralState()
		{
			
			Transform trsCanvas = transform.FindChild ("Canvas");
			// contral_flag1 marks auto mode and contral_flag2 custom mode; exactly one check Image
			// is shown.
			if (Config.mAutoContral) {
				trsCanvas.FindChild("contral_flag2").FindChild("Image").gameObject.SetActive (false);
				trsCanvas.FindChild("contral_flag1").FindChild("Image").gameObject.SetActive (true);
			} else {
				trsCanvas.FindChild("contral_flag2").FindChild("Image").gameObject.SetActive (true);
				trsCanvas.FindChild("contral_flag1").FindChild("Image").gameObject.SetActive (false);
			}

			mBulletUi.reflshShoot ();
		}

	}
}
