/// <summary>
/// The game's enums. Explicit numbers are the ones the data (xml, save) or an int cast relies on.
/// </summary>
public enum Game_State
{
	/// <summary>
	/// Values count from 0 in declaration order, so Game_State_none is the value of an unassigned
	/// field. WeaponTrialDialog.keyExit turns Game_State_BuyDialog (3) back into Game_State_Runing
	/// (1).
	/// </summary>
	Game_State_none,
	Game_State_Runing,
	Game_State_Pause,
	Game_State_BuyDialog,
	Game_State_HeroDie,
	Game_State_end,
	Game_State_faild,
	Game_State_success
};

/// <summary>
/// Values follow declaration order from 0 (normal 0, moveAction 1); a member inserted before the
/// end renumbers every one after it.
/// </summary>
public enum Camera_state
{
	Camera_state_normal,
	Camera_state_moveAction
};

public enum MAP_STATE
{
	MAP_STATE_NORMAL,
	MAP_STATE_CHANGEING,
	MAP_STATE_CHANGEOVER
};

/// <summary>
/// ui_view_none is 0 and so the default; the rest run 1 to 9 in order, ui_view_achive being 9.
/// </summary>
public enum ui_view
{
	ui_view_none,
	ui_view_mian,
	ui_view_city,
	ui_view_equip,
	ui_view_upgrade,
	ui_view_skill,
	ui_view_shop,
	ui_view_startcinema,
	ui_view_arsenal,
	ui_view_achive
};

/// <summary>
/// ui_relifeDialog picks its Chinese texts on ch and cht and keeps English otherwise;
/// res_Location_en, as 0, is also the default.
/// </summary>
public enum res_Location
{
	res_Location_en,
	res_Location_ch,
	res_Location_cht
};

/// <summary>shop.xml payType</summary>
public enum payType
{
	payType_gold = 0,
	payType_crytal = 1,
	payType_money = 2
};

/// <summary>The value is the shop id (shop.xml id).</summary>
public enum shopItem
{
	/// <summary>
	/// Only the first value is explicit and each next one adds 1, so shopItem_11 is 11 and
	/// shopItem_12 is 12, the two offers WeaponTrialDialog chooses between.
	/// </summary>
	shopItem_0 = 0,
	shopItem_1,
	shopItem_2,
	shopItem_3,
	shopItem_4,
	shopItem_5,
	shopItem_6,
	shopItem_7,
	shopItem_8,
	shopItem_9,
	shopItem_10,
	shopItem_11,
	shopItem_12
};

public enum buyType
{
	buyType_bomb,
	buyType_bomb1,
	buyType_hp
};

/// <summary>weapon.xml gunType; also the index of Config's bullet price tables.</summary>
public enum GUN_TYPE
{
	GUN_TYPE_HG = 0,
	GUN_TYPE_SANDANG = 1,
	GUN_TYPE_LMG = 2,
	GUN_TYPE_RIFLE = 3,
	GUN_TYPE_BAZOOKA = 4,
	GUN_TYPE_SUBMACHINE = 5,
	GUN_TYPE_FIREGUN = 6
};

/// <summary>equip.xml equipType</summary>
public enum EQUIP_TYPE
{
	EQUIP_TYPE_TOUKUI = 0,
	EQUIP_TYPE_CLOTH = 1,
	EQUIP_TYPE_SHOUTAO = 2,
	EQUIP_TYPE_KUZI = 3,
	EQUIP_TYPE_XIEZI = 4
};

/// <summary>skill.xml skillType</summary>
public enum SKILL_TYPE
{
};

/// <summary>skill.xml releaseType</summary>
public enum SKILL_RELEASETYPE
{
};

/// <summary>Index of playerWeapon's four levels.</summary>
public enum weapon_attr_idx
{
	/// <summary>
	/// Two names share each of 1, 2 and 3, so the enum names four slots, not seven. ToString of a
	/// shared value cannot tell the pair apart, and a switch listing both names of one value does
	/// not compile.
	/// </summary>
	weapon_attr_idx_atk = 0,
	weapon_attr_idx_spd = 1,
	weapon_attr_idx_bulletTime = 1,
	weapon_attr_idx_firetime = 2,
	weapon_attr_idx_rps = 2,
	weapon_attr_idx_charge = 3,
	weapon_attr_idx_bulletNum = 3
};

/// <summary>Index of playerEquip's levels.</summary>
public enum equip_attr_idx
{
	equip_attr_idx_def = 0,
	equip_attr_idx_hp = 1
};

/// <summary>level.xml type; 0 is a normal level.</summary>
public enum level_Type
{
	/// <summary>
	/// With no member for 0, a normal level casts to an unnamed level_Type value that still
	/// compares and switches as the number 0.
	/// </summary>
	level_reward1 = 1,
	level_reward2 = 2
};

