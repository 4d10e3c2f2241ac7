/*
 * Collects targets inside a rocket's blast area and damages them on request. Trigger enter adds,
 * each once, monsters touched through a trigger collider, doors of the two attackable types,
 * explosives, turrets and eggs; trigger exit removes them. setBombActiveObject adds doors,
 * turrets, explosives and eggs from outside. On every enable the list is emptied and the collider
 * starts off until enableBox turns it on. excutedamage then applies the role's current getDamage
 * to each listed target through the component its tag calls for. The role is found by name at
 * Start.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine.Unity;
using lormeRel;

public class RocketAtkBox : MonoBehaviour
{
    public GameObject mRocket;
    private RocketLogic mRocketLogic;
    GameObject mRole;
    List<GameObject> attackedObject = new List<GameObject>();

    void Start()
    {
        mRocketLogic = mRocket.GetComponent<RocketLogic>();
        mRole = GameObject.Find(Config.mcurBattleRoleObjectName);
    }

    void OnEnable()
    {
        // Emptied on each enable so a reused box does not hit targets from its last blast.
        attackedObject.Clear();
        var _Collider = GetComponent<PolygonCollider2D>();
        _Collider.enabled = false;
    }
    public void enableBox()
    {
        var _Collider = GetComponent<PolygonCollider2D>();
        _Collider.enabled = true;
    }

    /// <summary>
    /// Unlike trigger enter, this adds no monsters, checks no door type and does not skip objects
    /// already listed, so an object added twice is hit once per entry.
    /// </summary>
    public void setBombActiveObject(GameObject obj)
    {
        if (obj.CompareTag("door") || obj.CompareTag("turret") || obj.CompareTag("explosive") || obj.CompareTag("egg"))
        {
            attackedObject.Add(obj);
        }
    }

    public void excutedamage()
    {
        for (int i = 0; i < attackedObject.Count; i++)
        {
            // Destroyed objects compare equal to null in Unity, so they are skipped rather than
            // removed.
            if (attackedObject[i] == null)
                continue;

            if (attackedObject[i].CompareTag("monster"))
            {
                MonsterAi mon = attackedObject[i].GetComponent<MonsterAi>();
                playerContral p = mRole.GetComponent<playerContral>();
                mon.excuteDamage(p.getDamage(),false,false);
                // A kill is counted when the monster is in the death state after the hit.
                if (mon.monsterState == MONSTER_STATE.MONSTER_STATE_DETH)
                {
                    lormeRel.PlayerData.setAvhiveValue(PlayerData.ACHIVEMENT_ID.MonsterKilled, lormeRel.PlayerData.getAchiveValues(PlayerData.ACHIVEMENT_ID.MonsterKilled) + 1);
                }
            }
            else if (attackedObject[i].CompareTag("door"))
            {
                DoorLogic door = attackedObject[i].GetComponent<DoorLogic>();
                // The door type is checked again here because setBombActiveObject adds doors
                // without checking it.
                if (door.mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYROLE
                    || door.mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYALL)
                {
                    playerContral p = mRole.GetComponent<playerContral>();
                    door.excuteDamage(p.getDamage(),false);
                }
            }
            else if (attackedObject[i].CompareTag("explosive"))
            {
                playerContral p = mRole.GetComponent<playerContral>();
                SkeletonUtility skeletonUtility = attackedObject[i].GetComponent<SkeletonUtility>();
                // The explosive's logic sits on a child under the skeleton's root bone, not on the
                // tagged object itself.
                explosivesLogic exp = skeletonUtility.boneRoot.FindChild("root").GetComponentInChildren<explosivesLogic>();
                exp.excuteDamage(p.getDamage(), false);
            }
            else if (attackedObject[i].CompareTag("turret"))
            {
                playerContral p = mRole.GetComponent<playerContral>();
                Turret t = attackedObject[i].GetComponent<Turret>();
                t.excuteDamage(p.getDamage());
            }else if (attackedObject[i].CompareTag("egg"))
            {
                playerContral p = mRole.GetComponent<playerContral>();
                MonsterEggs t = attackedObject[i].GetComponent<MonsterEggs>();
                t.excuteDamage(p.getDamage());
            }
        }
    }


    public void OnTriggerExit2D(Collider2D other)
    {
        if (attackedObject.Contains(other.gameObject))
        {
            attackedObject.Remove(other.gameObject);
        }
    }
    public void OnTriggerEnter2D(Collider2D other)
    {
        // Only a monster's trigger collider counts, and the Contains check keeps one entry per
        // object.
        if (other.gameObject.CompareTag("monster") && other.isTrigger)
        {
            if (!attackedObject.Contains(other.gameObject))
            {
                attackedObject.Add(other.gameObject);
            }
        }
        else if (other.gameObject.CompareTag("door"))
        {
            DoorLogic door = other.gameObject.GetComponent<DoorLogic>();
            if (door.mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYROLE
                || door.mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYALL)
            {
                if (!attackedObject.Contains(other.gameObject))
                {
                    attackedObject.Add(other.gameObject);
                }
            }
        }
        else if (other.gameObject.CompareTag("explosive"))
        {
            if (!attackedObject.Contains(other.gameObject))
            {
                attackedObject.Add(other.gameObject);
            }
        }
        else if (other.gameObject.CompareTag("turret"))
        {
            if (!attackedObject.Contains(other.gameObject))
            {
                attackedObject.Add(other.gameObject);
            }
        }
        else if (other.gameObject.CompareTag("egg"))
        {
            if (!attackedObject.Contains(other.gameObject))
            {
                attackedObject.Add(other.gameObject);
            }
        }
    }
}
