// What the engine's prefab files would hold: for each path the code loads, the project's components on the
// prefab's root (and on the children the code needs), tags, layers and the few inspector values the code reads.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ixbeNex;
using static Start.Scenes;

namespace Start
{
    public static class Prefabs
    {
        // Views and dialogs: the component on the root, a "Canvas" child and the view's own "EventSystem".
        static readonly Dictionary<string, Type> views = new Dictionary<string, Type> {
            { "UI_MianView", typeof(MianView) }, { "UI_city", typeof(CityView) }, { "UI_equip", typeof(EquipView) },
            { "UI_upgrade", typeof(UpgradeView) }, { "UI_skill", typeof(SkillView) }, { "UI_shop2", typeof(ShopView) },
            { "UI_StartCinema", typeof(StartCinema) }, { "UI_arsenal", typeof(ArsenalView) }, { "UI_Achivement", typeof(Achivement) },
            { "UI_shop1", typeof(ShopDialog) }, { "UI_shopgift", typeof(GiftDialog) }, { "UI_shopgift1", typeof(GiftDialog) },
            { "UI_shopgift2", typeof(GiftDialog) }, { "UI_contact", typeof(FaceBookDialog) }, { "UI_watchad", typeof(DialogGet) },
            { "UI_register", typeof(DailyReward) }, { "UI_appraise", typeof(RateView) }, { "UI_activeCodeView", typeof(activeCodeView) },
            { "UI_info", typeof(CharacterInfo) }, { "UI_instal", typeof(SetingView) }, { "UI_mission", typeof(MissionDialog) },
            { "TrialDialog", typeof(WeaponTrialDialog) }, { "UI_equipbox 1", typeof(SellDialog) }, { "ui_BuyDialog", typeof(BuyDialog) },
            { "UI_paused", typeof(PauseView) }, { "UI_relifeDialog", typeof(ui_relifeDialog) }, { "UI_ContralDialog", null },
            { "UI_MissionFaild", typeof(SettlementFaild) }, { "UI_MissionSuccess", typeof(SettlementSuccess) },
            { "CinemaView", typeof(CinemaView) },
        };
        // Art only (spine and UI animations, effects): the engine's placeholders do.
        static readonly string[] uiArt = { "buy_inShopSuccess", "buy_ItemSuccess", "ui_upgradeSuccess", "ui_skillOpen",
            "teachArrow", "guid_7", "LoadingAnima", "beginCinema_lv0" };
        static readonly string[] effects = { "fire", "iceeft", "hurt_bomb2", "bulet_hiteft2", "role_effect_1", "hit_eft", "mapPoint" };

