/*
 * Recycles cell objects inside a ScrollRect so that only cells near the viewport exist. The owner
 * supplies the cell count, the size for each index and cell creation through the events, then
 * calls reloadData, which sizes the content and rebuilds the visible cells from index 0. Each
 * scroll change reruns updateCellMove, which parks cells that left the view in a reuse queue and
 * asks fcellAtIndex for newly exposed indices; dequeueCell hands parked cells back. A press and
 * release on the same live cell raise fcellTouched, and any scroll in between cancels the tap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/**
	TabView
*/
public class TabviewView :MonoBehaviour,IPointerDownHandler,IPointerUpHandler
{
	//按下移动有效区域
	public ScrollRect        mScrollRect = null;
	private RectTransform	 mRectTransform;
	/// <summary>
	/// Cell shrunk by the last press; its scale is restored on pointer up.
	/// </summary>
	private RectTransform    mTouchedRect = null;//当前被触摸的CELL

	/// <summary>
	/// Scale of mTouchedRect before the press effect, restored on release.
	/// </summary>
	private Vector3 mScrcScale;

	public Arrangement arrangement; //排版风格

	public delegate int cellNumberCountForTabview();
	public delegate UnityEngine.GameObject objectCellAtIdx (TabviewView tabview, int idx);
	public delegate void onTabCellTouched(GameObject cell,int idx);
	public delegate Vector2 tabeCellSize(int idx);

	public event tabeCellSize fCellSize;
	public event cellNumberCountForTabview fCellNumber;
	public event objectCellAtIdx fcellAtIndex;
	public event onTabCellTouched fcellTouched;

	/// <summary>
	/// Live cells keyed by index; a missing key means the index is off-screen or not yet created.
	/// </summary>
	protected Dictionary<int, GameObject> mCellList       = new Dictionary<int,GameObject>();
	/// <summary>
	/// Recycled cells, parked at (100000,100000) under the content until dequeueCell returns them.
	/// </summary>
	protected Queue<GameObject>           unUseItem   = new Queue<GameObject>();

	private float mTabViewWidth;
	private float mTabViewHeight;
	private Vector2	mCellSize;
	private int mCellNum;			//cell的总数
	private int mCellObjectNum;		//实例化cell的数量
	/// <summary>
	/// Content anchoredPosition along the scroll axis at the previous updateCellMove, compared with
	/// the current one to tell scroll direction.
	/// </summary>
	private float mContentOffset = 0;

	/// <summary>
	/// Circle variants take the same paths as their plain counterparts in this class; only
	/// horizontal versus vertical matters.
	/// </summary>
	public enum Arrangement
	{
		Horizontal = 0,
		Vertical = 1,
		Vertical_Circle = 2,
		Horizontal_Circle = 3,
	}

	[TooltipAttribute("是否有点击效果")]
	public  bool mShowClickEft = true;

	/// <summary>
	/// Index of the cell under the press, or -1 when no tap is pending.
	/// </summary>
	private int mPointDownIdx = -1;

	protected void Awake()
	{
		mRectTransform = this.gameObject.GetComponent<RectTransform>();

		// Overwrites any Inspector-assigned mScrollRect with the ScrollRect on this object, so
		// both components must sit on the same GameObject.
		mScrollRect = this.GetComponent<ScrollRect>();
		mScrollRect.onValueChanged.RemoveAllListeners();
		mScrollRect.onValueChanged.AddListener(OnValueChanged);

		mTabViewWidth = mRectTransform.rect.width;
		mTabViewHeight = mRectTransform.rect.height;

		// Horizontal content is pivoted at its left-middle so cell x grows rightward from 0;
		// vertical content at its top-left so cells sit at negative y going down.
		if(this.arrangement == Arrangement.Horizontal || this.arrangement == Arrangement.Horizontal_Circle)
		{//横向
			mScrollRect.content.pivot = new Vector2(0.0f,0.5f);
		}
		else
		{//纵向
			mScrollRect.content.pivot = new Vector2(0.0f,1.0f);
		}

		mContentOffset = 0;
	}

