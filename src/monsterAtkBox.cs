/*
 * Tracks what a monster's attack box overlaps: the battle role, an attackable door or an npc,
 * updated on trigger enter and exit. When excuteDamageBox is called with a name found in this
 * object's name, it applies the damage set by setBoxDamage. The role takes priority over the door.
 * The npc reference is only recorded here.
 */
using UnityEngine;
using System;
public class monsterAtkBox : MonoBehaviour {

	/*碰撞到主角的目标*/
	private	bool		mIscollision;

	public	bool	CollisionRole{
		get{return mIscollision;}
		set{mIscollision = value;}
	}

	/*碰撞的门*/
	[HideInInspector]
	public	GameObject	mAtkedDoor;

	/*碰撞到平民*/
	[HideInInspector]
	public	GameObject	mAtkCivilian;

	private	float		mDamage;
	/*主角*/
	private	GameObject	mRole;

	public void setBoxDamage(float atk)
	{
		mDamage = atk;
	}

	public void excuteDamageBox(string atkboxname)
	{
		// Substring match: for example, "atk" selects a box named "atkbox_1".
		if (gameObject.name.Contains(atkboxname)) {
			if (CollisionRole) {
				if (mRole != null) {
					playerContral role = mRole.GetComponent <playerContral> ();
					role.excuteDamage (mDamage);
					
					// hp = 0;
					if (role.HpPecent () <= 0) {
						// Records why the battle failed once the role's hp is gone.
						Config.faildType = "killed by monster";
					}
				}
			} else if (mAtkedDoor != null) {
				DoorLogic door = mAtkedDoor.GetComponent<DoorLogic> ();
				door.excuteDamage (mDamage, false);
			}
		}
	}
	/////////////////////
	// FUNCTION PART
	/////////////////////

	public void OnTriggerEnter2D(Collider2D other) {
		if (other.name == Config.mcurBattleRoleObjectName) {
			mIscollision = true;
			mRole = other.gameObject;
		}
		else if (other.CompareTag("door"))
		{
			DoorLogic door = other.gameObject.GetComponent<DoorLogic>();
			// Only these two door types can be targeted by monsters; other doors are not stored.
			if(door.mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYMONSTER ||
			   door.mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYALL)
			{
				mAtkedDoor = other.gameObject;
			}
		}
		else if (other.CompareTag("npc"))
		{
			mAtkCivilian = other.gameObject;
		}
	}

	public void OnTriggerExit2D(Collider2D other) {
		if (other.name == Config.mcurBattleRoleObjectName) {
			mIscollision = false;
			mRole = null;
		}
		else if (other.CompareTag("door"))
		{
			// Clears the door only if it is the stored one, so leaving a second overlapping door
			// keeps the first.
			if(mAtkedDoor == other.gameObject)
			{
				mAtkedDoor = null;
			}
			
		}
		else if (other.CompareTag("npc"))
		{
			if(mAtkCivilian == other.gameObject)
			{
				mAtkCivilian = null;
			}
		}
	}
}
