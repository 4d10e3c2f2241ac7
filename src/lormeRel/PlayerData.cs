/*
 * Holds a player's owned weapons, equipment and characters. Each class keeps its progress (levels,
 * ammo, experience, skill levels, equipped slots) and writes and reads it through BinaryWriter and
 * BinaryReader in a fixed field order. Gameplay stats are derived from these values plus the
 * static tables in Config. Levels, ammo counts, experience, skill points, hp and move speed are
 * kept in memory XORed with a random key per field that changes on each set, and a separate save
 * key is XORed on top of some of them when written. PlayerRole combines its own values with
 * equipped playerEquip and playerWeapon objects, fetched from PlayerData by stored index, to
 * compute speed, hp, defence and weapon stats.
 */
using System;
using System.Linq;
using System.IO;


namespace lormeRel
{
    /// <summary>
    /// An owned weapon: mWeaponId indexes Config.mWeapons, and the four upgrade levels (indexed by
    /// weapon_attr_idx) and the ammo counts are stored masked with their own keys.
    /// </summary>
    public class playerWeapon
    {
        public int mId = 0;
        public int mWeaponId = 0;
        public bool mIsUsed = false;
        public int mUsedRoleId = -1;
        private int mBulletNum;
        private int mBulletNumKey;
        private int mBulletInCharger;
        private int mBulletInChargerKey;
        private int[] mLevel = new int[4];
        private int[] mLevelKey = new int[4];

        public int BulletNum
        {
            set
            {
                // Each set draws a new key in 0..65534 and stores value ^ key, so the raw field
                // changes even when the same value is written again; the getter XORs with the key
                // to recover it. E.g. value 30 with key 5 stores 27, and 27 ^ 5 gives 30.
                mBulletNumKey = UnityEngine.Random.Range(0, 65535);
                mBulletNum = value ^ mBulletNumKey;
            }
            get
            {
                return mBulletNum ^ mBulletNumKey;
            }
        }

        public int BulletNumInCharger
        {
            set
            {
                mBulletInChargerKey = UnityEngine.Random.Range(0, 65535);
                mBulletInCharger = value ^ mBulletInChargerKey;
            }
            get
            {
                return mBulletInCharger ^ mBulletInChargerKey;
            }
        }

        public int getMaxBulletNumInCharge()
        {
            structWeapon data = getWpData();
            // Magazine size grows linearly with the charge level: base 10 and coefficient 2 at
            // level 3 give 16.
            return data.BulletNUm + data.BulletNUmCoe * getLevel((int)weapon_attr_idx.weapon_attr_idx_charge);
        }

        public int getMaxBulletNumInChargeByLevel(int level)
        {
            structWeapon data = getWpData();
            return data.BulletNUm + data.BulletNUmCoe * level;
        }

        public int getLevel(int idx)
        {
            return mLevel[idx] ^ mLevelKey[idx]; ;
        }

        public void setLevel(int idx, int value)
        {
            // Raising a level above the recorded weapon-upgrade achievement value updates that
            // value, but only while Config.mNeedLoad is false.
            if (value > PlayerData.getAchiveValues((int)achive_typ.achive_typ_weapon_lel_up) && Config.mNeedLoad == false)
            {
                PlayerData.setAvhiveValue((int)achive_typ.achive_typ_weapon_lel_up, value);
            }

            mLevelKey[idx] = UnityEngine.Random.Range(0, 65535);
            mLevel[idx] = value ^ mLevelKey[idx];
        }

        public playerWeapon()
        {
            // Going through setLevel gives each slot its own key and runs the achievement check
            // with value 0.
            for (int i = 0; i < 4; i++)
            {
                setLevel(i, 0);
            }
        }

        /// <summary>
        /// The field order here must match readData exactly. Levels and ammo are written as decoded
        /// value XOR the save key, and the in-memory keys are not saved, so the same save key must
        /// be passed when reading.
        /// </summary>
        public void writeData(BinaryWriter bw, int key)
        {
            bw.Write(mId);
            bw.Write(mWeaponId);
            bw.Write(mIsUsed);
            bw.Write(mUsedRoleId);
            for (int i = 0; i < 4; i++)
            {
                bw.Write(getLevel(i) ^ key);
            }
            bw.Write(BulletNum ^ key);
            bw.Write(BulletNumInCharger ^ key);
        }

