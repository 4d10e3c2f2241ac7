/*
 * Implements a pickup that the role collects by walking within 0.4 units of it. Start chooses a
 * looping Spine animation for the prop type; a gun instead gets its weapon icon sprite and a
 * looping pulse in scale. Update first waits out mWaiteTime, then applies the effect of the type,
 * destroys the object, asks the main camera to play a sound, and shows localized text through the
 * battle UI. Setting mAnimaIdx to 1 stops any further processing.
 */
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using lormeRel;

public class DropItem : MonoBehaviour 
{
	[HideInInspector]
	public GameObject mRole;
	/// <summary>
	/// mNum means different things by type: an index into Config.mBox for boxes, the cash amount
	/// for money, and a value passed to PickUpGun for guns.
	/// </summary>
	public PROP_ITEM mPropType = PROP_ITEM.PROP_ITEM_NONE;
	public int mNum = 0;
	/// <summary>
	/// Index into Config.mWeapons, used only for gun pickups.
	/// </summary>
	public int mIdx = 0;
	private SkeletonAnimation skeletonAnimation;
	private Spine.AnimationState spineAnimationState;
	/// <summary>
	/// 0 until the item is collected, then 1. At 1, Update returns at once and HpAnimaCompelte
	/// destroys the object.
	/// </summary>
	private int mAnimaIdx=0;
	[HideInInspector]
	public float mWaiteTime = 0;
	ixbeNex.BattleUi mBattleUi=null;
	void Awake()
	{
	}

