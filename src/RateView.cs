/*
 * Slides in a rate prompt, grants five diamonds and saves when the player rates, then closes
 * itself on either button.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using lormeRel;

public class RateView : MonoBehaviour {

	public RectTransform mBg;
	// Use this for initialization
	void Start () {
		Vector3 targetrect = mBg.localPosition;
		// Raise the panel by 500 so the tween below drops it back to its placed position with an
		// overshoot.
		targetrect.y += 500;
		mBg.localPosition = targetrect;
		mBg.DOLocalMoveY(targetrect.y-500,0.5f).SetEase (Ease.OutBack);
		androidMethd.onEvent ("showRateView", "param,1");
	}

	public void keyToRate()
	{
		PlayerData.Diamond += 5;
		PlayerData.savtoFile ();
		androidMethd.Rate ();
		Camera.main.SendMessage ("playClickSound");
		GameObject.Destroy (gameObject);
		androidMethd.onEvent ("rate", "param,1");
		androidMethd.onTdReward ("rate", 5);
		PlayerPrefs.SetInt ("rate", 1);
	}
	public void KeyExit()
	{
		GameObject.Destroy (gameObject);
		Camera.main.SendMessage ("playClickSound");
	}
}
