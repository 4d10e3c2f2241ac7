// What each level prefab holds besides its map (Prefabs.Map): the objective (LevelTarget, the arrow) and the world
// objects with their inspector values. The map lies centred on the origin (local 0..20 x 0..12); places are map-local,
// on the waypoint grid of the data's map files (x 2..18, y 2, 6, 10); the hero starts at (2, 6).
using System.Collections.Generic;
using UnityEngine;
using static Start.Scenes;

namespace Start
{
    public static class Levels
    {
        const string Zombie = "Prefabs/monster_animation_1", Shot = "Prefabs/monster_shoot_1", BossShot = "Prefabs/boss_shoot_1",
            Worm = "Prefabs/worm_1";

        // The prefabs the levels' objects load: the tutorial's hint, a monster's and the boss's shots, the ring light the fog
        // gives.
        public static void Register()
        {
            Engine.RegisterPrefab("Prefabs/guid_1", Prefabs.Ui);
            // the project's layer collision matrix: the monsters' shots pass through the monsters that fire them (bodies and
            // melee boxes) and each other
            int shots = LayerMask.NameToLayer("monstershoot");
            Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("monsterlayer"), shots);
            Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("monsteratk"), shots);
            Physics2D.IgnoreLayerCollision(shots, shots);
            Engine.RegisterPrefab(Shot, root => {
                Layer(root, null, "monstershoot");
                Get<Rigidbody2D>(root).gravityScale = 0;
                Get<BoxCollider2D>(root).isTrigger = true;   // in flight
                var blast = Get<PolygonCollider2D>(root);     // the burst, on when it bursts
                blast.isTrigger = true;
                blast.enabled = false;
                root.AddComponent<MonsterShootItem>().Speed = 4;
            });
            Engine.RegisterPrefab(BossShot, root => {
                Layer(root, null, "monstershoot");
                Get<Rigidbody2D>(root).gravityScale = 0;
                var bc = Get<BoxCollider2D>(root);
                bc.isTrigger = true;
                bc.size = new Vector2(0.3f, 0.3f);
                root.AddComponent<BossShootItem>().Speed = 5;
            });
            Engine.RegisterPrefab("Prefabs/light", root => {
                Get<Rigidbody2D>(root).bodyType = RigidbodyType2D.Kinematic;
                // the spot it throws on the wall ahead, moved as the ring (a child of the hero) turns with him
                var beam = Obj("beam", root).AddComponent<LightLogic>();
                Object.DestroyImmediate(beam.mRole);
                beam.mRole = root;
            });
            Engine.RegisterPrefab(Worm, root => WormItem(root));
        }

        public static void Content(GameObject map, int level)
        {
            map.transform.position = new Vector3(-10, -6, 0);
            switch (level)
            {
                case 0:   // the tutorial: the cutscene, the move stick and its hint, a few steps on the gun and the shoot stick
                    Target(map, Task(LevelTarget_type.LevelTarget_killNum, "Kill 3 zombies|消灭3只僵尸", 3));
                    Near(map, "cinema", 2, 6, 1, NearToRoleType.NearToRoleType_addCinema).mIntValue = 0;
                    Near(map, "moveStick", 2, 6, 1, NearToRoleType.NearToRoleType_enableUi, "img_battlebg_1").mBooleabValue = true;
                    Near(map, "moveTeach", 2, 6, 1, NearToRoleType.NearToRoleType_addTeachUI, "Prefabs/guid_1").mVec2 = new Vector2(-300, -150);
                    Near(map, "gunCinema", 9, 6, 1, NearToRoleType.NearToRoleType_addCinema).mIntValue = 1;
                    Near(map, "gunTeach", 9, 6, 1, NearToRoleType.NearToRoleType_addGunTeach);
                    Near(map, "atkTeach", 9, 6, 1, NearToRoleType.NearToRoleType_addAtkTeach);
                    break;
                case 1:   // a survivor at the start; along the street: a message, a find, a rotating-shot item, a barrel, a look at the
                          // depot, a gate and a barricade, a shortcut to the depot and a turret guarding it; the depot's cutscene ends the level
                {
                    var depot = Put(map, "depot", 18, 6);
                    Target(map, Task(LevelTarget_type.LevelTarget_MoveToTarget, "Reach the supply depot|到达补给站", 0, 2, depot),
                        Task(LevelTarget_type.LevelTarget_passLevelTime, "Time|时间", 0, 300)).tasks[0].mEndCinemaId = 3;
                    Pickup(map, "Prefabs/prop_money", 2.3f, 6, PROP_ITEM.PROP_ITEM_MONEY, 0, 100);
                    Near(map, "msgDepot", 3, 6, 0.8f, NearToRoleType.NearToRoleType_showMsg, "The depot is past the gate.");
                    Collection(map, 3, 6.2f);
                    Civilian(map, 2.2f, 6.1f, Put(map, "shelter", 2, 2));
                    Buffer(map, 5, 6, bufferItemType.bufferItemType_Rotateshoot);
                    Barrel(map, 6, 7);
                    var pan = Near(map, "lookDepot", 7, 6, 0.8f, NearToRoleType.NearToRoleType_MoveCamera);
                    pan.mGameObjectValue = depot; pan.mFloatValue = 1; pan.mIntValue = 1;
                    Door(map, "gate", 8, 6, DOOR_TYPE.DOOR_TYPE_AUTO);
                    Door(map, "barricade", 7, 8.4f, DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYALL);   // where the first zombie comes
                    Near(map, "shortcut", 9, 6, 0.8f, NearToRoleType.NearToRoleType_ChangeRolePosition).mGameObjectValue = Put(map, "shortcutEnd", 16.5f, 6);
                    Turret(map, 14, 10);
                    break;
                }
                case 2:   // the bridge: hold it; barrels and a turret on it, a cryo item (the trial gun is offered here)
                    Target(map, Task(LevelTarget_type.LevelTarget_survivalTime, "Hold the bridge for 60 s|坚守大桥60秒", 0, 60));
                    Pickup(map, "Prefabs/prop_gun", 2.3f, 6, PROP_ITEM.PROP_ITEM_GUN, 10, 200);
                    Pickup(map, "Prefabs/prop_box1", 2, 6.3f, PROP_ITEM.PROP_ITEM_BOX, 0, 2);   // a gold box (box.xml id 2)
                    Barrel(map, 10, 7);
                    Barrel(map, 14, 5);
                    Turret(map, 18, 10);
                    Buffer(map, 8, 6, bufferItemType.bufferItemType_XUANYUN);
                    break;
                case 3:   // the hospital: two survivors behind a door the hero breaks, a locked ward
                {
                    var exit = Put(map, "ambulance", 2, 2);
                    Target(map, Task(LevelTarget_type.LevelTarget_SaveCivilian, "Rescue 2 survivors|救出2名幸存者", 2));
                    Door(map, "wardDoor", 10, 6, DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYROLE);
                    Civilian(map, 14, 6, exit);
                    Civilian(map, 14, 10, exit);
                    var key = Door(map, "lockedDoor", 18, 6, DOOR_TYPE.DOOR_TYPE_NEEDKEY);
                    key.mKeyObject = new[] { Collection(map, 6, 10).gameObject };
                    break;
                }
                case 4:   // the subway: a dark tunnel, a train that brings zombies to the platform, a passage to the exit
                {
                    var exit = Put(map, "tunnelExit", 18, 2);
                    Target(map, Task(LevelTarget_type.LevelTarget_MoveToTarget, "Find the tunnel exit|找到隧道出口", 0, 1, exit));
                    Fog(map, 6, 6, 6, 6);
                    Train(map, 10, 10, Put(map, "platform", 10, 6), 12, 6);
                    Near(map, "passage", 14, 6, 0.8f, NearToRoleType.NearToRoleType_ChangeRolePosition).mGameObjectValue = Put(map, "passageEnd", 18, 3);
                    break;
                }
                case 5:   // the gas station: keep both pumps standing for two minutes; turrets cover the forecourt
                    Target(map, new LevelTarget.taskInfo { mType = LevelTarget_type.LevelTarget_protectProp, mDescrib = "Protect the pumps|保护油泵",
                        mIntValue = 1, mObjList = new List<GameObject> { Barrel(map, 10, 10), Barrel(map, 10, 2) } },
                        Task(LevelTarget_type.LevelTarget_passLevelTime, "Hold out|坚持", 0, 120));
                    Turret(map, 14, 10);
                    Turret(map, 14, 2);
                    break;
                case 6:   // the warehouse: three crates to gather; items that blast, stun and shoot around
                    Target(map, new LevelTarget.taskInfo { mType = LevelTarget_type.LevelTarget_searchProp, mDescrib = "Gather 3 crates|收集3个箱子",
                        mIntValue = 3, mObjList = new List<GameObject> { Put(map, "crate", 6, 10), Put(map, "crate", 14, 2), Put(map, "crate", 18, 10) } });
                    Buffer(map, 6, 6, bufferItemType.bufferItemType_DAMAGE);
                    Buffer(map, 10, 6, bufferItemType.bufferItemType_XUANYUN);
                    Buffer(map, 14, 6, bufferItemType.bufferItemType_Rotateshoot);
                    break;
                case 7:   // the escort: find the VIP, who follows, and take him to the exit; a soldier joins on the way
                {
                    var vip = Ally<FollowRole>(map, "npc_vip", 10, 6);
                    Target(map, Task(LevelTarget_type.LevelTarget_Findvip, "Find the VIP|找到要员", 0, 0, vip.gameObject),
                        Task(LevelTarget_type.LevelTarget_MoveToTarget, "Take him to the exit|护送他到出口", 0, 1, Put(map, "exit", 18, 6)));
                    var soldier = Ally<FollowedAttacter>(map, "soldier", 4, 6);
                    soldier.mHp = 600;
                    soldier.mDamage = 40;
                    break;
                }
                case 8:   // the dog pound: nests keep hatching until the hero has put down enough
                    Target(map, Task(LevelTarget_type.LevelTarget_killNum, "Kill 10 zombies|消灭10只僵尸", 10));
                    Egg(map, 14, 10);
                    Egg(map, 14, 2);
                    break;
                case 9:   // the first district: the gate east leads to the second map (MapScript exit); worms wait halfway
                    Target(map, Task(LevelTarget_type.LevelTarget_MoveToTarget, "Reach the east gate|到达东门", 0, 0.5f, map.GetComponent<MapScript>().mChangeMapFlag));
                    var worm = Put(map, "worm_1", 10, 6);
                    WormItem(worm);
                    worm.SetActive(false);
                    Near(map, "wormAmbush", 10, 6, 1, NearToRoleType.NearToRoleType_ActiveObj).mGameObjectValue = worm;
                    Near(map, "lockView", 14, 6, 1, NearToRoleType.NearToRoleType_CameraLock).mGameObjectValue = Put(map, "gateView", 16, 6);
                    Near(map, "freeView", 17, 6, 0.5f, NearToRoleType.NearToRoleType_CameraLock).mBooleabValue = false;
                    break;
                case 91:  // the second district: the boss, then the helicopter
                {
                    var boss = Boss(map, 14, 6);
                    var plane = Put(map, "plane", 18, 10);
                    plane.tag = "plane";
                    Target(map, Task(LevelTarget_type.LevelTarget_KillBoss, "Kill the boss|击杀首领", 0, 0, boss),
                        Task(LevelTarget_type.LevelTarget_MoveToTarget, "Get to the helicopter|登上直升机", 0, 1, plane));
                    Near(map, "bossCinema", 10, 6, 1, NearToRoleType.NearToRoleType_addCinema).mIntValue = 4;
                    break;
                }
                default:  // the bounties: a quick fight against the clock
                    Target(map, Task(LevelTarget_type.LevelTarget_killNum, "Kill 8 zombies|消灭8只僵尸", 8),
                        Task(LevelTarget_type.LevelTarget_passLevelTime, "Time|时间", 0, 240));
                    break;
            }
        }

        // ---- the objective ----
        static LevelTarget.taskInfo Task(LevelTarget_type type, string describ, int iv = 0, float fv = 0, GameObject target = null)
        {
            return new LevelTarget.taskInfo { mType = type, mDescrib = describ, mIntValue = iv, mFloatValue = fv, mTargetObject = target };
        }

        static LevelTarget Target(GameObject map, params LevelTarget.taskInfo[] tasks)
        {
            var lt = Obj("LevelTarget", map).AddComponent<LevelTarget>();
            lt.tasks = new List<LevelTarget.taskInfo>(tasks);
            return lt;
        }

        // ---- world objects ----
        static GameObject Put(GameObject map, string name, float x, float y)
        {
            var go = Obj(name, map);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        // A static body with its tag, layer and box.
        static GameObject Solid(GameObject map, string name, float x, float y, string tag, string layer, float w, float h)
        {
            var go = Put(map, name, x, y);
            Layer(go, tag, layer);
            Get<Rigidbody2D>(go).bodyType = RigidbodyType2D.Static;
            Get<BoxCollider2D>(go).size = new Vector2(w, h);
            return go;
        }

        static nearToRoleLogic Near(GameObject map, string name, float x, float y, float dis, NearToRoleType type, string data = "", bool destroy = true)
        {
            var n = Put(map, name, x, y).AddComponent<nearToRoleLogic>();
            n.mLogicType = type;
            n.mDistance = dis;
            n.mStrData = data;
            n.mEventEndDestroy = destroy;
            return n;
        }

        // Something lying on the street, the same prefab a kill drops.
        static void Pickup(GameObject map, string prefab, float x, float y, PROP_ITEM type, int idx, int num)
        {
            var go = (GameObject)Object.Instantiate(Resources.Load<GameObject>(prefab));
            go.name = prefab.Substring(8);
            go.transform.SetParent(map.transform, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            var d = go.GetComponent<DropItem>();
            d.mPropType = type;
            d.mIdx = idx;
            d.mNum = num;
        }

        static collectionItem Collection(GameObject map, float x, float y)
        {
            return Put(map, "collection", x, y).AddComponent<collectionItem>();
        }

        // A survivor (tag "npc", the monsters' melee box finds it) and where it runs to once the hero reaches it.
        static void Civilian(GameObject map, float x, float y, GameObject dest)
        {
            var c = Ally<CivilianLogic>(map, "npc_animation_1", x, y);
            c.tag = "npc";
            Object.DestroyImmediate(c.mdestnation.gameObject);
            c.mdestnation = dest.transform;
        }

        // A door (tag and layer "door", a static body the bullets' hits report): 300 HP through three damage states.
        static DoorLogic Door(GameObject map, string name, float x, float y, DOOR_TYPE type)
        {
            var go = Solid(map, name, x, y, "door", "door", 0.4f, 2);
            var d = go.AddComponent<DoorLogic>();
            d.mType = type;
            d.info = new DoorLogic.AtkedDoorInfo { mAllHp = 300, states = new[] {
                new DoorLogic.AtkedDoorStateInfo { curHp = 200, curAnimaName = "hurt1" },
                new DoorLogic.AtkedDoorStateInfo { curHp = 100, curAnimaName = "hurt2" },
                new DoorLogic.AtkedDoorStateInfo { curHp = 0, curAnimaName = "died" } } };
            Get<Spine.Unity.SkeletonAnimation>(go);
            Get<SpriteRenderer>(d.objetBlackLayer);
            Prefabs.Built(go);
            return d;
        }

        // An explosive barrel: the tagged body, and under its skeleton's root bone the logic with its blast zone.
        static GameObject Barrel(GameObject map, float x, float y)
        {
            var go = Solid(map, "barrel", x, y, "explosive", "maplayer", 0.5f, 0.5f);
            Get<Spine.Unity.SkeletonAnimation>(go);
            Get<Spine.Unity.SkeletonUtility>(go);
            var logic = Obj("explosive", Obj("root", Obj("SkeletonUtility-Root", go)));
            var zone = Get<CircleCollider2D>(logic);
            zone.radius = 1.5f;
            zone.isTrigger = true;
            var e = logic.AddComponent<explosivesLogic>();
            Object.DestroyImmediate(e.mObject);
            e.mObject = go;
            e.mDamage = 300;
            e.mFireAtkDelta = 1;
            e.mFireDamage = 20;
            e.info = new explosivesLogic.AtkedInfo { mAllHp = 60, states = new[] {
                new explosivesLogic.AtkedStateInfo { curHp = 30, curAnimaName = "hurt" },
                new explosivesLogic.AtkedStateInfo { curHp = 0, curAnimaName = "died" } } };
            Prefabs.Built(go);
            return go;
        }

        // A turret (tag and layer "turret") that turns to the hero within 4 units and fires two tracers at a time.
        static void Turret(GameObject map, float x, float y)
        {
            var go = Solid(map, "turret", x, y, "turret", "turret", 0.6f, 0.6f);
            var t = go.AddComponent<Turret>();
            Object.DestroyImmediate(t.mActiveObject);
            t.mActiveObject = null;   // none: it wakes by distance
            t.mAngleSpeed = 90;
            t.mAtkDistance = 4;
            t.mDamage = 60;
            t.mHp = 150;
            t.mBulletObject1.AddComponent<BulletLogic>().mPrefab = "Prefabs/sd_bullet";
            t.mBulletObject2.AddComponent<BulletLogic>().mPrefab = "Prefabs/sd_bullet";
        }

        // A nest (tag and layer "egg") that wakes within 4 units and hatches two zombies every 10 s.
        static void Egg(GameObject map, float x, float y)
        {
            var go = Put(map, "egg", x, y);
            Layer(go, "egg", "egg");
            Get<BoxCollider2D>(go).size = new Vector2(0.8f, 0.8f);
            var e = go.AddComponent<MonsterEggs>();
            e.mHp = 200;
            e.mWaveDelta = 10;
            e.monsterDelta = 1;
            e.activeDis = 4;
            e.mmonsterList.AddRange(new[] { Zombie, Zombie });
        }

        static void Buffer(GameObject map, float x, float y, bufferItemType type)
        {
            var b = Prefabs.Buffer(Put(map, "bufferItem", x, y), type);
            b.mShowTime = 600;
            b.mActiveDistance = 0.5f;
        }

        // A fog zone: while the hero is in it he carries the ring light.
        static void Fog(GameObject map, float x, float y, float w, float h)
        {
            var go = Put(map, "fog", x, y);
            var bc = Get<BoxCollider2D>(go);
            bc.size = new Vector2(w, h);
            bc.isTrigger = true;
            go.AddComponent<FrogLogic>();
        }

        // A train that runs past the platform when the hero steps on it and leaves a zombie there.
        static void Train(GameObject map, float x, float y, GameObject platform, float mx, float my)
        {
            var m = Put(map, "monster_animation_1", mx, my);
            Prefabs.Monster(m, Zombie);
            m.GetComponent<MonsterData>().mActiveDistance = 10000;
            m.SetActive(false);
            Put(map, "train", x, y).AddComponent<Train>().mtrigger = new[] {
                new Train.TrainStationTrigger { mTargetGameObject = platform, monsterInStation = new[] { m }, mActiveTrainDis = 1, mRunTime = 3 } };
        }

        static T Ally<T>(GameObject map, string name, float x, float y) where T : Component
        {
            var go = Put(map, name, x, y);
            Prefabs.Body(go, 0.2f, false);
            return go.AddComponent<T>();
        }

        // The boss: shoots a fan of three (bursting on what they touch) every 3 s (keyed "shoot" events), calls worms under
        // the hero every 8 s (keyed "call" events); at half HP two zombies come, at a third the screen shakes.
        static GameObject Boss(GameObject map, float x, float y)
        {
            var go = Put(map, "monster_animation_Boss_1", x, y);
            Prefabs.Monster(go, "Prefabs/monster_animation_Boss_1");
            var md = go.GetComponent<MonsterData>();
            md.mHp = 3000;
            md.mHpCoe = 0.1f;
            md.mAtk = 80;
            md.mAtkCoe = 0.1f;
            md.mActiveDistance = 5;
            md.mTimeEvent = new[] {
                new MonsterData.TimeEvent { mEventDelta = 3, mtype = monster_TimeEvent_type.monster_TimeEvent_shoot, mActionName = "attack2",
                    mStrValue = BossShot, mIntValue = 3, mFloatValue = 6, mStrList = new List<string>() },
                new MonsterData.TimeEvent { mEventDelta = 8, mtype = monster_TimeEvent_type.monster_TimeEvent_callMonster, mActionName = "attack3",
                    mStrValue = Worm, mIntValue = 1, mUseRolePos = true, mStrList = new List<string>() } };
            md.mHpEvent = new[] {
                new MonsterData.HpEvent { mHp = 0.5f, mType = MonsterData.MONSTER_HP_EVENT.MONSTER_HP_EVENT_CALLENEMY, mActiveMonster = Zombie, mMonsterNum = 2 },
                new MonsterData.HpEvent { mHp = 0.3f, mType = MonsterData.MONSTER_HP_EVENT.MONSTER_HP_EVENT_ShakeScreen } };
            return go;
        }

        // The spitter (monster_animation_2): one shot every 4 s at the hero within 5 units (keyed "shoot" events).
        internal static void Spitter(MonsterData md)
        {
            md.mTimeEvent = new[] { new MonsterData.TimeEvent { mEventDelta = 4, mtype = monster_TimeEvent_type.monster_TimeEvent_shoot,
                mActionName = "attack2", mStrValue = Shot, mIntValue = 1, mFloatValue = 5, mStrList = new List<string>() } };
        }

        static void WormItem(GameObject root)
        {
            var cc = Get<CircleCollider2D>(root);
            cc.radius = 0.6f;
            cc.isTrigger = true;
            Get<Spine.Unity.SkeletonAnimation>(root).AnimationName = "appear";
            var w = root.AddComponent<WormAtkItem>();
            w.mDamage = 150;
            w.mStartAnima = "appear";
            w.mNormalAnima = "attack";
            w.mEndAnima = "disappear";
            w.CallMonsterName = Zombie;
        }
    }
}