        public void readData(BinaryReader br, int key)
        {
            mId = br.ReadInt32();
            mWeaponId = br.ReadInt32();
            mIsUsed = br.ReadBoolean();
            mUsedRoleId = br.ReadInt32();
            for (int i = 0; i < 4; i++)
            {
                // Reading strips the save key, and setLevel re-masks each level with a fresh
                // random key.
                setLevel(i, br.ReadInt32()^key);
            }
            BulletNum = br.ReadInt32() ^ key;
            BulletNumInCharger = br.ReadInt32() ^ key;
        }       

        ///////function////
        public float getAtk()
        {
            structWeapon data = getWpData();
            // Attack is linear in the attack level: Atk + AtkCoe * level; the bullet time and fire
            // rate getters below follow the same shape with their own levels.
            return data.Atk + data.AtkCoe * getLevel((int)weapon_attr_idx.weapon_attr_idx_atk);
        }

        public float getAtkByLevel(int level)
        {
            structWeapon data = getWpData();
            return data.Atk + data.AtkCoe * level;
        }

        public float getBulletTime()
        {
            structWeapon data = getWpData();
            return data.BulletTime + data.BulletTimeCoe * getLevel((int)weapon_attr_idx.weapon_attr_idx_spd);
        }

        public float getBulletTimeByLevel(int level)
        {
            structWeapon data = getWpData();
            return data.BulletTime + data.BulletTimeCoe * level;
        }

        public float getFireRate()
        {
            structWeapon data = getWpData();
            return data.FireRate + data.FireRateCoe * getLevel((int)weapon_attr_idx.weapon_attr_idx_firetime);
        }

        public float getFireRateByLecel(int level)
        {
            structWeapon data = getWpData();
            return data.FireRate + data.FireRateCoe * level;
        }

        public structWeapon getWpData()
        {
            // mWeaponId is used directly as the index into Config.mWeapons.
            return Config.mWeapons[mWeaponId];
        }

        public int getUpGradePrice(weapon_attr_idx idx)
        {
            return getUpGradePriceByLevel(idx, getLevel((int)idx));
        }

        public int getUpGradePriceByLevel(weapon_attr_idx idx, int curlevel)
        {
            int nextlevel = curlevel + 1;
            // The price to go from curlevel to curlevel + 1 is (0.1 * n * n + 1) * AtkGold with n
            // = curlevel + 1, truncated to int: curlevel 2 and AtkGold 100 give 1.9 * 100 = 190.
            float needgold = (0.1f * nextlevel * nextlevel + 1.0f) * getWpData().AtkGold;
            return (int)needgold;
        }

        public int getSellPrice()
        {
            int upGold = 0;
            int curLevel = getLevel((int)weapon_attr_idx.weapon_attr_idx_atk);
            // Sell value adds 20% of the gold for attack upgrades only, summing prices for levels
            // 0 to curLevel - 1. E.g. attack level 2 with AtkGold 100 sums 110 + 140 = 250 and
            // adds 50 to SellGold.
            for (int i = 0; i < curLevel; i++)
            {
                upGold += getUpGradePriceByLevel(weapon_attr_idx.weapon_attr_idx_atk, i);
            }
            return getWpData().SellGold + (int)(upGold * 0.2f);
        }
    }


    /// <summary>
    /// An owned equipment item using the same masking scheme, with three levels indexed by
    /// equip_attr_idx; base stats come from Config.mEquips[mEquipId].
    /// </summary>
    public class playerEquip
    {
        public int mId;
        public int mEquipId = 0;
        public bool mIsUsed = false;
        public int mUsedRoleId = -1;
        private int[] mLevel = new int[3];
        private int[] mLevelKey = new int[3];
        public playerEquip()
        {
            SetLevel(0, 0);
            SetLevel(1, 0);
            SetLevel(2, 0);
        }

        /// <summary>
        /// Field order must match readData; the levels carry the save key on disk.
        /// </summary>
        public void writeData(BinaryWriter bw, int key)
        {
            bw.Write(mId);
            bw.Write(mEquipId);
            bw.Write(mIsUsed);
            bw.Write(mUsedRoleId);
            for (int i = 0; i < 3; i++)
            {
                bw.Write(Level(i) ^ key);
            }
        }

