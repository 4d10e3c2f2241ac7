/*
 * Collects targets that enter a flame trigger while FireActive is true and damages them when
 * excuteDamage is called. Enter and exit events sort colliders by tag into five lists: monsters
 * only when their collider is a trigger, and doors only when attackable by role or by all. Turning
 * FireActive off empties every list. Monsters, doors and explosives are hit only within
 * Config.mFireParticLen of this object; turrets and eggs have no range check. Targets that die are
 * gathered and removed from the lists after the damage loops.
 */
using UnityEngine;
using System.Collections.Generic;
using lormeRel;

public class FireAttackLogic : MonoBehaviour 
{
	private bool mFireIsActive = false;
	private List<GameObject> mCollidMonster = new List<GameObject>();
	private List<GameObject> mCollidDoor = new List<GameObject>();
	private List<GameObject> mCollidExplosive = new List<GameObject>();
	private List<GameObject> mCollidTurret = new List<GameObject>();
	private List<GameObject> mCollidEggs = new List<GameObject>();
	/// <summary>
	/// Scratch list, cleared at the start of each excuteDamage call. Removal happens after the
	/// loops, so the lists are not changed while being iterated.
	/// </summary>
	private List<GameObject> remoevd = new List<GameObject>();
	/// <summary>
	/// Setting true does not rescan existing overlaps; only targets that enter after activation are
	/// tracked.
	/// </summary>
	public bool FireActive{get{return mFireIsActive;}set{mFireIsActive=value;if(!mFireIsActive){
				mCollidMonster.Clear ();
				mCollidDoor.Clear ();
				mCollidExplosive.Clear ();
				mCollidTurret.Clear ();
				mCollidEggs.Clear ();}}
	}
	public void OnTriggerEnter2D(Collider2D other)
	{
		if(mFireIsActive && other.CompareTag("monster")&&other.isTrigger == true)
		{
			if(!mCollidMonster.Contains(other.gameObject))
			{
				MonsterAi mi = other.gameObject.GetComponent<MonsterAi>();
				mCollidMonster.Add(other.gameObject);
			}
		}
		else if(mFireIsActive && other.CompareTag("door"))
		{
			DoorLogic door = other.gameObject.GetComponent<DoorLogic>();
		  	// Doors of other types are never tracked, so fire cannot damage them.
		  	if(door.mType==DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYALL || door.mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYROLE)
			{
				mCollidDoor.Add(other.gameObject);
			}
		}
		else if(mFireIsActive && other.CompareTag("explosive"))
		{
			mCollidExplosive.Add(other.gameObject);
		}
		else if(mFireIsActive && other.CompareTag("turret"))
		{
			mCollidTurret.Add(other.gameObject);
		}
		else if(mFireIsActive && other.CompareTag("egg"))
		{
			mCollidEggs.Add(other.gameObject);
		}
	}

	public void OnTriggerExit2D(Collider2D other)
	{
		if (mFireIsActive && other.CompareTag("monster")&&other.isTrigger == true)
		{
			mCollidMonster.Remove(other.gameObject);

		}
		else if (mFireIsActive && other.CompareTag("door"))
		{
			mCollidDoor.Remove(other.gameObject);
		}
		else if (mFireIsActive && other.CompareTag("explosive"))
		{
			mCollidExplosive.Remove(other.gameObject);
		}
		else if (mFireIsActive && other.CompareTag("turret"))
		{
			mCollidTurret.Remove (other.gameObject);
		}
		else if (mFireIsActive && other.CompareTag("egg"))
		{
			mCollidEggs.Remove (other.gameObject);
		}
	}

