// Stand-in for Unity's GameObject (UnityEngine): components, tag/layer, active state, placeholders, Find and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal Transform tr;
        public bool isPlaceholder;
        internal bool template, keep;
        bool active = true;
        string tagName = "Untagged";
        public int layer;

        public GameObject(string name, params Type[] components) : this(name, (Transform)null)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, Transform parent)
        {
            this.name = name;
            isPlaceholder = parent != null ? parent.gameObject.isPlaceholder : Engine.Building;
            template = parent != null ? parent.gameObject.template : Engine.BuildingPrefab;
            tr = isPlaceholder ? new RectTransform() : new Transform();  // placeholders may be UI: the code casts them
            tr.go = this;
            components.Add(tr);
            if (parent != null) { tr.parentT = parent; parent.children.Add(tr); }
            else Engine.AddRoot(this);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is taken as a tag here, while Unity throws when the tag is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get => tagName; set => tagName = value; }
        public bool CompareTag(string t) => tagName == t;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (tr.parentT == null || tr.parentT.gameObject.activeInHierarchy);
        public void SetActive(bool value)
        {
            if (value == active || destroyed) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
        }

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (Transform c in tr.children.ToArray())
                foreach (GameObject g in c.gameObject.Tree()) yield return g;
        }

        internal static bool IsEngineType(Type t) => t.Assembly == typeof(GameObject).Assembly;
        internal static bool CanAdd(Type t) => IsEngineType(t) && !t.IsAbstract && !t.IsInterface && typeof(Component).IsAssignableFrom(t)
            && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform);

        public Component GetComponent(Type t)
        {
            foreach (Component c in components) if (t.IsInstanceOfType(c)) return c;
            // When no component matches, a placeholder object creates and returns one of any
            // addable engine type or game type. Unity returns null there instead.
            return isPlaceholder && CanAdd(t) ? AddComponent(t) : null;
        }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>()
        {
            var l = new List<T>();
            foreach (Component c in components) if (c is T x) l.Add(x);
            return l.ToArray();
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (GameObject g in Tree())
            {
                if (!includeInactive && !g.activeInHierarchy) continue;
                foreach (Component c in g.components) if (c is T x) return x;
            }
            // When nothing in the tree matches, a placeholder creates the component on this object
            // itself. Unity returns null.
            return isPlaceholder && CanAdd(typeof(T)) ? (T)(object)AddComponent(typeof(T)) : default;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var l = new List<T>();
            foreach (GameObject g in Tree())
                if (includeInactive || g.activeInHierarchy)
                    foreach (Component c in g.components) if (c is T x) l.Add(x);
            return l.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t != null; t = t.parentT)
                if (t.gameObject.activeInHierarchy) foreach (Component c in t.gameObject.components) if (c is T x) return x;
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t)
        {
            if (typeof(Transform).IsAssignableFrom(t))
            {
                if (t.IsInstanceOfType(tr)) return tr;
                var n = (Transform)Activator.CreateInstance(t, true);
                tr.MoveTo(n);
                return n;
            }
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb && !template) Engine.Register(mb);
            if (isPlaceholder && !IsEngineType(t)) Engine.Fill(c);
            if (!template && !Engine.Building && c is MonoBehaviour m && activeInHierarchy) Engine.AwakeOne(m);
            return c;
        }

        public void SendMessage(string methodName, object value = null) => Engine.Send(new[] { this }, methodName, value);
        public void BroadcastMessage(string methodName, object value = null) => Engine.Send(new List<GameObject>(Tree()), methodName, value);

        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject root in Engine.RootObjects())
                foreach (GameObject g in root.Tree())
                {
                    if (!g.activeInHierarchy) continue;
                    Transform t = g.tr; int i = parts.Length - 1;
                    while (i >= 0 && t != null && t.gameObject.name == parts[i]) { t = t.parentT; i--; }
                    if (i < 0 && (!rooted || t == null)) return g;
                }
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var l = new List<GameObject>();
            foreach (GameObject root in Engine.RootObjects())
                foreach (GameObject g in root.Tree()) if (g.activeInHierarchy && g.tagName == tag) l.Add(g);
            return l.ToArray();
        }
    }
}
