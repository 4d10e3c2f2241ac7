/*
 * Drives a tutorial overlay that cuts a highlight hole over a target UI object, pulses the hole
 * from five times the target's size down to it, slides an arrow onto it and pops in a description
 * panel. setTargetObject, and later updateClip, size mClip over the target and hand it to the
 * GuideHighlightMask on the same GameObject. While the DOScale tween runs, mUpdateclip makes
 * Update ask the mask to rebuild every frame, and the tween's completion clears it. setDescrib
 * reads mUpdateclip, so its timing depends on whether a pulse is running when it is called.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

using ixbeNex;

public class GuidView : MonoBehaviour
{
    public GameObject mArrow;
    public Text mDescrib;
    public GameObject mTxtPanel;
    public GameObject mClip;
    GuideHighlightMask mMaskPanel;
    GameObject mTarget;

    Canvas m_Canvas;

    /// <summary>
    /// True only while the clip's shrink tween runs; it is set next to each DOScale call and
    /// cleared by clipScaleEnd.
    /// </summary>
    bool mUpdateclip;

    void Start()
    {
    }

    /// <summary>
    /// Only a target that is not already tweening, with hastweener false, gets the pulse and the
    /// arrow move; otherwise the mask gets mClip as it stands, with no per-frame refresh. mCanvas
    /// must carry a Canvas, which is kept for updateClip.
    /// </summary>
    public void setTargetObject(GameObject obj,RectTransform mCanvas,bool hastweener = false)
    {
        GuideHighlightMask mask = GetComponent<GuideHighlightMask>();
        this.mMaskPanel = mask;
        Canvas c = mCanvas.GetComponent<Canvas>();
        m_Canvas = c;
        this.mTarget = obj;

        RectTransform clipTransform = (RectTransform)mClip.transform;
        bool is_tweener = DOTween.IsTweening(obj.transform);
        if (!is_tweener && !hastweener)
        {
            mClip.transform.position = obj.transform.position;
            Rect rect = ((RectTransform)mClip.transform).rect;
            float tar_width = ((RectTransform)obj.transform).rect.width;
            float tar_height = ((RectTransform)obj.transform).rect.height;
            // This scale makes mClip's own rect match the target: a 100x50 target over a 20x20
            // clip gives (5, 2.5, 1), so the tween starts at (25, 12.5, 1) and shrinks to that.
            float widthscale = tar_width / rect.width;
            float heigthscale = tar_height / rect.height;

            Vector3 tar_scale = new Vector3(widthscale, heigthscale, 1);

            clipTransform.localScale = tar_scale * 5f;
            clipTransform.DOScale(tar_scale, .5f).OnComplete(clipScaleEnd);
            mUpdateclip = true;

            mask.setClip(clipTransform);

            Vector2 pos;
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(c.transform as RectTransform, clipTransform.position, c.worldCamera, out pos))
            {
                Vector3 temppos = new Vector3(pos.x, pos.y, 0);

                ((RectTransform)mArrow.transform).DOLocalMove(temppos, .5f);
            }

        }
        else
        {
            mask.setClip(clipTransform,false);
        }



    }

    void clipScaleEnd()
    {
        mUpdateclip = false;
    }

    void Update()
    {
        if (mUpdateclip)
        {
            mMaskPanel.setUpdateClip();
        }
    }

    public void setTextPanelPos(Vector2 pos)
    {
        ((RectTransform)mTxtPanel.transform).localPosition = pos;
    }

    /// <summary>
    /// Repeats the pulse against the target and canvas stored by setTargetObject, so that call must
    /// come first; it dirties the mask directly and keeps the clip already set.
    /// </summary>
    public void updateClip()
    {
        mClip.transform.position = mTarget.transform.position;
        Rect rect = ((RectTransform)mClip.transform).rect;
        float tar_width = ((RectTransform)mTarget.transform).rect.width;
        float tar_height = ((RectTransform)mTarget.transform).rect.height;
        float widthscale = tar_width / rect.width;
        float heigthscale = tar_height / rect.height;

        Vector3 tar_scale = new Vector3(widthscale, heigthscale, 1);

        RectTransform clipTransform = (RectTransform)mClip.transform;
        clipTransform.localScale = tar_scale * 5f;
        clipTransform.DOScale(tar_scale, .5f).OnComplete(clipScaleEnd);
        mUpdateclip = true;
        mMaskPanel.SetAllDirty();
        Vector2 pos;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(m_Canvas.transform as RectTransform, clipTransform.position, m_Canvas.worldCamera, out pos))
        {
            Vector3 temppos = new Vector3(pos.x, pos.y, 0);

            ((RectTransform)mArrow.transform).DOLocalMove(temppos, .5f);
        }
    }

    /// <summary>
    /// The panel's Y scale is flattened to 0 and grows back to 1 in 0.3 s after a wait of 0.5 s
    /// plus delay, plus another 0.5 s when no pulse is running: delay 0.2 with no pulse waits 1.2
    /// s.
    /// </summary>
    public void setDescrib(string msg,float delay = 0)
    {
        if(mDescrib != null)
        {
            mDescrib.text = msg;
            RectTransform rt = (RectTransform)mTxtPanel.transform;
            rt.localScale = new Vector3(1, 0, 1);
            Tweener tweener = rt.DOScaleY(1, .3f);
            float settime = 0.5f;
            settime += delay;
            if (!mUpdateclip)
            {
                settime += 0.5f;
            }
            tweener.SetDelay(settime);
        }
       
    }
}