        public static void Register()
        {
            string R = "Prefabs/" + Config.mResRoottPath;
            foreach (var v in views) Engine.RegisterPrefab((v.Key == "UI_StartCinema" ? "Prefabs/" : R) + v.Key, root => View(root, v.Value));
            foreach (string p in uiArt) Engine.RegisterPrefab("Prefabs/" + p, root => Ui(root));
            // the box opening plays once; its end opens the reward (SettlementSuccess.boxOpenCompelete)
            Engine.RegisterPrefab("Prefabs/UI_openbox", root => { Ui(root); Get<Spine.Unity.SkeletonGraphic>(root).startingAnimation = "open"; });
            foreach (string p in effects) Engine.RegisterPrefab("Prefabs/" + p, root => { });
            Engine.RegisterPrefab("Prefabs/teachPanel", root => {
                var gv = root.AddComponent<GuidView>();
                root.AddComponent<GuideHighlightMask>();
                Size(root, 960, 540);   // the dim mask covers the screen
                Size(gv.mClip, 100, 100);
                gv.mDescrib.transform.SetParent(gv.mTxtPanel.transform, false);   // the text unfolds and hides with its panel
                Ui(root);
            });

            // battle objects
            Engine.RegisterPrefab("Prefabs/bomb1", root => Bomb(root, BombLogic.BOMB_TYPE.BOMB_TYPE_NORMAL));
            Engine.RegisterPrefab("Prefabs/bomb2", root => Bomb(root, BombLogic.BOMB_TYPE.BOMB_TYPE_ICEBOMB));
            foreach (string p in new[] { "prop_gun", "prop_bloodbox", "prop_money", "prop_box1", "prop_box2" })
                Engine.RegisterPrefab("Prefabs/" + p, root => { Body(root, 0.15f, true).drag = 10; root.AddComponent<DropItem>(); });   // drag: a thrown item slides about a unit
            var bufs = new[] { bufferItemType.bufferItemType_DAMAGE, bufferItemType.bufferItemType_XUANYUN, bufferItemType.bufferItemType_Rotateshoot };
            for (int i = 0; i < 3; i++)
            {
                bufferItemType t = bufs[i];
                Engine.RegisterPrefab("Prefabs/bufferBomb" + (i + 1), root => Buffer(root, t));
            }
            Engine.RegisterPrefab("Prefabs/bfshoot", root => { Body(root, 0.1f, true); root.AddComponent<BufferShoot>(); });
            foreach (string p in new[] { "Prefabs/monster_animation_1", "Prefabs/monster_animation_2", "Prefabs/monster_animation_dog_1" })
                Engine.RegisterPrefab(p, root => { Monster(root, p); if (p.EndsWith("_2")) Levels.Spitter(root.GetComponent<MonsterData>()); });
            Engine.RegisterPrefab("Prefabs/sd_bullet", root => root.AddComponent<BulletLogic>().mPrefab = "Prefabs/sd_bullet");
            Engine.RegisterPrefab("Prefabs/RocketBulet", Rocket);
            Engine.RegisterPrefab("Prefabs/Flamethrower", root => {   // the flame, played while firing: its particles' reach (2.5) is the fire's
                var ps = Get<ParticleSystem>(root);
                ps.simulationSpace = ParticleSystemSimulationSpace.World;
                ps.startSpeed = 5; ps.startLifetime = 0.4f; ps.emissionRate = 30; ps.playOnAwake = false;
                root.AddComponent<FireParticleCollider>();
            });

            // level maps (the data's map and scn files; 20 x 12 units, the hero starts at (2, 6))
            void Level(string n, int content, string next, Vector2 exit) =>
                Engine.RegisterPrefab("Prefabs/map/level_" + n, root => { Map(root, n, next, exit); Levels.Content(root, content); });
            for (int i = 0; i <= 11; i++) Level(i.ToString(), i, i == 9 ? "Prefabs/map/level_9_1" : null, new Vector2(18, 6));
            Level("9_1", 91, null, Vector2.zero);
            Levels.Register();   // the levels' own prefabs
        }

        static void View(GameObject root, Type type)
        {
            Ui(root);
            Events(root);
            if (type == typeof(Achivement))
            {   // its Canvas is the inspector-wired mCancas
                var a = root.AddComponent<Achivement>();
                a.mCancas.name = "Canvas";
                Size(a.mCancas.gameObject, 960, 540);
                List(a.mCancas.gameObject, TabviewView.Arrangement.Vertical, 800, 420, 800, 120);
                return;
            }
            var canvas = UiCanvas(root);
            if (type == typeof(CityView))
            {   // the level map, and the bottom row side by side (CityView raises them to y -200)
                List(canvas, TabviewView.Arrangement.Horizontal, 960, 360, 280, 360);
                string[] row = { "btn_cityequip_1", "btn_cityupgrade_1", "btn_cityskill_1", "btn_cityshop", "btnachive" };
                for (int i = 0; i < row.Length; i++) Size(Obj(row[i], canvas), 120, 100).localPosition = new Vector3(160 * i - 320, -200, 0);
            }
            if (type == typeof(EquipView)) List(canvas, TabviewView.Arrangement.Vertical, 400, 400, 400, 100);
            if (type == typeof(ArsenalView)) List(canvas, TabviewView.Arrangement.Vertical, 400, 420, 400, 120);
            if (type == typeof(DailyReward))
            {   // the seven days' boxes; a day's tick shows once it is claimed
                var bg = Obj("img_registerbg_1", canvas);
                for (int j = 1; j <= 7; j++)
                {
                    var day = Obj("btn_register_" + j, bg);
                    Obj("register_" + j, day);
                    Obj("gou", day).SetActive(false);
                }
            }
            if (type == typeof(UpgradeView))
            {
                var go = Obj("list_bg", canvas);
                Size(go, 300, 500);
                var cl = go.AddComponent<CircleList>();
                cl.mRadius = 600; cl.mDeltaAngle = 20;
                // the cell is a prefab of its own: reoadData destroys every child of list_bg
                UnityEngine.Object.DestroyImmediate(cl.mObjectItem);
                cl.mObjectItem = Obj("mObjectItem");
                Size(cl.mObjectItem, 150, 150);
            }
            if (type == null) return;
            var c = root.AddComponent(type);
            if (c is GiftDialog g) g.Shpoidx = root.name == "UI_shopgift1" ? 9 : root.name == "UI_shopgift2" ? 10 : 8;
            if (c is StartCinema sc) sc.mAnima.startingAnimation = "animation";   // the intro plays once; its end goes on
            Ui(root);
        }

