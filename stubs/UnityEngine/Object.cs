// Stand-in for Unity's Object (UnityEngine): identity, "destroyed == null", Instantiate (hierarchy copy), Destroy,
// DontDestroyOnLoad, FindObjectOfType; plus the inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal int id = ++nextId;
        internal bool destroyed;
        string objName = "";

        public virtual string name { get => objName; set => objName = value; }
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object o) => o is Object b ? this == b : o == null && destroyed;
        public override int GetHashCode() => id;

        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o == null);

        internal Object RawClone() => (Object)MemberwiseClone();

        // ---- Instantiate ----
        public static Object Instantiate(Object original) => Clone(original);
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original);

        static Object Clone(Object original)
        {
            if (original == null) throw new ArgumentException("Instantiate: no object to copy");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {   // an asset: a plain copy
                Object copy = original.RawClone();
                copy.id = ++nextId;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var objs = new List<GameObject>(src.Tree());
            foreach (GameObject g in objs)
            {
                GameObject c = (GameObject)g.RawClone();
                c.id = ++nextId;
                map[g] = c;
                foreach (Component k in g.components)
                {
                    // Each component and object is copied field by field here, private and
                    // unserialised fields included, while Unity's Instantiate copies only
                    // serialised fields and leaves the others at their initial values.
                    Component kc = (Component)k.RawClone();
                    kc.id = ++nextId;
                    map[k] = kc;
                }
            }
            var done = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            foreach (object o in new List<object>(map.Values)) Remap(o, map, done);
            GameObject root = (GameObject)map[src];
            bool template = Engine.BuildingPrefab;  // copies made by a prefab builder belong to the template
            foreach (GameObject g in objs)
            {
                var c = (GameObject)map[g];
                c.template = template;
                foreach (Component k in c.components)
                {
                    k.ResetRuntime();
                    if (k is MonoBehaviour mb && !template) Engine.Register(mb);
                }
            }
            root.name = src.name + "(Clone)";
            root.tr.parentT = null;
            Engine.AddRoot(root);
            if (!Engine.Building) Engine.AwakeTree(root);
            return map[original] as Object;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        internal static FieldInfo[] AllFields(Type t)
        {
            if (fieldCache.TryGetValue(t, out var fs)) return fs;
            var l = new List<FieldInfo>();
            for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
                foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    l.Add(f);
            return fieldCache[t] = l.ToArray();
        }

        // re-points references into the copied hierarchy; arrays, lists and serializable/library objects are copied
        static void Remap(object o, Dictionary<object, object> map, Dictionary<object, object> done)
        {
            foreach (FieldInfo f in AllFields(o.GetType()))
            {
                if (f.FieldType.IsPrimitive || f.FieldType.IsEnum || f.FieldType == typeof(string)) continue;
                object v = f.GetValue(o);
                object n = Copy(v, map, done);
                if (!ReferenceEquals(n, v) || f.FieldType.IsValueType) f.SetValue(o, n);
            }
        }

        static object Copy(object v, Dictionary<object, object> map, Dictionary<object, object> done)
        {
            if (v == null || v is string || v is Type || v is MemberInfo) return v;
            if (map.TryGetValue(v, out object m)) return m;
            if (v is Object) return v;
            if (done.TryGetValue(v, out object d)) return d;
            Type t = v.GetType();
            if (v is Delegate del)
            {
                if (del.GetInvocationList().Length != 1 || del.Target == null || !map.TryGetValue(del.Target, out object nt)) return v;
                return done[v] = Delegate.CreateDelegate(t, nt, del.Method);
            }
            if (v is Array a)
            {
                if (t.GetElementType().IsPrimitive) return done[v] = a.Clone();
                Array na = (Array)a.Clone();
                done[v] = na;
                for (int i = 0; i < na.Length; i++) na.SetValue(Copy(a.GetValue(i), map, done), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList nl = (IList)Activator.CreateInstance(t);
                done[v] = nl;
                foreach (object e in (IList)v) nl.Add(Copy(e, map, done));
                return nl;
            }
            if (t.IsValueType)
            {
                if (t.IsPrimitive || t.Assembly == typeof(Object).Assembly && t.Namespace == "UnityEngine" && !t.IsGenericType) return v;
                object boxed = v; // copy struct fields (it is already a boxed copy)
                Remap(boxed, map, done);
                return boxed;
            }
            if (Serial(t))
            {
                object c = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
                done[v] = c;
                Remap(c, map, done);
                return c;
            }
            // A reference to a class that is not marked Serializable is shared between the
            // original and the copy here, while Unity does not serialise such a field, so its copy
            // keeps the field's initial value.
            return v;
        }

        // a class the engine serialises by value: [Serializable] on it or a base, outside the runtime library
        internal static bool Serial(Type t)
        {
            for (Type b = t; b != null && b.Assembly != typeof(object).Assembly; b = b.BaseType)
                if (b.IsDefined(typeof(SerializableAttribute), false)) return true;
            return false;
        }

        // ---- Destroy ----
        public static void Destroy(Object obj) => Destroy(obj, 0);
        public static void Destroy(Object obj, float t) { if (obj != null) Engine.ScheduleDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (obj != null) Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.gameObject;
            // This stub marks the root of any object's hierarchy, while Unity applies
            // DontDestroyOnLoad only to root objects and only warns when given a child.
            if (g != null) g.transform.root.gameObject.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object { var a = FindObjectsOfType<T>(); return a.Length > 0 ? a[0] : null; }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            Type t = typeof(T);
            var r = new List<Object>();
            foreach (GameObject root in Engine.RootObjects())
                foreach (GameObject g in root.Tree())
                {
                    if (!g.activeInHierarchy) continue;
                    if (t.IsInstanceOfType(g)) r.Add(g);
                    foreach (Component c in g.components)
                        if (t.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) r.Add(c);
                }
            return r.ConvertAll(o => (T)o).ToArray();
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    /// <summary>
    /// The min and max arguments are discarded here, while Unity's RangeAttribute keeps them as
    /// public fields; TooltipAttribute below likewise drops the tooltip text that Unity keeps.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
}