        public void readData(BinaryReader br, int key)
        {
            mId = br.ReadInt32();
            mEquipId = br.ReadInt32();
            mIsUsed = br.ReadBoolean();
            mUsedRoleId = br.ReadInt32();
            for (int i = 0; i < 3; i++)
            {
                SetLevel(i, br.ReadInt32() ^ key);
            }
        }

        public structEquip getEquipData()
        {
            return Config.mEquips[mEquipId];
        }

        ///////function////
        public float getHp()
        {
            // The HP bonus is AddHp + HpCoe * hp level; getDef has the same shape with Defense,
            // DefenseCoe and the defence level.
            return getEquipData().AddHp + getEquipData().HpCoe * Level((int)equip_attr_idx.equip_attr_idx_hp);
        }

        public float getHpByLevel(int level)
        {
            return getEquipData().AddHp + getEquipData().HpCoe * level;
        }

        public float getDef()
        {
            return getEquipData().Defense + getEquipData().DefenseCoe * Level((int)equip_attr_idx.equip_attr_idx_def);
        }

        public float getDefByLevel(int level)
        {
            return getEquipData().Defense + getEquipData().DefenseCoe * level;
        }

        public int Level(int idx)
        {
            return mLevel[idx] ^ mLevelKey[idx]; ;
        }

        public void SetLevel(int idx, int value)
        {
            // Same achievement rule as playerWeapon.setLevel, using the equipment-upgrade
            // achievement value.
            if (value > PlayerData.getAchiveValues((int)achive_typ.achive_typ_equip_lel_up) && Config.mNeedLoad == false)
            {
                PlayerData.setAvhiveValue((int)achive_typ.achive_typ_equip_lel_up, value);
            }

            mLevelKey[idx] = UnityEngine.Random.Range(0, 65535);
            mLevel[idx] = value ^ mLevelKey[idx];
        }

        public int getUpgradePrice(equip_attr_idx idx)
        {
            int nextlevel = Level((int)idx) + 1;
            // Same quadratic curve as the weapon price, scaled by HpGold.
            float needgold = (0.1f * nextlevel * nextlevel + 1.0f) * getEquipData().HpGold;
            return (int)needgold;
        }

        public int getUpgradePriceByLevel(equip_attr_idx idx, int curlevel)
        {
            // This price is linear instead: curlevel 2 with HpGold 50 gives 150.
            return (curlevel + 1) * getEquipData().HpGold;
        }

        public int getSellPrice()
        {
            int upGold = 0;
            int curLevelHp = Level((int)equip_attr_idx.equip_attr_idx_hp);
            int curLevelDef = Level((int)equip_attr_idx.equip_attr_idx_def);

            // Only hp-level upgrades are summed, using the linear by-level price, and 20% of that
            // is added to SellGold: hp level 3 with HpGold 50 sums 50 + 100 + 150 = 300 and adds
            // 60.
            for (int i = 0; i < curLevelHp; i++)
            {
                upGold += getUpgradePriceByLevel(equip_attr_idx.equip_attr_idx_hp, i);
            }

            return getEquipData().SellGold + (int)(upGold * 0.2f);
        }
    }

    /// <summary>
    /// A playable character. mRoleDataId indexes Config.mRoledata, and level, experience, skill
    /// points, hp and move speed are masked with keys per field. Skill levels use a linear
    /// encoding, and the mCurUsed fields hold PlayerData lookup indices of equipped items, with -1
    /// for an empty slot.
    /// </summary>
    public class PlayerRole
    {
        public int mRoleId = 0;
        public int mRoleDataId = 0;
        private int mLevel;
        private int mLevelKey;
        private int mExperience;
        private int mExperienceKey;
        /// <summary>
        /// Each entry holds the encoded form level * 23 + 735, not the level itself; see
        /// setNormalSkillLevel.
        /// </summary>
        private int[] mNormalSkillLevel = new int[5];
        private int[] mSpecialSkillLevel = new int[5];
        private int mSkillPoint;
        private int mSkillPointKey;
        private int mHp;
        private int mHpKey;
        private int mMoveSpd;
        private int mMoveSpdKey;



        /// <summary>
        /// Three weapon slots, each a PlayerData weapon index or -1 when empty.
        /// </summary>
        public int[] mCurUsedWeapon = new int[] { -1, -1, -1 };
        public int mCurUsedCap = -1;
        public int mCurUsedVest = -1;
        public int mCurUsedGloves = -1;
        public int mCurUsedTrousers = -1;
        public int mCurUsedBoots = -1;

