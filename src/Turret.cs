/*
 * Controls a rotating turret that wakes when the battle role comes within mAtkDistance, sweeps its
 * barrel until it points at the role, and then fires two pooled bullets from bones named 1 and 2.
 * Each shot is resolved at once by raycasts: the first map, door, explosive or role hit sets where
 * the bullet flies and whether the role takes damage. Damage from others lowers mHp, flashes the
 * skeleton red and shrinks the health bar; dropping below zero plays the broken animation and
 * disables the component. mAnimaStateIdx and Spine completion callbacks keep appear and shoot
 * animations from being interrupted.
 */
using UnityEngine;
using Spine;
using Spine.Unity;
using lormeRel;

public class Turret : MonoBehaviour {

	[Tooltip("角速度")]
	public float mAngleSpeed = 0;
	[Tooltip("攻击范围")]
	public float mAtkDistance= 0;

	private GameObject mRole = null;

	private float mLastAngle= 0;
	/// <summary>
	/// 0 means idle on standby, 1 shooting and 2 appearing; Update does nothing else while it is 1
	/// or 2, and animaComplete sets it back to 0.
	/// </summary>
	private int mAnimaStateIdx = 0;
	private SkeletonAnimation mSkeleton = null;

	[Tooltip("子弹")]
	public GameObject mBulletObject1 = null;
	public GameObject mBulletObject2 = null;

	[Tooltip("伤害")]
	public float mDamage= 0;
	[Tooltip("血量")]
	public float mHp= 0;
	private float mHpSrc= 0;
	[Tooltip("血条")]
	public GameObject mHpBar = null;
	private Vector3 mVHpScale;

	[Tooltip("激活炮台的对象")]
	public GameObject mActiveObject = null;

	[Tooltip("被子弹攻击的音效")]
	public AudioClip mHitedAudio = null;
	[Tooltip("发射子弹的音效")]
	public AudioClip mShootAudio = null;
	[Tooltip("被打爆的音效")]
	public AudioClip mDestroyAudio = null;
	private AudioSource mAudioSource;

	private bool mIsActive =false;
	float mattackDelta = 0;

	/// <summary>
	/// Seconds until the sweep next checks whether it is turning away from the role.
	/// </summary>
	float cheachDelta = 1;
	string bulletPrefab= string.Empty;
	// Use this for initialization
	void Start () {
		mAudioSource = Camera.main.GetComponent<AudioSource>();
		mRole = GameObject.Find(Config.mcurBattleRoleObjectName);
		mSkeleton = GetComponent<SkeletonAnimation>();
		mSkeleton.state.Complete += animaComplete;
		mHpSrc = mHp;
		mVHpScale = mHpBar.transform.localScale;
		// The scene bullets only supply the pool's prefab path and are then hidden; each shot
		// replaces these fields with pooled instances.
		BulletLogic bl = mBulletObject1.GetComponent<BulletLogic>();
		bulletPrefab = bl.mPrefab;
		BulletPool.getInstance ().AddBullet (bl.mPrefab, 2, false);
		mBulletObject1.SetActive(false);
		mBulletObject2.SetActive(false);

		mattackDelta = 0;
	}
	/// <summary>
	/// Seconds since the last hit while the red tint shows, or -1 when there is none; Update clears
	/// the tint after 0.1 seconds.
	/// </summary>
	private float mDamageTime = -1;
	private void animaComplete(Spine.TrackEntry entry)
	{

		if (!enabled) {
				return;		
		}
		if(mAnimaStateIdx == 1)
		{
			mAnimaStateIdx = 0;
			mSkeleton.state.SetAnimation(0,"body1_standby",true);
		}
		else if(mAnimaStateIdx == 2)
		{
			mAnimaStateIdx = 0;
			mSkeleton.state.SetAnimation(0,"body1_standby",true);
		}
	}
	public void excuteDamage(float damage)
	{
		if (!enabled) {
				return;		
		}
		if(mActiveObject != null)
		{
			return;
		}
		mHp-= damage;
		mSkeleton.skeleton.SetColor(Color.red);
		if(mHitedAudio != null)
		{
			AudioManager.playAudio(mAudioSource,mHitedAudio);
		}
		if(mHp < 0)
		{
			mSkeleton.state.SetAnimation(0,"body1_broken",false);
			if(mDestroyAudio!= null)
			{
				AudioManager.playAudio(mAudioSource,mDestroyAudio);
			}
				mHp = 0;
			enabled = false;
			mSkeleton.skeleton.SetColor(Color.white);
			mDamageTime = -1;
			// The turret joined the active map's turret list when it appeared, so it is taken off
			// once destroyed.
			Config.mcurActivedMap.mturrets.Remove(this);
		}
		// Bar width follows remaining health, e.g. 30 of 120 gives a quarter of the original x
		// scale; after destruction mHp is 0, so the bar has no width.
		Vector3 nhp = mVHpScale;
		nhp.x*= mHp/mHpSrc;
		mHpBar.transform.localScale = nhp;

		mDamageTime = 0;
	}
	