        // A ScrollList "ListView" with its ScrollRect content and its cell template.
        static void List(GameObject canvas, TabviewView.Arrangement arr, float w, float h, float cw, float ch)
        {
            var go = Obj("ListView", canvas);
            Size(go, w, h);
            var content = Obj("Content", go);
            var sr = Get<ScrollRect>(go);
            var rt = sr.content = Size(content, w, h);
            if (arr == TabviewView.Arrangement.Horizontal)
            {   // the level map's: stretched across the view and anchored at its top, the pivot TabviewView gives it on the
                // view's top left corner; it scrolls sideways only
                rt.anchorMin = new Vector2(0, 1); rt.anchorMax = Vector2.one; rt.sizeDelta = new Vector2(0, h);
                rt.pivot = new Vector2(0, 0.5f); rt.anchoredPosition = Vector2.zero; sr.vertical = false;
            }
            var sl = go.AddComponent<ScrollList>();
            sl.arrangement = arr;
            sl.mCellItemSize = new Vector2(cw, ch);
            Size(sl.mCellItem, cw, ch);
        }

        // UI objects have RectTransforms.
        internal static void Ui(GameObject go)
        {
            Get<RectTransform>(go);
            for (int i = 0; i < go.transform.childCount; i++) Ui(go.transform.GetChild(i).gameObject);
        }

        // An item's effect: a blast (300), a stun (3 s) or rotating shots (60 each).
        internal static GameBufferItem Buffer(GameObject go, bufferItemType type)
        {
            var b = go.AddComponent<GameBufferItem>();
            b.mBufType = type;
            b.mDamage = type == bufferItemType.bufferItemType_XUANYUN ? 0 : type == bufferItemType.bufferItemType_DAMAGE ? 300 : 60;
            b.mXuanYunShijian = type == bufferItemType.bufferItemType_XUANYUN ? 3 : 0;
            return b;
        }

        internal static Rigidbody2D Body(GameObject go, float radius, bool trigger)
        {
            var rb = Get<Rigidbody2D>(go);
            rb.gravityScale = 0;
            var cc = Get<CircleCollider2D>(go);
            cc.radius = radius;
            cc.isTrigger = trigger;
            return rb;
        }

        static void Bomb(GameObject root, BombLogic.BOMB_TYPE type)
        {
            var rb = Get<Rigidbody2D>(root);
            rb.gravityScale = 0;
            rb.drag = 8;   // the throw rolls about 3 units
            Get<BoxCollider2D>(root).size = new Vector2(0.2f, 0.2f);
            var blast = Get<PolygonCollider2D>(root);   // the blast: BombLogic's damage falls off to 1.5 units
            blast.isTrigger = true;
            blast.points = new[] { new Vector2(-1.5f, -1.5f), new Vector2(1.5f, -1.5f), new Vector2(1.5f, 1.5f), new Vector2(-1.5f, 1.5f) };
            var b = root.AddComponent<BombLogic>();
            UnityEngine.Object.DestroyImmediate(b.mBomb);
            b.mBomb = root;   // the thrown body itself
            b.mBombType = type;
        }

