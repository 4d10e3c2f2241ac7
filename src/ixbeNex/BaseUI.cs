/*
 * Shows short toast messages that it builds at runtime with Unity's DefaultControls and attaches
 * to the canvas RectTransform passed in. DOTween slides each toast into view, then fades it out,
 * and that fade's OnComplete hands the GameObject to exitToast to be destroyed. ShowTopMsg drops
 * the toast in from just above the canvas top, and the two ShowToast overloads raise it from near
 * the canvas bottom, with or without a sprite background. Every call creates fresh objects, and
 * calls share no state.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ixbeNex
{
    /// <summary>
    /// 所有UI基类
    /// </summary>
    public class BaseUI : MonoBehaviour
    {
        //显示背景提示
        public void ShowTopMsg(RectTransform mCanvas, string str, Color c, string bgPath, int fontsize = 20)
        {
            GameObject gobg = UnityEngine.UI.DefaultControls.CreateImage(new UnityEngine.UI.DefaultControls.Resources());
            var iamge = gobg.GetComponent<Image>();
            gobg.name = "toastbg";
            //生成ui
            var go = UnityEngine.UI.DefaultControls.CreateText(new UnityEngine.UI.DefaultControls.Resources());
            var goText = go.GetComponent<Text>();
            goText.text = str;
            goText.fontSize = fontsize;
            goText.color = c;
            goText.alignment = TextAnchor.MiddleCenter;

            go.name = "toastText";
            iamge.sprite = Resources.Load<Sprite>(bgPath);
            // The text and its background get one size: the text's preferred size plus 10 units of
            // padding. Here height comes from preferredHeight, while the ShowToast overloads use
            // fontsize + 10.
            var width = goText.preferredWidth + 10f;
            var height = goText.preferredHeight + 10f;
            goText.rectTransform.sizeDelta = new Vector2(width, height);
            iamge.rectTransform.sizeDelta = new Vector2(width, height);
            //设置到画布中
            iamge.rectTransform.parent = mCanvas;
            goText.rectTransform.parent = mCanvas;
            // The y value puts the element's centre one half-height above the canvas top. With
            // canvas height 1080 and element height 30, it starts at 555 and tweens to 525, where
            // its top edge meets the canvas top.
            goText.rectTransform.localPosition = new Vector3(0, mCanvas.rect.height / 2 + goText.rectTransform.rect.height / 2, 0);//生成在画布的顶部外面
            goText.rectTransform.DOLocalMoveY((mCanvas.rect.height / 2 - goText.rectTransform.rect.height / 2), 1f);
            // The fade waits 1.5 s, so the 1 s slide ends first, then lasts 0.6 s. Text and image
            // are separate siblings, so each gets its own fade and destroy callback.
            goText.DOFade(0f, 0.6f).SetDelay(1.5f).OnComplete(() => { exitToast(go); });
            iamge.rectTransform.localPosition = new Vector3(0, mCanvas.rect.height / 2 + iamge.rectTransform.rect.height / 2, 0);//生成在画布的顶部外面
            iamge.rectTransform.DOLocalMoveY((mCanvas.rect.height / 2 - iamge.rectTransform.rect.height / 2), 1f);
            iamge.DOFade(0f, 0.6f).SetDelay(1.5f).OnComplete(() => { exitToast(gobg); });
        }
        //显示提示,无背景
        public void ShowToast(RectTransform mCanvas, string str, Color c, int fontsize = 20)
        {
            //生成ui
            var go = UnityEngine.UI.DefaultControls.CreateText(new UnityEngine.UI.DefaultControls.Resources());
            var goText = go.GetComponent<Text>();
            goText.text = str;
            goText.fontSize = fontsize;
            goText.color = c;
            goText.alignment = TextAnchor.MiddleCenter;
            var width = goText.preferredWidth + 10f;
            // The height allows one line at the font size plus 10, so fontsize 20 gives 30.
            var height = fontsize + 10;
            goText.rectTransform.sizeDelta = new Vector2(width, height);
            go.name = "toastText";
            //设置到画布中
            goText.rectTransform.parent = mCanvas;
            // The toast starts 200 units above the canvas bottom, then rises another 200. With
            // canvas height 1080 it moves from -340 to -140.
            goText.rectTransform.localPosition = new Vector3(0, 200 - mCanvas.rect.height / 2, 0);//生成在画布底部上方
            goText.rectTransform.DOLocalMoveY(200 - mCanvas.rect.height / 2 + 200, 1f);
            goText.DOFade(0f, 0.6f).SetDelay(1.5f).OnComplete(() => { exitToast(go); });
        }
        //显示提示
        public void ShowToast(RectTransform mCanvas, string str, Color c, string bgPath, int fontsize = 20)
        {
            GameObject gobg = UnityEngine.UI.DefaultControls.CreateImage(new UnityEngine.UI.DefaultControls.Resources());
            var iamge = gobg.GetComponent<Image>();
            gobg.name = "toastbg";
            //生成ui
            var go = UnityEngine.UI.DefaultControls.CreateText(new UnityEngine.UI.DefaultControls.Resources());
            var goText = go.GetComponent<Text>();
            goText.text = str;
            goText.fontSize = fontsize;
            goText.color = c;
            goText.alignment = TextAnchor.MiddleCenter;
            
            go.name = "toastText";
            iamge.sprite = Resources.Load<Sprite>(bgPath);
            var width = goText.preferredWidth + 10f;
            var height = fontsize + 10;
            goText.rectTransform.sizeDelta = new Vector2(width, height);
            iamge.rectTransform.sizeDelta = new Vector2(width, height);
            //设置到画布中
            iamge.rectTransform.parent = mCanvas;
            goText.rectTransform.parent = mCanvas;
            goText.rectTransform.localPosition = new Vector3(0, 200 - mCanvas.rect.height / 2, 0);//生成在画布底部上方
            goText.rectTransform.DOLocalMoveY(200 - mCanvas.rect.height / 2 + 200, 1f);
            goText.DOFade(0f, 0.6f).SetDelay(1.5f).OnComplete(() => { exitToast(go); });
            // The image uses the same start point and tween as the text, so the two stay aligned
            // while moving.
            iamge.rectTransform.localPosition = new Vector3(0, 200 - mCanvas.rect.height / 2, 0);//生成在画布底部上方
            iamge.rectTransform.DOLocalMoveY(200 - mCanvas.rect.height / 2 + 200, 1f);
            iamge.DOFade(0f, 0.6f).SetDelay(1.5f).OnComplete(() => { exitToast(gobg); });
        }
        /// <summary>
        /// Destroys only the object passed in, so text and background each need their own call.
        /// </summary>
        private void exitToast(GameObject go)
        {
            Destroy(go);
        }
    }
}
