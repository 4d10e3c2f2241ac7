/*
 * Holds the Inspector-set profile of one monster: starting and growth values for hp, attack and
 * defence, speed, attack and activation distances, a buff type, a prefab name, drop chances, a
 * level and the objects listed in objActivedAfterActive. Nested serializable records describe
 * hp-triggered events, timed events and drops. Only TimeEvent carries behaviour. Its update, given
 * a MonsterAi and a frame delta, counts time and on each elapsed interval aims the monster at the
 * role, plays an action, stops it, or swaps its attack animation name. drawLine draws debug lines
 * from the monster to each listed object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MonsterData : MonoBehaviour
{
    /// <summary>
    /// Serializable so arrays of it show and save in the Inspector. Each entry pairs an hp trigger
    /// value with a summon, an event type, an object, an action, and replacement animations and
    /// audio.
    /// </summary>
    [System.Serializable]
    public class HpEvent
    {
        [Tooltip("血量触发值(百分比)")]
        public float mHp;

        [Tooltip("召唤的怪物预制体名称")]
        public string mActiveMonster;
        public int mMonsterNum;

        [Tooltip("事件处理类型")]
        public MONSTER_HP_EVENT mType;


        [Tooltip("对象参数")]
        public GameObject mObjectValue;

        [Tooltip("是否使用主角位置")]
        public bool mUseRolePos;

        [Tooltip("执行动画")]
        public string mActionName;


        [Tooltip("替换攻击动画名称")]
        public string replaceAtkName;

        [Tooltip("替换移动动画名称")]
        public string replaceMoveName;

        [Tooltip("替换死亡动画名称")]
        public string replaceDieName;

        [Tooltip("替换受伤动画名称")]
        public string replaceHurtName;

        [Tooltip("替换受伤音效")]
        public AudioClip replaceHurtAudio;
    }


    //怪物血量信息
    [Tooltip("怪物血量初始值")]
    public float mHp;

    [Tooltip("怪物血量成长值")]
    public float mHpCoe;

    [Tooltip("怪物攻击初始值")]
    public float mAtk = 20;

    [Tooltip("怪物攻击成长值")]
    public float mAtkCoe = 15;

    [Tooltip("怪物的移动速度")]
    public float mMoveSpeed = 100;

    [Tooltip("攻击距离")]
    public float mAtkDis = 0.8f;

    [Tooltip("地图上的怪物被激活的距离")]
    public float mActiveDistance = -1;

    [Tooltip("怪物防御初始值")]
    public float mDefense = 0;

    [Tooltip("怪物防御成长值")]
    public float mDefenseCoe = 0;

    [Tooltip("怪物携带buff类型")]
    public MonsterBuffer mBufferType = MonsterBuffer.MONSTER_BUFFER_NONE;

    [Tooltip("预制体名称")]
    public string mPrefableName = string.Empty;


    [Tooltip("怪物是否有游荡状态")]
    public bool wanderable = false;

    [Tooltip("激活后唤醒的怪物")]
    public GameObject[] objActivedAfterActive;

    //事件
    public enum MONSTER_HP_EVENT
    {
        /// <summary>
        /// NONE is -1, so the real event kinds start at 0 and rise by one.
        /// </summary>
        MONSTER_HP_EVENT_NONE = -1,
        MONSTER_HP_EVENT_CALLENEMY = 0,
        MONSTER_HP_EVENT_ShakeScreen = 1,
        MONSTER_HP_EVENT_CHANGESTATE = 2,
        MONSTER_HP_EVENT_ActiveObj = 3,
    };

    [Tooltip("血量事件")]
    public HpEvent[] mHpEvent;

    /// <summary>
    /// One timed behaviour per entry. Each entry keeps its own timer and count, so the entries in
    /// mTimeEvent fire independently of one another.
    /// </summary>
    [System.Serializable]
    public class TimeEvent
    {
        [Tooltip("触发的时间间隔")]
        public float mEventDelta;

        [Tooltip("事件受最低血量的限制")]
        [Range(0.0f, 1.0f)]
        public float mHpMinPecentLimit;

        [Tooltip("事件受最高血量的限制")]
        [Range(0.0f, 1.0f)]
        public float mHpMaxPecentLimit = 1.0f;

        [Tooltip("事件是否循环")]
        public bool mLoop = true;

        [Tooltip("事件执行次数,开启了循环此数据无效")]
        public int mLoopNum;

        [Tooltip("事件处理事物类型")]
        public monster_TimeEvent_type mtype;

        [Tooltip("执行动画")]
        public string mActionName;

        [Tooltip("是否使用主角位置")]
        public bool mUseRolePos;

        [Tooltip("是否一个动作中有发射多个")]
        public bool MultipleShootInOnAction;

        public int mIntValue;
        public float mFloatValue;
        public string mStrValue;
        public GameObject mGameObjectValue;
        public List<string> mStrList;

        [HideInInspector]
        public bool mEnable = true;
        /// <summary>
        /// Seconds gathered since the last firing. It is private and not serialized, so it starts
        /// at 0 on every load.
        /// </summary>
        private float mTimecount = 0;

        /// <summary>
        /// Holds -1 until a callMonster firing with MultipleShootInOnAction picks a random index
        /// into mStrList; that index stays until the next such firing.
        /// </summary>
        [HideInInspector]
        public int mTmpValue = -1;

        /// <summary>
        /// Expected once per frame for each entry, with the frame delta. Between firings nothing
        /// happens except the timer growing.
        /// </summary>
        public void update(MonsterAi monster, float dt)
        {
            // An interval of zero or less turns the entry off completely, even when mLoop is set.
            if (mEventDelta <= 0)
                return;
            // In non-looping mode, mLoopNum is decremented on each firing and the event stops once
            // it reaches 0, so a value of N gives N firings.
            if (mLoopNum <= 0 && !mLoop)
                return;
            // The timer is frozen, not reset, during the change-state and death states, so time
            // built up before them still counts afterwards.
            if (monster.monsterState == MONSTER_STATE.MONSTER_STATE_CHANGESTATE
                || monster.monsterState == MONSTER_STATE.MONSTER_STATE_DETH)
                return;
            mTimecount += dt;
            if (mTimecount >= mEventDelta)
            {
                // Reset to 0 instead of subtracting the interval, so any overshoot is dropped.
                // With mEventDelta 2 and frames summing to 2.03, the next firing needs another
                // full 2 seconds.
                mTimecount = 0;
                if(!mLoop)
                    mLoopNum--;

                //处理事件
                switch (mtype)
                {
                    // Turns toward the role unless the monster is static, plays mActionName once
                    // on track 0, marks the monster as attacking, then halts it by zeroing
                    // velocity. A null or empty name skips only the animation.
                    case monster_TimeEvent_type.monster_TimeEvent_exctueAction:
                        {
                            Vector2 rolePos = monster.mRole.transform.position;
                            if (!monster.mIsStatic)monster.LookAt(rolePos);

                            if (mActionName != null && mActionName.Length > 0)
                            {
                                monster.spineAnimationState.SetAnimation(0, mActionName, false);
                                monster.mAnimaIdx = MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_ATTACK;
                            }
                            Rigidbody2D rigidbody = monster.mRigidbody;
                            rigidbody.velocity = Vector2.zero;
                        }
                        break;
                    case monster_TimeEvent_type.monster_TimeEvent_shoot:
                        {
                            float _distance = 0;
                            {
                                Vector2 dstpos = monster.mRole.transform.position;
                                Vector2 srcpos = monster.transform.position;
                                _distance = Vector2.Distance(dstpos, srcpos);
                                // A positive mFloatValue acts as the shooting range; zero or less
                                // means the range is never checked.
                                if (mFloatValue > 0)
                                {
                                    if (_distance > mFloatValue)
                                    {
                                        // Out of range, the timer is held at the threshold and a
                                        // non-looping count is handed back. The shot is then
                                        // retried every frame and fires as soon as the role comes
                                        // within range, with no firing spent. This early return
                                        // also leaves velocity untouched.
                                        mTimecount = mEventDelta;
                                        if (!mLoop)
                                            mLoopNum++;
                                        return;
                                    }
                                }
                            }
                            Vector2 rolePos = monster.mRole.transform.position;
                            if (!monster.mIsStatic)monster.LookAt(rolePos);

                            if (mActionName != null && mActionName.Length > 0)
                            {
                                monster.spineAnimationState.SetAnimation(0, mActionName, false);
                                monster.mAnimaIdx = MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_ATTACK;
                            }
                            Rigidbody2D rigidbody = monster.mRigidbody;
                            rigidbody.velocity = Vector2.zero;
                        }
                        break;
                    case monster_TimeEvent_type.monster_TimeEvent_callMonster:
                        {
                            Vector2 rolePos = monster.mRole.transform.position;
                            if (!monster.mIsStatic)monster.LookAt(rolePos);

                            // Random.Range with int bounds excludes the upper bound, so with three
                            // names the index is 0, 1 or 2. It is chosen before the animation
                            // starts.
                            if (MultipleShootInOnAction)
                                mTmpValue = UnityEngine.Random.Range(0, mStrList.Count);

                            if (mActionName != null && mActionName.Length > 0)
                            {
                                monster.spineAnimationState.SetAnimation(0, mActionName, false);
                                monster.mAnimaIdx = MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_ATTACK;
                            }
                            Rigidbody2D rigidbody = monster.mRigidbody;
                            rigidbody.velocity = Vector2.zero;
                        }
                        break;
                    case monster_TimeEvent_type.monster_TimeEvent_changeAtkAction:
                        {
                            // While the monster is idle, the timer is held at the threshold so the
                            // swap retries each frame. The attack animation name is changed only
                            // once the monster is outside idle; a retry gives the loop count back.
                            if (monster.mAnimaIdx == MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_IDEL)
                            {
                                mTimecount = mEventDelta;
                                if (!mLoop)
                                    mLoopNum++;
                            }
                            else
                            {
                                monster.monsterAnimaNameAtk = mStrValue;
                            }
                            // Velocity is zeroed in both branches, so the monster also stops on a
                            // frame where the swap is only retried.
                            Rigidbody2D rigidbody = monster.mRigidbody;
                            rigidbody.velocity = Vector2.zero;
                        }
                        break;
                    default:
                        break;
                }
            }
        }
    }

    //时间事件
    public TimeEvent[] mTimeEvent;

    /// <summary>
    /// Drop chances are kept as whole numbers per item kind; the ids default to -1 and every chance
    /// to 0.
    /// </summary>
    [System.Serializable]
    public class DropData
    {
        [Tooltip("掉落宝箱的概率")]
        public int mBoxRdm = 0;

        [Tooltip("掉落宝箱ID")]
        public int mBoxId = -1;

        [Tooltip("掉落子弹的概率")]
        public int mBulletRdm = 0;

        [Tooltip("掉落手榴弹的概率")]
        public int mBomb1Rdm = 0;

        [Tooltip("掉落减速弹的概率")]
        public int mBomb2Rdm = 0;

        [Tooltip("掉落钱的概率")]
        public int mMoneyRdm = 0;

        [Tooltip("掉落钱的数量")]
        public int mMoneyNum = 0;

        [Tooltip("掉落血包的概率")]
        public int mHpRdm = 0;

        [Tooltip("掉落核弹的概率")]
        public int mNuclearRdm = 0;

        [Tooltip("掉落冰弹的概率")]
        public int mIceBombRdm = 0;

        [Tooltip("掉落旋转射弹的概率")]
        public int mRotateShootRdm = 0;

        [Tooltip("掉落枪支的概率")]
        public int mGunRdm = 0;

        [Tooltip("掉落枪支的id")]
        public int mDropGunIdx = -1;
    }

    [Tooltip("掉落数据")]
    public DropData mDrop;

    [Tooltip("怪物等级")]
    public int mLevel;

    /// <summary>
    /// Debug.DrawLine without a duration lasts one frame and shows in the editor's Scene view, so
    /// this must run every frame to keep the lines visible. A null array and null entries are
    /// skipped.
    /// </summary>
    public void drawLine()
    {
        if (objActivedAfterActive == null)
            return;
        for (int i = 0; i < objActivedAfterActive.Length; i++)
        {
            if (objActivedAfterActive[i] == null)
                continue;
            Debug.DrawLine(transform.position, objActivedAfterActive[i].transform.position, Color.green);
        }
    }

    public enum MonsterBuffer
    {
        /// <summary>
        /// NONE is -1, and MONSTER_BUFFER_0 follows it implicitly as 0.
        /// </summary>
        MONSTER_BUFFER_NONE = -1,
        MONSTER_BUFFER_0,
    }

}
