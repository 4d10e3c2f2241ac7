/*
 * Defines the record types that hold loaded game data: weapons, equipment, skills, boxes, roles,
 * levels, level tasks, cinema frames, shop items and achievements. Most numeric stats are not kept
 * as plain fields. Each sits in a private pair of a masked value and a key, reached only through a
 * property. A setter draws a fresh random key and stores the value XORed with it, and the getter
 * XORs the pair again to get the value back. Float properties are scaled to whole hundredths
 * before masking and divided by 100 on reading, while int properties are masked unscaled.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
namespace lormeRel
{
    /// <summary>
    /// One weapon.xml entry, masked like structEquip: the float properties in hundredths.
    /// </summary>
    public struct structWeapon
    {
        /// <summary>
        /// structWeapon is a value type, so taking one out of a list or dictionary and setting a
        /// property changes only that copy, not the stored entry.
        /// </summary>
        public int mId;
        public string mName;
        public GUN_TYPE mGunType;
        /// <summary>
        /// These three floats and the strings around them are plain fields, read and written
        /// directly without any key.
        /// </summary>
        public float mCrit;
        public float mContinueDamage;
        public float mAtkDistance;
        public string mDescrib;
        public string mSpineTexture;
        public string mIcon;
        public string mBulletPrefab;
        public string mShootSound;
        public string mLoadBulletSound;
        /// <summary>
        /// Each of the following fields is paired with the Key field after it. The first holds the
        /// number XORed with the key, so neither means anything alone, and both are written
        /// together only by the property setters below.
        /// </summary>
        int mAtk;
        int mAtkKey;
        int mPenetration;
        int mPenetrationKey;
        int mFireRate;
        int mFireRateKey;
        int mBulletTime;
        int mBulletTimeKey;
        int mMoveMole;
        int mMoveMoleKey;
        int mDisDefense;
        int mDisDefenseKey;
        int mAtkCoe;
        int mAtkCoeKey;
        int mBulletTimeCoe;
        int mBulletTimeCoeKey;
        int mFireRateCoe;
        int mFireRateCoeKey;
        int mBulletNUm;
        int mBulletNUmKey;
        int mBulletNUmCoe;
        int mBulletNUmCoeKey;
        int mAtkGold;
        int mAtkGoldKey;
        int mBuyType;
        int mBuyTypeKey;
        int mPrice;
        int mPriceKey;
        int mSellGold;
        int mSellGoldKey;
        public float Atk
        {
            get
            {
                // XOR undoes itself, because (k ^ v) ^ k gives v back. With Atk set to 2.5, the
                // setter stores 250 ^ key, and this getter recovers 250 and returns 250 / 100 =
                // 2.5.
                return ((float)(mAtk ^ mAtkKey)) / 100;
            }
            set
            {
                // A new key is drawn on every set, so the stored field changes even when the same
                // value is written twice. The int overload of Random.Range excludes its upper
                // bound, so the key lies in 0 to 65534.
                mAtkKey = UnityEngine.Random.Range(0, 0xFFFF);
                // The key must be assigned before this line because the masked field is computed
                // from it. Math.Round rounds halves to the even neighbour by default: 0.125 * 100
                // is 12.5, which stores 12 and reads back as 0.12. Only two decimals survive, and
                // values beyond about 21,474,836 do not fit an int once scaled.
                mAtk = mAtkKey ^ (int)Math.Round(value * 100);
            }
        }
        public float Penetration
        {
            get
            {
                return ((float)(mPenetration ^ mPenetrationKey)) / 100;
            }
            set
            {
                mPenetrationKey = UnityEngine.Random.Range(0, 0xFFFF);
                mPenetration = mPenetrationKey ^ (int)Math.Round(value * 100);
            }
        }
        public float FireRate
        {
            get
            {
                return ((float)(mFireRate ^ mFireRateKey)) / 100;
            }
            set
            {
                mFireRateKey = UnityEngine.Random.Range(0, 0xFFFF);
                mFireRate = mFireRateKey ^ (int)Math.Round(value * 100);
            }
        }
        public float BulletTime
        {
            get
            {
                return ((float)(mBulletTime ^ mBulletTimeKey)) / 100;
            }
            set
            {
                mBulletTimeKey = UnityEngine.Random.Range(0, 0xFFFF);
                mBulletTime = mBulletTimeKey ^ (int)Math.Round(value * 100);
            }
        }
        public float MoveMole
        {
            get
            {
                return ((float)(mMoveMole ^ mMoveMoleKey)) / 100;
            }
            set
            {
                mMoveMoleKey = UnityEngine.Random.Range(0, 0xFFFF);
                mMoveMole = mMoveMoleKey ^ (int)Math.Round(value * 100);
            }
        }
        public float DisDefense
        {
            get
            {
                return ((float)(mDisDefense ^ mDisDefenseKey)) / 100;
            }
            set
            {
                mDisDefenseKey = UnityEngine.Random.Range(0, 0xFFFF);
                mDisDefense = mDisDefenseKey ^ (int)Math.Round(value * 100);
            }
        }
        public float AtkCoe
        {
            get
            {
                return ((float)(mAtkCoe ^ mAtkCoeKey)) / 100;
            }
            set
            {
                mAtkCoeKey = UnityEngine.Random.Range(0, 0xFFFF);
                mAtkCoe = mAtkCoeKey ^ (int)Math.Round(value * 100);
            }
        }
        public float BulletTimeCoe
        {
            get
            {
                return ((float)(mBulletTimeCoe ^ mBulletTimeCoeKey)) / 100;
            }
            set
            {
                mBulletTimeCoeKey = UnityEngine.Random.Range(0, 0xFFFF);
                mBulletTimeCoe = mBulletTimeCoeKey ^ (int)Math.Round(value * 100);
            }
        }
        public float FireRateCoe
        {
            get
            {
                return ((float)(mFireRateCoe ^ mFireRateCoeKey)) / 100;
            }
            set
            {
                mFireRateCoeKey = UnityEngine.Random.Range(0, 0xFFFF);
                mFireRateCoe = mFireRateCoeKey ^ (int)Math.Round(value * 100);
            }
        }
        public int BulletNUm
        {
            get
            {
                // Int properties skip the hundredths scaling. Any whole number, including a
                // negative one, round-trips exactly because XOR acts on all 32 bits.
                return (mBulletNUm ^ mBulletNUmKey);
            }
            set
            {
                mBulletNUmKey = UnityEngine.Random.Range(0, 0xFFFF);
                mBulletNUm = value ^ mBulletNUmKey;
            }
        }
        public int BulletNUmCoe
        {
            get
            {
                return (mBulletNUmCoe ^ mBulletNUmCoeKey);
            }
            set
            {
                mBulletNUmCoeKey = UnityEngine.Random.Range(0, 0xFFFF);
                mBulletNUmCoe = value ^ mBulletNUmCoeKey;
            }
        }
        public int AtkGold
        {
            get
            {
                return (mAtkGold ^ mAtkGoldKey);
            }
            set
            {
                mAtkGoldKey = UnityEngine.Random.Range(0, 0xFFFF);
                mAtkGold = value ^ mAtkGoldKey;
            }
        }
        public int BuyType
        {
            get
            {
                return (mBuyType ^ mBuyTypeKey);
            }
            set
            {
                mBuyTypeKey = UnityEngine.Random.Range(0, 0xFFFF);
                mBuyType = value ^ mBuyTypeKey;
            }
        }
        public int Price
        {
            get
            {
                return (mPrice ^ mPriceKey);
            }
            set
            {
                mPriceKey = UnityEngine.Random.Range(0, 0xFFFF);
                mPrice = value ^ mPriceKey;
            }
        }
        public int SellGold
        {
            get
            {
                return (mSellGold ^ mSellGoldKey);
            }
            set
            {
                mSellGoldKey = UnityEngine.Random.Range(0, 0xFFFF);
                mSellGold = value ^ mSellGoldKey;
            }
        }
    };
    /// <summary>
    /// Follows the same pair pattern as structWeapon. Defense, AddHp, MoveMole, DefenseCoe and
    /// HpCoe are floats kept in hundredths, while HpGold, Price, BuyType and SellGold are unscaled
    /// ints. It is a struct, so changes made on a copy are not seen elsewhere.
    /// </summary>
    public struct structEquip
    {
        public int mId;
        public string mName;
        int mDefense;
        int mDefenseKey;

        int mMoveMole;
        int mMoveMoleKey;

        int mAddHp;
        int mAddHpKey;
        public EQUIP_TYPE mEquipTpe;
        public string mDescrib;

        public string mSpineTexture;
        public string mIcon;

        int mHpGold;
        int mHpGoldKey;

        int mBuyPrice;
        int mBuyPriceKey;

        int mBuyType;
        int mBuyTypeKey;

        int mSellGold;
        int mSellGoldkey;

        int mDefenseCoe;
        int mDefenseCoeKey;

        int mHpCoe;
        int mHpCoeKey;
        public int HpGold
        {
            get
            {
                return (mHpGold ^ mHpGoldKey);
            }
            set
            {
                mHpGoldKey = UnityEngine.Random.Range(0, 0xFFFF);
                mHpGold = value ^ mHpGoldKey;
            }
        }
        public int Price
        {
            get
            {
                // Price reads and writes the mBuyPrice pair; there is no field named mPrice in
                // this struct.
                return (mBuyPrice ^ mBuyPriceKey);
            }
            set
            {
                mBuyPriceKey = UnityEngine.Random.Range(0, 0xFFFF);
                mBuyPrice = value ^ mBuyPriceKey;
            }
        }
        public int BuyType
        {
            get
            {
                return (mBuyType ^ mBuyTypeKey);
            }
            set
            {
                mBuyTypeKey = UnityEngine.Random.Range(0, 0xFFFF);
                mBuyType = value ^ mBuyTypeKey;
            }
        }
        public int SellGold
        {
            get
            {
                // This key field is spelled mSellGoldkey, in lowercase, and the same field is used
                // by both getter and setter, so the pair stays matched.
                return (mSellGold ^ mSellGoldkey);
            }
            set
            {
                mSellGoldkey = UnityEngine.Random.Range(0, 0xFFFF);
                mSellGold = value ^ mSellGoldkey;
            }
        }
        public float DefenseCoe
        {
            get
            {
                // Stored as hundredths. Setting 1.239 stores Math.Round(123.9), which is 124, and
                // reading it back gives 1.24. Rounding keeps a product like value * 100 that lands
                // just under a whole number from losing one hundredth.
                return ((float)(mDefenseCoe ^ mDefenseCoeKey)) / 100;
            }
            set
            {
                mDefenseCoeKey = UnityEngine.Random.Range(0, 0xFFFF);
                mDefenseCoe =  mDefenseCoeKey ^ (int)Math.Round(value * 100);
            }
        }
        public float HpCoe
        {
            get
            {
                return ((float)(mHpCoe ^ mHpCoeKey)) / 100; ;
            }
            set
            {
                mHpCoeKey = UnityEngine.Random.Range(0, 0xFFFF);
                mHpCoe =  mHpCoeKey ^(int)Math.Round(value * 100); ;
            }
        }

        public float Defense
        {
            get
            {
                return ((float)(mDefense ^ mDefenseKey)) / 100;
            }
            set
            {
                mDefenseKey = UnityEngine.Random.Range(0, 0xFFFF);
                mDefense = mDefenseKey ^ (int)Math.Round(value * 100);
            }
        }
        public float AddHp
        {
            get
            {
                return ((float)(mAddHp ^ mAddHpKey)) / 100;
            }
            set
            {
                mAddHpKey = UnityEngine.Random.Range(0, 0xFFFF);
                mAddHp = mAddHpKey ^ (int)Math.Round(value * 100);
            }
        }
        public float MoveMole
        {
            get
            {
                return ((float)(mMoveMole ^ mMoveMoleKey)) / 100;
            }
            set
            {
                mMoveMoleKey = UnityEngine.Random.Range(0, 0xFFFF);
                mMoveMole = mMoveMoleKey ^ (int)Math.Round(value * 100);
            }
        }
    };
    /// <summary>
    /// mCD is a plain float and is not masked. Values1 to Values3 and their coe counterparts are
    /// masked in hundredths, and Cost is a masked unscaled int.
    /// </summary>
    public struct structSkill
    {
        public int mId;
        public string mName;
        public string mDescrib;
        public SKILL_TYPE mSkillType;
        public SKILL_RELEASETYPE mReleaseType;
        public string mIcon;

        public string mDescrib2;
        public float mCD;

        int mValues1;
        int mValues1Key;
        int mValues2;
        int mValues2Key;
        int mValues3;
        int mValues3Key;

        int mValues1coe;
        int mValues1coeKey;
        int mValues2coe;
        int mValues2coeKey;
        int mValues3coe;
        int mValues3coeKey;
        int mCost;
        int mCostKey;
        /// <summary>
        /// The two lists are reference types. Copying the struct copies only the references, so
        /// both copies share the same list objects, and an Add through either copy is seen by the
        /// other. In a default struct both are null until assigned.
        /// </summary>
        public List<int> mlockList;
        public List<int> mlockListLevel;
        public int Cost
        {
            get
            {
                // XOR is commutative, so writing key ^ value here gives the same result as the
                // value ^ key order used elsewhere.
                return (mCostKey ^ mCost);
            }
            set
            {
                mCostKey = UnityEngine.Random.Range(0, 0xFFFF);
                mCost = (mCostKey ^ value);
            }
        }
        public float Values1
        {
            get
            {
                return ((float)(mValues1 ^ mValues1Key)) / 100;
            }
            set
            {
                mValues1Key = UnityEngine.Random.Range(0, 0xFFFF);
                // Example: Values1 = 0.35 stores Math.Round(35.0) = 35 masked, and the getter
                // returns 35 / 100, which is 0.35 as the nearest float.
                mValues1 = mValues1Key ^ (int)Math.Round(value * 100);
            }

        }
        public float Values2
        {
            get
            {
                return ((float)(mValues2 ^ mValues2Key)) / 100;
            }
            set
            {
                mValues2Key = UnityEngine.Random.Range(0, 0xFFFF);
                mValues2 = mValues2Key^ (int)Math.Round(value * 100);
            }
        }
        public float Values3
        {
            get
            {
                return ((float)(mValues3 ^ mValues3Key)) / 100;
            }
            set
            {
                mValues3Key = UnityEngine.Random.Range(0, 0xFFFF);
                mValues3 = mValues3Key^ (int)Math.Round(value * 100);
            }
        }
        public float Values1coe
        {
            get
            {
                return ((float)(mValues1coe ^ mValues1coeKey)) / 100;
            }
            set
            {
                mValues1coeKey = UnityEngine.Random.Range(0, 0xFFFF);
                mValues1coe = mValues1coeKey ^ (int)Math.Round(value * 100);
            }

        }
        public float Values2coe
        {
            get
            {
                return ((float)(mValues2coe ^ mValues2coeKey)) / 100;
            }
            set
            {
                mValues2coeKey = UnityEngine.Random.Range(0, 0xFFFF);
                mValues2coe = mValues2coeKey^ (int)Math.Round(value * 100);
            }
        }
        public float Values3coe
        {
            get
            {
                return ((float)(mValues3coe ^ mValues3coeKey)) / 100;
            }
            set
            {
                mValues3coeKey = UnityEngine.Random.Range(0, 0xFFFF);
                mValues3coe = mValues3coeKey ^ (int)Math.Round(value * 100);
            }
        }
        public int mMaxLevel;
    };
    /// <summary>
    /// structBox is a class, unlike the other records here, so every variable holding it refers to
    /// the same object and changes are seen through all of them. None of its fields are masked, and
    /// its arrays are null until assigned.
    /// </summary>
    public class structBox
    {
        public int mId;
        public string mName;
        public string mDescrib;
        public int[] mDropWps;
        public int[] mWpsRdm;
        public int[] mDropEps;
        public int[] mEpsRdm;
        public int[] mDropType;
        public int[] mDropTypeRdm;
        public int minNormalNum;
        public int maxNormalNum;
        public int minGoldNum;
        public int maxGoldNum;
        public int minBulletNum;
        public int maxBulletNum;
        public string mPrefab;
        public string mAnimaName;
    };
    //角色資料
    public struct roleData
    {
        /// <summary>
        /// roleData keeps HP and MoveSpd as masked whole ints, with no hundredths scaling.
        /// </summary>
        public int mId;
        public string mName;
        public string mDescrib;
        int mHp;
        int mHpkey;

        int mMovespd;
        int mMoveKey;
        /// <summary>
        /// The skill arrays are shared between copies of the struct, since only the array
        /// references are copied.
        /// </summary>
        public int[] mNormalSkill;
        public int[] mSpecilSkill;
        public string mPrefab;
        public int HP
        {
            get
            {
                return (mHp ^ mHpkey);
            }
            set
            {
                mHpkey = UnityEngine.Random.Range(0, 0xFFFF);
                mHp = mHpkey ^ value;
            }
        }
        public int MoveSpd
        {
            get
            {
                return (mMoveKey ^ mMovespd);
            }
            set
            {
                mMoveKey = UnityEngine.Random.Range(0, 0xFFFF);
                mMovespd = mMoveKey ^ value;
            }
        }
    };
    /// <summary>
    /// LevelData mixes kinds of field. ExpNum, Gold, Diamond and OpenLevel are masked ints, and
    /// ExpNumCoe is a masked float in hundredths. GoldCoe is a masked int without scaling. The
    /// remaining fields are plain.
    /// </summary>
    public struct LevelData
    {
        public int mId;
        public string mName;                   //關卡名稱
        public float mTimeLimit;              //時間限制
        int mExpNum;
        int mExpNumKey;

        int mExpNumcoe;
        int mExpNumKeycoe;

        int mGold;
        int mGoldKey;

        int mGoldcoe;
        int mGoldcoeKey;
        int mDiamond;
        int mDiamondkey;
        int mOpenLevel;
        int mOpenLevelKey;
        public int mType;
        public int mTaskOpenByLevel;
        /// <summary>
        /// Null in a default struct until a list is assigned, and shared between copies once it is.
        /// </summary>
        public List<int> mTaskIds;
        public int ExpNum
        {
            get
            {
                return (mExpNum ^ mExpNumKey);
            }
            set
            {
                mExpNumKey = UnityEngine.Random.Range(0, 0xFFFF);
                mExpNum = value ^ mExpNumKey;
            }
        }
        public float ExpNumCoe
        {
            get
            {
                // Setting ExpNumCoe to 1.5 stores 150 masked, and this returns 150 / 100 = 1.5.
                // The setter puts the rounded value on the left of the XOR, which gives the same
                // result as the other order.
                return ((float)(mExpNumcoe ^ mExpNumKeycoe)) / 100;
            }
            set
            {
                mExpNumKeycoe = UnityEngine.Random.Range(0, 0xFFFF);
                mExpNumcoe = ((int)Math.Round(value * 100)) ^ mExpNumKeycoe;
            }
        }
        public int Gold
        {
            get
            {
                return (mGold ^ mGoldKey);
            }
            set
            {
                mGoldKey = UnityEngine.Random.Range(0, 0xFFFF);
                mGold = value ^ mGoldKey;
            }
        }
        public int GoldCoe
        {
            get
            {
                // Unlike ExpNumCoe, GoldCoe is an int with no division by 100, so it holds only
                // whole numbers.
                return (mGoldcoe ^ mGoldcoeKey);
            }
            set
            {
                mGoldcoeKey = UnityEngine.Random.Range(0, 0xFFFF);
                mGoldcoe = value ^ mGoldcoeKey;
            }
        }
        public int Diamond
        {
            get
            {
                return (mDiamond ^ mDiamondkey);
            }
            set
            {
                mDiamondkey = UnityEngine.Random.Range(0, 0xFFFF);
                mDiamond = mDiamondkey ^ value;
            }
        }
        public int OpenLevel
        {
            get
            {
                return (mOpenLevel ^ mOpenLevelKey);
            }
            set
            {
                mOpenLevelKey = UnityEngine.Random.Range(0, 0xFFFF);
                mOpenLevel = value ^ mOpenLevelKey;
            }
        }
        public string mIcon;                   //關卡頭像
        public string mPrefab;                //關卡prefab
        public string mDescrib;               //關卡介紹
        public string mMusic;                 //關卡音樂
    };
    /// <summary>
    /// levelStarTast has no masked fields; all four values are stored and read directly.
    /// </summary>
    public struct levelStarTast
    {
        public int mId;
        public string mDescrib;
        public int mType;
        public int mValue;
    };
    public struct CinameFrame
    {
        public string mHeadIcon;
        public string mName;
        public string mContent;
        public int mPos;
    };
    /// <summary>
    /// mFrames is null in a default Cinema, and copies of a Cinema share the same list of frames.
    /// </summary>
    public struct Cinema
    {
        public int mId;
        public List<CinameFrame> mFrames;
    };
    /// <summary>
    /// Only Price is masked here. mPayType, mPageIdx and the strings are plain fields.
    /// </summary>
    public struct shopData
    {
        public int mId;
        public string mName;
        public string mDescrib;
        public payType mPayType;
        int mPrice;
        int mPriceKey;
        public string mIcon;
        public int mPageIdx;
        public int Price
        {
            get
            {
                return (mPrice ^ mPriceKey);
            }
            set
            {
                mPriceKey = UnityEngine.Random.Range(0, 0xFFFF);
                mPrice = value ^ mPriceKey;
            }
        }
    };
    public struct AchivementData
    {
        /// <summary>
        /// The masked value and key fields in AchivementData are public, unlike in the other
        /// structs. Assigning only one field of a pair directly changes what RewadrNum or Values
        /// returns, so the properties are the way to write both at once.
        /// </summary>
        public int mId;
        public string mName;
        public string mDescrib;
        public int mRewardType;
        public int mRewardNum;
        public int mRewardNumKey;
        public string mIcon;
        public int mValueNum;
        public int mValueNumKey;
        public int RewadrNum
        {
            get
            {
                // Returns the XOR of the pair. After RewadrNum = 50, it gives 50 back whatever key
                // was drawn.
                return (mRewardNum ^ mRewardNumKey);
            }
            set
            {
                mRewardNumKey = UnityEngine.Random.Range(0, 0xFFFF);
                mRewardNum = mRewardNumKey ^ value;
            }
        }
        public int Values
        {
            get
            {
                // Values follows the same pattern with the mValueNum pair: a whole number with no
                // hundredths scaling.
                return (mValueNum ^ mValueNumKey);
            }
            set
            {
                mValueNumKey = UnityEngine.Random.Range(0, 0xFFFF);
                mValueNum = mValueNumKey ^ value;
            }
        }
    };
}
