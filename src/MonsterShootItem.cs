/*
 * A monster projectile that turns into a lingering blast. It flies until it touches a player, hits
 * a collider tagged map, or has travelled mMaxDistance from its start; then it bombs. The box
 * collider is switched off and the polygon one on, the rigidbody is removed, and the bomb
 * animation plays, optionally followed by a looping stay animation. The object is destroyed five
 * seconds after the bomb animation's length. A direct hit deals mDamage; afterwards the role,
 * tracked through trigger enter and exit, takes half of mDamage at each attack event of the
 * animation.
 */
using UnityEngine;
using Spine.Unity;

public class MonsterShootItem : MonoBehaviour
{
 
    SkeletonAnimation Skeleton;

    [HideInInspector]
    public float mDamage;

    [Tooltip("发射的速度")]
    public float Speed;
    bool mBomb = false;

    [Tooltip("碰撞后是否会爆炸")]
    public bool canBomb = true;


    [Tooltip("爆炸动画")]
    public string MBombAnima = "bomb";

    [Tooltip("爆炸后的持续动画")]
    public string MBombStayAnima;

    [Tooltip("发射的最远距离")]
    public float mMaxDistance = -1;
    Vector2 mSrcPos;

    [Tooltip("是否有带减速的粘液")]
    public bool mSlowDownRole = false;

    void Start()
    {
        Skeleton = GetComponent<SkeletonAnimation>();
        mSrcPos = transform.position;
    }
    GameObject mRole;
    void Update()
    {
        // A negative mMaxDistance turns the range limit off, and the check also stops once bombed.
        // Fired from (0,0) with range 5, it bombs on reaching (3,4).
        if (mMaxDistance < 0 || mBomb)
            return;
        Vector2 curpos = transform.position;
        float _dis = Vector2.Distance(mSrcPos, curpos);
        if (_dis >= mMaxDistance) {
            var _Collider = GetComponent<PolygonCollider2D>();
            if (_Collider != null)
            {
                _Collider.enabled = true;
            }
            mBomb = true;
            if (MBombStayAnima != null && MBombStayAnima.Length > 0)
            {
                Skeleton.AnimationState.SetAnimation(0, MBombAnima, false);
                Skeleton.AnimationState.AddAnimation(0, MBombStayAnima, true, 0);
            }
            else
            {
                Skeleton.AnimationState.SetAnimation(0, MBombAnima, true);
            }
            Skeleton.AnimationState.Complete += AnimaComplete;
            Skeleton.AnimationState.Event += SpineEvent;
            var _SpineCollider = GetComponent<BoxCollider2D>();
            _SpineCollider.enabled = false;

            Destroy(GetComponent<Rigidbody2D>());
            float t = Skeleton.AnimationState.GetCurrent(0).animation.Duration;
            Destroy(gameObject, t + 5);
            Vector3 pos = transform.position;
            pos.z = -0.2f;
            transform.position = pos;
        }

    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        // After the blast, trigger entries only record the role, found by object name, for the
        // half damage in SpineEvent; nothing explodes again.
        if (mBomb)
        {
            if (other.gameObject.name == Config.mcurBattleRoleObjectName)
                mRole = other.gameObject;
            return;
        }
        if (!other.CompareTag("map"))
        {
            playerContral prole = other.GetComponent<playerContral>();
            if (prole != null)
            {
                mRole = other.gameObject;
                prole.excuteDamage(mDamage);
                if (mSlowDownRole)
                {
                    prole.setSlowDown(0.5f, 1.5f);
                }

                if (prole.HpPecent() <= 0)
                {
                    Config.faildType = "killed by monster shoot";
                }
            }
            else
            {
                // A non-map collider without playerContral is ignored, and the shot keeps going.
                return;
            }
            // The blast is placed on the player it hit.
            transform.position = other.transform.position;
        }
        else
        {
            // With canBomb off, a map hit destroys the shot, while a player hit deals damage but
            // leaves the shot flying.
            if (!canBomb)
            {
                GameObject.Destroy(this.gameObject);
                return;
            }
        }
        
        if (canBomb)
        {
            mBomb = true;
            var _Collider = GetComponent<PolygonCollider2D>();
            if (_Collider != null)
            {
                _Collider.enabled = true;
            }
            if (MBombStayAnima != null && MBombStayAnima.Length > 0)
            {
                Skeleton.AnimationState.SetAnimation(0, MBombAnima, false);
                Skeleton.AnimationState.AddAnimation(0, MBombStayAnima, true, 0);
            }
            else
            {
                Skeleton.AnimationState.SetAnimation(0, MBombAnima, true);
            }
            // The duration is read from the bomb animation just set on track 0, so a following
            // stay loop adds nothing to the lifetime.
            float t = Skeleton.AnimationState.GetCurrent(0).animation.Duration;
            Skeleton.AnimationState.Complete += AnimaComplete;
            Skeleton.AnimationState.Event += SpineEvent;
            var _SpineCollider = GetComponent<BoxCollider2D>();
            _SpineCollider.enabled = false;

            Destroy(GetComponent<Rigidbody2D>());
            Destroy(gameObject, t + 5);
            Vector3 pos = transform.position;
            pos.z = -0.2f;
            transform.position = pos;
        }
    }

    /// <summary>
    /// Clearing mRole keeps a role that has left the blast from taking the half damage.
    /// </summary>
    public void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.name == Config.mcurBattleRoleObjectName)
            mRole = null;
    }

    void SpineEvent(Spine.TrackEntry entry, Spine.Event e)
    {
        if (e.Data.name == "attack")
        {
            if (mRole != null)
            {
                playerContral prole = mRole.GetComponent<playerContral>();
                prole.excuteDamage(mDamage / 2);
                if (mSlowDownRole)
                {
                    prole.setSlowDown(0.5f, 1.5f);
                }

                if (prole.HpPecent() <= 0)
                {
                    Config.faildType = "killed by monster shoot";
                }
            }
        }
        else if (e.data.name == "playsound")
        {
            // Passes the event's string to a playeSound method on the main camera's GameObject
            // through SendMessage.
            Camera.main.SendMessage("playeSound", e.stringValue);
        }
    }

    void AnimaComplete(Spine.TrackEntry entry)
    {
    }
}
