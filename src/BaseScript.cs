using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the battle objects: delayed callbacks on TimeCounters fed with frame time by Update,
/// and rigidbody movement at mSpeed * mSpeedMole units per second. The sprites face up at
/// rotation 0, so a heading of angle degrees is a z rotation of angle - 90.
/// </summary>
public class BaseScript : MonoBehaviour {
	[HideInInspector]public float mSpeed;
	[HideInInspector]public float mSpeedMole = 1f;
	private List<TimeCounter> mTimeCounters = new List<TimeCounter>();

	protected void Update () {
		if(mTimeCounters.Count<=0){
			return;
		}
		// A callback may add counters or clear them all, so a copy is walked and cleared ones are
		// skipped.
		TimeCounter[] counters = mTimeCounters.ToArray();
		for(int i=0;i<counters.Length;i++){
			if(mTimeCounters.Contains(counters[i])){
				counters[i].updateTime(Time.deltaTime);
			}
		}
	}

	public void CallBackDelay(float delay,TimeCounter.OnCounterFinish callback){
		TimeCounter counter = new TimeCounter(delay);
		counter.mFinishCallBack = callback;
		counter.mEndCallBack = removeCounter;
		mTimeCounters.Add(counter);
		counter.Start();
	}

	void removeCounter(TimeCounter counter){
		mTimeCounters.Remove(counter);
	}

	public void clearTimeCounter(){
		mTimeCounters.Clear();
	}

	float angleTo(Vector2 pos){
		Vector2 dir = pos - (Vector2)transform.position;
		float angle = Vector2.Angle(Vector2.right,dir);
		if(dir.y<0){
			angle = -angle;
		}
		return angle;
	}

	public void LookAt(Vector2 pos){
		transform.rotation = Quaternion.Euler(new Vector3(0,0,angleTo(pos)-90));
	}

	public void MoveTo(float angle){
		transform.rotation = Quaternion.Euler(new Vector3(0,0,angle-90));
		Vector2 vel = Vector2.zero;
		vel.x = mSpeed*mSpeedMole*Mathf.Cos(angle*Mathf.Deg2Rad);
		vel.y = mSpeed*mSpeedMole*Mathf.Sin(angle*Mathf.Deg2Rad);
		GetComponent<Rigidbody2D>().velocity = vel;
	}

	public void MoveTo(Vector2 pos){
		MoveTo(angleTo(pos));
	}
}
