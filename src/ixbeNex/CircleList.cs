/*
 * Places equal-size UI items along an arc of a circle whose edge passes through the rect's center,
 * and lets the user rotate them by dragging. One angle, curAngle, drives the layout: item i sits
 * at curAngle + i*mDeltaAngle. updatePos places the items inside the visible angular window, parks
 * and queues the rest for reuse, and asks fcellAtIdx for items it lacks. OnDrag turns pointer
 * movement into angle, OnPointerUp starts a timed rotation (a bounce, a snap to a step, or
 * centering a tapped item), and Update plays it frame by frame. Awake must run before reoadData
 * builds the list.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

namespace ixbeNex
{
	//使用此循环列表必须的列表中的所有item必须高度或宽度都要一致
	public class CircleList : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler {
	
		/// <summary>
		/// Vertical puts the center one radius to the left, and larger angles place items lower;
		/// Horizontal puts it one radius below, and larger angles place items further left.
		/// </summary>
		public enum Circle_Arrangement 
		{
			 Horizontal,  //水平
			 Vertical,    //垂直
		}

		public delegate int NumberOfCell();

		public delegate void cellObClick(GameObject objcell, int idx);

		public delegate void cellRoateMove(GameObject objcell, int idx, float angle);

		/// <summary>
		/// When several handlers are attached, the caller receives the GameObject returned by the
		/// last one.
		/// </summary>
		public delegate GameObject objectCellAtIdx(CircleList tabview, int idx);

		public delegate void resetCellAtIdx(GameObject objCell, int idx);
	
		private Vector2 mSize;
		private RectTransform mRectTransform;
	
		/// <summary>
		/// Rotation of the whole list in degrees, equal to item 0's angle; an animation ends within
		/// minAngle..0, but dragging can push it past either end until release.
		/// </summary>
		private float curAngle = 0;

		/// <summary>
		/// Holds only the items currently inside the visible window, keyed by index.
		/// </summary>
		protected Dictionary<int,GameObject> mlistObj = new Dictionary<int, GameObject>();
		
		[Tooltip("列表item的预制体")]
		public GameObject mObjectItem;
		
		[Tooltip("每个item所占用的角度")]
		public float mDeltaAngle;
		
		[Tooltip("半径大小")]
		public float mRadius;
		
		private Vector2 mStartPoint;
	
		private Vector2 mCenterPoint;
	
		private float mMinShowAngle;
	
		private float mMaxShowAngle;
	
		public resetCellAtIdx mResetCell; //刷新回调
	
		/// <summary>
		/// Item count used when mGetCellNumber is unset.
		/// </summary>
		private int num =10; 
	
		public NumberOfCell mGetCellNumber;
	
		/// <summary>
		/// Index of the item under the press, or -1; any drag resets it, so a drag never ends in a
		/// click.
		/// </summary>
		private int mSelectedIdx = -1;
	
		public cellObClick fcellTouched; //item点击回调
	
		public objectCellAtIdx fcellAtIdx; //更新回调
	
		public cellRoateMove fmoveCallback;
	
		private Vector2 mCellSize;
	
		[Tooltip("滑动方向")]
		public Circle_Arrangement arrangement = Circle_Arrangement.Vertical;
	
		private float minAngle = 0;
	
		protected void Awake(){
			mRectTransform = gameObject.GetComponent<RectTransform>();
			mSize = mRectTransform.rect.size;
			if (arrangement == Circle_Arrangement.Vertical) 
			{
				// Offsetting the center by one radius puts the item at angle 0 exactly on the
				// rect's local origin.
				mCenterPoint = new Vector2(-mRadius,0);
			}else{
				mCenterPoint = new Vector2(0,-mRadius);
			}
		
		
			// Half the rect height (the width when horizontal, where the arc runs left to right)
			// divided by the radius; Asin returns NaN if this exceeds 1, so the radius must be at
			// least half that size. Example: height 400, radius 400 gives t = 0.5, about 30 degrees.
			float t = (arrangement == Circle_Arrangement.Vertical ? mSize.y : mSize.x)/2 / mRadius;
		
			float asin = Mathf.Asin(t);
			float angle = 180 / Mathf.PI * asin;
			// Widening the window by one step on each side places an item before it scrolls into
			// view.
			mMinShowAngle = - angle - mDeltaAngle;
			mMaxShowAngle = angle + mDeltaAngle ;
		
			// Default factory; AddCellAtIndexDelegate drops it and keeps only the given callback.
			fcellAtIdx += cellAtIndex;
		
		}
	
		protected Queue<GameObject> unUseItem = new Queue<GameObject>();
	
		//出队列
		public GameObject dequeueCell() 
		{
			GameObject obj = null;
			if (unUseItem.Count > 0) 
			{
				obj = unUseItem.Dequeue();
			}
			return obj;
		}
	
		public void AddCellAtIndexDelegate(objectCellAtIdx callback)
		{
			if (fcellAtIdx != null) 
			{
				fcellAtIdx = null;
			}
		
			fcellAtIdx += callback;
		}
	
		private GameObject cellAtIndex(CircleList listview, int idx)
		{
			GameObject obj = listview.dequeueCell();
			if (obj == null) 
			{
				obj = Object.Instantiate(mObjectItem);
			}
			return obj;
		}
	
		//刷新数据
		public void reoadData(bool withAnima = false) 
		{
		
			mRotateBackSpd = 0;
			mrotateTime = 0;
		
			if (mGetCellNumber != null) 
			{
				num = mGetCellNumber();
			}
		
			// Parked items stay children of this rect, so the child loop below destroys them along
			// with anything else parented here.
			foreach (var item in mlistObj) 
			{
				Destroy(item.Value);
			}
		
			if ( mRectTransform.childCount > 0) 
			{
				Queue<GameObject> queue = new Queue<GameObject>();
				for (int i = 0; i < mRectTransform.childCount; i++) 
				{
					queue.Enqueue(mRectTransform.GetChild(i).gameObject);
				}
				while (queue.Count != 0) 
				{
					Destroy(queue.Dequeue());
				}
			}
		
			unUseItem.Clear();
			mlistObj.Clear();
			curAngle = 0;
			// Lowest allowed angle: with 10 items of 20 degrees and a show angle of 50, minAngle =
			// -200 + 25 = -175. curAngle is kept between this and 0.
			minAngle = -num *mDeltaAngle + mMaxShowAngle/2;
			updatePos();
			// Example: delta 20, mMaxShowAngle 50 gives speed -40 for 0.5 s, so curAngle goes from
			// 50 to 30 and Update then snaps it to 0.
			if(withAnima)
			{
				curAngle = mMaxShowAngle;
				mRotateBackSpd =-( mMaxShowAngle - mDeltaAngle*3/2) / 0.5f;
				mrotateTime = 0.5f;
			}
		}
	
		void Start () {
		}
	
		public GameObject getCellAtIdx(int idx)
		{
			if (mlistObj.ContainsKey(idx)) 
			{
				return mlistObj[idx];
			}
		
			return null;
		}
	
		/// <summary>
		/// Stops any running animation and hit-tests the press against each shown item, measuring
		/// half its width and height from its local origin.
		/// </summary>
		public void OnPointerDown(PointerEventData eventData){
			mSelectedIdx = -1;
			mStartPoint = eventData.position;
			mrotateTime = 0;
			mRotateBackSpd = 0;
		
			foreach (var item in mlistObj) 
			{
				RectTransform rectTransform = item.Value.GetComponent<RectTransform>();
				Vector2 localPoint;
				if( RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform,eventData.pressPosition,eventData.pressEventCamera,out localPoint))
				{
					if (Mathf.Abs(localPoint.x) <= rectTransform.rect.width/2 ) 
					{
						if (Mathf.Abs(localPoint.y) <=rectTransform.rect.height /2) 
						{
							mSelectedIdx = item.Key;
							break;
						}
					}
				
				}
			}
		}

		public void OnPointerUp(PointerEventData eventData){
			mrotateTime = 0;
			if (curAngle < minAngle) 
			{
				// Bounces back at 90 degrees per second; the time is the distance to the end
				// divided by that speed.
				mRotateBackSpd = 90;
				mrotateTime = Mathf.Abs((minAngle-curAngle) / mRotateBackSpd);
			}
			else if (curAngle > 0)
			{
				mRotateBackSpd = -90;
				mrotateTime = Mathf.Abs((-curAngle) / mRotateBackSpd);
			}
			else{
			
				float t = 0;
				if (arrangement == Circle_Arrangement.Vertical) 
				{
					// OnDrag moves mStartPoint to every drag position, so t is only the latest
					// movement and acts as the fling velocity.
					t = eventData.position.y - mStartPoint.y;
					mRotateBackSpd = -t;
				}else{
					t = eventData.position.x - mStartPoint.x;
					mRotateBackSpd = -t;
				}
			
			
				float tmpAngle = curAngle + mRotateBackSpd * 0.5f ;
			
				float scale = tmpAngle / mDeltaAngle;
				// This local num counts steps and hides the item-count field; rounding is half
				// away from zero.
				int num = (int)(scale + 0.5f);
				if (scale < 0) 
				{
					num = (int)(scale - 0.5f);
				}
			
				// Example: curAngle -25, delta 20, t 0 gives scale -1.25, rounded to -1, so the
				// target is -20 and the speed is (−20+25)/0.5 = 10.
				mRotateBackSpd =(num * mDeltaAngle - curAngle) / 0.5f;
			
			
				mrotateTime = 0.5f;
			}

			if (mSelectedIdx == -1) 
			{
				return;
			}



			int tempSelectIdx = -1;
			foreach (var item in mlistObj) 
			{
				GameObject tempItem = item.Value;
				RectTransform rectTransform = tempItem.GetComponent<RectTransform>();
				Vector2 localPoint;
			
				if ( RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform,eventData.position,eventData.pressEventCamera,out localPoint))
				{
					if (Mathf.Abs(localPoint.x) <= rectTransform.rect.width/2 ) 
					{
						if (Mathf.Abs(localPoint.y) <=rectTransform.rect.height /2) 
						{
							tempSelectIdx = item.Key;
							break;
						}
					}
				
				}
			}


			// Same item under press and release: the click fires, and the rotation replaces the
			// snap, bringing that item to angle 0 in 0.5 s; Update stops it at minAngle if that
			// lies beyond.
			if (tempSelectIdx == mSelectedIdx) 
			{
				if (fcellTouched != null) 
				{
					fcellTouched(mlistObj[mSelectedIdx],mSelectedIdx);
				}
			
				float rsAngle = mSelectedIdx * mDeltaAngle + curAngle;
				mRotateBackSpd = -(rsAngle / 0.5f);
				mrotateTime = 0.5f;
			}

		}
	
		private float mRotateBackSpd = 0;
	
		private float mrotateTime = 0;
	
		// Update is called once per frame
		void Update () 
		{
			// Idle whenever the speed is zero; mrotateTime counts the animation down.
			if (mRotateBackSpd != 0) 
			{
				curAngle += mRotateBackSpd * Time.deltaTime;
			
				mrotateTime -= Time.deltaTime;
			
				if (mrotateTime <= 0) 
				{
					mRotateBackSpd = 0;
				}
			
				// Clamps hard at the ends so an animation never overshoots the range; one heading back
				// into it (the bounce, the intro) is clamped only once it stops.
				if (curAngle < minAngle && mRotateBackSpd <= 0) 
				{
					mrotateTime = 0;
					mRotateBackSpd = 0;
					curAngle = minAngle;
				}else if (curAngle > 0 && mRotateBackSpd >= 0)
				{
					curAngle = 0;
					mrotateTime = 0;
					mRotateBackSpd = 0;
				}
			
				updatePos();
			}
		}
	
		public void OnDrag(PointerEventData eventData){
			if (arrangement == Circle_Arrangement.Vertical) 
			{
				float ds=  eventData.position.y - mStartPoint.y;
				// Ten pixels move one degree; dragging up or right lowers the angle.
				float deltavalue = ds / 10;
			
				curAngle -= deltavalue;
			}else{
				float ds= eventData.position.x - mStartPoint.x;
				float deltavalue  = ds / 10;
			
				curAngle -= deltavalue;
			}
		
			mStartPoint = eventData.position;
		
			mSelectedIdx = -1;
		
			updatePos();
		}
	
	
		public void updatePos() 
		{
			float angle;
			angle = curAngle ;
		
		
		
			for (int i = 0; i < num; i++) 
			{
				float tempAngle = angle + mDeltaAngle * i;
				// Items outside the window are moved far off-screen and queued for reuse instead
				// of being destroyed.
				if (tempAngle > mMaxShowAngle || tempAngle < mMinShowAngle) 
				{
					if (mlistObj.ContainsKey(i)) 
					{
						RectTransform tempTransform = mlistObj[i].GetComponent<RectTransform>();
						tempTransform.localPosition = new Vector2(100000,100000);
						unUseItem.Enqueue(mlistObj[i]);
						mlistObj.Remove(i);
						continue;
					}
					continue;
				}
			
			
				GameObject tempObj = null ;
				RectTransform rectTransform = null;
			
				if (!mlistObj.ContainsKey(i)) 
				{
					// Missing items come from the factory and are parented without keeping world
					// position, so their local layout applies.
					tempObj = fcellAtIdx(this,i);
					tempObj.transform.SetParent(gameObject.transform, false);
					rectTransform = tempObj.GetComponent<RectTransform>();
					mCellSize = rectTransform.rect.size;
					mlistObj.Add(i,tempObj);
				}else{
					tempObj = mlistObj[i];
					rectTransform = tempObj.GetComponent<RectTransform>();
				}
			
				if (arrangement == Circle_Arrangement.Vertical) 
				{
					// Example: radius 400, angle 30: x = 346 - 400 ≈ -54, y = -200, so the item
					// sits below and slightly left of the origin.
					float tmpx = mRadius * Mathf.Cos(tempAngle / 360 * (2 * Mathf.PI));
					float tmpy = -mRadius * Mathf.Sin(tempAngle / 360 * (2 * Mathf.PI));
			
					Vector3 pos = Vector3.zero;
			
					pos.x = tmpx + mCenterPoint.x;
					pos.y = tmpy + mCenterPoint.y;

					rectTransform.localPosition = pos;
				}else{
				
					float tmpx = mRadius * Mathf.Cos(tempAngle / 360 * (2 * Mathf.PI));
					float tmpy = -mRadius * Mathf.Sin(tempAngle / 360 * (2 * Mathf.PI));
			
					Vector3 pos = Vector3.zero;
			
					// The horizontal layout swaps the two components, so the arc runs across
					// instead of down.
					pos.x = tmpy + mCenterPoint.x;
					pos.y = tmpx + mCenterPoint.y;
					rectTransform.localPosition = pos;
				
				
				}
			
				if (fmoveCallback != null) 
				{
					// Called for every placed item on each layout pass with its current angle.
					fmoveCallback(tempObj,i,tempAngle);
				}
			}
		}
	}

}
