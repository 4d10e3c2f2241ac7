/*
 * Builds the game's static data tables from XML text assets under Resources and then prepares the
 * player's save state. initData first fixes the read and write paths in Config, creates fresh
 * id-keyed dictionaries, then parses weapons, skills, equipment, boxes, roles, levels, level
 * tasks, shop items, cinemas and achievements in that order, unloading each asset once parsed.
 * Each XML element becomes one entry in a Config dictionary, keyed by its id attribute. Bullet buy
 * and sell prices are set in code afterwards. Achievement and level counts then size the player's
 * arrays, and if PlayerData.loadDataFromFile fails a fresh starting save is seeded.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;
namespace lormeRel
{
    public class GameLoder
    {
        public GameLoder()
        {
        }

        /// <summary>
        /// Must run before anything reads the Config tables or PlayerData, since both are filled
        /// here. Any missing attribute makes Attributes[...] null and throws
        /// NullReferenceException, non-numeric text makes Convert throw FormatException, and a
        /// repeated id makes Dictionary.Add throw ArgumentException. Loading then stops partway,
        /// leaving later tables empty. The type-0 level count is added to
        /// PlayerData.mNormalLevelNum, which this method does not reset.
        /// </summary>
        public static void initData()
        {
            // The other platforms (Windows, macOS and Linux editors and players) read both from
            // plain folders.
            if (Application.platform == RuntimePlatform.Android)
            {
                // persistentDataPath is the writable per-app folder. On Android the streaming
                // assets stay packed inside the APK, so the path is a jar:file URL pointing into
                // its assets folder. Both paths end in a slash so callers can append a file name
                // directly.
                Config.mWritePath = Application.persistentDataPath + "/";
                Config.StreamingAssetsPath = "jar:file://" + Application.dataPath + "!/assets/";
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Config.mWritePath = Application.persistentDataPath + "/";
                Config.StreamingAssetsPath = Application.dataPath + "/Raw/";
            }
            else
            {
                Config.mWritePath = Application.persistentDataPath + "/";
                Config.StreamingAssetsPath = Application.dataPath + "/StreamingAssets/";
            }

            // Each call replaces the dictionaries, so entries from an earlier call are dropped
            // rather than merged or duplicated.
            Config.mWeapons = new Dictionary<int, structWeapon>();
            Config.mEquips = new Dictionary<int, structEquip>();
            Config.mSkills = new Dictionary<int, structSkill>();
            Config.mBox = new Dictionary<int, structBox>();
            Config.mRoledata = new Dictionary<int, roleData>();
            Config.mLevelData = new Dictionary<int, LevelData>();
            Config.mStarTasks = new Dictionary<int, levelStarTast>();
            Config.mShopDatas = new Dictionary<int, shopData>();
            Config.mCiname = new Dictionary<int, Cinema>();
            Config.mAchives = new Dictionary<int, AchivementData>();
            // Resources.Load takes a path relative to a Resources folder without the file
            // extension. Weapons, equipment, boxes, levels, level tasks, cinemas and achievements
            // insert Config.mResRoottPath after xmlData/, while skills, roles and shop do not. A
            // missing asset, or one that is not a TextAsset, gives null and the next line throws.
            TextAsset weapon = Resources.Load("xmlData/" + Config.mResRoottPath + "weapon") as TextAsset;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(weapon.text);

            // SelectSingleNode returns null when the root element is not named exactly Weapons,
            // which would make the SelectNodes call throw. Only direct Gun children of that root
            // are read.
            if (doc.HasChildNodes)
            {
                //检索根节点
                XmlNode root = doc.SelectSingleNode("Weapons");
                //检索子节点
                XmlNodeList nodeList = root.SelectNodes("Gun");

                foreach (XmlNode xn in nodeList)
                {
                    structWeapon wp = new structWeapon();
                    // Integer attributes are parsed without a culture argument. Every float
                    // attribute passes CultureInfo.InvariantCulture, so a value like 0.5 parses
                    // the same on devices whose locale uses a comma as the decimal separator.
                    wp.mId = Convert.ToInt32(xn.Attributes["id"].Value);
                    wp.mName = xn.Attributes["name"].Value;
                    wp.Atk = (float)Convert.ToDouble(xn.Attributes["atk"].Value, CultureInfo.InvariantCulture);
                    wp.Penetration = (float)Convert.ToDouble(xn.Attributes["penetration"].Value, CultureInfo.InvariantCulture);
                    wp.FireRate = (float)Convert.ToDouble(xn.Attributes["FireRate"].Value, CultureInfo.InvariantCulture);
                    wp.BulletNUm = Convert.ToInt32(xn.Attributes["bulletNumber"].Value);
                    wp.BulletTime = (float)Convert.ToDouble(xn.Attributes["bulletTime"].Value, CultureInfo.InvariantCulture);
                    wp.MoveMole = (float)Convert.ToDouble(xn.Attributes["moveMole"].Value, CultureInfo.InvariantCulture);
                    // The number is cast straight to GUN_TYPE with no range check, so a value with
                    // no named member still loads as an unnamed enum value.
                    wp.mGunType = (GUN_TYPE)(Convert.ToInt16(xn.Attributes["gunType"].Value));
                    wp.mCrit = (float)Convert.ToDouble(xn.Attributes["crit"].Value, CultureInfo.InvariantCulture);
                    wp.mContinueDamage = (float)Convert.ToDouble(xn.Attributes["damageForTime"].Value, CultureInfo.InvariantCulture);
                    wp.DisDefense = (float)Convert.ToDouble(xn.Attributes["disDefense"].Value, CultureInfo.InvariantCulture);
                    wp.mAtkDistance = (float)Convert.ToDouble(xn.Attributes["atkRange"].Value, CultureInfo.InvariantCulture);
                    wp.mDescrib = xn.Attributes["describ"].Value;
                    wp.mSpineTexture = xn.Attributes["spinTexture"].Value;
                    wp.mIcon = xn.Attributes["icon"].Value;
                    wp.AtkCoe = (float)Convert.ToDouble(xn.Attributes["atkmole"].Value, CultureInfo.InvariantCulture);
                    wp.BulletTimeCoe = (float)Convert.ToDouble(xn.Attributes["btmole"].Value, CultureInfo.InvariantCulture);
                    wp.FireRateCoe = (float)Convert.ToDouble(xn.Attributes["rpsmole"].Value, CultureInfo.InvariantCulture);
                    wp.BulletNUmCoe = Convert.ToInt32(xn.Attributes["btnmole"].Value);
                    wp.AtkGold = Convert.ToInt32(xn.Attributes["atkgold"].Value);
                    wp.BuyType = Convert.ToInt32(xn.Attributes["buyType"].Value);
                    wp.Price = Convert.ToInt32(xn.Attributes["Price"].Value);
                    wp.SellGold = Convert.ToInt32(xn.Attributes["sellgold"].Value);
                    wp.mBulletPrefab = xn.Attributes["bulletPrefab"].Value;
                    wp.mShootSound = xn.Attributes["shootSound"].Value;
                    wp.mLoadBulletSound = xn.Attributes["reloadBulletSound"].Value;

                    // Entries are stored by value under mId. A second Gun with the same id throws
                    // here instead of overwriting the first.
                    Config.mWeapons.Add(wp.mId, wp);
                }
            }
            // The parsed values now live in the Config structs, so the text asset can be released
            // from memory.
            Resources.UnloadAsset(weapon);

            TextAsset skill = Resources.Load("xmlData/" + "skill") as TextAsset;
            XmlDocument Skilldoc = new XmlDocument();
            Skilldoc.LoadXml(skill.text);

            if (Skilldoc.HasChildNodes)
            {
                //检索根节点
                XmlNode root = Skilldoc.SelectSingleNode("Skills");
                //检索子节点
                XmlNodeList nodeList = root.SelectNodes("Item");

                // Each Item becomes one structSkill. Every attribute read below must be present on
                // every Item.
                foreach (XmlNode xn in nodeList)
                {
                    structSkill sk = new structSkill();
                    sk.mId = Convert.ToInt32(xn.Attributes["id"].Value);
                    sk.mName = xn.Attributes["name"].Value;
                    sk.mDescrib = xn.Attributes["describ"].Value;
                    sk.mSkillType = (SKILL_TYPE)Convert.ToInt16(xn.Attributes["skillType"].Value);
                    sk.mReleaseType = (SKILL_RELEASETYPE)Convert.ToInt16(xn.Attributes["releaseType"].Value);
                    sk.Cost = Convert.ToInt32(xn.Attributes["cost"].Value);
                    sk.mCD = (float)Convert.ToDouble(xn.Attributes["cd"].Value, CultureInfo.InvariantCulture);
                    sk.Values1 = (float)Convert.ToDouble(xn.Attributes["vaules1"].Value, CultureInfo.InvariantCulture);
                    sk.Values1coe = (float)Convert.ToDouble(xn.Attributes["vaules1coe"].Value, CultureInfo.InvariantCulture);
                    sk.Values2 = (float)Convert.ToDouble(xn.Attributes["vaules2"].Value, CultureInfo.InvariantCulture);
                    sk.Values2coe = (float)Convert.ToDouble(xn.Attributes["vaules2coe"].Value, CultureInfo.InvariantCulture);
                    sk.Values3 = (float)Convert.ToDouble(xn.Attributes["vaules3"].Value, CultureInfo.InvariantCulture);
                    sk.Values3coe = (float)Convert.ToDouble(xn.Attributes["vaules3coe"].Value, CultureInfo.InvariantCulture);
                    sk.mMaxLevel = Convert.ToInt32(xn.Attributes["maxlevel"].Value);
                    sk.mlockList = new List<int>();
                    string lockskills = xn.Attributes["lockskill"].Value;
                    // The lock lists are comma-separated integers, for example "3,5" gives [3, 5].
                    // Split always returns at least one element, so an empty attribute yields
                    // [""], and Convert.ToInt32 rejects that with FormatException. Each lock
                    // attribute therefore needs at least one number.
                    string[] ls = lockskills.Split(',');
                    for (int i = 0; i < ls.Length; i++)
                    {
                        sk.mlockList.Add(Convert.ToInt32(ls[i]));
                    }
                    // mlockListLevel is parsed separately from mlockList, and nothing here checks
                    // that the two lists have the same length.
                    sk.mlockListLevel = new List<int>();
                    string lockskillsLevel = xn.Attributes["lockskillLevel"].Value;
                    string[] lslevel = lockskillsLevel.Split(',');
                    for (int i = 0; i < lslevel.Length; i++)
                    {
                        sk.mlockListLevel.Add(Convert.ToInt32(lslevel[i]));
                    }
                    sk.mIcon = xn.Attributes["icon"].Value;
                    sk.mDescrib2 = xn.Attributes["descirb2"].Value;
                    Config.mSkills.Add(sk.mId, sk);
                }
            }

            Resources.UnloadAsset(skill);
            TextAsset equip = Resources.Load("xmlData/" + Config.mResRoottPath + "equip") as TextAsset;
            XmlDocument Equipdoc = new XmlDocument();
            Equipdoc.LoadXml(equip.text);

            if (Equipdoc.HasChildNodes)
            {
                //检索根节点
                XmlNode root = Equipdoc.SelectSingleNode("Equips");
                //检索子节点
                XmlNodeList nodeList = root.SelectNodes("Item");

                // Equipment follows the same pattern as weapons. Its float fields use invariant
                // culture, and its prices and gold values are integers.
                foreach (XmlNode xn in nodeList)
                {
                    structEquip eq = new structEquip();
                    eq.mId = Convert.ToInt32(xn.Attributes["id"].Value);
                    eq.mName = xn.Attributes["name"].Value;
                    eq.Defense = (float)Convert.ToDouble(xn.Attributes["defense"].Value, CultureInfo.InvariantCulture);
                    eq.MoveMole = (float)Convert.ToDouble(xn.Attributes["moveMole"].Value, CultureInfo.InvariantCulture);
                    eq.AddHp = (float)Convert.ToDouble(xn.Attributes["addHp"].Value, CultureInfo.InvariantCulture);
                    eq.mEquipTpe = (EQUIP_TYPE)Convert.ToInt16(xn.Attributes["equipType"].Value);
                    eq.mDescrib = xn.Attributes["describ"].Value;
                    eq.mSpineTexture = xn.Attributes["spinetexture"].Value;
                    eq.mIcon = xn.Attributes["icon"].Value;
                    eq.DefenseCoe = (float)Convert.ToDouble(xn.Attributes["defmole"].Value, CultureInfo.InvariantCulture);
                    eq.HpCoe = (float)Convert.ToDouble(xn.Attributes["hpmole"].Value, CultureInfo.InvariantCulture);
                    eq.HpGold = Convert.ToInt32(xn.Attributes["hpGold"].Value);
                    eq.Price = Convert.ToInt32(xn.Attributes["Price"].Value);
                    eq.SellGold = Convert.ToInt32(xn.Attributes["sellGold"].Value);
                    eq.BuyType = Convert.ToInt32(xn.Attributes["buyType"].Value);
                    Config.mEquips.Add(eq.mId, eq);
                }
            }
            Resources.UnloadAsset(equip);

            TextAsset box = Resources.Load("xmlData/" + Config.mResRoottPath + "box") as TextAsset;
            XmlDocument Boxdoc = new XmlDocument();
            Boxdoc.LoadXml(box.text);

            if (Boxdoc.HasChildNodes)
            {
                //检索根节点
                XmlNode root = Boxdoc.SelectSingleNode("Boxs");
                //检索子节点
                XmlNodeList nodeList = root.SelectNodes("Item");

                foreach (XmlNode xn in nodeList)
                {
                    structBox bx = new structBox();
                    bx.mId = Convert.ToInt32(xn.Attributes["id"].Value);
                    bx.mName = xn.Attributes["name"].Value;
                    bx.mDescrib = xn.Attributes["describ"].Value;
                    //拆分掉落枪械
                    string dropWeapon = xn.Attributes["dropweapon"].Value;
                    string[] dropWeaponStrs = dropWeapon.Split(',');
                    // Split never returns null and always returns a non-empty array, so this block
                    // always runs. For example "4,7,9" gives mDropWps = [4, 7, 9].
                    if (dropWeaponStrs != null && dropWeaponStrs.Length > 0)
                    {
                       bx. mDropWps = new int[dropWeaponStrs.Length];
                        for (int i = 0; i < dropWeaponStrs.Length; i++)
                        {
                           bx. mDropWps[i] = Convert.ToInt32(dropWeaponStrs[i]);
                        }
                    }
                    //拆分枪械掉落概率
                    string weaponRdm = xn.Attributes["weaponRdm"].Value;
                    string[] weaponRdmStrs = weaponRdm.Split(',');
                    if (weaponRdmStrs != null && weaponRdmStrs.Length > 0)
                    {
                       bx.mWpsRdm = new int[weaponRdmStrs.Length];
                        for (int i = 0; i < weaponRdmStrs.Length; i++)
                        {
                           bx. mWpsRdm[i] = Convert.ToInt32(weaponRdmStrs[i]);
                        }
                    }
                    //拆分掉落道具
                    string dropEquip = xn.Attributes["dropEquip"].Value;
                    string[] dropEquipStrs = dropEquip.Split(',');
                    if (dropEquipStrs != null && dropEquipStrs.Length > 0)
                    {
                       bx. mDropEps = new int[dropEquipStrs.Length];
                        for (int i = 0; i < dropEquipStrs.Length; i++)
                        {
                           bx. mDropEps[i] = Convert.ToInt32(dropEquipStrs[i]);
                        }
                    }
                    //拆分道具掉落概率
                    string equipRdm = xn.Attributes["equipRdm"].Value;
                    string[] equipRdmStrs = equipRdm.Split(',');
                    if (equipRdmStrs != null && equipRdmStrs.Length > 0)
                    {
                       bx. mEpsRdm = new int[equipRdmStrs.Length];
                        for (int i = 0; i < equipRdmStrs.Length; i++)
                        {
                           bx. mEpsRdm[i] = Convert.ToInt32(equipRdmStrs[i]);
                        }
                    }

                    bx.mPrefab = xn.Attributes["prefabName"].Value;
                    bx.mAnimaName = xn.Attributes["AnimaName"].Value;
                    // dropType and typeRdm use the same comma-list parsing. The dropTypeStrs array
                    // is reused for the later range attributes.
                    string droptype = xn.Attributes["dropType"].Value;
                    string[] dropTypeStrs = droptype.Split(',');
                    if (dropTypeStrs != null && dropTypeStrs.Length > 0)
                    {
                       bx. mDropType = new int[dropTypeStrs.Length];
                        for (int i = 0; i < dropTypeStrs.Length; i++)
                        {
                           bx. mDropType[i] = Convert.ToInt32(dropTypeStrs[i]);
                        }
                    }
                    string typeRdm = xn.Attributes["typeRdm"].Value;
                    dropTypeStrs = typeRdm.Split(',');
                    if (dropTypeStrs != null && dropTypeStrs.Length > 0)
                    {
                       bx. mDropTypeRdm = new int[dropTypeStrs.Length];
                        for (int i = 0; i < dropTypeStrs.Length; i++)
                        {
                           bx. mDropTypeRdm[i] = Convert.ToInt32(dropTypeStrs[i]);
                        }
                    }
                    // normalNum, goldNum and bulletNum each hold a "min,max" pair, for example
                    // "2,5" gives min 2 and max 5. A value with no comma throws
                    // IndexOutOfRangeException on [1], and any parts after the second are ignored.
                    string normalNum = xn.Attributes["normalNum"].Value;
                    dropTypeStrs = normalNum.Split(',');
                    bx.minNormalNum = Convert.ToInt32(dropTypeStrs[0]);
                    bx.maxNormalNum = Convert.ToInt32(dropTypeStrs[1]);
                    string goldNum = xn.Attributes["goldNum"].Value;
                    dropTypeStrs = goldNum.Split(',');
                    bx.minGoldNum = Convert.ToInt32(dropTypeStrs[0]);
                    bx.maxGoldNum = Convert.ToInt32(dropTypeStrs[1]);

                    string bulletNum = xn.Attributes["bulletNum"].Value;
                    dropTypeStrs = bulletNum.Split(',');
                    bx.minBulletNum = Convert.ToInt32(dropTypeStrs[0]);
                    bx.maxBulletNum = Convert.ToInt32(dropTypeStrs[1]);

                    Config.mBox.Add(bx.mId, bx);
                }
            }
            Resources.UnloadAsset(box);

            // Roles are read from xmlData/role without the mResRoottPath segment.
            TextAsset role = Resources.Load("xmlData/" + "role") as TextAsset;
            XmlDocument Roledoc = new XmlDocument();
            Roledoc.LoadXml(role.text);

            if (Roledoc.HasChildNodes)
            {
                //检索根节点
                XmlNode root = Roledoc.SelectSingleNode("Roles");
                //检索子节点
                XmlNodeList nodeList = root.SelectNodes("Item");

                foreach (XmlNode xn in nodeList)
                {
                    roleData ro = new roleData();
                    ro.mId = Convert.ToInt32(xn.Attributes["id"].Value);
                    ro.mName = xn.Attributes["name"].Value;
                    ro.mDescrib = xn.Attributes["describ"].Value;
                    // HP and MoveSpd are parsed as Int32, so a decimal value in the XML throws
                    // FormatException.
                    ro.HP = Convert.ToInt32(xn.Attributes["HP"].Value);
                    ro.MoveSpd = Convert.ToInt32(xn.Attributes["MoveSpd"].Value);
                    // Normal and special skill lists are comma-separated integers, so an empty
                    // attribute throws for the same reason as the skill lock lists.
                    string normalskill = xn.Attributes["normalSkill"].Value;
                    string[] nskills = normalskill.Split(',');
                    ro.mNormalSkill = new int[nskills.Length];
                    for (int i = 0; i < nskills.Length; i++)
                    {
                        ro.mNormalSkill[i] = Convert.ToInt32(nskills[i]);
                    }
                    string specilSkill = xn.Attributes["SpecilSkill"].Value;
                    string[] sskills = specilSkill.Split(',');
                    ro.mSpecilSkill = new int[sskills.Length];
                    for (int i = 0; i < sskills.Length; i++)
                    {
                        ro.mSpecilSkill[i] = Convert.ToInt32(sskills[i]);
                    }
                    ro.mPrefab = xn.Attributes["prefabName"].Value;
                    Config.mRoledata.Add(ro.mId, ro);
                }
            }

            Resources.UnloadAsset(role);
            TextAsset level = Resources.Load("xmlData/" + Config.mResRoottPath + "level") as TextAsset;
            XmlDocument Leveldoc = new XmlDocument();
            Leveldoc.LoadXml(level.text);

            if (Leveldoc.HasChildNodes)
            {
                //检索根节点
                XmlNode root = Leveldoc.SelectSingleNode("Levels");
                //检索子节点
                XmlNodeList nodeList = root.SelectNodes("Item");

                // Levels are stored by id. Each level's comma-separated taskIds go into a List in
                // the order written.
                foreach (XmlNode xn in nodeList)
                {
                    LevelData le = new LevelData();
                    le.mId = Convert.ToInt32(xn.Attributes["id"].Value);
                    le.mName = xn.Attributes["name"].Value;
                    le.ExpNum = Convert.ToInt32(xn.Attributes["expnum"].Value);
                    le.ExpNumCoe = Convert.ToSingle(xn.Attributes["expcoe"].Value);
                    le.Gold = Convert.ToInt32(xn.Attributes["gold"].Value);
                    le.GoldCoe = Convert.ToInt32(xn.Attributes["goldcoe"].Value);
                    le.Diamond = Convert.ToInt32(xn.Attributes["diamond"].Value);
                    le.OpenLevel = Convert.ToInt32(xn.Attributes["openLevel"].Value);
                    le.mType = Convert.ToInt32(xn.Attributes["type"].Value);
                    le.mTaskOpenByLevel = Convert.ToInt32(xn.Attributes["tasklevelOpen"].Value);
                    // taskIds is split on commas in the same way as the skill lists, so it must
                    // contain at least one integer.
                    string taskids = xn.Attributes["taskIds"].Value;
                    string[] ts = taskids.Split(',');
                    le.mTaskIds = new List<int>();
                    for (int i = 0; i < ts.Length; i++)
                    {
                        le.mTaskIds.Add(Convert.ToInt32(ts[i]));
                    }
                    le.mIcon = xn.Attributes["icon"].Value;
                    le.mDescrib = xn.Attributes["describ"].Value;
                    le.mPrefab = xn.Attributes["prefab"].Value;
                    le.mTimeLimit = Convert.ToSingle(xn.Attributes["levelTime"].Value);
                    le.mMusic = xn.Attributes["bgmusic"].Value;

                    Config.mLevelData.Add(le.mId, le);

                    // Only levels whose type is 0 are counted, so levels of types 0, 0 and 1 add 2
                    // to the running total.
                    if (le.mType == 0)
                    {
                        PlayerData.mNormalLevelNum++;
                    }


                }
            }
            Resources.UnloadAsset(level);
            TextAsset taskStar = Resources.Load("xmlData/" + Config.mResRoottPath + "levelTask") as TextAsset;
            XmlDocument taskStardoc = new XmlDocument();
            taskStardoc.LoadXml(taskStar.text);

            if (taskStardoc.HasChildNodes)
            {
                //检索根节点
                XmlNode root = taskStardoc.SelectSingleNode("Tasks");
                //检索子节点
                XmlNodeList nodeList = root.SelectNodes("Item");

                // Level tasks store only the id, description, type and value. Levels refer to them
                // through the mTaskIds read above.
                foreach (XmlNode xn in nodeList)
                {
                    levelStarTast le = new levelStarTast();
                    le.mId = Convert.ToInt32(xn.Attributes["id"].Value);
                    le.mDescrib = xn.Attributes["describ"].Value;
                    le.mType = Convert.ToInt32(xn.Attributes["type"].Value);
                    le.mValue = Convert.ToInt32(xn.Attributes["value"].Value);


                    Config.mStarTasks.Add(le.mId, le);
                }
            }
            Resources.UnloadAsset(taskStar);
            // The shop root element is named Shop. Its file is loaded without mResRoottPath.
            TextAsset shop = Resources.Load("xmlData/" + "shop") as TextAsset;
            XmlDocument shopdm = new XmlDocument();
            shopdm.LoadXml(shop.text);

            if (shopdm.HasChildNodes)
            {
                //检索根节点
                XmlNode root = shopdm.SelectSingleNode("Shop");
                //检索子节点
                XmlNodeList nodeList = root.SelectNodes("Item");

                foreach (XmlNode xn in nodeList)
                {
                    shopData sh = new shopData();
                    sh.mId = Convert.ToInt32(xn.Attributes["id"].Value);
                    sh.mName = xn.Attributes["name"].Value;
                    sh.mDescrib = xn.Attributes["describ"].Value;

                    sh.Price = Convert.ToInt32(xn.Attributes["price"].Value);
                    // The integer is cast to payType without a range check, in the same way as the
                    // other enum fields.
                    sh.mPayType = (payType)Convert.ToInt32(xn.Attributes["payType"].Value);

                    sh.mIcon = xn.Attributes["icon"].Value;
                    sh.mPageIdx = Convert.ToInt32(xn.Attributes["pageIdx"].Value);

                    Config.mShopDatas.Add(sh.mId, sh);
                }
            }

            Resources.UnloadAsset(shop);

            TextAsset cine = Resources.Load("xmlData/" + Config.mResRoottPath + "cinema") as TextAsset;
            XmlDocument cinedm = new XmlDocument();
            cinedm.LoadXml(cine.text);

            if (cinedm.HasChildNodes)
            {
                //检索根节点
                XmlNode root = cinedm.SelectSingleNode("Cinemas");
                //检索子节点
                XmlNodeList nodeList = root.SelectNodes("Cinema");

                // Each Cinema element holds nested frame elements. Its id attribute is the
                // dictionary key.
                foreach (XmlNode xn in nodeList)
                {

                    // SelectNodes with a bare name matches only direct children named frame, and
                    // matching is case-sensitive. Frames are added in document order, and a Cinema
                    // with no frames gets an empty list.
                    XmlNodeList framenodeList = xn.SelectNodes("frame");
                    Cinema c = new Cinema();
                    c.mFrames = new List<CinameFrame>();
                    c.mId = Convert.ToInt32(xn.Attributes["id"].Value);
                    foreach (XmlNode xn2 in framenodeList)
                    {
                        CinameFrame f = new CinameFrame();
                        f.mHeadIcon = xn2.Attributes["headicon"].Value;
                        f.mName = xn2.Attributes["name"].Value;
                        f.mContent = xn2.Attributes["content"].Value;
                        f.mPos = Convert.ToInt32(xn2.Attributes["pos"].Value);
                        c.mFrames.Add(f);
                    }



                    Config.mCiname.Add(c.mId, c);
                }
            }
            Resources.UnloadAsset(cine);

            TextAsset achive = Resources.Load("xmlData/" + Config.mResRoottPath + "achivement") as TextAsset;
            XmlDocument acdm = new XmlDocument();
            acdm.LoadXml(achive.text);

            // The number of achievement entries loaded here later sets the length of both
            // PlayerData achievement arrays.
            if (acdm.HasChildNodes)
            {
                //检索根节点
                XmlNode root = acdm.SelectSingleNode("Achivement");
                //检索子节点
                XmlNodeList nodeList = root.SelectNodes("Item");

                foreach (XmlNode xn in nodeList)
                {

                    AchivementData ac = new AchivementData();
                    ac.mId = Convert.ToInt32(xn.Attributes["id"].Value);
                    ac.mName = xn.Attributes["name"].Value;
                    ac.mDescrib = xn.Attributes["describ"].Value;
                    ac.mRewardType = Convert.ToInt32(xn.Attributes["rewardType"].Value);
                    ac.RewadrNum = Convert.ToInt32(xn.Attributes["rewardNum"].Value);
                    ac.mIcon = xn.Attributes["icon"].Value;
                    ac.Values = Convert.ToInt32(xn.Attributes["Values"].Value);



                    Config.mAchives.Add(ac.mId, ac);
                }
            }
            Resources.UnloadAsset(achive);

            //子弹价格
            Config.setBulletPrice((int)GUN_TYPE.GUN_TYPE_HG, 150);//手枪
            // Prices are keyed by the GUN_TYPE value cast to int, and only the seven gun types
            // listed here get a price.
            Config.setBulletPrice((int)GUN_TYPE.GUN_TYPE_SANDANG, 200);//霰弹枪
            Config.setBulletPrice((int)GUN_TYPE.GUN_TYPE_LMG, 350);//机关枪
            Config.setBulletPrice((int)GUN_TYPE.GUN_TYPE_RIFLE, 350);//所光枪
            Config.setBulletPrice((int)GUN_TYPE.GUN_TYPE_BAZOOKA, 600);//火箭枪
            Config.setBulletPrice((int)GUN_TYPE.GUN_TYPE_SUBMACHINE, 400);//子母弹
            Config.setBulletPrice((int)GUN_TYPE.GUN_TYPE_FIREGUN, 400);//火焰枪
            //子弹回收价
            Config.setBulletSellNum((int)GUN_TYPE.GUN_TYPE_HG, 200);//手枪
            // Sell values use the same int keys as the prices above.
            Config.setBulletSellNum((int)GUN_TYPE.GUN_TYPE_SANDANG, 300);//霰弹枪
            Config.setBulletSellNum((int)GUN_TYPE.GUN_TYPE_LMG, 150);//机关枪
            Config.setBulletSellNum((int)GUN_TYPE.GUN_TYPE_RIFLE, 100);//所光枪
            Config.setBulletSellNum((int)GUN_TYPE.GUN_TYPE_BAZOOKA, 50);//火箭枪
            Config.setBulletSellNum((int)GUN_TYPE.GUN_TYPE_SUBMACHINE, 300);//子母弹
            Config.setBulletSellNum((int)GUN_TYPE.GUN_TYPE_FIREGUN, 300);//火焰枪

            // Both arrays are sized before loadDataFromFile runs, so a loaded save can fill them
            // by achievement index. With no achievements loaded they have length 0.
            PlayerData.mAchiveValues = new int[Config.mAchives.Count];
            PlayerData.mAchiveValuesKey = new int[Config.mAchives.Count];
            // The block below runs only when loadDataFromFile returns false. It seeds a new
            // player, and a loaded save skips all of it.
            if (!PlayerData.loadDataFromFile())
            {
                // The Config and PlayerData defaults are written to PlayerPrefs as strings, except
                // AdsNum, which is stored as an int. Save flushes them to disk immediately.
                PlayerPrefs.SetString("fbshre", Config.mFaceBookShareReward.ToString());
                PlayerPrefs.SetString("fbinvite", Config.mFaceBookinviteReward.ToString());
                PlayerPrefs.SetString("fbWeb", Config.mFaceBookWebReward.ToString());
                PlayerPrefs.SetString("teachequip", PlayerData.mIsTeachEquip.ToString());
                PlayerPrefs.SetString("contral", Config.mAutoContral.ToString());
                PlayerPrefs.SetInt("AdsNum", Config.mAdsNum);
                PlayerPrefs.Save();
                // Both task level slots start at -1, and their timers start from the Config delta
                // values.
                PlayerData.mTaskLevelId0 = -1;
                PlayerData.mTaskLevelId1 = -1;
                PlayerData.mTaskLevelTime0 = Config.TaskLevel_Delta0;
                PlayerData.mTaskLevelTime1 = Config.TaskLevel_Delta1;
                // Keys run from 0 to the level count minus 1 and do not use the level ids. For
                // example, 12 loaded levels give star keys 0 to 11, each [0, 0, 0], plus 12 scores
                // of -1. This must run after the level table is parsed.
                for (int i = 0; i < Config.mLevelData.Count; i++)
                {
                    PlayerData.mStarNum.Add(i, new List<int>(3) { 0, 0, 0 });
                    PlayerData.mLevelScore.Add(-1);
                }
                PlayerData.OpenedLevel = 0;//第一关为0
				// The starting weapon and role both use id 0. The lines below link them together.
				playerWeapon wps=PlayerData.addWeapon(0);
                PlayerRole ro=PlayerData.addRole(0);
                ro.SkillPoint = 0;//最初始技能点
                PlayerData.Gold = 1000;//最初始金币
                PlayerData.Diamond = 0;//最初始

                PlayerData.HpNum = 3;//最初始hp
                PlayerData.Bomb1 = 3;//最初始bomb
                PlayerData.Bomb2 = 3;//最初始bomb
                // Slot 0 of the role holds the weapon id, and the weapon records both that it is
                // in use and which role owns it.
                ro.mCurUsedWeapon[0]=wps.mId;
                wps.mIsUsed=true;
                wps.mUsedRoleId=ro.mRoleId;
                // Achievement progress is reset by index from 0 to the achievement count minus 1,
                // matching the arrays sized above.
                for (int i = 0; i < Config.mAchives.Count; i++)
                {
                    PlayerData.setAvhiveValue(i, 0);
                }
            }
        }
    }
}