	// Use this for initialization
	void Start ()
	{
		// Only caches the count; no cells are built until reloadData is called.
		if(fCellNumber != null)
		{
			mCellNum = fCellNumber();
		}
	}
		
	public void reloadData()
	{
		mContentOffset = 0;
		if(fCellNumber != null)
		{
			mCellNum = fCellNumber();
		}
		SetUpdateContentSize();
		createDefaultList();
	}

	/// <summary>
	/// Returns the oldest parked cell, or null when none is queued; updateCellMove sets the parent
	/// and position of whatever fcellAtIndex returns.
	/// </summary>
	public GameObject dequeueCell()
	{
		GameObject xObj = null;
		if (unUseItem.Count > 0)
        {
            xObj = unUseItem.Dequeue();
        }
		
		return xObj;
	}

	private void SetUpdateContentSize()
	{
		// With no cells the content keeps its previous size.
		if(mCellNum <= 0)
		{
			return;
		}

		if(this.arrangement == Arrangement.Horizontal || this.arrangement == Arrangement.Horizontal_Circle)
		{
			float sumWidth = 0;

			for(int i = 0;i < mCellNum;i ++)
			{
				// fCellSize is called without a null check, so it must be subscribed before
				// reloadData.
				Vector2 xSize = fCellSize(i);
                sumWidth += xSize.x;
			}

			// Content width is total cell width minus view width, e.g. five 100-wide cells in a
			// 300-wide view give 200.
			sumWidth -= mRectTransform.rect.width;
			mScrollRect.content.sizeDelta = new Vector2((float)(sumWidth),mScrollRect.content.sizeDelta.y);
		}
		else
		{
			float sumHeight = 0;

			for(int i = 0;i < mCellNum;i ++)
			{
				Vector2 xSize = fCellSize(i);
				sumHeight += xSize.y;
			}

			// Vertical content height is the full sum, with no viewport subtraction.
			mScrollRect.content.sizeDelta = new Vector2(mScrollRect.content.sizeDelta.x,sumHeight);
		}
	}

	public void createDefaultList()
	{
		// Live cells are destroyed first, then every remaining child of the content, which also
		// removes parked pooled cells.
		foreach(var item in mCellList)
		{
			Object.Destroy(item.Value);
		}

		//清除实例化的子对象
		if (mScrollRect.content.childCount > 0)
		{
            Queue<GameObject> xDestroyObject = new Queue<GameObject>();
            for (int i=0;i< mScrollRect.content.childCount; i++)
            {
                xDestroyObject.Enqueue(mScrollRect.content.GetChild(i).gameObject);
            }
            while(xDestroyObject.Count > 0)
            {
				Object.Destroy(xDestroyObject.Dequeue());
            }
		}
        unUseItem.Clear();
        mCellList.Clear();
		// With mCellList now empty, updateCellMove takes its forward path and fills from index 0.
		updateCellMove ();
	}

	public void setOffSet(float oft)
	{
		Vector2 xVec2 = mScrollRect.content.anchoredPosition;

		// Both horizontal arrangements move x, as updateCellMove reads them; the vertical ones move y.
		if(this.arrangement == Arrangement.Horizontal || this.arrangement == Arrangement.Horizontal_Circle)
		{
			xVec2.x = oft;
		}
		else
		{
			xVec2.y = oft;
		}

		mScrollRect.content.anchoredPosition = xVec2;
			
		updateCellMove ();
	}

