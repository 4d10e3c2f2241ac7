/*
 * Follows the battle role exactly as FollowRole does, and adds combat and health. Each active
 * frame it finds the nearest active or paused monster in the current map. It faces that monster
 * instead of the role if there is one, and fires a six-pellet spread every mAttackDelta seconds
 * when the monster is within mAttackDistance. fire() raycasts each pellet against map, door and
 * monster layers to decide where the pooled bullet stops and what takes damage, then plays the
 * optional fire effect, a shake tween and a sound. excuteDamage lowers mHp and either flashes the
 * skeleton red for 0.1 s or switches to "died", after which Update no longer moves, searches or
 * shoots.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using DG.Tweening;
using lormeRel;

public class FollowedAttacter : MonoBehaviour
{
    [Tooltip("与主角保持的距离")]
    public float mDisToRole = 2.0f;
    [Tooltip("被主角激活的距离")]
    public float mActiveDis = 1.5f;
    [Tooltip("伤害")]
    public float mDamage = 100.0f;
    [Tooltip("攻击距离")]
    public float mAttackDistance = 3.0f;
    [Tooltip("攻击间隔")]
    public float mAttackDelta = 0.2f;
    /// <summary>
    /// Hit-flash timer. -1 means no flash is running; 0 or more counts seconds since the last
    /// surviving hit, and Update restores white at 0.1 s.
    /// </summary>
    float ColorTime = -1;
    [Tooltip("血量")]
    public float mHp;

    [Tooltip("开启特效")]
    public SkeletonAnimation skeletonAnimationFireEft;
    /// <summary>
    /// Cleared when fire() starts the effect and set again by the effect's Complete callback, so a
    /// shot never restarts an effect that is still playing.
    /// </summary>
    bool mIsFireEftCopmlete = true;

    Transform mRole;
    playerContral mPlayer;
    SkeletonAnimation mSpineAnimation;

    bool isActive;
    Rigidbody2D mRigidbody;
    Rigidbody2D mRoleRigidbody;

    /// <summary>
    /// 0 is "standby2", 1 is "move" and 2 is dead. Update returns early at 2 and keeps 2 through
    /// non-running states.
    /// </summary>
    int AnimaIdx;
    /// <summary>
    /// Replaced in Start with the mask of the "maplayer", "door" and "monsterlayer" layers; the
    /// initial 1 holds only until then.
    /// </summary>
    int mBulletRayMask = 1;

    /// <summary>
    /// Written as a side effect of getNearestMonster and read later in the same Update to gate
    /// firing, so it always reflects this frame's search.
    /// </summary>
    bool mCanAttack;
    GameObject mNearestMonster;
    /// <summary>
    /// Grows only on frames where the follower is running, active and alive, and is reset to 0 on
    /// each shot.
    /// </summary>
    float mAttackTiming;

    /// <summary>
    /// fire() plays its sound through this source, so the main camera must carry an AudioSource.
    /// </summary>
    AudioSource mAudioSource;
    // Use this for initialization
    void Start()
    {
        mRole = GameObject.Find(Config.mcurBattleRoleObjectName).transform;
        mPlayer = mRole.GetComponent<playerContral>();
        mRigidbody = GetComponent<Rigidbody2D>();
        mRoleRigidbody = mRole.GetComponent<Rigidbody2D>();
        mSpineAnimation = GetComponent<SkeletonAnimation>();

        mSpineAnimation.state.SetAnimation(0, "standby2", true);
        // 层级问题
        Vector3 role_pos = this.transform.position;
        role_pos.z = -1.1f;
        this.transform.position = role_pos;

        AnimaIdx = 0;

        string[] nms = new string[3] { "maplayer", "door", "monsterlayer"};
        mBulletRayMask = LayerMask.GetMask(nms);

        mAudioSource = Camera.main.GetComponent<AudioSource>();

        if (skeletonAnimationFireEft != null)
        {
            // Only fires for this effect's own tracks, so mIsFireEftCopmlete tracks the shot
            // effect alone.
            skeletonAnimationFireEft.state.Complete += spineFireEftComplete;
            Vector3 temp_pos = skeletonAnimationFireEft.gameObject.transform.localPosition;
            // The effect's local x and y are zeroed while its z is kept, centring it on this
            // object.
            temp_pos.x = 0;
            temp_pos.y = 0;
            skeletonAnimationFireEft.gameObject.transform.localPosition = temp_pos;
        }
    }

    void spineFireEftComplete(TrackEntry entry)
    {
        mIsFireEftCopmlete = true;
    }

    /// <summary>
    /// Damage is subtracted with no lower bound. For example, mHp 250 takes 100 to 150 and flashes
    /// red; the third such hit brings it to -50 and starts the looping "died" animation. mHp has no
    /// code default, so unless set in the Inspector it is 0 and the first positive hit kills.
    /// </summary>
    public void excuteDamage(float damage)
    {
        mHp -= damage;
        if (mHp <= 0)
        {
            mSpineAnimation.state.SetAnimation(0, "died", true);
            AnimaIdx = 2;
        }
        else
        {
            if (mSpineAnimation != null)
            {
                mSpineAnimation.Skeleton.SetColor(Color.red);
                ColorTime = 0;
            }
        }
    }

    /// <summary>
    /// Linear scan over Config.mcurActivedMap.mMonsters that considers only monsters in the active
    /// or paused state and compares 2D distances. It returns the nearest one even when it is out of
    /// range; mCanAttack is set only when that nearest distance is within mAttackDistance. For
    /// example, monsters at 2.5 and 4 with mAttackDistance 3 return the 2.5 one with mCanAttack
    /// true. An empty list or no qualifying monster returns null with mCanAttack false.
    /// </summary>
    GameObject getNearestMonster()
    {
        int lens = Config.mcurActivedMap.mMonsters.Count;
        Vector2 me_pos = transform.position;
        // Large starting value so any real distance replaces it. If nothing qualifies it stays
        // here and the range test below fails.
        float dis = 1111111;
        GameObject target = null;
        mCanAttack = false;
        for (int i = 0; i < lens; i++)
        {
            MonsterAi item = Config.mcurActivedMap.mMonsters[i];
            if (item.monsterState == MONSTER_STATE.MONSTER_STATE_ACTIVE
                || item.monsterState == MONSTER_STATE.MONSTER_STATE_Pause)
            {
                Vector2 target_pos = item.transform.position;
                float tem_dis = Vector2.Distance(me_pos, target_pos);
                if (tem_dis < dis)
                {
                    dis = tem_dis;
                    target = item.gameObject;
                }
            }
        }

        if (dis <= mAttackDistance)
        {
            mCanAttack = true;
        }
        return target;
    }

    // Update is called once per frame
    void Update()
    {
        // Runs before the game-state check, so the red flash still clears while the game is paused
        // or ended.
        if (ColorTime >= 0)
        {
            ColorTime += Time.deltaTime;
            if (ColorTime >= 0.1f)
            {
                ColorTime = -1;
                if (mSpineAnimation != null)
                {
                    mSpineAnimation.skeleton.SetColor(Color.white);
                }
            }
        }

        if (Config.mGameState != Game_State.Game_State_Runing)
        {
            if (Config.mGameState == Game_State.Game_State_end)
            {
                this.gameObject.SetActive(false);
            }
            else
            {
                mRigidbody.velocity = Vector2.zero;
                // Only the moving state is reset, so a dead follower (AnimaIdx 2) keeps its "died"
                // animation through pauses.
                if (AnimaIdx == 1)
                {
                    AnimaIdx = 0;
                    mSpineAnimation.state.SetAnimation(0, "standby2", true);
                }
            }
            return;
        }

        // 死了就不动了
        if (AnimaIdx == 2)
        {
            // Returning here also skips the monster search and attack timer, so a dead follower
            // neither moves nor shoots; the flash timer above still runs.
            return;
        }

        Vector3 pos = this.transform.position;
        Vector3 role_pos = mRole.position;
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
            // Searched every active frame before the band choice. Firing at the end depends only
            // on this result and the timer, not on which movement band is taken.
            mNearestMonster = getNearestMonster();
            if (dis > mDisToRole)
            {// 离玩家的距离还比较长
                Vector3 dirbase = role_pos - pos;
                Vector2 dir = Vector2.zero;
                dir.x = dirbase.x;
                dir.y = dirbase.y;

                float v = mRoleRigidbody.velocity.magnitude;
                if (v == 0.0f)
                {
                    v = mPlayer.mMoveSpeed;
                }
                // Movement always heads for the role even when the facing below points at a
                // monster, so the follower can move sideways or backward relative to where it
                // aims.
                mRigidbody.velocity = (v + 1) * dir.normalized;

                if (AnimaIdx != 1)
                {
                    AnimaIdx = 1;
                    mSpineAnimation.state.SetAnimation(0, "move", true);
                }

                if (mNearestMonster != null)
                { //有怪物朝向怪物
                    Vector2 monsterPos = mNearestMonster.transform.position;
                    // Not normalized, because only its direction matters to Vector2.Angle and to
                    // the sign test.
                    Vector2 tp_dir = monsterPos - (Vector2)pos;

                    float angle = Vector2.Angle(Vector2.right, tp_dir);
                    //大于 x 轴 y > 0 是 逆时针 否则为 顺时针
                    if (tp_dir.y < 0)
                    {
                        angle = -angle;
                    }
                    Vector3 temp_rostation = Vector3.zero;
                    // The same -90 offset as the role-facing branch, so the object's local up axis
                    // points at the monster.
                    temp_rostation.z = angle - 90;
                    gameObject.transform.rotation = Quaternion.Euler(temp_rostation);
                }
                else
                {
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
            else if (dis > mDisToRole / 2)
            {
                Vector3 dirbase = role_pos - pos;
                Vector2 dir = Vector2.zero;
                dir.x = dirbase.x;
                dir.y = dirbase.y;

                float v = mRoleRigidbody.velocity.magnitude;
                if (v == 0.0f)
                {
                    // A still role yields mMoveSpeed - 1 here, one below the outer band's
                    // fallback.
                    v = mPlayer.mMoveSpeed - 1;
                }
                mRigidbody.velocity = v * dir.normalized;

                if (AnimaIdx != 1)
                {
                    AnimaIdx = 1;
                    mSpineAnimation.state.SetAnimation(0, "move", true);
                }

                if (mNearestMonster != null)
                { //有怪物朝向怪物
                    Vector2 monsterPos = mNearestMonster.transform.position;
                    Vector2 tp_dir = monsterPos - (Vector2)pos;

                    float angle = Vector2.Angle(Vector2.right, tp_dir);
                    //大于 x 轴 y > 0 是 逆时针 否则为 顺时针
                    if (tp_dir.y < 0)
                    {
                        angle = -angle;
                    }
                    Vector3 temp_rostation = Vector3.zero;
                    temp_rostation.z = angle - 90;
                    gameObject.transform.rotation = Quaternion.Euler(temp_rostation);
                }
                else
                {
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
            else
            {
                mRigidbody.velocity = Vector2.zero;
                float v = mRoleRigidbody.velocity.magnitude;
                // Turning happens on the frame the follower enters standby while the role is
                // still, or on any frame the role moves. When already in standby with a still
                // role, neither branch rotates, so the last facing holds.
                if (AnimaIdx != 0 && v == 0.0f)
                {
                    AnimaIdx = 0;
                    mSpineAnimation.state.SetAnimation(0, "standby2", true);
                    if (mNearestMonster != null)
                    { //有怪物朝向怪物
                        Vector2 monsterPos = mNearestMonster.transform.position;
                        Vector2 tp_dir = monsterPos - (Vector2)pos;

                        float angle = Vector2.Angle(Vector2.right, tp_dir);
                        //大于 x 轴 y > 0 是 逆时针 否则为 顺时针
                        if (tp_dir.y < 0)
                        {
                            angle = -angle;
                        }
                        Vector3 temp_rostation = Vector3.zero;
                        temp_rostation.z = angle - 90;
                        gameObject.transform.rotation = Quaternion.Euler(temp_rostation);
                    }
                }
                else
                {
                    if (v != 0.0f)
                    {
                        Vector3 dirbase = role_pos - pos;
                        Vector2 dir = Vector2.zero;
                        dir.x = dirbase.x;
                        dir.y = dirbase.y;

                        if (mNearestMonster != null)
                        { //有怪物朝向怪物
                            Vector2 monsterPos = mNearestMonster.transform.position;
                            Vector2 tp_dir = monsterPos - (Vector2)pos;

                            float angle = Vector2.Angle(Vector2.right, tp_dir);
                            //大于 x 轴 y > 0 是 逆时针 否则为 顺时针
                            if (tp_dir.y < 0)
                            {
                                angle = -angle;
                            }
                            Vector3 temp_rostation = Vector3.zero;
                            temp_rostation.z = angle - 90;
                            gameObject.transform.rotation = Quaternion.Euler(temp_rostation);
                        }
                        else
                        {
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
            // For example, with mAttackDelta 0.2 and 1/60 s frames, a shot fires about every
            // twelfth frame while a monster is in range. Resetting to 0 drops any leftover time.
            mAttackTiming += Time.deltaTime;
            if (mCanAttack && mAttackTiming >= mAttackDelta)
            {
                mAttackTiming = 0;
                fire();
            }
        }
    }

    void fire()
    {
        // The muzzle comes from the skeleton bone "gun_pistol_1", converted to world space through
        // this transform.
        Bone firePoint = mSpineAnimation.skeleton.FindBone("gun_pistol_1");
        Vector3 pos = firePoint.GetWorldPosition(this.transform);

        // The body's z rotation is its facing angle minus 90, so later lines add 90 back to get
        // the world direction it aims along.
        Vector3 rotation = base.transform.rotation.eulerAngles;
        pos.z = -1.0f;

        float delay = 0.0f;
        float angleWidth = 20.0f;
        int num = 6;
        for (int i = 0; i < num; i++)
        {
            GameObject bullet = BulletPool.getInstance().GetBullet("Prefabs/sd_bullet");

            float angle = 0;

            // Spread with 20° width over 6 pellets gives a 4° step, from -10 for i=0 to +10 for
            // i=5. The integer Random.Range(0, 4) returns 0 to 3, so the jitter after -2 is -2 to
            // +1, making the final offsets -12 to +11 degrees.
            angle = i * (angleWidth / (num - 1)) - angleWidth / 2 + Random.Range(0, 4) - 2;
            Vector3 temp_z = Vector3.zero;
            temp_z.z = (rotation.z + 90) + angle;
            bullet.transform.rotation = Quaternion.Euler(temp_z);


            Vector2 shootStartPoint = Vector2.zero;
            shootStartPoint.x = pos.x;
            shootStartPoint.y = pos.y;

            // Unit direction of this pellet; it scales the ray direction, the start pull-back and
            // the end push past a monster hit.
            float forcey = Mathf.Sin((rotation.z + 90 + angle) * Mathf.Deg2Rad);
            float forcex = Mathf.Cos((rotation.z + 90 + angle) * Mathf.Deg2Rad);

            Vector2 force = Vector2.zero;
            force.x = 100 * forcex;
            force.y = 100 * forcey;

            // The ray starts 0.3 units behind the muzzle, against the firing direction; the
            // visible bullet is still placed at the muzzle further down.
            shootStartPoint.x -= 0.3f * forcex;
            shootStartPoint.y -= 0.3f * forcey;

            // 创建子弹
            BulletLogic bullobj = bullet.GetComponent<BulletLogic>();
            bullobj.reset(delay);
            // Only the direction of force matters to the ray; its reach is 30 units against the
            // three layers in mBulletRayMask.
            RaycastHit2D[] hits = Physics2D.RaycastAll(shootStartPoint, force, 30, mBulletRayMask);
            int len = hits.Length;
            int hitSum = 0;
            // Defaults for a clear path: the pellet travels the full 30 units to the end of the
            // ray.
            float distance = 30;
            Vector2 fpos = shootStartPoint + force.normalized * 30;
            for (int j = 0; j < len; j++)
            {
                RaycastHit2D hit = hits[j];
                // Map colliders stop the pellet at the hit point and place the hit effect there at
                // depth -2.1.
                if (hit.collider.CompareTag("map"))
                { //撞到地图后
                    distance = hit.distance;
                    bullobj.mHitEft.transform.position = hit.point;
                    Vector3 temp_pos = bullobj.mHitEft.transform.position;
                    temp_pos.z = -2.1f;
                    bullobj.mHitEft.transform.position = temp_pos;
                    fpos = hit.point;
                    break;
                }
                else if (hit.collider.CompareTag("door"))
                {
                    distance = hit.distance;
                    // Door hits stop like map hits with 0.1 added to the travel distance. Only
                    // doors of the two attackable types take mDamage; other doors just block.
                    distance += 0.1f;
                    bullobj.mHitEft.transform.position = hit.point;
                    Vector3 temp_pos = bullobj.mHitEft.transform.position;
                    temp_pos.z = -2.1f;
                    bullobj.mHitEft.transform.position = temp_pos;
                    fpos = hit.point;

                    GameObject gameobj = hit.rigidbody.gameObject;
                    DoorLogic doorscript = gameobj.GetComponent<DoorLogic>();
                    if (doorscript.mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYROLE
                    || doorscript.mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYALL)
                    {
                        doorscript.excuteDamage(mDamage, false);
                    }
                    break;
                }
                else if (hit.collider.CompareTag("monster"))
                {
                    // Only trigger colliders on monsters take damage; a non-trigger monster
                    // collider is passed over and the ray scan continues.
                    if (hit.collider.isTrigger
                        )
                    {//产生了碰撞的东西会受到伤害
                        GameObject gameobj = hit.rigidbody.gameObject;
                        MonsterAi monsterai = gameobj.GetComponent<MonsterAi>();

                        // The damage delay uses the same 12 units per second rate as the flight
                        // time below. For example, a monster 6 units away is hit after 0.5 s.
                        monsterai.excuteDamageWithDelay(mDamage, hit.distance / 12.0f);

                        hitSum++;
                        // hitSum was just incremented, so this holds on the first damaged monster.
                        // Each pellet therefore damages at most one monster, hides its hit effect,
                        // and ends 0.2 units past the hit point.
                        if (hitSum >= 1)
                        {//打到一个怪物后消失
                            distance = hit.distance;
                            bullobj.setEftVisiavle(false);
                            fpos.x = hit.point.x + 0.2f * forcex;
                            fpos.y = hit.point.y + 0.2f * forcey;
                            break;
                        }
                    }
                }
            }
            Vector3 bulletpos = Vector3.zero;
            bulletpos.x = pos.x;
            bulletpos.y = pos.y;
            // The visible bullet starts at the muzzle rather than at the pulled-back ray start, at
            // depth -0.5.
            bulletpos.z = -0.5f;
            bullet.transform.position = bulletpos;

            // If nothing is hit, the bullet flies the ray's 30 units along its direction.
            float timing = distance / 12.0f;
            // The flight time is randomized between 0.1 s and distance / 12, so a pellet can cover
            // its path faster than 12 units per second. For example, a 30-unit path takes anywhere
            // from 0.1 to 2.5 s.
            timing = Random.Range(0.1f, timing);
            bullobj.MovetTo(fpos, timing, 0);
            Vector3 temp_ro = bullet.transform.eulerAngles;
            // Aligns the hit effect with the pellet's rotation.
            bullobj.mHitEft.transform.rotation = Quaternion.Euler(temp_ro);
        }

        // The one-shot "SG_shoot" effect starts only when the previous one has completed, and is
        // skipped when no effect object is assigned.
        if (mIsFireEftCopmlete && skeletonAnimationFireEft != null)
        {
            mIsFireEftCopmlete = false;
            skeletonAnimationFireEft.state.SetAnimation(0, "SG_shoot", false);
        }

        // DOTween shakes of scale and position, each lasting 0.3 s, run once per volley rather
        // than per pellet, as does the "M870p" sound.
        transform.DOShakeScale(0.3f, 0.1f, 10, 90, true);
        transform.DOShakePosition(0.3f, 0.05f, 10, 90, false, true);
        AudioManager.playAudio(mAudioSource, "M870p");
    }
}
