/*
 * Makes this object trail the battle role found by name in Start. It stays idle until the role
 * first comes within mActiveDis. After that, each frame it picks one of three distance bands to
 * set its Rigidbody2D velocity, its Spine animation and its z rotation. Beyond mDisToRole it runs
 * at the role's speed plus 1. Between half of mDisToRole and mDisToRole it matches the role's
 * speed. Closer than that it stops and only keeps turning toward the role while the role moves.
 * Outside the running state it halts, or deactivates itself once the game has ended.
 */
using UnityEngine;
using Spine.Unity;

public class FollowRole : MonoBehaviour
{
    [Tooltip("与主角保持的距离")]
    public float mDisToRole = 2.0f;
    [Tooltip("被主角激活的距离")]
    public float mActiveDis = 1.5f;

    Transform mRole;
    playerContral mPlayer;

    SkeletonAnimation mSpineAnimation;

    /// <summary>
    /// Starts false and is set to true once; nothing in this class clears it, so after activation
    /// the object follows for the rest of its life.
    /// </summary>
    bool isActive;
    Rigidbody2D mRigidbody;
    Rigidbody2D mRoleRigidbody;

    /// <summary>
    /// Records the looping animation last set: 0 for "standby", 1 for "move". This lets
    /// SetAnimation run only when the state changes instead of restarting the loop every frame.
    /// </summary>
    int AnimaIdx;

    // Use this for initialization
    void Start()
    {
        // The role must exist under Config.mcurBattleRoleObjectName when Start runs;
        // GameObject.Find returns null otherwise and the .transform access throws.
        mRole = GameObject.Find(Config.mcurBattleRoleObjectName).transform;
        mPlayer = mRole.GetComponent<playerContral>();
        mRigidbody = GetComponent<Rigidbody2D>();
        mRoleRigidbody = mRole.GetComponent<Rigidbody2D>();
        mSpineAnimation = GetComponent<SkeletonAnimation>();

        mSpineAnimation.state.SetAnimation(0, "standby", true);
        // 层级问题
        Vector3 role_pos = this.transform.position;
        // Update zeroes z only on local copies, so this depth set once here is never overwritten.
        role_pos.z = -1.1f;
        this.transform.position = role_pos;

        AnimaIdx = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (Config.mGameState != Game_State.Game_State_Runing)
        {
            if (Config.mGameState == Game_State.Game_State_end)
            {
                this.gameObject.SetActive(false);
            }
            else
            {
                // Any state other than running or ended freezes the follower and drops it back to
                // the standby loop once.
                mRigidbody.velocity = Vector2.zero;
                if (AnimaIdx != 0)
                {
                    AnimaIdx = 0;
                    mSpineAnimation.state.SetAnimation(0, "standby", true);
                }
            }
            return;
        }

        Vector3 pos = this.transform.position;
        Vector3 role_pos = mRole.position;
        // Flattening both copies keeps the -1.1 depth offset out of the distance, so the bands
        // below compare planar distance only.
        pos.z = 0;
        role_pos.z = 0;

        float dis = Vector3.Distance(pos, role_pos);
        if (!isActive)
        {
            if (dis < mActiveDis)
            {
                isActive = true;
            }
        }
        else
        {
            // With mDisToRole 2: distance 3 takes this band, distance 1.5 the next one (over 1),
            // and distance 0.8 the final stop branch.
            if (dis > mDisToRole)
            {
                Vector3 dirbase = role_pos - pos;
                Vector2 dir = Vector2.zero;
                dir.x = dirbase.x;
                dir.y = dirbase.y;

                float v = mRoleRigidbody.velocity.magnitude;
                if (v == 0.0f)
                {
                    // A still role body would give speed 0, so the role's mMoveSpeed is used
                    // instead and the follower still closes the gap. For example, a role speed of
                    // 4 gives a velocity of 5 toward it.
                    v = mPlayer.mMoveSpeed;
                }
                mRigidbody.velocity = (v + 1) * dir.normalized;

                if (AnimaIdx != 1)
                {
                    AnimaIdx = 1;
                    mSpineAnimation.state.SetAnimation(0, "move", true);
                }

                //角度
                float angle = Vector2.Angle(Vector2.right, dir.normalized);
                //大于 x 轴 y > 0 是 逆时针 否则为 顺时针
                if (dir.normalized.y < 0)
                {
                    angle = -angle;
                }
                // Vector2.Angle is unsigned (0 to 180), so it is negated below the x axis to get a
                // signed angle. Subtracting 90 turns the object's local up axis toward the role.
                // For example, direction (0,1) gives 0, and (-1,0) gives 90.
                angle -= 90;
                Vector3 rotation = Vector3.zero;
                rotation.z = angle;
                this.transform.rotation = Quaternion.Euler(rotation);
            }
            else if (dis > mDisToRole / 2)
            {
                Vector3 dirbase = role_pos - pos;
                Vector2 dir = Vector2.zero;
                dir.x = dirbase.x;
                dir.y = dirbase.y;

                float v = mRoleRigidbody.velocity.magnitude;
                if (v == 0.0f)
                {
                    // In this band a still role yields mMoveSpeed - 1, one less than the outer
                    // band's fallback.
                    v = mPlayer.mMoveSpeed - 1;
                }
                mRigidbody.velocity = v * dir.normalized;

                if (AnimaIdx != 1)
                {
                    AnimaIdx = 1;
                    mSpineAnimation.state.SetAnimation(0, "move", true);
                }
                //角度
                float angle = Vector2.Angle(Vector2.right, dir.normalized);
                //大于 x 轴 y > 0 是 逆时针 否则为 顺时针
                if (dir.normalized.y < 0)
                {
                    angle = -angle;
                }
                angle -= 90;
                Vector3 rotation = Vector3.zero;
                rotation.z = angle;
                this.transform.rotation = Quaternion.Euler(rotation);
            }
            else
            {
                // Inside half of mDisToRole the follower never moves on its own. It returns to
                // "standby" only when the role is also still. While the role moves it keeps the
                // "move" loop and only re-aims.
                mRigidbody.velocity = Vector2.zero;
                float v = mRoleRigidbody.velocity.magnitude;
                if (AnimaIdx != 0 && v == 0.0f)
                {
                    AnimaIdx = 0;
                    mSpineAnimation.state.SetAnimation(0, "standby", true);
                }
                else
                {
                    if (v != 0.0f)
                    {
                        Vector3 dirbase = role_pos - pos;
                        Vector2 dir = Vector2.zero;
                        dir.x = dirbase.x;
                        dir.y = dirbase.y;
                        //角度
                        float angle = Vector2.Angle(Vector2.right, dir.normalized);
                        //大于 x 轴 y > 0 是 逆时针 否则为 顺时针
                        if (dir.normalized.y < 0)
                        {
                            angle = -angle;
                        }
                        angle -= 90;
                        Vector3 rotation = Vector3.zero;
                        rotation.z = angle;
                        this.transform.rotation = Quaternion.Euler(rotation);
                    }
                }
            }
        }
    }
}