    private void updateCellMove()
    {
		// In the Windows editor the count is re-read on every update, so fCellNumber must be
		// subscribed there.
		if(Application.platform == RuntimePlatform.WindowsEditor)
		{
			mCellNum = fCellNumber();
		}

		if(mCellNum <= 0)
        {
            return;
        }
        
        // isArrOld is cleared only by a horizontal move with rising x, isArrNew only by a vertical
        // move with falling y; both false means scrolling back toward index 0, and anything else,
        // including an empty list, runs the forward path.
        bool isArrOld = true;
        bool isArrNew = true;

        if(this.arrangement == Arrangement.Horizontal || this.arrangement == Arrangement.Horizontal_Circle)
        {
            float xContentOb = mScrollRect.content.anchoredPosition.x;
            if((xContentOb - mContentOffset)>0)
            {
                isArrOld = false;
            }
            if(mCellList.Count == 0)
            {
                isArrOld = true;
            }

			// Stored before recycling, so the visibility tests below use the current offset.
			mContentOffset = xContentOb;
			isArrNew = false;
        }
        else
        {
            float xContentOb = mScrollRect.content.anchoredPosition.y;
            if((xContentOb - mContentOffset)<0)
            {
                isArrNew = false;
            }

            if(mCellList.Count == 0)
            {
                isArrNew = true;
            }

			mContentOffset = xContentOb;
			isArrOld = false;
		}

        int xCount = 0;
        float xOffSet = 0;

        if (!isArrOld && !isArrNew)
        {
			// Walks live cells from the end so that xCount finishes at the lowest live index, from
			// which missing earlier cells are refilled.
			for(int i = mCellNum-1;i >= 0;i --)
			{
				if(mCellList.ContainsKey(i))
				{
					GameObject goValue = mCellList[i];
					Vector2 xSize = fCellSize(i);
					RectTransform xRect = goValue.GetComponent<RectTransform>();

					if(this.arrangement == Arrangement.Horizontal || this.arrangement == Arrangement.Horizontal_Circle)
					{
						// Left edge past the view's right border: the cell is out of view and goes
						// to the pool.
						if((xRect.localPosition.x - xSize.x/2.0f + mContentOffset) > mRectTransform.rect.width)
						{
							xRect.localPosition = new Vector2(100000,100000);
							this.unUseItem.Enqueue(goValue);

							mCellList.Remove(i);
						}

                        xOffSet += xSize.x;
                    }
					else
					{
						// Top edge below the view's bottom: the cell is recycled.
						if((xRect.localPosition.y + xSize.y/2.0f + mContentOffset + mRectTransform.rect.height) <= 0)
						{
							xRect.localPosition = new Vector2(100000,100000);
							this.unUseItem.Enqueue(goValue);

							mCellList.Remove(i);
                            xOffSet += xSize.y;
                        }
                    }

					xCount = i;
				}
			}

			// Every missing index from xCount down to 0 is tested, each by summing sizes from 0,
			// so the cost grows with the square of the index.
			for(int i = xCount;i >= 0;i --)
			{
				if(!mCellList.ContainsKey(i))
				{
					Vector2 xSize = fCellSize(i);

					if(this.arrangement == Arrangement.Horizontal || this.arrangement == Arrangement.Horizontal_Circle)
					{
						float movevalue = 0;
						for(int j = 0;j <= i;j++)
						{
							movevalue += fCellSize(j).x;
						}

						// movevalue is the cell's right edge in content space; the cell is created
						// while that edge has not scrolled past the view's left border.
						if((movevalue + mContentOffset) >= 0)
						{
							GameObject xObj = fcellAtIndex(this,i);
							RectTransform xRect = xObj.GetComponent<RectTransform>();

							xRect.SetParent(mScrollRect.content, false);

							xRect.localPosition = new Vector2(movevalue - xSize.x/2.0f,-mTabViewHeight/2.0f);

							mCellList.Add(i,xObj);
						}
					}
					else 	
					{
						float movevalue = 0;
						for(int j = 0;j <= i;j++)
						{
							movevalue += fCellSize(j).y;
						}

						// movevalue is the cell bottom's distance from the content top; the cell
						// is created while that bottom is below the view's top, e.g. 100-high
						// cells at offset 250 create cell 2 (bottom 300) at y -250 but skip cell 1
						// (bottom 200).
						if((mContentOffset - movevalue) <= 0)
						{	//任然能被看见的初始化
							GameObject xObj = fcellAtIndex(this,i);
							RectTransform xRect = xObj.GetComponent<RectTransform>();

							xRect.SetParent(mScrollRect.content, false);
							xRect.localPosition = new Vector2(xSize.x/2.0f,mRectTransform.rect.height - movevalue + xSize.y/2.0f - mRectTransform.rect.height);

							mCellList.Add(i,xObj);
						}
					}
				}
			}
        }
        else
        {
            // Ascending walk recycles cells that left through the leading edge and leaves xCount
            // at the highest live index, where filling resumes.
            for (int i = 0; i < mCellNum; i++)
            {
                if (mCellList.ContainsKey(i))
                {
                    GameObject goValue = mCellList[i];
                    Vector2 xSize = fCellSize(i);
                    RectTransform xRect = goValue.GetComponent<RectTransform>();

                    if (this.arrangement == Arrangement.Horizontal || this.arrangement == Arrangement.Horizontal_Circle)
                    {
                        // Right edge left of the view's left border.
                        if ((xRect.localPosition.x + xSize.x / 2.0f + mContentOffset) <= 0)
                        {
                            xRect.localPosition = new Vector2(100000, 100000);
                            this.unUseItem.Enqueue(goValue);
                            mCellList.Remove(i);
                        }
                    }
                    else
                    {
                        // Bottom edge above the view's top.
                        if ((xRect.localPosition.y - xSize.y / 2.0f + mContentOffset) > 0)
                        {
                            xRect.localPosition = new Vector2(100000, 100000);
                            this.unUseItem.Enqueue(goValue);

                            mCellList.Remove(i);
                        }
                    }

                    xCount = i;
                }
            }

            // With xCount 0 the offset is added only while cell 0 is still live, so an empty list, or
            // one whose cell 0 was just recycled, fills from position 0.
            if (xCount > 0 || mCellList.ContainsKey(0))
            {
                for (int i = 0; i <= xCount; i++)
                {
                    Vector2 xSize = fCellSize(i);

                    if (this.arrangement == Arrangement.Horizontal || this.arrangement == Arrangement.Horizontal_Circle)
                    {
                        xOffSet += xSize.x;
                    }
                    else
                    {
                        xOffSet += xSize.y;
                    }
                }
            }

            float movevalue = 0;
            // Starting from xCount, creates each missing cell whose leading edge lies within the
            // view; e.g. from an empty list with 100-wide cells in a 300-wide view, cells 0 to 3
            // are created at x 50, 150, 250, 350, since cell 3's edge at 300 still passes the <=
            // test.
            for (int i = xCount; i < mCellNum; i++)
            {
                if (!mCellList.ContainsKey(i))
                {
                    Vector2 xSize = fCellSize(i);

                    if (this.arrangement == Arrangement.Horizontal || this.arrangement == Arrangement.Horizontal_Circle)
                    {
                        float positon = xOffSet + movevalue;
                        if ((positon + mContentOffset) <= mRectTransform.rect.width)
                        {
                            GameObject xObj = fcellAtIndex(this, i);
                            RectTransform xRect = xObj.GetComponent<RectTransform>();

                            // Assigning parent keeps the world transform, so the scale is saved
                            // and restored around the move; the vertical path uses SetParent with
                            // worldPositionStays false instead.
                            Vector3 xCurrLoalScale = xRect.localScale;
                            xRect.parent = mScrollRect.content;
                            xRect.localScale = xCurrLoalScale;
                            xRect.localPosition = new Vector2(positon + xSize.x / 2.0f, -mTabViewHeight / 2.0f);

                            mCellList.Add(i, xObj);
                        }

                        // movevalue advances only over missing indices.
                        movevalue += xSize.x;
                    }
                    else
                    {
                        float positon = xOffSet + movevalue;
                        if ((positon - mContentOffset) <= mRectTransform.rect.height)
                        {
                            GameObject xObj = fcellAtIndex(this, i);
                            RectTransform xRect = xObj.GetComponent<RectTransform>();

                            xRect.SetParent(mScrollRect.content, false);

                            xRect.localPosition = new Vector2(xSize.x / 2.0f, mRectTransform.rect.height - positon - xSize.y / 2.0f - mRectTransform.rect.height);

                            mCellList.Add(i, xObj);
                        }

                        movevalue += xSize.y;
                    }
                }
            }
        }
    }

