/*
 * Fades the logo in from fully transparent over three seconds, then loads UIScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class LogoView : MonoBehaviour {
    public UnityEngine.UI.Image imgLogo;

	// Use this for initialization
	void Start () {
        Color alpha = imgLogo.color;

        alpha.a = 0.0f;
        imgLogo.color = alpha;

        imgLogo.DOFade(1.0f, 3.0f).OnComplete(changeView);
    }

    void changeView() {
        SceneManager.LoadScene("UIScene");
    }
}