/// <summary>levelTask.xml type</summary>
public enum star_task_type
{
	star_task_type_passLevel = 0,
	star_task_type_savecivilianNum = 1,
	star_task_type_hpPecent = 2,
	star_task_typ_monsterpass = 3,
	star_task_type_opendoor = 4,
	star_task_usehandgun = 5,
	star_task_type_gettargetnum = 6,
	star_task_type_viphp = 7,
	star_task_type_useappointedGun = 8,
	star_task_type_timelimite = 9
};

/// <summary>Achievement indexes (position in achivement.xml).</summary>
public enum achive_typ
{
	/// <summary>
	/// By the same index GPGSIds.achivementList (23 entries, 0 to 22) gives the Google Play id:
	/// achive_typ_weapon_lel_up picks achivementList[20].
	/// </summary>
	achive_typ_weapon_lel_up = 20,
	achive_typ_equip_lel_up = 21
};

/// <summary>Achievement indexes (position in achivement.xml).</summary>
public enum achive
{
	/// <summary>
	/// achiveType_passLevel maps to GPGSIds.achivementList[10], achiveType_saveCivi to [11].
	/// </summary>
	achiveType_passLevel = 10,
	achiveType_saveCivi = 11
};

/// <summary>box.xml dropType</summary>
public enum PROP_ITEM
{
	/// <summary>
	/// PROP_ITEM_NONE being 0 makes it the value of any unset PROP_ITEM field and of
	/// default(PROP_ITEM).
	/// </summary>
	PROP_ITEM_NONE = 0,
	PROP_ITEM_BOX = 1,
	PROP_ITEM_BULLET = 2,
	PROP_ITEM_MONEY = 3,
	PROP_ITEM_EQUIP = 4,
	PROP_ITEM_HP = 5,
	PROP_ITEM_BOMB1 = 6,
	PROP_ITEM_BOMB2 = 7,
	PROP_ITEM_GUN = 8
};

/// <summary>
/// Values 0 to 4 in order; DOOR_TYPE_AUTO is the default of an unset field.
/// </summary>
public enum DOOR_TYPE
{
	DOOR_TYPE_AUTO,
	DOOR_TYPE_NEEDKEY,
	DOOR_TYPE_NEEDATTACKBYMONSTER,
	DOOR_TYPE_NEEDATTACKBYROLE,
	DOOR_TYPE_NEEDATTACKBYALL
};

public enum DOOR_STATE
{
	DOOR_STATE_CLOSE,
	DOOR_STATE_OPEN,
	DOOR_STATE_NORMAL,
	DOOR_STATE_BROKEN,
	DOOR_STATE_DESTORY
};

public enum MONSTER_STATE
{
	/// <summary>
	/// CHANGESTATE is 3 here but 5 in MONSTER_ANIMA_STATE, so converting between the two enums must
	/// go by name, not by an int cast.
	/// </summary>
	MONSTER_STATE_NONE,
	MONSTER_STATE_SLEEP,
	MONSTER_STATE_ACTIVE,
	MONSTER_STATE_CHANGESTATE,
	MONSTER_STATE_DETH,
	MONSTER_STATE_Pause,
	MONSTER_STATE_IDEL
};

public enum MONSTER_ANIMA_STATE
{
	MONSTER_ANIMA_STATE_NONE,
	MONSTER_ANIMA_STATE_MOVE,
	MONSTER_ANIMA_STATE_ATTACK,
	MONSTER_ANIMA_STATE_HURT,
	MONSTER_ANIMA_STATE_DEATH,
	MONSTER_ANIMA_STATE_CHANGESTATE,
	MONSTER_ANIMA_STATE_IDEL
};

public enum monster_TimeEvent_type
{
	monster_TimeEvent_exctueAction,
	monster_TimeEvent_shoot,
	monster_TimeEvent_callMonster,
	monster_TimeEvent_changeAtkAction
};

public enum ROLE_ANIMATION_IDX
{
	ROLE_ANIMATION_IDX_NONE,
	ROLE_ANIMATION_IDX_STANDBY,
	ROLE_ANIMATION_IDX_FASTMOVE,
	ROLE_ANIMATION_IDX_SLOWMOVE,
	ROLE_ANIMATION_IDX_SIDLE
};

/// <summary>
/// Values 0 to 11 in order: LevelTarget_survivalTime is 9 and LevelTarget_passLevelTime 11.
/// </summary>
public enum LevelTarget_type
{
	LevelTarget_KillBoss,
	LevelTarget_SaveCivilian,
	LevelTarget_ClearEnemy,
	LevelTarget_clearObjs,
	LevelTarget_FindSomeThing,
	LevelTarget_MoveToTarget,
	LevelTarget_Findvip,
	LevelTarget_searchProp,
	LevelTarget_protectProp,
	LevelTarget_survivalTime,
	LevelTarget_killNum,
	LevelTarget_passLevelTime
};

public enum spineActionState
{
	spineActionState_standby,
	spineActionState_actived,
	spineActionState_destory
};

/// <summary>Key of Config.mCollectionNum.</summary>
public enum collection_type
{
};

public enum ExplosiveType
{
};