	// Update is called once per frame
	void Update () {
		if (Config.mGameState != Game_State.Game_State_Runing ||
			Config.mCameraState != Camera_state.Camera_state_normal)
		{
			return;
		}
		if(mActiveObject != null)
		{
			return;
		}
		if(mDamageTime >= 0)
		{
			
			mDamageTime += Time.deltaTime;
			if(mDamageTime > 0.1f)
			{
				mSkeleton.skeleton.SetColor(Color.white);
				mDamageTime = -1;
			}
		}
		
		mattackDelta-= Time.deltaTime;
		
		if(mattackDelta > 0)
		{
			return;
		}
				
		if(mAnimaStateIdx == 2)
		{
			return;
		}
		if(mAnimaStateIdx == 1)
		{
			return;
		}
		Vector2 curPos = transform.position;
		Vector2 playerPos = mRole.transform.position;
		float distance = Vector2.Distance(curPos,playerPos);
		if(distance <= mAtkDistance)
		{
			if(!mIsActive)
			{
				mIsActive = true;
				mSkeleton.state.SetAnimation(0,"body1_appear",false);			
				
				mAnimaStateIdx = 2;
				Config.mcurActivedMap.mturrets.Add(this);
			}
			else
			{
				// The barrel points along Vector2.down rotated by the z angle, e.g. at 90 degrees
				// (0, -1) becomes (1, 0).
				Vector2 front = Vector2.down;
				float xDegree = transform.rotation.eulerAngles.z;
				Vector2 vecTarget = Vector2.zero;
				float forSin = Mathf.Sin(xDegree*Mathf.Deg2Rad);
				float forCos = Mathf.Cos(xDegree*Mathf.Deg2Rad);
				vecTarget.x = front.x*forCos - front.y*forSin;
				vecTarget.y = front.x*forSin + front.y*forCos;
				
				Vector2 vecTo = playerPos - curPos;
				float angle = Vector2.Angle(vecTarget,vecTo);
				// Fires only when the barrel is within 3 degrees of the role's direction;
				// otherwise the else branch keeps turning.
				if(Mathf.Abs(angle) <= 3)
				{
					if(mattackDelta <= 0)
					{
						mAnimaStateIdx = 1;
						mSkeleton.state.ClearTracks();
						mSkeleton.state.SetAnimation(0,"body1_shoot",true);
						// The next shot waits for one full shoot animation.
						mattackDelta= mSkeleton.state.GetCurrent(0).Animation.duration;
						Bone bone1 = mSkeleton.skeleton.FindBone("1");
						Bone bone2 = mSkeleton.skeleton.FindBone("2");


						Vector3 p1 = bone1.GetWorldPosition(transform);
						Vector3 p2 = bone2.GetWorldPosition(transform);

						mBulletObject1 = BulletPool.getInstance().GetBullet(bulletPrefab);
						mBulletObject2 = BulletPool.getInstance().GetBullet(bulletPrefab);

						Vector3 rot = Vector3.zero;
						rot.z = xDegree -90;
						mBulletObject1.transform.rotation = Quaternion.Euler(rot);
						mBulletObject2.transform.rotation = Quaternion.Euler(rot);
						Vector2 vp1 = Vector2.zero;
						vp1.x = p1.x;
						vp1.y = p1.y;
						
						Vector2 vp2 = Vector2.zero;
						vp2.x = p2.x;
						vp2.y = p2.y;
						
						// Rotating by z minus 90 gives the same barrel direction as above, e.g. at
						// 90 degrees cos 0 and sin 0 give (100, 0); the same vector also sets the
						// miss end point 100 units out.
						float forSin2 = Mathf.Sin((xDegree -90)*Mathf.Deg2Rad);
						float forCos2 = Mathf.Cos((xDegree -90)*Mathf.Deg2Rad);
						
						Vector2 vd = Vector2.zero;
						vd.x = 100*forCos2;
						vd.y = 100*forSin2;
						
						BulletLogic bll1 = mBulletObject1.GetComponent<BulletLogic>();
						bll1.reset(0);
						bll1.mNeedRecycle = true;
						BulletLogic bll2 = mBulletObject2.GetComponent<BulletLogic>();
						bll2.reset(0);
						bll2.mNeedRecycle = true;

						RaycastHit2D[] hit11 = Physics2D.RaycastAll(vp1,vd);
						RaycastHit2D[] hit12 = Physics2D.RaycastAll(vp2,vd);
						///bomb1
						int count = hit11.Length;
						// With no hit the bullet flies the ray's 100 units along the barrel.
						float dis = 100;
						Vector2 endPos = vp1 + vd;
						// The first hit in array order that has a map, door or explosive tag, or
						// is the role itself, ends the scan; other colliders are passed through.
						// Door, explosive and role hits add 0.1 to the distance.
						for(int i= 0;i< count;i++)
						{
							RaycastHit2D hit = hit11[i];
							if(hit.collider.CompareTag("map"))
							{
								dis = hit.distance;
								endPos = hit.point;
								bll1.mHitEft.transform.position = hit.point;
								break;
							}
							else if(hit.collider.CompareTag("door"))
							{
								dis = hit.distance;
								endPos = hit.point;
								dis+= 0.1f;
								bll1.mHitEft.transform.position = hit.point;
								break;
							}
							else if(hit.collider.CompareTag("explosive"))
							{
								dis = hit.distance;
								dis+= 0.1f;
								endPos = hit.point;
								bll1.mHitEft.transform.position = hit.point;
								break;
							}
							else if(hit.collider.gameObject == mRole)
							{
								playerContral player = mRole.GetComponent<playerContral>();
								// Damage lands immediately from the ray, not when the bullet
								// arrives.
								player.excuteDamage(mDamage);
								dis = hit.distance;
								dis+= 0.1f;
								endPos = hit.point;
								bll1.mHitEft.transform.position = hit.point;
								
								if(player.HpPecent() <= 0)
								{
									Config.faildType = "killed by turret";
								}
								
								break;
							}
						}
						
						Vector3 p11 = Vector3.zero;
						p11.x = p1.x;
						p11.y = p1.y;
						p11.z = -0.5f;
						mBulletObject1.transform.position = p11;
						Vector3 angle2 = mBulletObject1.transform.eulerAngles;
						bll1.mHitEft.transform.rotation =Quaternion.Euler(angle2);
						// Flight time assumes 30 units per second, e.g. a hit 6 units away takes
						// 0.2 seconds.
						float ttime= dis/30;
						bll1.MovetTo(endPos,ttime);
						
						///bomb2
						int count2 = hit12.Length;
						float dis2 = 100;
						endPos = vp2 + vd;
						// The second barrel repeats the same scan, so the role can take mDamage
						// twice from one shot.
						for(int i= 0;i< count2;i++)
						{
							RaycastHit2D hit = hit12[i];
							if(hit.collider.CompareTag("map"))
							{
								dis2 = hit.distance;
								
								bll2.mHitEft.transform.position = hit.point;
								endPos = hit.point;
								break;
							}
							else if(hit.collider.CompareTag("door"))
							{
								dis2 = hit.distance;
								dis2+= 0.1f;
								
								bll2.mHitEft.transform.position = hit.point;
								endPos = hit.point;
								break;
							}
							else if(hit.collider.CompareTag("explosive"))
							{
								dis2 = hit.distance;
								dis2+= 0.1f;
								
								bll2.mHitEft.transform.position = hit.point;
								endPos = hit.point;
								break;
							}
							else if(hit.collider.gameObject == mRole)
							{
								playerContral player = mRole.GetComponent<playerContral>();
								player.excuteDamage(mDamage);
								
								dis2 = hit.distance;
								dis2+= 0.1f;
								bll2.mHitEft.transform.position = hit.point;
								endPos = hit.point;
								if(player.HpPecent() <= 0)
								{
									Config.faildType = "killed by turret";
								}
								break;
							}
						}
						Vector3 p22 = Vector3.zero;
						p22.x = p2.x;
						p22.y = p2.y;
						p22.z = -0.5f;
						mBulletObject2.transform.position = p22;
						
						Vector3 angle3 = mBulletObject2.transform.eulerAngles;
						bll2.mHitEft.transform.rotation =Quaternion.Euler(angle3);
						float ttime2= dis2/30;
						bll2.MovetTo(endPos,ttime2);

						if(mShootAudio != null)
						{
							AudioManager.playAudio(mAudioSource,mShootAudio);
						}
					}
				}
				else
				{
					// Once a second, if the angle to the role grew since the previous frame, the
					// sweep direction flips so the turret turns back toward the role.
					cheachDelta-= Time.deltaTime;
					if(cheachDelta <= 0)
					{
						cheachDelta = 1;

						if(Mathf.Abs(angle) > mLastAngle)
						{
							mAngleSpeed =- mAngleSpeed;
						}
					}
					mLastAngle = Mathf.Abs(angle);
					xDegree+= mAngleSpeed*Time.deltaTime;
					Vector3 rotation = Vector3.zero;
					rotation.z = xDegree;
					transform.rotation = Quaternion.Euler(rotation);
					// Keeps the health bar upright while the body rotates.
					mHpBar.transform.rotation = Quaternion.Euler(Vector3.zero);
				}
			}
		}
	}
}