	protected void OnValueChanged(Vector2 vt2)
	{
		// Any scroll, including a drag begun on a cell, clears the pending tap so OnPointerUp
		// reports nothing.
		updateCellMove ();
        mPointDownIdx = -1;
    }

	public void OnPointerDown(PointerEventData eventData)
	{
		mPointDownIdx = -1;
		for(int i = 0;i < mCellNum;i ++)
		{
			if(mCellList.ContainsKey(i))
			{
				GameObject goValue = mCellList[i];
				RectTransform xRect = goValue.GetComponent<RectTransform>();

                bool bBack;
                Vector2 xOutValue;
                bBack = RectTransformUtility.ScreenPointToLocalPointInRectangle(xRect, eventData.pressPosition, eventData.pressEventCamera, out xOutValue);

                // The half-size test treats the local point as centred, so it matches the cell's
                // rect only when the cell pivot is at its centre.
                if (bBack && Mathf.Abs(xOutValue.x) <= xRect.rect.width * 0.5f)
                {
                    if (Mathf.Abs(xOutValue.y) <= xRect.rect.height * 0.5f)
                    {
                        mPointDownIdx = i;
                        mTouchedRect = xRect;
                        mScrcScale = mTouchedRect.localScale;
						if(mShowClickEft)
						{
							mTouchedRect.localScale = mTouchedRect.localScale * 0.9f;
						}
                        break;
                    }
                }
			}
		}
	}

