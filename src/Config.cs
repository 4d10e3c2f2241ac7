using UnityEngine;
using System.Collections.Generic;
using lormeRel;
using DG.Tweening;
/// <summary>
/// 通用配置文件
/// </summary>
public class Config {
	/// <summary>
	/// 地图物体
	/// </summary>
	public static GameObject mMapObject;
	
	/// <summary>
	/// 地图宽度
	/// </summary>
	public static float mMapWidth;
	public static float mMApHight;
	/// <summary>
	/// 地图锚点（最小点）
	/// </summary>
	public static float mMapMinX;
	public static float mMapMinY;
	/// <summary>
	/// 当前激活的地图
	/// </summary>
	public static MapScript mcurActivedMap;

	/// <summary>
	/// 装备数据
	/// </summary>
	public static Dictionary<int,structWeapon> mWeapons;
	
	public static Dictionary<int,structEquip> mEquips;

	public static Dictionary<int,structSkill> mSkills;
	public static Dictionary<int,structBox> mBox;
	/// <summary>
	/// 角色衣服数据
	/// </summary>
	public static Dictionary<int,roleData> mRoledata;
	/// <summary>
	/// 等级关卡数据
	/// </summary>
	public static Dictionary<int,LevelData> mLevelData;
	/// <summary>
	/// 关卡星级任务数据
	/// </summary>
	public static Dictionary<int,levelStarTast> mStarTasks;
	/// <summary>
	/// 商店数据
	/// </summary>
	public static Dictionary<int,shopData> mShopDatas;
	/// <summary>
	/// 胜利后的大片数据
	/// </summary>
	public static Dictionary<int,Cinema> mCiname;
	/// <summary>
	/// 成就数据
	/// </summary>
	public static Dictionary<int,AchivementData> mAchives;
	/// <summary>
	/// 地图状态
	/// </summary>
	public static MAP_STATE mMapState = MAP_STATE.MAP_STATE_NORMAL;
	/// <summary>
	/// 游戏状态
	/// </summary>
	public static Game_State mGameState = Game_State.Game_State_none;
	/// <summary>
	/// 火星粒子长度
	/// </summary>
	public static float mFireParticLen = 0f;
	/// <summary>
	/// 是否可以响应怪物的碰撞触发
	/// </summary>
	public static bool mEnableMonsterTrigger = true;
	/// <summary>
	/// 摄像机是否锁定，不去根据人物更新位置
	/// </summary>
	public static bool mLockGameCamer = false;
	/// <summary>
	/// 杀敌数
	/// </summary>
	public static int mKillNum = 0;
	/// <summary>
	/// 失败的类型
	/// </summary>
	public static string faildType = "killed by monster";
	/// <summary>
	/// Each of these arrays has one entry per role, indexed by role. Keep their lengths in step
	/// when adding a role.
	/// </summary>
	public static int[] mRoleHpData = {1900,2200,1800};
	public static int[] mRoleMovepData = {300,250,350};
	private static int[] bulletPrice = {111111,111111,111111,111111,111111,111111,111111};
	private static int[] bylletPriceKey = {11,11,11,11,11,11,11};
	private static int[] bulletSellNum = {10,10,10,10,10,10,10};
	private static int[] bulletSellNumKey = {10,10,10,10,10,10,10};

	/// <summary>
	/// Stores the price XORed with a fresh random key so the plain value never sits in memory;
	/// every write draws a new key, so read the price back only through getBulletPrice.
	/// </summary>
	public static void setBulletPrice(int idx,int price)
	{
		bylletPriceKey[idx] = Random.Range(0,65535);
		bulletPrice[idx] = bylletPriceKey[idx]^price;
	}

	/// <summary>
	/// Returns the value given to setBulletPrice for this index. Before any set call, it is the XOR
	/// of the two initial arrays, not a real price.
	/// </summary>
	public static int getBulletPrice(int idx)
	{
		return bulletPrice[idx]^bylletPriceKey[idx];
	}

	/// <summary>
	/// Same XOR masking as setBulletPrice, here for the count sold per purchase. The key changes on
	/// every set.
	/// </summary>
	public static void setBulletSellNum(int idx,int num)
	{
		bulletSellNumKey[idx] = Random.Range(0,65535);
		bulletSellNum[idx] = bulletSellNumKey[idx]^num;
	}
	
	/// <summary>
	/// Returns the count last passed to setBulletSellNum for this index. The index must be within
	/// the seven entries.
	/// </summary>
	public static int getBulletSellNum(int idx)
	{
		return bulletSellNum[idx]^bulletSellNumKey[idx];
	}

	/// <summary>
	/// 是否请求初始化广告
	/// </summary>
	public static bool mRequestIntisAds = false;
	/// <summary>
	/// 分享奖励是否可用
	/// </summary>
	public static bool mFaceBookShareReward = false;
	public static bool mFaceBookinviteReward = false;
	public static bool mFaceBookWebReward = false;
	/// <summary>
	/// 是否购买过东西
	/// </summary>
	public static bool mBuySth = false;
	/// <summary>
	/// 视频广告计数
	/// </summary>
	public static int mAdsNum = 6;
	/// <summary>
	/// 资源的存储路径
	/// </summary>
	public static string mResRoottPath = string.Empty;
	/// <summary>
	/// 资源类型
	/// </summary>
	public static res_Location resType = res_Location.res_Location_en;
	/// <summary>
	/// The two task-level timing values differ by TaskLevelDis_Delta, which is 900 - 600 = 300.
	/// </summary>
	public static int TaskLevel_Delta0 = 900;
	public static int TaskLevel_Delta1 = 600;
	public static int TaskLevelDis_Delta = 300;

