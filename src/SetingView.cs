/*
 * A settings panel that toggles the sound-effect, music and gore flags kept in Config. Start shows
 * a banner ad, hides the three toggle buttons, wires their click handlers, picks each button's
 * sprite from the current flag and plays an opening tween on the background panel; only when that
 * tween finishes does actionInCallback reveal the buttons. Each toggle flips its flag, swaps its
 * sprite and sends playClickSound to the main camera. Exiting hides the banner and buttons, plays
 * a closing tween, and the end of that tween destroys the whole panel and unloads unused assets.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.UI;
using UnityEngine.Events;

using lormeRel;
using DG.Tweening;

public class SetingView : MonoBehaviour {

	// Use this for initialization

	Transform mCanvas;

	void Start () {

		// Every handler below looks up its children under mCanvas, so they all rely on Start
		// having run first.
		mCanvas = transform.FindChild ("Canvas");

		AdsScript.showBanner();



		Button btn_paused_sfx = mCanvas.FindChild ("btn_paused_sfx").GetComponent<Button> ();

		Button btn_paused_music = mCanvas.FindChild ("btn_paused_music").GetComponent<Button> ();

		Button btn_paused_gore = mCanvas.FindChild ("btn_paused_gore").GetComponent<Button> ();



		// The buttons stay hidden and unclickable while the panel is still scaling open;
		// actionInCallback turns them back on.
		btn_paused_sfx.gameObject.SetActive (false);

		btn_paused_music.gameObject.SetActive (false);

		btn_paused_gore.gameObject.SetActive (false);



		btn_paused_sfx.onClick.AddListener(keySound);

		btn_paused_music.onClick.AddListener(keyMusic);

		btn_paused_gore.onClick.AddListener(keyBloodEft);



		Image btn_paused_sfx_img = btn_paused_sfx.GetComponent<Image> ();

		Image btn_paused_music_img = btn_paused_music.GetComponent<Image> ();

		Image btn_paused_gore_img = btn_paused_gore.GetComponent<Image> ();



		// Sprites are chosen from the flags as they stand now, so the panel shows the saved state
		// before any click.
		if (Config.mSoundEnable) 

		{

			btn_paused_sfx_img.sprite = Resources.Load<Sprite> ("UITexture/paused/paused_sfx");

		} else 

		{

			btn_paused_sfx_img.sprite = Resources.Load<Sprite> ("UITexture/paused/paused_unsfx");

		}



		if (!Config.mMusicEnable)

		{

			btn_paused_music_img.sprite = Resources.Load<Sprite> ("UITexture/paused/paused_unmusic");

		}

		else 

		{

			btn_paused_music_img.sprite = Resources.Load<Sprite> ("UITexture/paused/paused_muisc");

		}

		

		if (Config.mBloodEnable)

		{

			btn_paused_gore_img.sprite = Resources.Load<Sprite> ("UITexture/paused/paused_gore");

		} else 

		{

			btn_paused_gore_img.sprite = Resources.Load<Sprite> ("UITexture/paused/paused_ungore");

		}



		Button img_instalbg_exit = mCanvas.FindChild ("img_instalbg_1").FindChild("btn_instal_1").GetComponent<Button>();

		img_instalbg_exit.onClick.AddListener (keyExit);



		Image instalbg = mCanvas.FindChild ("img_instalbg_1").GetComponent<Image> ();



		RectTransform instalbg_rect = instalbg.rectTransform;

		// The panel starts at scale (0.05, 0, 0), a zero-height sliver. Y grows to 1 over 0.3 s at
		// once, while X waits 0.2 s and then widens from 0.05 to 1 over 0.3 s.
		Vector3 scale = Vector3.zero;



		scale.x = 0.05f;

		instalbg_rect.localScale = scale;



		instalbg_rect.DOScaleY (1, 0.3f);

		// The callback is attached to the X tween because it ends last, at 0.5 s, when the panel
		// is fully open.
		instalbg_rect.DOScaleX (1, 0.3f).SetEase(Ease.InOutQuint).SetDelay(0.2f).OnComplete(actionInCallback);

	}

	

	void actionInCallback() {	

		mCanvas.FindChild ("btn_paused_sfx").gameObject.SetActive (true);

		mCanvas.FindChild ("btn_paused_music").gameObject.SetActive (true);

		mCanvas.FindChild ("btn_paused_gore").gameObject.SetActive (true);



	}

	

	// Update is called once per frame

	void Update () {



	}



	void keySound(){

		Image sp = mCanvas.FindChild ("btn_paused_sfx").GetComponent<Image> ();

		

		// The flag is flipped before the sprite is picked, so the sprite always shows the new
		// state.
		Config.mSoundEnable = !Config.mSoundEnable;

		

		if (Config.mSoundEnable) 

		{

			sp.sprite = Resources.Load<Sprite> ("UITexture/paused/paused_sfx");

		} else 

		{

			sp.sprite = Resources.Load<Sprite> ("UITexture/paused/paused_unsfx");

		}



		Camera.main.SendMessage ("playClickSound");



	}



	void keyMusic(){



		// Besides the flag, this toggle stops or restarts the main camera's AudioSource through
		// AudioManager, so the change is heard at once.
		Config.mMusicEnable = !Config.mMusicEnable;

		AudioSource musicSource = Camera.main.GetComponent<AudioSource> ();



		Image sp = mCanvas.FindChild ("btn_paused_music").GetComponent<Image> ();



		if (!Config.mMusicEnable)

		{

			AudioManager.stopMusic(musicSource);

			sp.sprite = Resources.Load<Sprite> ("UITexture/paused/paused_unmusic");

		}

		else 

		{

			AudioManager.playMusic(musicSource);

			sp.sprite = Resources.Load<Sprite> ("UITexture/paused/paused_muisc");

		}

		

		Camera.main.SendMessage ("playClickSound");



	}



	void keyBloodEft(){

		Image sp = mCanvas.FindChild ("btn_paused_gore").GetComponent<Image> ();



		Config.mBloodEnable = !Config.mBloodEnable;

		

		if (Config.mBloodEnable)

		{

			sp.sprite = Resources.Load<Sprite> ("UITexture/paused/paused_gore");

		} else 

		{

			sp.sprite = Resources.Load<Sprite> ("UITexture/paused/paused_ungore");

		}

		

		Camera.main.SendMessage ("playClickSound");



	}



	void keyExit(){

		AdsScript.DisBanner();

		RectTransform instalbg = mCanvas.FindChild ("img_instalbg_1").GetComponent<RectTransform> ();

		

		// Closing reverses the opening. X narrows to 0.02 at once, and Y collapses after a 0.2 s
		// delay, ending last at 0.5 s, so its callback does the teardown.
		instalbg.DOScaleY (0, 0.3f).SetDelay(0.2f).OnComplete(actionExitCallback);

		instalbg.DOScaleX (0.02f, 0.3f).SetEase(Ease.InOutQuint);



		// The buttons are hidden straight away so they cannot be clicked during the closing tween.
		mCanvas.FindChild ("btn_paused_sfx").gameObject.SetActive (false);

		mCanvas.FindChild ("btn_paused_music").gameObject.SetActive (false);

		mCanvas.FindChild ("btn_paused_gore").gameObject.SetActive (false);



		Camera.main.SendMessage ("playClickSound");

	}



	void actionExitCallback() {

		// Destroying the panel's own GameObject removes this component as well, so no handler can
		// run after this. Unloading afterwards lets the sprites it loaded be freed.
		Object.Destroy (this.gameObject);

		Resources.UnloadUnusedAssets ();



	}
}