        /// <summary>
        /// SkillPoint is not set here; its field and key both start at 0, so it reads as 0. Hp and
        /// MoveSpd also read 0 until setRoleDataId or readData sets them.
        /// </summary>
        public PlayerRole()
        {
            Level = 0;
            Experience = 0;
            for (int i = 0; i < 5; i++)
            {
                setNormalSkillLevel(i, 0);
                setSpecialSkillLevel(i, 0);
            }
        }

        /// <summary>
        /// Field order must mirror readData. Level, experience and skill points carry the save key,
        /// while slot indices, skill levels, move speed and hp are written as plain decoded values.
        /// </summary>
        public void writeData(BinaryWriter bw, int key)
        {
            bw.Write(mRoleId);
            bw.Write(mRoleDataId);
            bw.Write(Level ^ key);
            bw.Write(Experience ^ key);
            bw.Write(SkillPoint ^ key);
            for (int i = 0; i < 3; i++)
            {
                bw.Write(mCurUsedWeapon[i]);
            }
            bw.Write(mCurUsedCap);
            bw.Write(mCurUsedVest);
            bw.Write(mCurUsedGloves);
            bw.Write(mCurUsedTrousers);
            bw.Write(mCurUsedBoots);
            for (int i = 0; i < 5; i++)
            {
                // Normal and special levels are interleaved per index, so readData reads them back
                // in the same pairs.
                bw.Write(getNormalSkillLevel(i));
                bw.Write(getSpecialSkillLevel(i));
            }
            bw.Write(MoveSpd);
            bw.Write(Hp);
        }

        public void readData(BinaryReader br, int key)
        {
            mRoleId = br.ReadInt32();
            mRoleDataId = br.ReadInt32();
            Level = br.ReadInt32() ^ key;
            Experience = br.ReadInt32() ^ key;
            SkillPoint = br.ReadInt32() ^ key;
            for (int i = 0; i < 3; i++)
            {
                mCurUsedWeapon[i] = br.ReadInt32();
            }
            mCurUsedCap = br.ReadInt32();
            mCurUsedVest = br.ReadInt32();
            mCurUsedGloves = br.ReadInt32();
            mCurUsedTrousers = br.ReadInt32();
            mCurUsedBoots = br.ReadInt32();
            for (int i = 0; i < 5; i++)
            {
                setNormalSkillLevel(i, br.ReadInt32());
                setSpecialSkillLevel(i, br.ReadInt32());
            }
            MoveSpd = br.ReadInt32();
            Hp = br.ReadInt32();
        }

       
        public int SkillPoint
        {
            set
            {
                mSkillPointKey = UnityEngine.Random.Range(0, 65535);
                mSkillPoint = value ^ mSkillPointKey;
            }
            get
            {
                return mSkillPoint ^ mSkillPointKey;
            }
        }

        public void setNormalSkillLevel(int idx, int level)
        {
            // Encoded as level * 23 + 735 and decoded by the inverse: level 2 is stored as 781,
            // and (781 - 735) / 23 gives 2.
            mNormalSkillLevel[idx] = level * 23 + 735;
        }

        public int getNormalSkillLevel(int idx)
        {
            return (mNormalSkillLevel[idx] - 735) / 23;
        }

        public void setSpecialSkillLevel(int idx, int level)
        {
            mSpecialSkillLevel[idx] = level * 23 + 735;
        }

        public int getSpecialSkillLevel(int idx)
        {
            return (mSpecialSkillLevel[idx] - 735) / 23;
        }

        public structSkill getNormalSkill(int idx)
        {
            return Config.mSkills[getRoleData().mNormalSkill[idx]];
        }