	/// <summary>
	/// 应用程序是否暂停
	/// </summary>
	public static bool mApplicationPause = false;
	/// <summary>
	/// 应用程是否首次启动
	/// </summary>
	public static bool mApplicationFirstLauch = false;
	/// <summary>
	/// 需要等待进入场景后加载信息 ->最先执行
	/// </summary>
	public static bool mNeedLoad = true;
	/// <summary>
	/// 是否开启声音
	/// </summary>
	public static bool mSoundEnable = true;
	/// <summary>
	/// 是否开启背景音乐
	/// </summary>
	public static bool mMusicEnable = true;
	/// <summary>
	/// 是否开启血液效果
	/// </summary>
	public static bool mBloodEnable = true;
	public static bool mShowGift = true;
	/// <summary>
	/// 是否更新过购物信息
	/// </summary>
	public static bool mupdateBuy = false;
	/// <summary>
	/// 当前购买的物品ID
	/// </summary>
	public static int mcurBuyidx=-1;
	/// <summary>
	/// 存储路径
	/// </summary>
	public static string mWritePath = string.Empty;
	/// <summary>
	/// 安装包路径
	/// </summary>
	public static string StreamingAssetsPath = string.Empty;
	/// <summary>
	/// 是否跳过教学
	/// </summary>
	public static bool mSkipTeach = false;
	public static bool misdoingChangeGun = false;
	/// <summary>
	/// 更新平民信息，角色状态切换时，需要刷新平民数据
	/// </summary>
	public static bool mUpdateCivilianMsg = true;
	/// <summary>
	/// 使用自动操作
	/// </summary>
	public static bool mAutoContral = true;
	/// <summary>
	/// 使用免费试用武器
	/// </summary>
	public static bool mIsUseFreeGun = false;
	/// <summary>
	/// Length of the free trial gun use. mIsUseFreeGun decides whether the trial is active.
	/// </summary>
	public static float mTrialUseTime = 100f;
	/// <summary>
	/// 教学状态中，切换操作
	/// </summary>
	public static bool isteachChangeContral = false;
	/// <summary>
	/// 正在教学操作中
	/// </summary>
	public static bool isteachingChangeContral = false;
	/// <summary>
	/// 是否在教学移动 
	/// </summary>
	public static bool mIsTeachMove = true;
	/// <summary>
	/// These tutorial flags start true, which means the step still needs to be taught.
	/// mIsTeachedBuyBullet instead records a step that is already done.
	/// </summary>
	public static bool mIsTeachAddBullet = true;
	public static bool mIsTeachAtk = true;
	public static bool mIsGetGun = true;
	/// <summary>
	/// 是否教学过购买子弹
	/// </summary>
	public static bool mIsTeachedBuyBullet = false;

	public static Camera_state mCameraState = Camera_state.Camera_state_normal;
	/// <summary>
	/// 3单霰弹枪装弹数
	/// </summary>
	public static int mSanDangQiangBulletNum = 9;
	/// <summary>
	/// 机枪装弹数
	/// </summary>
	public static int mLMGBulletNum = 3;
	/// <summary>
	/// 玩家技能栏背包大小
	/// </summary>
	public static int mMaxBagSize = 20;
	/// <summary>
	/// 搜刮物数据
	/// </summary>
	public static Dictionary<int,int> mCollectedBoxNum = new Dictionary<int, int>();
	/// <summary>
	/// Stays separate from mCollectedBoxNum. Both map an id to a count and start empty.
	/// </summary>
	public static Dictionary<int,int> mCollectionNum = new Dictionary<int, int>();
	/// <summary>
	/// 已解救的平民数
	/// </summary>
	public static int mSaveCivilianNum = 0;
	public static float mHpPecnet = 0f;
	/// <summary>
	/// 已通过的怪物数
	/// </summary>
	public static int mPassedMonsterNum = 0;
	/// <summary>
	/// 保持武器持久化
	/// </summary>
	public static bool mKeepUseHandGun = false;
	/// <summary>
	/// -1 means no gun is being kept.
	/// </summary>
	public static int mKeepUseGunId = -1;
	/// <summary>
	/// 保持使用试用枪
	/// </summary>
	public static bool mKeepUseGun = false;
	public static bool mOpenHideDoor = false;
	/// <summary>
	/// VIP时间HP比例
	/// </summary>
	public static float mVipHpPecent = 1f;
	/// <summary>
	/// 通过的时间
	/// </summary>
	public static float mGamePassTime = 0f;
	public static int mVideoRelifeNum = 0;
	public static bool hasAchivement = false;

	public static float TrialGunTimeInCity = 0f;


	/// <summary>
	/// Prefixes used to build resource paths for each gear type. Gloves have an empty prefix.
	/// </summary>
	public static string mGunPathHead = "gun";
	public static string mCapPathHead = "cap";
	public static string mVestPathHead = "vest";
	public static string mGlovePathHead = string.Empty;

	public static string mcurBattleRoleObjectName = string.Empty;
	/// <summary>
	/// The game server (date, ad settings).
	/// </summary>
	public static string mServerUrl = "http://203.0.113.10";
}