	/// <summary>
	/// damage is applied at once. continueDamage is split over 5 units of mContinueTime on
	/// monsters; for example, 50 gives mContinueTime 5 and mContinueDamage 10.
	/// </summary>
	public void excuteDamage(float damage,float continueDamage)
	{
		remoevd.Clear ();
		for(int i = 0;i<mCollidMonster.Count;++i)
		{
			// Destroyed Unity objects compare equal to null and are skipped.
			if (mCollidMonster [i] == null)
			{
				continue;
			}
			MonsterAi mi = mCollidMonster[i].GetComponent<MonsterAi>();
			Vector2 monsterPos = mCollidMonster[i].transform.position;
			Vector2 rolePos = transform.position;
			float dis = Vector2.Distance(monsterPos,rolePos);
			// Targets out of flame reach are skipped this call but stay in the list for later
			// calls.
			if(dis>Config.mFireParticLen)
			{
				continue;
			}
			mi.excuteDamage(damage,true,false);
			mi.mContinueTime = 5;
			mi.mContinueDamage = continueDamage/5;
			if(mi.monsterState==MONSTER_STATE.MONSTER_STATE_DETH)
			{
				PlayerData.setAvhiveValue(5,(PlayerData.getAchiveValues(5)+1));
			}
		}
		for(int i = 0;i<mCollidDoor.Count;++i)
		{
			if (mCollidDoor [i] == null)
			{
				continue;
			}
			Vector2 doorPos = mCollidDoor[i].transform.position;
			Vector2 rolePos = transform.position;
			float dis = Vector2.Distance(doorPos,rolePos);
			if(dis>Config.mFireParticLen)
			{
				continue;
			}
			DoorLogic door = mCollidDoor[i].GetComponent<DoorLogic>();
			// needfire is true, so a door that survives the hit gets a fire effect. A door at zero
			// hp stays listed until its animation callback sets DESTORY, and excuteDamage ignores
			// it until then.
			door.excuteDamage(damage,true);
			if(door.doorState==DOOR_STATE.DOOR_STATE_DESTORY)
			{
				remoevd.Add ( mCollidDoor[i]);
			}
		}
		for(int i = 0;i<mCollidExplosive.Count;++i)
		{
			if (mCollidExplosive [i] == null)
			{
				continue;
			}
			Vector2 explosivePos = mCollidExplosive[i].transform.position;
			Vector2 rolePos = transform.position;
			float dis = Vector2.Distance(explosivePos,rolePos);
			if(dis>Config.mFireParticLen)
			{
				continue;
			}
			Spine.Unity.SkeletonUtility tempSu = mCollidExplosive[i].GetComponent<Spine.Unity.SkeletonUtility>();
			// The explosive's logic component sits under the "root" child of its SkeletonUtility
			// bone root.
			explosivesLogic ei = tempSu.boneRoot.FindChild("root").GetComponentInChildren<explosivesLogic>();
			ei.excuteDamage(damage,true);
			if (ei.info.mAllHp <= 0)
			{
				remoevd.Add(mCollidExplosive[i]);
			}
		}
		for(int i = 0;i<mCollidTurret.Count;++i)
		{
			if (mCollidTurret [i] == null)
			{
				continue;
			}
			Turret turret = mCollidTurret[i].GetComponent<Turret>();
			turret.excuteDamage(damage);
			if(turret.mHp<=0)
			{
				remoevd.Add(mCollidTurret[i]);
			}
		}
		for(int i = 0;i<mCollidEggs.Count;++i)
		{
			if (mCollidEggs[i] == null)
			{
				continue;
			}
			MonsterEggs me = mCollidEggs[i].GetComponent<MonsterEggs>();
			me.excuteDamage(damage);
			if(me.misDie)
			{
				remoevd.Add(mCollidEggs[i]);
			}
		}
		// Each dead target is removed from the first list that contains it, checked in the order
		// monsters, doors, explosives, turrets, eggs.
		for(int i = 0;i<remoevd.Count;++i)
		{
			if (!mCollidMonster.Remove (remoevd [i]))
			{
				if (!mCollidDoor.Remove (remoevd [i]))
				{
					if (!mCollidExplosive.Remove (remoevd [i]))
					{
						if (!mCollidTurret.Remove (remoevd [i]))
						{
							mCollidEggs.Remove (remoevd [i]);
						}
					}
				}
			}
		}
	}
}
