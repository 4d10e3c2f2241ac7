/*
 * A one-shot countdown driven by the caller's per-frame delta. Start arms it; the next updateTime
 * fires the start callback and begins counting in that same call. Once the total reaches the
 * limit, the finish and end callbacks fire once each.
 */
using UnityEngine;

public class TimeCounter {

	public delegate void OnCounterEnd(TimeCounter counter);
	public delegate void OnCounterFinish();
	public delegate void OnCounterStart();
	public enum Time_State{
		Time_State_none = -1,
		Time_State_start=1,      //开始
		Time_State_run,         //正在计时
		Time_State_end,         //终止
		Time_State_max,         //最大计时结束
	}
	
	private float mTime;
	private float mDelta;
	private Time_State mState;

	public OnCounterStart mStartCallback;
	public OnCounterFinish mFinishCallBack;
	public OnCounterEnd mEndCallBack;
	
	public TimeCounter(float delta)
	{
		mDelta = delta;
		mTime = 0;
		mState = Time_State.Time_State_none;
	}

	public void Start()
	{
		mState = Time_State.Time_State_start;
		mTime = 0;
	}

	public void updateTime(float dt)
	{
		if(mState == Time_State.Time_State_none)
		{
			return;
		}
		
		if(mState == Time_State.Time_State_max)
		{
			return ;
		}
		
		if(mState == Time_State.Time_State_end)
		{
			return;
		}
		
		if(mState == Time_State.Time_State_start)
		{
			if(mStartCallback != null)
			{
				mStartCallback();
			}
			
			mState = Time_State.Time_State_run;
		}
		
		if(mState == Time_State.Time_State_run)
		{
			mTime += dt;
			// With a limit of 1 and steps of 0.4, the total reaches 1.2 on the third update, which
			// ends the count.
			if(mTime >= mDelta)
			{
				mState = Time_State.Time_State_end;
				if(mFinishCallBack != null)
				{
					mFinishCallBack();
				}
			}
		}
		
		if(mState == Time_State.Time_State_end)
		{
			if(mEndCallBack != null)
			{
				// The handler receives the counter, so it can call Start to rerun it; until then,
				// later updates return early.
				mEndCallBack(this);
			}
		}
	}
}