	// Use this for initialization
	void Start () 
	{
		mRole=GameObject.Find(Config.mcurBattleRoleObjectName);
		skeletonAnimation = GetComponent<SkeletonAnimation>();
		if(skeletonAnimation !=null)
		{
			spineAnimationState = skeletonAnimation.state;
		}
		if(mPropType == PROP_ITEM.PROP_ITEM_BOX)
		{
			skeletonAnimation.state.SetAnimation(0,"standby_equip",true);
		}
		else if(mPropType == PROP_ITEM.PROP_ITEM_BULLET)
		{
			skeletonAnimation.state.SetAnimation(0,"box2",true);
		}
		else if(mPropType == PROP_ITEM.PROP_ITEM_MONEY)
		{
 			skeletonAnimation.state.SetAnimation(0,"standby",true);
		}
		else if(mPropType == PROP_ITEM.PROP_ITEM_BOMB1)
		{
			skeletonAnimation.state.SetAnimation(0,"box3",true);
		}
		else if(mPropType == PROP_ITEM.PROP_ITEM_BOMB2)
		{
			skeletonAnimation.state.SetAnimation(0,"box4",true);
		}
		else if(mPropType == PROP_ITEM.PROP_ITEM_HP)
		{
			skeletonAnimation.state.SetAnimation(0,"standby",true);
		}
		else if(mPropType == PROP_ITEM.PROP_ITEM_GUN)
		{
			// Guns use a SpriteRenderer rather than Spine. The sprite path comes from the weapon
			// table entry at mIdx.
			SpriteRenderer tempSpri = GetComponent<SpriteRenderer>();
			tempSpri.sprite = Resources.Load<Sprite>(Config.mWeapons[mIdx].mIcon);
			// Scales to 0.23 and back to 0.2, each step lasting 0.7 seconds; SetLoops(-1) repeats
			// this forever.
			Tweener scaleUp = transform.DOScale(Vector3.one*0.23f,0.7f);
			scaleUp.SetEase(Ease.InQuad);
		    Tweener scaleDown = transform.DOScale(Vector3.one*0.2f,0.7f);
			scaleDown.SetEase(Ease.InQuad);
		   Sequence seq= DOTween.Sequence();
		   seq.Append(scaleUp);
			seq.Append(scaleDown);
		   seq.SetLoops(-1);
		}
		// The BattleUi on "Canvas" shows the pickup text after each collection.
		mBattleUi = GameObject.Find ("Canvas").GetComponent<ixbeNex.BattleUi>();
	}
	// Update is called once per frame
	void Update ()
	{
		if(mAnimaIdx>0)
		{
			return;
		}

		if(mWaiteTime>0)
		{
			mWaiteTime -= Time.deltaTime;
			return;
		}
		Vector2 vPos = gameObject.transform.position;
		Vector2 tempPos = mRole.transform.position;
		float dis = Vector2.Distance (vPos,tempPos);
		// Distance is measured in 2D, ignoring z.
		if(dis <= 0.4)
		{
			string str="";
			string type="";
		    playerContral pc = mRole.GetComponent<playerContral>();
			switch(mPropType)
			{
 		    case PROP_ITEM.PROP_ITEM_BOX:
				{
						// Counts boxes per id: the first pickup adds the key with value 1, and
						// later ones increment it.
						structBox tempData = Config.mBox[mNum];
						if(!Config.mCollectedBoxNum.ContainsKey(tempData.mId))
						{
							Config.mCollectedBoxNum.Add(tempData.mId,1);
						}
						else
						{
							Config.mCollectedBoxNum[tempData.mId]++;
						}
						GameObject.Find ("Canvas").SendMessage("showGetBox",tempData);
						Destroy (gameObject);
						Camera.main.SendMessage("playeSound","player_pickupStrongbox");
				}
				break;
			case PROP_ITEM.PROP_ITEM_BULLET:
							// The text shown is chosen from three variants by Config.resType.
							if (Config.resType == res_Location.res_Location_cht) 
							{
								str = "子彈 +200";
							}
							else if (Config.resType == res_Location.res_Location_ch)
							{
					str = "子弹 +200";
							}
							else
							{
					str = "Bullet +200";
							}
					// Adds 200 rounds to the weapon in the role's current gun slot. It goes role,
					// then slot pc.UsedGunIdx, then weapon id, then the player's weapon record.
					PlayerRole pr = PlayerData.mListRole[PlayerData.mCurUsedPlayIdx];
					int WeaponId = pr.mCurUsedWeapon[pc.UsedGunIdx];
					playerWeapon pw = PlayerData.getWeaponByGetIdx(WeaponId);
					structWeapon sw = Config.mWeapons[pw.mWeaponId];
					pw.BulletNum+=200;
					Destroy (gameObject);
					pc.UpdateBulletNum();
					 Camera.main.SendMessage("playeSound","player_pickupGrenade");
				type = "ammo";
				break;
			case PROP_ITEM.PROP_ITEM_MONEY:
							if (Config.resType == res_Location.res_Location_cht) 
							{
								str = "現金 +" + mNum;
							}
							else if (Config.resType == res_Location.res_Location_ch)
							{
					str = "现金 +" + mNum;
							}
							else
							{
					str = "Cash+" + mNum;
							}
							PlayerData.Gold += mNum;
					// The achievement value at index 8 grows by the cash amount picked up.
					PlayerData.setAvhiveValue(8,(PlayerData.getAchiveValues(8)+mNum));
					 Destroy (gameObject);
					GameObject.Find ("Canvas").SendMessage("updateGold");
					 Camera.main.SendMessage("playeSound","player_pickupCash");
				type = "money";
				break;
			case PROP_ITEM.PROP_ITEM_BOMB1:
							if (Config.resType == res_Location.res_Location_cht) 
							{
								str = "手榴彈 +1";
							}
							else if (Config.resType == res_Location.res_Location_ch)
							{
								str = "手榴弹 +1";
							}
							else
							{
						str = "Grenade+1";
							}
					PlayerData.Bomb1++;
					 Destroy (gameObject);
					GameObject.Find ("Canvas").SendMessage("updateBomb1Num");
					 Camera.main.SendMessage("playeSound","player_pickupGrenade");
				type = "bomb1";
				break;
			case PROP_ITEM.PROP_ITEM_BOMB2:
							if (Config.resType == res_Location.res_Location_cht) 
							{
								str = "減速彈 +1";
							}
							else if (Config.resType == res_Location.res_Location_ch)
					{
						str = "减速弹 +1";
							}
							else
							{
						str = "Cryo Grenade +1";
							}
					PlayerData.Bomb2++;
					 Destroy (gameObject);
					GameObject.Find ("Canvas").SendMessage("updateBomb2Num");
					 Camera.main.SendMessage("playeSound","player_pickupGrenade");
				type = "bomb2";
				break;
			case PROP_ITEM.PROP_ITEM_HP:
				// Heals by 0.4, plays the effect animation and raises the achievement value at
				// index 19 by one. The object is still destroyed in the same frame.
				pc.addHp(0.4f);
					skeletonAnimation.state.SetAnimation(0,"effect",false);
				 	Camera.main.SendMessage("playeSound","player_pickupGrenade");
				 	mPropType = PROP_ITEM.PROP_ITEM_NONE;
					PlayerData.setAvhiveValue(19,(PlayerData.getAchiveValues(19)+1));
				 Destroy (gameObject);
				break;
			case PROP_ITEM.PROP_ITEM_GUN:
				{
						// A gun with mNum of 0 or less returns before mAnimaIdx is set, so it is
						// tested again every frame while the role stays near.
						if(mNum<=0)
						{
							return;
						}
					pc.PickUpGun(mIdx,mNum);
					 Destroy (gameObject);
				}
				break;
			}
			// Destroy takes effect at the end of the frame, so these lines still run after the
			// Destroy calls above.
			mBattleUi.ShowGetProp(str,type);
			mAnimaIdx=1;
		}
	}

	/// <summary>
	/// Destroys the object only once a pickup has happened.
	/// </summary>
	void HpAnimaCompelte(Spine.TrackEntry entry)
	{
		if (mAnimaIdx == 1)
		{
						Destroy (gameObject);
		}
	}
}
