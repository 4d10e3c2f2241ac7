// What the engine's scene files would hold: for each scene the objects the code finds, with their
// names, tags and layers, the project's components and the few inspector values the code needs.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ixbeNex;

namespace Start
{
    public static class Scenes
    {
        // The code names no logo scene (LogoView loads UIScene) nor the editor scene.
        public const string First = "LogoScene", Editor = "MapEditor";

        public static void Register()
        {
            Engine.RegisterScene(First, Logo);
            Engine.RegisterScene("UIScene", () => MainCamera().AddComponent<UIManager>());
            Engine.RegisterScene("LoadingScene", Loading);
            Engine.RegisterScene("LoadingScene-ch", Loading);
            Engine.RegisterScene("GameScene", Game);
            Engine.RegisterScene("Settlement", () => { MainCamera(); Obj("SettlementScene").AddComponent<SettlementScene>(); });
            Engine.RegisterScene(Editor, () => {
                MainCamera();
                // the map being edited (mapObj): a level's bounds (Prefabs.Bounds), which block links across them
                Prefabs.Bounds(Obj("map").AddComponent<LoadMapData>().mapObj, 20, 12);
            });
        }

        // ---- helpers shared with Prefabs ----
        internal static GameObject Obj(string name, GameObject parent = null)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            return go;
        }
        internal static T Get<T>(GameObject go) where T : Component
        {
            T c = go.GetComponent<T>();
            return c != null ? c : go.AddComponent<T>();
        }
        internal static RectTransform Size(GameObject go, float w, float h)
        {
            var rt = Get<RectTransform>(go);
            rt.sizeDelta = new Vector2(w, h);
            return rt;
        }
        internal static GameObject UiCanvas(GameObject parent = null)
        {
            var go = Obj("Canvas", parent);
            Get<Canvas>(go);
            Size(go, 960, 540);
            return go;
        }
        internal static GameObject Events(GameObject parent = null)
        {
            var go = Obj("EventSystem", parent);
            Get<EventSystem>(go);
            return go;
        }
        internal static void Layer(GameObject go, string tag, string layer)
        {
            if (tag != null) go.tag = tag;
            if (layer != null) go.layer = LayerMask.NameToLayer(layer);
        }
        // Every scene's main camera carries MianCamera (sounds, shake, purchases, QuitGame, pause).
        static GameObject MainCamera()
        {
            var go = Obj("Main Camera");
            go.tag = "MainCamera";
            go.transform.position = new Vector3(0, 0, -10);
            Get<Camera>(go).orthographicSize = 2.7f;
            Get<AudioSource>(go);
            go.AddComponent<MianCamera>();
            return go;
        }

        static void Logo()
        {
            MainCamera();
            Prefabs.Ui(UiCanvas().AddComponent<LogoView>().gameObject);
        }

        static void Loading()
        {
            MainCamera();
            var ls = UiCanvas().AddComponent<LoadingScene>();
            ls.mTips.AddRange(new[] {
                "Tip: a grenade hurts every zombie in its blast.",
                "Tip: upgrade your weapons in the city to deal more damage.",
                "Tip: rescue the civilians to earn the level's stars." });
            Prefabs.Ui(ls.gameObject);
            Events();
        }

        static void Game()
        {
            MainCamera();
            Get<Camera>(Obj("minMapCramer"));

            // The hero: playerContral names Config.mcurBattleRoleObjectName after this object.
            var hero = Obj("role");
            Prefabs.Body(hero, 0.2f, false);
            hero.AddComponent<playerContral>();
            var fire = Obj("fireBox", hero);
            var flame = Get<BoxCollider2D>(fire);   // the flamethrower's reach ahead of the hero (his +y)
            flame.isTrigger = true;
            flame.size = new Vector2(1, 2.5f);
            flame.offset = new Vector2(0, 1.25f);
            fire.AddComponent<FireAttackLogic>();

            var canvas = UiCanvas();
            // Panels whose children the HUD shows and hides through transform.parent.
            var task = Obj("taskMsg", canvas);
            var boss = Obj("img_bossbg", canvas);
            boss.SetActive(false);
            var gun = Obj("img_gunbg_1", canvas);
            Obj("img_gunbg_3", gun);
            foreach (string n in new[] { "img_battle1", "img_battle2", "img_battle3", "btn_gunbg_1", "btn_gunbg_2" })
                Obj(n, gun);
            for (int i = 1; i <= 2; i++)
            {
                var pad = Obj("img_battlebg_" + i, canvas);
                Size(pad, 200, 200);
                var knob = pad.AddComponent<JoyStick>().mStick;
                knob.name = "img_battlebutton_" + i;
                Size(knob, 80, 80);
            }
            var ui = canvas.AddComponent<BattleUi>();
            ui.mTxtTaskDes.transform.SetParent(task.transform, false);
            ui.mBossHp.transform.SetParent(boss.transform, false);
            Prefabs.Ui(canvas);
            Events();
        }
    }
}
