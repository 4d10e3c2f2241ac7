// The device: reads one command a line and plays the phone's part (touches on the UI, keys, app switches),
// running the player loop for wait/frames. Touches are delivered as Unity's event system does: down to the first
// handler up the hierarchy, up and click to the pressed object, drags to the first drag handler.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Start
{
    public static class Device
    {
        // the pointer between press and release
        static GameObject pressTarget, pressed, dragged;
        /// <summary>
        /// pointer is set only between Down and Up; Pressing tests it to refuse a drag or release
        /// with no press.
        /// </summary>
        static PointerEventData pointer;
        /// <summary>
        /// Set at the first Drag that reaches a drag handler; it decides whether Up sends
        /// OnEndDrag.
        /// </summary>
        static bool dragging;

        public static void Run(TextReader input)
        {
            string line;
            // Reading stops at end of input, at a quit command, or once Engine.Quitting is set.
            while (!Engine.Quitting && (line = input.ReadLine()) != null)
            {
                // Text from # on is dropped: "click Canvas/btn_ok # close" runs as "click
                // Canvas/btn_ok".
                int hash = line.IndexOf('#');
                if (hash >= 0) line = line.Substring(0, hash);
                line = line.Trim();
                if (line.Length == 0) continue;
                Console.Out.WriteLine("> " + line);
                int sp = line.IndexOf(' ');
                string cmd = sp < 0 ? line : line.Substring(0, sp), rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
                if (cmd == "quit") return;
                // Only argument errors are caught and reported; any other exception from a command
                // leaves Run.
                try { Do(cmd, rest); }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is InvalidCastException || e is OverflowException) { Say("bad arguments: " + line); }
            }
        }

        static void Say(string s) => Console.Out.WriteLine(s);
        static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
        static string[] Words(string s, int n) => s.Split(new[] { ' ' }, n, StringSplitOptions.RemoveEmptyEntries);

        static void Do(string cmd, string rest)
        {
            string[] w;
            switch (cmd)
            {
                // Time counts as 30 frames a second: wait 0.5 runs 15 frames, wait 0.01 (0.3
                // frames) runs none.
                case "wait": Run((int)Math.Round(F(rest) * 30)); break;
                case "frames": Run(int.Parse(rest)); break;
                case "click": Click(rest); break;
                case "tap": Tap(rest); break;
                // The limit of 3 words keeps the path whole with spaces in it: "press 10 20
                // Canvas/My Button" gives the path "Canvas/My Button".
                case "press": w = Words(rest, 3); Press(new Vector2(F(w[0]), F(w[1])), w[2]); break;
                case "drag": w = Words(rest, 3); Drag(new Vector2(F(w[0]), F(w[1])), w[2]); break;
                case "release": Release(rest); break;
                case "axis": w = Words(rest, 2); Input.SetAxis(w[0], F(w[1])); break;
                case "mouse":
                    w = Words(rest, 3);
                    int b = int.Parse(w[0]);
                    Input.SetMouseButtonDown(b, new Vector3(F(w[1]), F(w[2]), 0));
                    Engine.NextFrame(() => Input.SetMouseButtonUp(b)); // up the frame after the down frame
                    break;
                case "gui": GUI.QueueButton(rest); break;
                case "type": GUI.QueueText(rest); break;
                case "event": KeyedEvent(rest); break;
                case "pause": Engine.SendApplicationPause(true); break;
                case "resume": Engine.SendApplicationPause(false); break;
                case "back": AndroidPlugin.BackKey(); break;
                case "show": Show(rest); break;
                default: Say("unknown command: " + cmd); break;
            }
        }

        static void Run(int frames)
        {
            // A count of 0 or less runs no frame; Engine.Quitting also stops the loop early.
            for (int i = 0; i < frames && !Engine.Quitting; i++) Engine.Frame();
        }

        // ---- finding objects ----
        static IEnumerable<GameObject> Active()
        {
            foreach (GameObject root in Engine.RootObjects())
                foreach (GameObject g in Tree(root)) yield return g;
        }
        static IEnumerable<GameObject> Tree(GameObject g)
        {
            // An inactive object's whole subtree is skipped. The walk is depth-first in hierarchy
            // order, which Down relies on for what is drawn above.
            if (!g.activeInHierarchy) yield break;
            yield return g;
            Transform t = g.transform;
            for (int i = 0; i < t.childCount; i++)
                foreach (GameObject c in Tree(t.GetChild(i).gameObject)) yield return c;
        }

        // the one active object whose hierarchy path ends with PATH's segments
        static GameObject Find(string path)
        {
            string[] parts = path.Trim('/').Split('/');
            var found = new List<GameObject>();
            foreach (GameObject g in Active())
            {
                Transform t = g.transform; int i = parts.Length - 1;
                // Segments match from the end upward through the parents, and slashes at either
                // end are trimmed, so "img_bg/btn_use" matches a btn_use under img_bg at any
                // depth.
                while (i >= 0 && t != null && Named(t, parts[i])) { t = t.parent; i--; }
                if (i < 0) found.Add(g);
            }
            // Two or more matches are refused, not resolved: null comes back and the caller does
            // nothing.
            if (found.Count == 1) return found[0];
            Say(found.Count == 0 ? "refused: no active object " + path : "refused: " + found.Count + " active objects match " + path);
            return null;
        }

        // A segment "name[N]" picks the Nth (from 0) active one of the same-named siblings, as in a list.
        static bool Named(Transform t, string part)
        {
            int b = part.EndsWith("]") ? part.LastIndexOf('[') : -1;
            if (b < 0) return t.gameObject.name == part;
            if (t.gameObject.name != part.Substring(0, b)) return false;
            // Only earlier active siblings of the same name count. For children item, label, item,
            // item, the last item counts two earlier ones and is item[2].
            int rank = 0;
            if (t.parent != null)
                for (int k = 0; t.parent.GetChild(k) != t; k++)
                {
                    GameObject o = t.parent.GetChild(k).gameObject;
                    if (o.activeInHierarchy && o.name == t.gameObject.name) rank++;
                }
            // The text in brackets must equal the rank exactly, so item[02] never matches.
            return part.Substring(b + 1, part.Length - b - 2) == rank.ToString();
        }

        static bool Touchable()
        {
            // PointerEventData is built on an EventSystem, so every touch is refused while none is
            // active.
            if (UnityEngine.Object.FindObjectsOfType<EventSystem>().Length > 0) return true;
            Say("refused: no active EventSystem");
            return false;
        }

        // ---- touches ----
        // a handler that is a component counts only while active and enabled
        static bool Live(object h) => !(h is Behaviour b) || b.isActiveAndEnabled;
        /// <summary>
        /// A handler that is no Behaviour has no enabled flag and always counts.
        /// </summary>
        static bool Handles<T>(GameObject g) => Array.Exists(g.GetComponents<T>(), h => Live(h));
        static GameObject HandlerUp<T>(GameObject g)
        {
            // Walks from g up to the root and returns the nearest object with a live handler of T,
            // or null.
            for (Transform t = g.transform; t != null; t = t.parent) if (Handles<T>(t.gameObject)) return t.gameObject;
            return null;
        }
        static bool Execute<T>(GameObject g, Action<T> call)
        {
            if (g == null) return false;
            bool any = false;
            foreach (T h in g.GetComponents<T>())
                if (Live(h))
                {
                    any = true;
                    // A handler's exception is logged and the other handlers still run; any stays
                    // true for the handler that threw.
                    try { call(h); } catch (Exception e) { Debug.LogException(e); }
                }
            return any;
        }

        // the screen point of an object: under an overlay canvas world units are screen pixels
        static Vector2 ScreenPoint(GameObject g)
        {
            var rt = g.transform as RectTransform;
            // The rect's centre is used, not its pivot: an unscaled 100x40 button with pivot (0,0)
            // at (200,300) is touched at (250,320).
            return rt != null ? (Vector2)rt.TransformPoint(rt.rect.center) : (Vector2)g.transform.position;
        }

        static void Click(string path)
        {
            GameObject g = Find(path);
            if (g == null || !Touchable()) return;
            // Press and release happen in one step at the object's centre, with no frame run
            // between them.
            bool taken = Down(g, ScreenPoint(g));
            Up();
            if (!taken) Say("nothing on " + path + " takes a touch");
        }

        // graphics that are no raycast target let the touch through to what holds them (a list cell to its list)
        static bool LetsThrough(GameObject g)
        {
            Graphic[] gs = g.GetComponents<Graphic>();
            // An object with no Graphic at all does not let the touch through, so the walk stops
            // at the first holder without one.
            return gs.Length > 0 && Array.TrueForAll(gs, gr => !gr.raycastTarget);
        }

        static bool Down(GameObject target, Vector2 at)
        {
            pointer = new PointerEventData(UnityEngine.Object.FindObjectOfType<EventSystem>()) { position = at, pressPosition = at };
            // a raycast filter drawn above the target (later in the hierarchy) that takes the point takes the touch
            GameObject hit = target;
            bool above = false;
            // Objects visited after the target in the depth-first walk count as drawn above it. Of
            // the filters there that contain the point, the last one wins.
            foreach (GameObject o in Active())
            {
                if (above && o.GetComponent<ICanvasRaycastFilter>() is ICanvasRaycastFilter f && f is Graphic gr && gr.isActiveAndEnabled && gr.raycastTarget
                    && RectTransformUtility.RectangleContainsScreenPoint(gr.rectTransform, at, null) && f.IsRaycastLocationValid(at, null)) hit = o;
                above |= o == target;
            }
            // The touch still goes ahead on the covering object, after the refusal is printed.
            if (hit != target) { Say("refused: " + hit.name + " lies over " + target.name); target = hit; }
            while (target.transform.parent != null && LetsThrough(target)) target = target.transform.parent.gameObject;
            pressTarget = target;
            dragging = false;
            pressed = HandlerUp<IPointerDownHandler>(target);
            Execute<IPointerDownHandler>(pressed, h => h.OnPointerDown(pointer));
            // With no down handler, the nearest click handler becomes pressed, so an object that
            // only handles clicks still gets OnPointerClick in Up.
            if (pressed == null) pressed = HandlerUp<IPointerClickHandler>(target);
            dragged = HandlerUp<IDragHandler>(target);
            Execute<IInitializePotentialDragHandler>(dragged, h => h.OnInitializePotentialDrag(pointer));
            // The result is true when something will react: a down, click or drag handler.
            return pressed != null || dragged != null;
        }

        static void Up()
        {
            PointerEventData p = pointer;
            Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(p));
            // The click goes only to the nearest click handler of the touched object. An object
            // that handles down but is not that handler gets no click, nor does a press that a
            // drag ended.
            if (pressed != null && pressed == HandlerUp<IPointerClickHandler>(pressTarget))
                Execute<IPointerClickHandler>(pressed, h => h.OnPointerClick(p));
            if (dragging) Execute<IEndDragHandler>(dragged, h => h.OnEndDrag(p));
            // Clearing every field makes Pressing refuse until the next press.
            pointer = null; pressTarget = pressed = dragged = null;
        }

        static void Press(Vector2 at, string path)
        {
            GameObject g = Find(path);
            if (g == null || !Touchable()) return;
            if (!Down(g, at)) Say("nothing on " + path + " takes a touch");
        }

        static bool Pressing(string path)
        {
            GameObject g = Find(path);
            if (g == null || !Touchable()) return false;
            // Only the object the touch resolved to counts. If a covering filter or a let-through
            // parent took the touch, drag and release must name that object.
            if (pointer != null && g == pressTarget) return true;
            Say("refused: no press on " + path);
            return false;
        }

        static void Drag(Vector2 delta, string path)
        {
            if (!Pressing(path)) return;
            // Deltas add up: two "drag 10 0" commands move the pointer 20 right of the press
            // point, and each OnDrag sees a delta of (10,0).
            pointer.delta = delta;
            pointer.position += delta;
            // Without a drag handler, a drag only moves the pointer.
            if (!dragging && dragged != null)
            {
                dragging = true;
                Execute<IBeginDragHandler>(dragged, h => h.OnBeginDrag(pointer));
                // a drag taken by another object ends the press: up, and no click
                if (pressed != dragged)
                {
                    Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(pointer));
                    pressed = null;
                }
            }
            // The first drag delivers OnDrag right after OnBeginDrag.
            if (dragging) Execute<IDragHandler>(dragged, h => h.OnDrag(pointer));
        }

        static void Release(string path)
        {
            if (Pressing(path)) Up();
        }

        // ---- inspector-wired button handlers ----
        static void Tap(string rest)
        {
            string[] w = Words(rest, 2);
            int dot = w[0].LastIndexOf('.');
            // For A.B.M the type is A.B and the method M. A word with no dot makes Substring
            // throw, which Run reports as bad arguments.
            string type = w[0].Substring(0, dot), method = w[0].Substring(dot + 1);
            var found = new List<Component>();
            foreach (GameObject g in Active())
                foreach (Component c in g.GetComponents<Component>())
                    if ((c.GetType().Name == type || c.GetType().FullName == type) && (!(c is Behaviour b) || b.enabled)) found.Add(c);
            if (found.Count != 1) { Say(found.Count == 0 ? "refused: no active " + type : "refused: " + found.Count + " active " + type + " components"); return; }
            // the main camera's script takes the plug-in's answers and the messages, no button's tap
            if (found[0] is MianCamera) { Say("refused: " + type + " is no button's target"); return; }
            if (!Touchable()) return;
            // Everything after the first word is one argument, spaces included, and only methods
            // with exactly that many parameters are taken.
            int argc = w.Length > 1 ? 1 : 0;
            // Methods are told apart only by parameter count; among same-named ones, Array.Find
            // takes the first that GetMethods returns.
            MethodInfo m = Array.Find(found[0].GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance),
                x => x.Name == method && x.GetParameters().Length == argc);
            if (m == null) { Say("refused: no public " + type + "." + method + " with " + argc + " argument(s)"); return; }
            object[] args = null;
            if (argc == 1)
            {
                Type pt = m.GetParameters()[0].ParameterType;
                // an object argument (the inspector's own button, a panel) is named by its PATH
                bool isObj = pt == typeof(GameObject) || typeof(Component).IsAssignableFrom(pt);
                GameObject arg = isObj ? Find(w[1]) : null;
                if (isObj && arg == null) return;
                // bool.Parse ignores case, Enum.Parse takes a member name or a number, and other
                // types are converted with the invariant culture, so 0.5 and not 0,5.
                args = new[] { isObj ? (pt == typeof(GameObject) ? arg : (object)arg.GetComponent(pt))
                    : pt == typeof(bool) ? bool.Parse(w[1]) : pt.IsEnum ? Enum.Parse(pt, w[1]) : Convert.ChangeType(w[1], pt, CultureInfo.InvariantCulture) };
            }
            try { m.Invoke(found[0], args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        static void KeyedEvent(string rest)
        {
            string[] w = Words(rest, 4);
            GameObject g = Find(w[0]);
            if (g == null) return;
            string s = "";
            int n = 0;
            // With three words, the third is the int when it parses and the string otherwise:
            // "event Boss attack 5" fires (attack, "", 5), "event Boss attack hit" fires (attack,
            // hit, 0).
            if (w.Length == 4) { s = w[2]; n = int.Parse(w[3]); }
            else if (w.Length == 3 && !int.TryParse(w[2], out n)) s = w[2];
            // Only handlers on the named object itself count, not on its parents.
            if (!Execute<IKeyedEventSource>(g, h => h.FireKeyedEvent(w[1], s, n))) Say("refused: no skeleton on " + w[0]);
        }

        // ---- show ----
        static void Show(string path)
        {
            // With a path, only that subtree prints, from depth 0; a bare show prints the scene
            // name and then every active root, indented one step.
            if (path.Length > 0) { GameObject g = Find(path); if (g != null) Show(g, 0); return; }
            Say("scene " + SceneManager.GetActiveScene().name);
            foreach (GameObject root in Engine.RootObjects()) if (root.activeInHierarchy) Show(root, 1);
        }

        static void Show(GameObject g, int depth)
        {
            string s = new string(' ', depth * 2) + g.name;
            foreach (Text t in g.GetComponents<Text>()) s += " text=\"" + t.text.Replace("\n", "\\n") + "\"";
            foreach (Image i in g.GetComponents<Image>())
            {
                s += " sprite=" + (i.sprite != null ? i.sprite.name : "null");
                // fill prints only when it is not 1, with up to three decimals: fill=0.25.
                if (i.fillAmount != 1) s += " fill=" + i.fillAmount.ToString("0.###", CultureInfo.InvariantCulture);
            }
            if (g.GetComponents<Button>().Length > 0) s += " button";
            // Only objects with a Rigidbody2D print their position, to two decimals.
            if (g.GetComponents<Rigidbody2D>().Length > 0) s += string.Format(CultureInfo.InvariantCulture, " at ({0:0.##}, {1:0.##})", g.transform.position.x, g.transform.position.y);
            Say(s);
            Transform tr = g.transform;
            for (int k = 0; k < tr.childCount; k++)
                if (tr.GetChild(k).gameObject.activeInHierarchy) Show(tr.GetChild(k).gameObject, depth + 1);
        }
    }
}