        // The bazooka's rocket and its blast box.
        static void Rocket(GameObject root)
        {
            Get<Rigidbody2D>(root).gravityScale = 0;
            var bc = Get<BoxCollider2D>(root);
            bc.size = new Vector2(0.2f, 0.1f);
            bc.isTrigger = true;
            root.AddComponent<RocketLogic>();
            var box = Obj("atkBox", root);
            Get<PolygonCollider2D>(box).isTrigger = true;
            var ab = box.AddComponent<RocketAtkBox>();
            UnityEngine.Object.DestroyImmediate(ab.mRocket);
            ab.mRocket = root;
        }

        // A level map: its bounds, its map and scn files (map_N.txt, scn_N.bytes), the hero's start and, when the level
        // goes on, the exit to the next map.
        static void Map(GameObject root, string n, string next, Vector2 exit)
        {
            Bounds(root, 20, 12);
            var ms = root.AddComponent<MapScript>();
            UnityEngine.Object.DestroyImmediate(ms.mRole);
            ms.mRole = null;   // found by name when the map is read
            ms.mapfile = "map_" + n + ".txt";
            ms.scenefile = "scn_" + n + ".bytes";
            ms.mRolePosFlag.transform.localPosition = new Vector2(2, 6);
            ms.mnextMap = next ?? "";
            ms.mChangeMapFlag.transform.localPosition = exit;
            ms.mChangeMapFlag.SetActive(next != null);
        }

        // A map's bounds: an EdgeCollider2D round 0..w x 0..h, tag "map" on "maplayer" (they block waypoint links across them).
        internal static void Bounds(GameObject go, float w, float h)
        {
            Layer(go, "map", "maplayer");
            Get<EdgeCollider2D>(go).points = new[] { new Vector2(0, 0), new Vector2(w, 0), new Vector2(w, h), new Vector2(0, h), new Vector2(0, 0) };
        }

        // A monster: body trigger tagged "monster" on "monsterlayer", its melee box (a layer of its own), skeleton and renderer.
        internal static void Monster(GameObject root, string path)
        {
            Layer(root, "monster", "monsterlayer");
            Body(root, 0.25f, true);
            Get<Spine.Unity.SkeletonAnimation>(root);   // before the code that reads its state
            Get<Spine.Unity.SkeletonUtility>(root);
            Get<MeshRenderer>(root);
            var ai = root.AddComponent<MonsterAi>();
            var md = root.AddComponent<MonsterData>();
            md.mHp = 100;
            md.mPrefableName = path;   // the pool it goes back to
            // what a kill leaves: one of a wooden box (box 0), ammo, cash, grenade, cryo grenade, potion (bands of 100), now and then an item
            md.mDrop = new MonsterData.DropData { mBoxRdm = 5, mBoxId = 0, mBulletRdm = 20, mMoneyRdm = 35, mMoneyNum = 50, mBomb1Rdm = 10,
                mBomb2Rdm = 10, mHpRdm = 20, mNuclearRdm = 3, mIceBombRdm = 3, mRotateShootRdm = 3 };
            UnityEngine.Object.DestroyImmediate(ai.mMapObject);
            ai.mMapObject = null;   // the map it is placed in (Start)
            ai.mAtkBox.name = "atkBox";
            Layer(ai.mAtkBox, null, "monsteratk");
            var reach = Get<CircleCollider2D>(ai.mAtkBox);
            reach.isTrigger = true;
            reach.radius = 0.7f;   // touches the hero where the monster stops to strike (mAtkDis 0.8)
            ai.mAtkBox.AddComponent<monsterAtkBox>();
            Get<BoxCollider2D>(root).enabled = false;   // the body box its death turns off
            Built(root);
        }

        // A prefab built here whole, with every child and component its code looks for, is no placeholder: an optional
        // child it asks for ("fire", "iceeft") is missing until the code adds it.
        internal static void Built(GameObject go)
        {
            go.isPlaceholder = false;
            for (int i = 0; i < go.transform.childCount; i++) Built(go.transform.GetChild(i).gameObject);
        }
    }
}