        /// <summary>
        /// Scans the five slot pairs in order and answers from the first slot, normal before
        /// special, whose skill id matches. A skill counts as open only when that slot's level is
        /// above 0; an id found in no slot gives false.
        /// </summary>
        public bool cheachSkillIsOpen(int skillIdx)
        {
            roleData data = getRoleData();
            for (int i = 0; i < 5; i++)
            {
                if (data.mNormalSkill[i] == skillIdx)
                {
                    if (getNormalSkillLevel(i) > 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                if (data.mSpecilSkill[i] == skillIdx)
                {
                    if (getSpecialSkillLevel(i) > 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return false;
        }

        //不存在返回-1
        public int getSkillLevel(int skillIdx)
        {
            roleData data = getRoleData();
            for (int i = 0; i < 5; i++)
            {
                if (data.mNormalSkill[i] == skillIdx)
                {
                    return getNormalSkillLevel(i);
                }
                if (data.mSpecilSkill[i] == skillIdx)
                {
                    return getSpecialSkillLevel(i);
                }
            }
            return -1;
        }


        public structSkill getSpecialSkill(int idx)
        {
            return Config.mSkills[getRoleData().mSpecilSkill[idx]];
        }

        /// <summary>
        /// Replaces %A, %B and %C with Values1..3 plus their coefficients times the current skill
        /// level, each everywhere it occurs; absent placeholders are skipped. E.g. Values1 10 and
        /// Values1coe 2.5 at level 2 turn %A into 15.
        /// </summary>
        public string getNormalSkillDesData(int idx)
        {
            structSkill data = getNormalSkill(idx);
            string des = data.mDescrib;
            string retStr = string.Empty;

            if (des.Contains("%A"))
            {
                float value = data.Values1 + data.Values1coe * getNormalSkillLevel(idx);
                retStr = des.Replace("%A", string.Empty + value);
            }
            else
            {
                retStr = des;
            }
            if (retStr.Contains("%B"))
            {
                float value = data.Values2 + data.Values2coe * getNormalSkillLevel(idx);
                retStr = retStr.Replace("%B", string.Empty + value);
            }

            if (retStr.Contains("%C"))
            {
                float value = data.Values3 + data.Values3coe * getNormalSkillLevel(idx);
                retStr = retStr.Replace("%C", string.Empty + value);
            }
            return retStr;
        }

        /// <summary>
        /// Same substitution, but with the level passed in instead of the stored one.
        /// </summary>
        public string getNormalSkillDesDataByLevel(int idx, int level)
        {
            structSkill data = getNormalSkill(idx);
            string des = data.mDescrib;
            string retStr = string.Empty;

            if (des.Contains("%A"))
            {
                float value = data.Values1 + data.Values1coe * level;
                retStr = des.Replace("%A", string.Empty + value);
            }
            else
            {
                retStr = des;
            }
            if (retStr.Contains("%B"))
            {
                float value = data.Values2 + data.Values2coe * level;
                retStr = retStr.Replace("%B", string.Empty + value);
            }

            if (retStr.Contains("%C"))
            {
                float value = data.Values3 + data.Values3coe * level;
                retStr = retStr.Replace("%C", string.Empty + value);
            }
            return retStr;
        }

        /// <summary>
        /// Special-skill counterpart of getNormalSkillDesData, using the special slot's stored
        /// level.
        /// </summary>
        public string getSpecialSkillDesData(int idx)
        {
            structSkill data = getSpecialSkill(idx);
            string des = data.mDescrib;
            string retStr = string.Empty;

            if (des.Contains("%A"))
            {
                float value = data.Values1 + data.Values1coe * getSpecialSkillLevel(idx);
                retStr = des.Replace("%A", string.Empty + value);
            }
            else
            {
                retStr = des;
            }
            if (retStr.Contains("%B"))
            {
                float value = data.Values2 + data.Values2coe * getSpecialSkillLevel(idx);
                retStr = retStr.Replace("%B", string.Empty + value);
            }

            if (retStr.Contains("%C"))
            {
                float value = data.Values3 + data.Values3coe * getSpecialSkillLevel(idx);
                retStr = retStr.Replace("%C", string.Empty + value);
            }
            return retStr;
        }

        /// <summary>
        /// Special-skill counterpart of getNormalSkillDesDataByLevel.
        /// </summary>
        public string getSpecialSkillDesDataByLevel(int idx, int level)
        {
            structSkill data = getSpecialSkill(idx);
            string des = data.mDescrib;
            string retStr = string.Empty;

            if (des.Contains("%A"))
            {
                float value = data.Values1 + data.Values1coe * level;
                retStr = des.Replace("%A", string.Empty + value);
            }
            else
            {
                retStr = des;
            }
            if (retStr.Contains("%B"))
            {
                float value = data.Values2 + data.Values2coe * level;
                retStr = retStr.Replace("%B", string.Empty + value);
            }

            if (retStr.Contains("%C"))
            {
                float value = data.Values3 + data.Values3coe * level;
                retStr = retStr.Replace("%C", string.Empty + value);
            }
            return retStr;
        }

        /// <summary>
        /// Besides storing the id, resets Hp and MoveSpd to the base values in Config.mRoledata,
        /// replacing any earlier values.
        /// </summary>
        public void setRoleDataId(int id)
        {
            mRoleDataId = id;
            roleData data = Config.mRoledata[id];
            Hp = data.HP;
            MoveSpd = data.MoveSpd;
        }

        public roleData getRoleData()
        {
            return Config.mRoledata[mRoleDataId];
        }


        public int Hp
        {
            get
            {
                return mHpKey ^ mHp;
            }
            set
            {
                mHpKey = UnityEngine.Random.Range(0, 65535);
                mHp = mHpKey ^ value;
            }
        }

        public int MoveSpd
        {
            get
            {
                return mMoveSpdKey ^ mMoveSpd;
            }
            set
            {
                mMoveSpdKey = UnityEngine.Random.Range(0, 65535);
                mMoveSpd = mMoveSpdKey ^ value;
            }
        }

        public int nextLevelExp()
        {
            // Experience needed for the next level is 4 * (Level + 1)^4 + 200: level 0 needs 204
            // and level 1 needs 264.
            return 4 * (Level + 1) * (Level + 1) * (Level + 1) * (Level + 1) + 200;
        }

        public int Level
        {
            set
            {
                mLevelKey = UnityEngine.Random.Range(0, 65535);
                mLevel = value ^ mLevelKey;
            }
            get
            {
                return mLevel ^ mLevelKey;
            }
        }

        public bool addExp(int exp)
        {
            int totalExp = nextLevelExp();
            Experience = Experience + exp;
            bool lvup = false;
            // On level-up the surplus carries over and addExp(0) recurses, so one large gain can
            // pass several levels. E.g. at level 0 with no experience, adding 500 reaches level 1
            // with 296 left, which exceeds 264, so level 2 follows with 32 left. The result only
            // tells whether at least one level was gained.
            if (Experience >= totalExp)
            {
                Level++;
// Called once per level gained, with the new level.
androidMethd.EventLevel(Level);           
                Experience -= totalExp;
                addExp(0);
                lvup = true;
            }
            return lvup;
        }

        public int Experience
        {
            set
            {
                mExperienceKey = UnityEngine.Random.Range(0, 65535);
                mExperience = value ^ mExperienceKey;
            }
            get
            {
                return mExperience ^ mExperienceKey;
            }
        }

        //移动速度
        public float getMoveSpeed(int wpidx)
        {
            // MoveSpd is divided by 100, the MoveMole fractions of all equipped items raise it as
            // a multiplier, and the weapon in slot wpidx then takes off its own fraction. E.g.
            // MoveSpd 500 gives 5, items totalling 0.2 give 6, and a weapon with 0.1 gives 5.4.
            float speed = MoveSpd / 100f;
            float addMoveMole = 0;
            if (mCurUsedCap != -1)
            {
                playerEquip equip = PlayerData.getEquipByGetIdx(mCurUsedCap);
                addMoveMole += equip.getEquipData().MoveMole;
            }
            if (mCurUsedVest != -1)
            {
                playerEquip equip = PlayerData.getEquipByGetIdx(mCurUsedVest);
                addMoveMole += equip.getEquipData().MoveMole;
            }
            if (mCurUsedGloves != -1)
            {
                playerEquip equip = PlayerData.getEquipByGetIdx(mCurUsedGloves);
                addMoveMole += equip.getEquipData().MoveMole;
            }
            if (mCurUsedTrousers != -1)
            {
                playerEquip equip = PlayerData.getEquipByGetIdx(mCurUsedTrousers);
                addMoveMole += equip.getEquipData().MoveMole;
            }
            if (mCurUsedBoots != -1)
            {
                playerEquip equip = PlayerData.getEquipByGetIdx(mCurUsedBoots);
                addMoveMole += equip.getEquipData().MoveMole;
            }

            speed += speed * addMoveMole;

            // wpidx -1 skips the weapon; any other value must be 0..2.
            if (wpidx == -1) { return speed; }
            int wpidxKey = mCurUsedWeapon[wpidx];
            if (wpidxKey == -1) { return speed; }
            playerWeapon wp = PlayerData.getWeaponByGetIdx(wpidxKey);
            {
                structWeapon weaponData = wp.getWpData();

                speed -= speed * weaponData.MoveMole;
            }

            return speed;
        }

        //血量
        public float getRoleHp()
        {
            float addHp = 0;
            if (mCurUsedCap != -1)
            {
                playerEquip equip = PlayerData.getEquipByGetIdx(mCurUsedCap);
                addHp +=  equip.getHp();
            }
            if (mCurUsedVest != -1)
            {
                playerEquip equip = PlayerData.getEquipByGetIdx(mCurUsedVest);
                addHp += equip.getHp();
            }
            if (mCurUsedGloves != -1)
            {
                playerEquip equip = PlayerData.getEquipByGetIdx(mCurUsedGloves);
                addHp += equip.getHp();
            }
            if (mCurUsedTrousers != -1)
            {
                playerEquip equip = PlayerData.getEquipByGetIdx(mCurUsedTrousers);
                addHp += equip.getHp();
            }
            if (mCurUsedBoots != -1)
            {
                playerEquip equip = PlayerData.getEquipByGetIdx(mCurUsedBoots);
                addHp += equip.getHp();
            }

            // Equipment hp bonuses are added to the role's own Hp.
            return Hp + addHp;
        }

        //防御力
        public float getDef()
        {
            float addDef = 0;
            if (mCurUsedCap != -1)
            {
                playerEquip equip = PlayerData.getEquipByGetIdx(mCurUsedCap);
                addDef += equip.getDef();
            }
            if (mCurUsedVest != -1)
            {
                playerEquip equip = PlayerData.getEquipByGetIdx(mCurUsedVest);
                addDef += equip.getDef();
            }
            if (mCurUsedGloves != -1)
            {
                playerEquip equip = PlayerData.getEquipByGetIdx(mCurUsedGloves);
                addDef += equip.getDef();
            }
            if (mCurUsedTrousers != -1)
            {
                playerEquip equip = PlayerData.getEquipByGetIdx(mCurUsedTrousers);
                addDef += equip.getDef();
            }
            if (mCurUsedBoots != -1)
            {
                playerEquip equip = PlayerData.getEquipByGetIdx(mCurUsedBoots);
                addDef += equip.getDef();
            }

            // Unlike getRoleHp, only equipped items contribute; there is no base defence from the
            // role.
            return addDef;
        }

        //攻击力
        public float getDamage(int wpidx)
        {
            // wpidx must be 0..2; an empty slot yields 0 here and in the other weapon getters
            // below.
            int wpidxKey = mCurUsedWeapon[wpidx];
            if (wpidxKey == -1) { return 0; }
            playerWeapon wp = PlayerData.getWeaponByGetIdx(wpidxKey);
            return wp.getAtk();
        }

        //子弹时间
        public float getBulletTime(int wpidx)
        {
            int wpidxKey = mCurUsedWeapon[wpidx];
            if (wpidxKey == -1) { return 0; }
            playerWeapon wp = PlayerData.getWeaponByGetIdx(wpidxKey);
            return wp.getBulletTime();
        }

        //发射速率
        public float getFireRate(int wpidx)
        {
            int wpidxKey = mCurUsedWeapon[wpidx];
            if (wpidxKey == -1) { return 0; }
            playerWeapon wp = PlayerData.getWeaponByGetIdx(wpidxKey);
            return wp.getFireRate();
        }

        //弹夹大小
        public int getMaxBulletNum(int wpidx)
        {
            int wpidxKey = mCurUsedWeapon[wpidx];
            if (wpidxKey == -1) { return 0; }
            playerWeapon wp = PlayerData.getWeaponByGetIdx(wpidxKey);
            return wp.getMaxBulletNumInCharge();
        }
        //已经装备数量
        public int getEquipedNum()
        {
            int num = 0;
            // Counts only armour slots holding an index of 0 or more; weapon slots are not
            // included.
            if (mCurUsedCap >= 0) num++;
            if (mCurUsedVest >= 0) num++;
            if (mCurUsedGloves >= 0) num++;
            if (mCurUsedTrousers >= 0) num++;
            if (mCurUsedBoots >= 0) num++;
            return num;
        }
    }
}
