/*
 * Runs the opening cinematic: Start pauses the main camera's AudioSource, routes the skip button
 * and the Spine animation's Complete event to the same exit, and sends analytics events through
 * androidMethd. Either exit sets PlayerData.mCurFightLevel to 0 and loads LoadingScene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

using Spine.Unity;
using Spine;

using lormeRel;

/** 开场动画
*/ 
public class StartCinema : MonoBehaviour {

	public UnityEngine.UI.Button mSkip; 
	public SkeletonGraphic mAnima;

	// Use this for initialization
	void Start () {
		Camera.main.GetComponent<AudioSource>().Pause();

		mSkip.onClick.AddListener(keySkip);
		mAnima.AnimationState.Complete += animaCompelte;

		// The "teach" event is sent only while the stored flag still holds its default "0", and
		// the flag is then saved as "1".
		string teachCinema=PlayerPrefs.GetString("teachCinema", "0");
		if (teachCinema == "0")
        {
			//新手引导进入开场动画
			androidMethd.onEvent("teach", "tid,1");
			PlayerPrefs.SetString("teachCinema", "1");//1表示已进入开场动画
			PlayerPrefs.Save();
		}

		androidMethd.onEvent("teach-1", "tid,1");
		androidMethd.onEvent("teach-StartCinema", "param,1");
	}

	void keySkip()
	{
		PlayerData.mCurFightLevel = 0;
		SceneManager.LoadScene("LoadingScene");
	}

	void animaCompelte(TrackEntry entry)
	{
		PlayerData.mCurFightLevel = 0;
		SceneManager.LoadScene("LoadingScene");
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
