/*
 * Holds the player's save state in static fields and moves it between memory and a binary file
 * under Config.mWritePath. Counters such as gold, diamonds and achievement values are kept XORed
 * with a random key that is re-drawn on each write, and are read back by XORing again. savtoFile
 * writes the fields in a fixed order and readDataFromReader reads them in the same order, so the
 * two must change together. loadDataFromFile also restores some flags from PlayerPrefs before
 * reading the file, and the level tables are sized by Config.mLevelData.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

namespace lormeRel
{
	/// <summary>
	/// 玩家存档数据
	/// </summary>
	public class PlayerData
	{
		public static class ACHIVEMENT_ID { public const int MonsterKilled = 4, Egg_Kill = 22; }
		/// <summary>
		/// Paired arrays: the real value at index i is mAchiveValues[i] ^ mAchiveValuesKey[i]; both
		/// need one slot per achievement before any get or set.
		/// </summary>
		public static int[] mAchiveValues;
		public static int[] mAchiveValuesKey;
		private static int mGold;
		private static int mGoldkey;
		private static int mHpNum;
		private static int mHpNumKey;
		private static int mCurOpenLevel;
		private static int mCurOpenLevelKey;
		public static int mCurFightLevel;
		private static int mDiamond;
		private static int mDiamondKey;
		private static int mBomb1Num;
		private static int mBomb1NumKey;
		private static int mBomb2Num;
		private static int mBomb2NumKey;

		public static Dictionary<int,playerWeapon> mListWeapon = new Dictionary<int, playerWeapon>();
		public static Dictionary<int,playerEquip> mListEquip = new Dictionary<int, playerEquip>();
		public static List<PlayerRole> mListRole = new List<PlayerRole>();
		public static int mLastYear = 0;
		public static int mLastMonth = 0;
		public static int mLastDay = 0;
		public static bool mCanGetDailyReward = false;
		public static int mCurYear = 0;
		public static int mCurMonth = 0;
		public static int mCurDay = 0;
		public static int mRewardDay = 0;
		public static bool mIsTeachGame0 = false;
		public static bool mIsTeachAddeuip = false;
		public static bool mIsTeachUpgrade = false;
		public static bool mIsTeachChangeGun = false;
		public static bool mIsTeachEquip = false;
		public static int mTaskLevelId0 = -1;
		public static int mTaskLevelId1 = -1;
		public static float mTaskLevelTime0 = 0f;
		public static float mTaskLevelTime1 = 0f;
		public static double mExitTime = 0d;
		public static int mNormalLevelNum = 0;
		public static bool misGetFbLoginGift = false;
		public static Dictionary<int,List<int>> mStarNum = new Dictionary<int, List<int>>();
		public static List<int> mLevelScore = new List<int>();
		public static int mCurUsedPlayIdx = 0;

		/// <summary>
		/// A stored value below zero is never overwritten. Otherwise the new value is masked with a
		/// fresh key, and reaching Config.mAchives[idx].Values sets Config.hasAchivement for every
		/// index except 18.
		/// </summary>
		public static void setAvhiveValue(int idx,int value)
		{
			if(getAchiveValues(idx) < 0)
				return;
			mAchiveValuesKey[idx] = Random.Range(0,65535);
			mAchiveValues[idx] = mAchiveValuesKey[idx]^value;
			if(value >= Config.mAchives[idx].Values && idx != 18)
				Config.hasAchivement = true;
		}

		public static int getAchiveValues(int idx)
		{
			return mAchiveValuesKey[idx]^mAchiveValues[idx];
		}

		/// <summary>
		/// The progress the achievement screen counts: the stored value, except for id 18, whose
		/// mask counts its set bits among the low 14 (0b1011 counts 3) until it is claimed.
		/// </summary>
		public static int getAchiveProgress(int idx)
		{
			int val = getAchiveValues(idx);
			// Negative values skip the bit count and are returned as they are.
			if(Config.mAchives[idx].mId==18 && val>=0)
			{
				int num = val;
				val = 0;
				for(int n = 0;n<14;++n)
				{
					if((num&(1<<n))>0){
						val++;
					}
				}
			}
			return val;
		}

		public static int HpNum
		{
			get{
				// Masking works both ways: with key 5, setting 100 stores 97 (0b1100100 ^
				// 0b0000101), and 97 ^ 5 gives back 100. Random.Range(0,65535) excludes its upper
				// bound, so the key lies in 0..65534.
				return mHpNumKey^mHpNum;
			}
			set{
				mHpNumKey = Random.Range(0,65535);
				mHpNum = mHpNumKey^value;
			}
		}

		public static int OpenedLevel
		{
			get{
				return mCurOpenLevel^mCurOpenLevelKey;
			}
			set{
				mCurOpenLevelKey = Random.Range(0,65535);
				mCurOpenLevel = mCurOpenLevelKey^value;
			}
		}

		public static int Gold
		{
			get{
				return mGold^mGoldkey;
			}
			set{
				mGoldkey = Random.Range(0,65535);
				mGold = mGoldkey^value;
			}
		}

		public static int Diamond
		{
			get{
				return mDiamond^mDiamondKey;
			}
			set{
				mDiamondKey = Random.Range(0,65535);
				mDiamond = mDiamondKey^value;
			}
		}

		public static int Bomb1
		{
			get{
				return mBomb1Num^mBomb1NumKey;
			}
			set{
				mBomb1NumKey = Random.Range(0,65535);
				mBomb1Num = mBomb1NumKey^value;
			}
		}

		public static int Bomb2
		{
			get{
				return mBomb2Num^mBomb2NumKey;
			}
			set{
				mBomb2NumKey = Random.Range(0,65535);
				mBomb2Num = mBomb2NumKey^value;
			}
		}

		/// <summary>
		/// 获得武器，编号取当前最大编号加一
		/// </summary>
		public static playerWeapon addWeapon(int wpidx)
		{
			// The new id is the largest existing key plus one: keys {1, 4} give 5, and an empty
			// collection gives 1. The weapon starts unequipped with five times the table's
			// BulletNUm and a full charger; a wpidx missing from Config.mWeapons throws.
			int newId = 0;
			foreach(int id in mListWeapon.Keys)
			{
				if(id > newId)
					newId = id;
			}
			newId++;

			playerWeapon weapon = new playerWeapon();
			weapon.mId = newId;
			weapon.mIsUsed = false;
			weapon.mUsedRoleId = -1;
			weapon.mWeaponId = wpidx;
			structWeapon data = Config.mWeapons[wpidx];
			weapon.BulletNum = data.BulletNUm * 5;
			weapon.BulletNumInCharger = weapon.getMaxBulletNumInCharge();
			mListWeapon.Add(weapon.mId,weapon);
			return weapon;
		}

		public static bool isGetWeapon(int wpid)
		{
			foreach(playerWeapon weapon in mListWeapon.Values)
			{
				if(weapon.mWeaponId == wpid)
					return true;
			}
			return false;
		}

		public static bool isGetEquip(int eqpid)
		{
			foreach(playerEquip equip in mListEquip.Values)
			{
				if(equip.mEquipId == eqpid)
					return true;
			}
			return false;
		}

		/// <summary>
		/// 获得装备，编号取当前最大编号加一
		/// </summary>
		public static playerEquip addEquip(int epidx)
		{
			// Uses the same id rule as addWeapon; the equip table is not consulted, so epidx is
			// stored as given.
			int newId = 0;
			foreach(int id in mListEquip.Keys)
			{
				if(id > newId)
					newId = id;
			}
			newId++;

			playerEquip equip = new playerEquip();
			equip.mId = newId;
			equip.mIsUsed = false;
			equip.mUsedRoleId = -1;
			equip.mEquipId = epidx;
			mListEquip.Add(equip.mId,equip);
			return equip;
		}

		public static PlayerRole addRole(int idx = 0)
		{
			PlayerRole role = new PlayerRole();
			role.setRoleDataId(idx);
			// mRoleId is the list position the role takes, e.g. the third role added gets 2.
			role.mRoleId = mListRole.Count;
			mListRole.Add(role);
			return role;
		}

		public static playerWeapon getWeaponByGetIdx(int idx)
		{
			if(!mListWeapon.ContainsKey(idx))
				return null;
			return mListWeapon[idx];
		}

		public static playerEquip getEquipByGetIdx(int idx)
		{
			if(!mListEquip.ContainsKey(idx))
				return null;
			return mListEquip[idx];
		}

		/// <summary>
		/// 随机选取一个已开放的任务关卡
		/// </summary>
		public static void getEnableTaskLevel(level_Type type)
		{
			if(Config.mLevelData == null)
				return;

			List<int> levels = new List<int>();
			foreach(KeyValuePair<int,LevelData> item in Config.mLevelData)
			{
				if(item.Value.mType == (int)type && item.Value.mTaskOpenByLevel <= OpenedLevel)
					levels.Add(item.Key);
			}
			// With no qualifying level, the previous task ids stay unchanged.
			if(levels.Count <= 0)
				return;

			// level_reward1 picks into slot 0 and any other type into slot 1; Random.Range with
			// int bounds excludes the upper bound, so every index in levels can be picked.
			if(type == level_Type.level_reward1)
				mTaskLevelId0 = levels[Random.Range(0,levels.Count)];
			else
				mTaskLevelId1 = levels[Random.Range(0,levels.Count)];
		}

		public static void loadDataFromDataBuffer(byte[] data,bool iscloude = false)
		{
			BinaryReader br = new BinaryReader(new MemoryStream(data));
			readDataFromReader(br,iscloude);
		}

		public static bool loadDataFromFile()
		{
			// PlayerPrefs values are restored before the file is read; a missing AdsNum reads as 0
			// here and is reset to 6 only when no save file exists.
			Config.mAdsNum = PlayerPrefs.GetInt("AdsNum");
			Config.mFaceBookShareReward = bool.Parse(PlayerPrefs.GetString("fbshre","False"));
			mIsTeachEquip = bool.Parse(PlayerPrefs.GetString("teachequip","False"));
			Config.mFaceBookinviteReward = bool.Parse(PlayerPrefs.GetString("fbinvite","False"));
			Config.mFaceBookWebReward = bool.Parse(PlayerPrefs.GetString("fbWeb","False"));
			Config.mBuySth = bool.Parse(PlayerPrefs.GetString("buysth","False"));
			Config.mAutoContral = bool.Parse(PlayerPrefs.GetString("contral","True"));
			Config.mIsTeachedBuyBullet = bool.Parse(PlayerPrefs.GetString("mIsTeachedBuyBullet","False"));

			FileStream fs = FileUtils.getFileStream(Config.mWritePath + "pdata.assets");
			// A null stream means there is no save file; the method returns false and leaves the
			// in-memory data as it was.
			if(fs == null)
			{
				Config.mAdsNum = 6;
				return false;
			}
			BinaryReader br = new BinaryReader(fs);
			readDataFromReader(br,false);
			fs.Close();
			fs.Dispose();

			// Players already at level 3 or beyond are treated as having seen the buy-bullet
			// tutorial.
			if(OpenedLevel >= 3 && !Config.mIsTeachedBuyBullet)
				Config.mIsTeachedBuyBullet = true;
			return true;
		}

		/// <summary>
		/// Reads the fields in exactly the order savtoFile writes them, and closes the reader at
		/// the end, which also closes the underlying stream.
		/// </summary>
		public static void readDataFromReader(BinaryReader br,bool isClode = false)
		{
			mExitTime = br.ReadDouble();
			mCanGetDailyReward = br.ReadBoolean();
			mIsTeachGame0 = br.ReadBoolean();
			mIsTeachAddeuip = br.ReadBoolean();
			mIsTeachUpgrade = br.ReadBoolean();
			mTaskLevelId0 = br.ReadInt32();
			mTaskLevelId1 = br.ReadInt32();
			mTaskLevelTime0 = br.ReadSingle();
			mTaskLevelTime1 = br.ReadSingle();

			// levelNum is the level count when the file was written and key is that file's mask.
			// Fields written as value ^ key are unmasked here, and the property setters then mask
			// them again with new random keys.
			int levelNum = br.ReadInt32();
			int key = br.ReadInt32();
			mRewardDay = br.ReadInt32()^key;
			mLastYear = br.ReadInt32()^key;
			mLastMonth = br.ReadInt32()^key;
			mLastDay = br.ReadInt32()^key;

			//关卡星级
			if(isClode)
				mStarNum.Clear();
			for(int i = 0;i<levelNum;i++)
			{
				List<int> stars = new List<int>(3);
				mStarNum.Add(i,stars);
				stars.Add(br.ReadInt32());
				stars.Add(br.ReadInt32());
				stars.Add(br.ReadInt32());
			}
			// Levels beyond those in the file get zero stars; e.g. a file with 10 levels and a
			// table of 12 adds entries 10 and 11.
			for(int i = levelNum;i<Config.mLevelData.Count;i++)
			{
				List<int> stars = new List<int>(3);
				stars.Add(0);
				stars.Add(0);
				stars.Add(0);
				mStarNum.Add(i,stars);
			}

			mCurUsedPlayIdx = br.ReadInt32();
			Gold = br.ReadInt32()^key;
			HpNum = br.ReadInt32()^key;
			OpenedLevel = br.ReadInt32()^key;
			Diamond = br.ReadInt32()^key;
			Bomb1 = br.ReadInt32()^key;
			Bomb2 = br.ReadInt32()^key;

			//关卡分数
			if(isClode)
				mLevelScore.Clear();
			for(int i = 0;i<levelNum;i++)
				mLevelScore.Add(br.ReadInt32());
			// Scores for levels missing from the file are padded with -1.
			for(int i = levelNum;i<Config.mLevelData.Count;i++)
				mLevelScore.Add(-1);

			if(isClode)
			{
				mListWeapon.Clear();
				mListEquip.Clear();
				mListRole.Clear();
			}

			int weaponNum = br.ReadInt32();
			for(int i = 0;i<weaponNum;i++)
			{
				playerWeapon weapon = new playerWeapon();
				weapon.readData(br,key);
				mListWeapon.Add(weapon.mId,weapon);
			}

			int equipNum = br.ReadInt32();
			for(int i = 0;i<equipNum;i++)
			{
				playerEquip equip = new playerEquip();
				equip.readData(br,key);
				mListEquip.Add(equip.mId,equip);
			}

			int roleNum = br.ReadInt32();
			for(int i = 0;i<roleNum;i++)
			{
				PlayerRole role = new PlayerRole();
				role.readData(br,key);
				mListRole.Add(role);
			}

			mIsTeachChangeGun = br.ReadBoolean();
			misGetFbLoginGift = br.ReadBoolean();

			//旧版本存档没有成就数据
			if(br.BaseStream.Position >= br.BaseStream.Length)
			{
				br.Close();
				return;
			}

			// Achievement values are stored unmasked and applied through setAvhiveValue. An index
			// whose current value is negative keeps it, and a file listing more achievements than
			// mAchiveValues holds throws.
			int achiveNum = br.ReadInt32();
			for(int i = 0;i<achiveNum;i++)
				setAvhiveValue(i,br.ReadInt32());
			br.Close();
		}

		public static void savtoFile()
		{
			int key = Random.Range(0,65535);
			// mExitTime is the number of seconds since the Unix epoch, as a double.
			mExitTime = (System.DateTime.UtcNow - new System.DateTime(1970,1,1,0,0,0,0)).TotalSeconds;

			BinaryWriter bw = FileUtils.CreateFileWithBinary(Config.mWritePath + "pdata.assets");
			bw.Write(mExitTime);
			bw.Write(mCanGetDailyReward);
			bw.Write(mIsTeachGame0);
			bw.Write(mIsTeachAddeuip);
			bw.Write(mIsTeachUpgrade);
			bw.Write(mTaskLevelId0);
			bw.Write(mTaskLevelId1);
			bw.Write(mTaskLevelTime0);
			bw.Write(mTaskLevelTime1);
			// Writes the current level count, which readDataFromReader uses as levelNum; mStarNum
			// and mLevelScore must hold an entry for every index below it.
			bw.Write(Config.mLevelData.Count);
			// A fresh key for this file masks the reward day, the last date and the six counters,
			// and is passed to each weapon, equip and role writer.
			bw.Write(key);
			bw.Write(mRewardDay^key);
			bw.Write(mLastYear^key);
			bw.Write(mLastMonth^key);
			bw.Write(mLastDay^key);

			for(int i = 0;i<Config.mLevelData.Count;i++)
			{
				List<int> stars = mStarNum[i];
				bw.Write(stars[0]);
				bw.Write(stars[1]);
				bw.Write(stars[2]);
			}

			bw.Write(mCurUsedPlayIdx);
			bw.Write(Gold^key);
			bw.Write(HpNum^key);
			bw.Write(OpenedLevel^key);
			bw.Write(Diamond^key);
			bw.Write(Bomb1^key);
			bw.Write(Bomb2^key);

			for(int i = 0;i<Config.mLevelData.Count;i++)
				bw.Write(mLevelScore[i]);

			bw.Write(mListWeapon.Count);
			foreach(playerWeapon weapon in mListWeapon.Values)
				weapon.writeData(bw,key);

			bw.Write(mListEquip.Count);
			foreach(playerEquip equip in mListEquip.Values)
				equip.writeData(bw,key);

			bw.Write(mListRole.Count);
			for(int i = 0;i<mListRole.Count;i++)
				mListRole[i].writeData(bw,key);

			bw.Write(mIsTeachChangeGun);
			bw.Write(misGetFbLoginGift);

			// Achievement values are written unmasked after the flags, so older files that end
			// before this block still load.
			bw.Write(mAchiveValues.Length);
			for(int i = 0;i<mAchiveValues.Length;i++)
				bw.Write(getAchiveValues(i));

			bw.Flush();
			bw.Close();
		}
	}
}
