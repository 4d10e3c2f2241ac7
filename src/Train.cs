/*
 * Runs a train that stands still until the battle role comes within range of a station trigger. It
 * then plays its Spine animation, and the light skeleton if set, at full speed for that trigger's
 * run time before easing to a stop and activating the station's monsters. Each trigger fires once,
 * and the transform is only snapped under the role when a trigger fires, so movement comes from
 * animation playback speed. Once no enabled triggers remain, the component disables itself.
 */
using Spine;
using UnityEngine;
using Spine.Unity;
using DG.Tweening;
public class Train : MonoBehaviour {
	[System.Serializable]
	public class TrainStationTrigger{
		
		//主角在此触发
		[Tooltip("记录位置的对象")]
		public GameObject mTargetGameObject= null;
		[Tooltip("站台上的怪物(列车停止后会被激活)")]
		public GameObject[] monsterInStation = null;		
		[Tooltip("激活列车的距离(与主角的距离)")]
		public float mActiveTrainDis = 1f;
		[Tooltip("列车运行的时间")]
		public float mRunTime = 5;
		[HideInInspector]
		public bool enable = true;
		public TrainStationTrigger()
		{
			enable = true;
			mActiveTrainDis = 1;
			mRunTime = 5;
		}
		
	}
	[Tooltip("列车运行的触发器")]
	public TrainStationTrigger[] mtrigger= null;
	private float mTimeCount = 0;

	int mCurStationIdx= -1;

	public SkeletonAnimation mSekelton;
	public SkeletonAnimation mSkeletonLight;

	private GameObject mRole;

	bool arriveEnd = false;
	
	Vector2 mVecOft;
	// Use this for initialization
	void Start () {
		mTimeCount = 0;
		mRole = GameObject.Find (Config.mcurBattleRoleObjectName);
		mSekelton = GetComponent<SkeletonAnimation>();
		mSekelton.timeScale = 0;
		if(mSkeletonLight != null)
		{
			mSkeletonLight.timeScale = 0;
		}
		arriveEnd = false;
		mVecOft = (transform.position- mRole.transform.position);
		for(int i= 0;i< mtrigger.Length;i++)
		{
			if(mtrigger[i]!= null)
			{
				mtrigger[i].enable = true;
			}
		}
	}
	// Update is called once per frame
	void Update () {


		if (arriveEnd) 
		{
			enabled= false;
			return;
		}
	  	Vector2 playerPos = mRole.transform.position;
		if( mCurStationIdx >= 0)
		{
			mTimeCount-= Time.deltaTime;
			// In the last 2 seconds, speed drops by half of each frame's time, so from 1 it
			// reaches 0 after 2 seconds; with mRunTime 5 the train runs 3 seconds at full speed.
			if(mTimeCount <= 2)
			{
					mSekelton.timeScale -= Time.deltaTime/2;
					if(mSekelton.timeScale < 0)
					{
						mSekelton.timeScale =  0;
					}
					if(mSkeletonLight != null)
					{
						mSkeletonLight.timeScale = mSekelton.timeScale;
					}
			}
			if(mTimeCount <= 0)
			{
				
				
				mSekelton.timeScale = 0;
				if(mSkeletonLight != null)
				{
					mSkeletonLight.timeScale = 0;
				}
				for(int i=0;i< mtrigger[mCurStationIdx].monsterInStation.Length;i++)
				{
					mtrigger[mCurStationIdx].monsterInStation[i].SetActive(true);
				}
				mCurStationIdx = -1;
			}
			
		    return;
		}
		if (mtrigger == null || mtrigger.Length <= 0)
		{
			return;
		}
		// This stays true only if no trigger is still enabled, so the next frame disables the
		// component.
		arriveEnd = true;
		///是否有满足要求的 激活点
		for(int i= 0;i< mtrigger.Length;i++)
		{
			if(mtrigger[i] != null)
			{
				
				if(mtrigger[i].enable)
				{	

						arriveEnd = false;
						Vector2 stationPos = mtrigger[i].mTargetGameObject.transform.position;
						float dis = Vector2.Distance(stationPos,playerPos);
						if(dis <= mtrigger[i].mActiveTrainDis)
						{
							//开启火车
							mCurStationIdx = i;
							Vector3 np = transform.position;
							np.x = playerPos.x;
							np.z = 1;
							transform.position = np;
							mTimeCount = mtrigger[i].mRunTime;
							mSekelton.timeScale = 1;
							if(mSkeletonLight != null)
							{
								mSkeletonLight.timeScale = 1;
							}
							mtrigger[i].enable = false;
							break;
						}
					
				}
			}
		}
	}
}