	public GameObject getCellAtIdx(int idx)
	{
		// Null for indices that are recycled or not yet created.
		if(mCellList.ContainsKey(idx))
		{
			return mCellList[idx];
		}

		return null;
	}


	public void OnPointerUp(PointerEventData eventData)
	{
		// Scale is restored even when a scroll cancelled the tap, since mTouchedRect is kept.
		if(mShowClickEft && mTouchedRect != null)
		{
			mTouchedRect.localScale = mScrcScale;
			mTouchedRect = null;
		}

		//判断是否进入了，按下状态
		if(mPointDownIdx == -1)
		{//不是按下状态
			return ;
		}


		int pointIndex = -1;
		for(int i = 0;i < mCellNum;i ++)
		{
			if(mCellList.ContainsKey(i))
			{
				GameObject goValue = mCellList[i];
				RectTransform xRect = goValue.GetComponent<RectTransform>();

				bool bBack;
				Vector2 xOutValue;
				// Uses the release position, so a tap is reported only if the finger is lifted over
				// the pressed cell and no scroll reset the index.
				bBack = RectTransformUtility.ScreenPointToLocalPointInRectangle(xRect, eventData.position, eventData.pressEventCamera, out xOutValue);

				if(bBack && Mathf.Abs(xOutValue.x) <= xRect.rect.width*0.5f)
				{
					if(Mathf.Abs(xOutValue.y) <= xRect.rect.height*0.5f)
					{
						pointIndex = i;
						break;
					}
				}
			}
		}

		// Only a release over the same cell that was pressed fires fcellTouched.
		if(pointIndex == mPointDownIdx)
		{
			if(fcellTouched != null)
			{
				fcellTouched(mCellList[mPointDownIdx],mPointDownIdx);
			}
		}
    }
}
