/*
 * Plays a dialogue cutscene frame by frame and pauses the game while it shows. setCinemaId picks
 * the cinema from Config.mCiname and must be called before Start, which shows the first frame.
 * Each pointer release calls nextCinema: while a frame is still animating it finishes that
 * animation, otherwise it shows the next frame. After the last frame it restores the running
 * state, calls mEndCallBack with the cinema id and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using lormeRel;

namespace ixbeNex
{
    public class CinemaView : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
    {
        private RectTransform mCanvas;
        private bool mStartShow;
        private Cinema mCurCinema;
        private int mCinemaFrameIdx;
        private RectTransform mUpRoot;
        private RectTransform mDownRoot;
        private bool mDoAction;
        public delegate void CinemaEndCallback(int idx);
        public CinemaEndCallback mEndCallBack;
        void Start()
        {
            Config.mGameState = Game_State.Game_State_Pause;
            mCanvas = (RectTransform)transform.FindChild("Canvas");
            mCinemaFrameIdx = 0;
            mStartShow = false;
            mDoAction = false;
            mUpRoot = (RectTransform)mCanvas.FindChild("ContentUpBg");
            mDownRoot = (RectTransform)mCanvas.FindChild("ContentDownBg");
            nextCinema();
        }
        public void setCinemaId(int id)
        {
            mCurCinema = Config.mCiname[id];
            mCinemaFrameIdx = 0;
            mStartShow = false;
            mDoAction = false;
        }
        void nextCinema()
        {
            // A tap during an animation completes every running DOTween tween, not just this
            // view's, and does not advance; the next tap moves on.
            if (mDoAction)
            {
                DOTween.CompleteAll();
                mDoAction = false;
                return;
            }
            if (mCinemaFrameIdx >= mCurCinema.mFrames.Count)
            {
                
                Config.mGameState = Game_State.Game_State_Runing;
                if (mEndCallBack != null)
                {
                    
                    mEndCallBack(mCurCinema.mId);
                }
               
                Destroy(gameObject);
                return;
            }
            mDoAction = true;
            CinameFrame mCurFrame = mCurCinema.mFrames[mCinemaFrameIdx];
            RectTransform contentBG = null;
            // mPos 0 uses the upper panel and any other value uses the lower one, so only one
            // panel is active at a time.
            if (mCurFrame.mPos == 0)
            {
              
                contentBG = mUpRoot;
                mUpRoot.gameObject.SetActive(true);
                mDownRoot.gameObject.SetActive(false);
            }
            else
            {
                contentBG = mDownRoot;
                mUpRoot.gameObject.SetActive(false);
                mDownRoot.gameObject.SetActive(true);
            }
            // Scale (0, 1, 0) collapses the panel horizontally before DOScaleX widens it over
            // 0.2s. The text then types out over 2s, and its completion clears mDoAction.
            contentBG.localScale = Vector3.up;
            Image mHeadSmallIcon = contentBG.FindChild("head").GetComponent<Image>();
            Text mNameText = contentBG.FindChild("name").GetComponent<Text>();
            Text mContentText = contentBG.FindChild("content").GetComponent<Text>();

            mHeadSmallIcon.sprite = Resources.Load<Sprite>(mCurFrame.mHeadIcon);
            mNameText.text = mCurFrame.mName;
            mContentText.text = string.Empty;
            Tweener cBgScale = contentBG.DOScaleX(1, 0.2f);
            Tweener mContentTextTween = mContentText.DOText(mCurFrame.mContent, 2f).SetDelay(0.2f);
            mContentTextTween.OnComplete(ActionCompelte);
            mHeadSmallIcon.color = Color.gray;
            // Ten 0.1s loops from gray to white make the head icon flash for about a second.
            Tweener mColorTween = mHeadSmallIcon.DOColor(Color.white, 0.1f).SetLoops(10);
            // Incremented after the frame is built, so it always points at the next frame to show;
            // once it reaches mFrames.Count, the following tap ends the cinema.
            mCinemaFrameIdx++;
        }
        private void ActionCompelte()
        {
            mDoAction = false;
        }
        public void OnPointerUp(PointerEventData eventData)
        {
            nextCinema();
            Camera.main.SendMessage("playClickSound");
        }
        /// <summary>
        /// Left empty, but kept so the object also handles pointer down, which Unity needs in order
        /// to deliver OnPointerUp.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            
        }
    }
}
