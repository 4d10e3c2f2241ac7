using System.Collections.Generic;

namespace lormeRel
{
    /// <summary>
    /// One monster of a trigger, as MapScript.ReadScnFile reads it from the scn file.
    /// </summary>
    public class MonseterDataForTrigger
    {
        public string mPrefabName;
        public string mName;
        public float mPosX;
        public float mPosY;
        public float mAtk;
        public float mAtkCoe;
        public float mHp;
        public float mHpCoe;
        public float mDefense;
        public float mDefenseCoe;
        public float mMoveSpeed;
        public float mShowTime;
        public int mLevel;
        public MonsterData.MonsterBuffer mBufferType;
        public float mTiming;

        public MonseterDataForTrigger Clone()
        {
            return (MonseterDataForTrigger)MemberwiseClone();
        }
    }

    /// <summary>
    /// A trigger zone of the map: when the role enters it, its monsters come mTriggerCoun times,
    /// every mDelta seconds.
    /// </summary>
    public class TriggerData
    {
        public int mIdx;
        public float mPosX;
        public float mPosY;
        public float mRangeX;
        public float mRangeY;
        public int mTriggerCoun;
        public float mDelta;
        public float mTime;
        public List<MonseterDataForTrigger> mMonsters;

        public TriggerData()
        {
            mMonsters = new List<MonseterDataForTrigger>();
        }
    }
}
