/*
 * Pops up a reward dialog showing "x num" with an icon loaded from Resources when a path is given,
 * and on exit plays a click sound, flattens the panel and removes itself.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class DialogGet : MonoBehaviour
{
    public RectTransform bg;
    [HideInInspector]
    public string mRewardicom;

    public Text txtNum;
    /// <summary>
    /// Start reads num and mRewardicom once, so they must be set before it runs.
    /// </summary>
    [HideInInspector]
    public int num = 2;
    // Use this for initialization
    void Start()
    {
        // Vector3.right zeroes the y and z scale, so the panel grows from a flat line.
        bg.localScale = Vector3.right;
        txtNum.text = "x " + num;
        bg.DOScale(Vector3.one, 0.5f);

        Image image = txtNum.transform.FindChild("img_gold_1").GetComponent<Image>();
        // A null or empty path keeps the prefab's own sprite.
        if ((mRewardicom != null) && (mRewardicom.Length > 0))
        {
            image.sprite = Resources.Load<Sprite>(mRewardicom);
            image.SetNativeSize();
        }
        
    }

    public void keyExit()
    {
        Camera.main.SendMessage("playClickSound");
        bg.DOScaleY(0, 0.5f);
        // The delay matches the 0.5 s tween, so the panel is destroyed once it has flattened.
        GameObject.Destroy(gameObject, 0.5f);
    }
}
