/*
 * A destructible spawner stays dormant, with its box collider off, until the role comes within
 * activeDis, and then releases waves of monsters. Each wave instantiates the prefabs named in
 * mmonsterList in order, one every monsterDelta seconds, at the spawner's position and under its
 * parent; it wakes each one and sets its level. The next wave begins mWaveDelta seconds after a
 * wave's last spawn. Damage arrives through excuteDamage or its delayed form and ends in
 * showDamageEft, which either flashes the skeleton red or, at zero hp, plays the bomb animation,
 * counts the kill and removes the spawner. All of this pauses unless the game is running and the
 * camera is normal.
 */
using UnityEngine;
using Spine.Unity;
using System.Collections.Generic;
using lormeRel;

public class MonsterEggs : BaseScript
{
    [Tooltip("总血量")]
    public float mHp;
    private float mCurHp;

    private SkeletonAnimation mAnimation;

    [Tooltip("每一波出现的时间间隔")]
    public float mWaveDelta;
    private float mWaveTime;

    [Tooltip("每只怪物出现的时间间隔")]
    public float monsterDelta;
    private float monsterTime;
    private bool callMonster = false;

    [Tooltip("激活的触发距离")]
    public float activeDis;
    private bool isActive = false;

    private GameObject mRole;

    private int callMonsterIdx = 0;


    [Tooltip("每一波出现的怪物的预制体名称")]
    public List<string> mmonsterList = new List<string>();

    [HideInInspector]
    public bool misDie = false;

    [Tooltip("被子弹攻击的音效")]
    public AudioClip mHitedAudio;

    [Tooltip("被打爆的音效")]
    public AudioClip mDestroyAudio;

    [Tooltip("怪物等级")]
    public int monsterLevel = 0;

    private AudioSource mAudioSource;

    void Start()
    {
        mAudioSource = Camera.main.GetComponent<AudioSource>();
        mAnimation = GetComponent<SkeletonAnimation>();
        mCurHp = mHp;
        mAnimation.state.SetAnimation(0, "standby", true);

        mRole = GameObject.Find(Config.mcurBattleRoleObjectName);
        var _Collider = GetComponent<BoxCollider2D>();
        // Off until activation so shots pass through; excuteDamage also refuses hits while
        // isActive is false.
        _Collider.enabled = false;
    }

    /// <summary>
    /// -1 means no hit flash is running. showDamageEft sets it to 0, and about 0.1 seconds later
    /// the skeleton colour goes back to white.
    /// </summary>
    float mDamageTime = -1;
    void Update()
    {
        if (!(Config.mGameState == Game_State.Game_State_Runing)
            || Config.mCameraState != Camera_state.Camera_state_normal)
            return;
        base.Update();

        if (!isActive)
        {
           
            Vector2 rolepos = mRole.transform.position;
            Vector2 srcpos = transform.position;
            float distance = Vector2.Distance(rolepos, srcpos);
            if (distance <= activeDis)
            {
                var _Collider = GetComponent<BoxCollider2D>();
                _Collider.enabled = true;
                isActive = true;
                // Starting the wave timer full makes the first wave begin on the next frame
                // instead of mWaveDelta seconds later.
                mWaveTime = mWaveDelta;
            }
            return;
        }

        if (mDamageTime >= 0)
        {
            mDamageTime += Time.deltaTime;
            if (mDamageTime > 0.1f)
            {
                mAnimation.skeleton.SetColor(Color.white);
                mDamageTime = -1;
            }
        }

        if (!callMonster)
        {
            mWaveTime += Time.deltaTime;
            if (mWaveTime >= mWaveDelta)
            {
                callMonster = true;
                mWaveTime = 0;
                callMonsterIdx = 0;
                // Likewise, a wave's first monster appears on the frame the wave starts and the
                // rest follow monsterDelta apart. With three names and 0.5 seconds, they spawn at
                // 0, 0.5 and 1.0.
                monsterTime = monsterDelta;
            }

        }
        if (callMonster)
        {
            monsterTime += Time.deltaTime;

            if (monsterTime >= monsterDelta)
            {
                monsterTime = 0;
                GameObject monster = GameObject.Instantiate(Resources.Load<GameObject>(mmonsterList[callMonsterIdx]));
                monster.transform.parent = transform.parent;
                monster.transform.position = transform.position;
                MonsterData md = monster.GetComponent<MonsterData>();
                MonsterAi mai = monster.GetComponent<MonsterAi>();
                mai.wakeUp();

                md.mLevel = monsterLevel;
                ++callMonsterIdx;
            }
            if (callMonsterIdx >= mmonsterList.Count)
            {
                callMonster = false;
            }

        }
    }

    /// <summary>
    /// Hp drops at once, so a second hit before the delay ends sees the lower value. The flash,
    /// sound and death check are handed to CallBackDelay with the delay.
    /// </summary>
    public void excuteDamageWithDelay(float damge,float delay)
    {
        if (!isActive)
            return;
        if (misDie)
            return;
        if (!(Config.mGameState == Game_State.Game_State_Runing)
            || Config.mCameraState != Camera_state.Camera_state_normal)
            return;
        mCurHp -= damge;
        CallBackDelay(delay, showDamageEft);
    }

    public void excuteDamage(float damge)
    {
        if (!isActive)
            return;
        if(misDie)
             return;
        if (!(Config.mGameState == Game_State.Game_State_Runing)
            || Config.mCameraState != Camera_state.Camera_state_normal)
            return;
        mCurHp -= damge;
        showDamageEft();
    }

    void showDamageEft()
    {
        if (mHitedAudio != null)
        {
            lormeRel.AudioManager.playAudio(mAudioSource, mHitedAudio);
        }
        mDamageTime = 0;
        if (mCurHp <= 0.0f)
        {
            // misDie is set first so every later damage call returns early. Disabling the
            // component also stops Update, and with it any further spawning.
            misDie = true;
            if (mDestroyAudio != null)
            {
                lormeRel.AudioManager.playAudio(mAudioSource, mDestroyAudio);
            }

            Vector3 pos = transform.position;
            pos.z = -0.1f;
            transform.position = pos;
            mAnimation.skeleton.SetColor(Color.white);
            var _Collider = GetComponent<BoxCollider2D>();
            _Collider.enabled = false;

            mAnimation.state.SetAnimation(0, "bomb", false);
            Destroy(gameObject,5);
            this.enabled = false;
            lormeRel.PlayerData.setAvhiveValue(PlayerData.ACHIVEMENT_ID.Egg_Kill, lormeRel.PlayerData.getAchiveValues(PlayerData.ACHIVEMENT_ID.Egg_Kill) + 1);
            clearTimeCounter();
        }
        else
        {
            mAnimation.skeleton.SetColor(Color.red);
        }
    }    
}
