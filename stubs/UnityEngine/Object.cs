// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject,
// Instantiate (deep copy), deferred Destroy, messages by reflection and serialized-reference placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool m_Destroyed;
        string m_Name = "";
        public string name
        {
            get => this is Component c && (object)c.m_Go != null ? c.m_Go.m_Name : m_Name;
            set { if (this is Component c && (object)c.m_Go != null) c.m_Go.m_Name = value; else m_Name = value; }
        }
        public static implicit operator bool(Object o) => (object)o != null && !o.m_Destroyed;
        public static bool operator ==(Object a, Object b) { bool an = !a, bn = !b; return an || bn ? an && bn : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object b ? this == b : o == null && !this;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().Name + ")";

        /// <summary>
        /// Unity also offers Destroy(obj, t) with a delay and DestroyImmediate, which are absent
        /// here; queued objects are removed at the end of EngineLoop.Step, after LateUpdate.
        /// </summary>
        public static void Destroy(Object o) { if (o) EngineLoop.s_Destroys.Add(o); }
        /// <summary>
        /// This does nothing, where Unity moves the object to a scene that survives scene loads;
        /// SceneManager here has no loading.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) { }

        /// <summary>
        /// Passing a Transform marks only the Transform as destroyed while its GameObject lives on,
        /// whereas Unity refuses to destroy a Transform and logs an error instead.
        /// </summary>
        internal static void Kill(Object o)
        {
            if (!o) return;
            if (o is GameObject go)
            {
                var all = new List<GameObject>();
                go.Collect(all, true);
                foreach (var g in all) foreach (var b in g.m_Comps.OfType<MonoBehaviour>()) b.Off();
                foreach (var g in all) foreach (var b in g.m_Comps.OfType<MonoBehaviour>().ToArray()) if (b.m_Awoken) b.Send("OnDestroy");
                go.transform.Detach();
                foreach (var g in all) { g.m_Destroyed = true; foreach (var c in g.m_Comps) c.m_Destroyed = true; }
            }
            else if (o is Component c && !(o is Transform))
            {
                if (c is MonoBehaviour b) { b.Off(); if (b.m_Awoken) b.Send("OnDestroy"); }
                c.m_Go.m_Comps.Remove(c);
                c.m_Destroyed = true;
            }
            else o.m_Destroyed = true;
        }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null, true);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            // Only GameObjects and Components can be copied here, and any other Object, such as a
            // ScriptableObject, fails the cast, although Unity's Instantiate also clones those.
            GameObject src = original as GameObject ?? ((Component)(object)original).m_Go;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Copier.Tree(src, map);
            copy.name = src.name + "(Clone)";
            copy.transform.SetParent(parent, worldPositionStays);
            copy.transform.RefreshTree();
            return (T)map[original];
        }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            var all = new List<GameObject>();
            foreach (var r in EngineLoop.roots.ToArray()) if (r.m_Active) r.Collect(all, false);
            return all.SelectMany(g => g.m_Comps).OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> m_Comps = new List<Component>();
        internal bool m_Active = true;
        [NonSerialized] internal bool m_Asset;
        public string tag = "Untagged";
        public int layer;

        /// <summary>
        /// Every GameObject gets a RectTransform as its first component, while Unity gives a new
        /// GameObject a plain Transform.
        /// </summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            var t = new RectTransform { m_Go = this };
            m_Comps.Add(t);
            EngineLoop.roots.Add(this);
            foreach (var c in components) AddComponent(c);
        }

        public Transform transform => (Transform)m_Comps[0];
        public GameObject gameObject => this;
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => m_Active && !m_Destroyed && (transform.m_Parent == null ? !m_Asset : transform.m_Parent.m_Go.activeInHierarchy);
        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            m_Active = value;
            transform.RefreshTree();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => Add(type, 0, true);
        internal Component Add(Type type, int depth, bool fill)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_Go = this;
            m_Comps.Add(c);
            if (fill) Placeholders.Fill(c, depth);
            if (c is MonoBehaviour b) b.Refresh();
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type t) => m_Comps.FirstOrDefault(c => t.IsInstanceOfType(c));
        public T[] GetComponents<T>() => m_Comps.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var all = new List<GameObject>();
            if (includeInactive || activeInHierarchy) Collect(all, includeInactive);
            return all.SelectMany(g => g.m_Comps).OfType<T>().ToArray();
        }
        internal void Collect(List<GameObject> list, bool includeInactive)
        {
            list.Add(this);
            foreach (var ch in transform.m_Children.ToArray())
                if (includeInactive || ch.m_Go.m_Active) ch.m_Go.Collect(list, includeInactive);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_Go;
        public GameObject gameObject => m_Go;
        public Transform transform => m_Go.transform;
        public bool CompareTag(string t) => m_Go.tag == t;
        public T GetComponent<T>() => m_Go.GetComponent<T>();
        public T[] GetComponents<T>() => m_Go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_Go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_Go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set { m_Enabled = value; (this as MonoBehaviour)?.Refresh(); } }
        public bool isActiveAndEnabled => m_Enabled && m_Go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken, m_On, m_Started;

        internal void Refresh()
        {
            if (m_Destroyed || !m_Go.activeInHierarchy) { Off(); return; }
            if (!m_Awoken) { m_Awoken = true; Send("Awake"); }
            if (!m_Destroyed && enabled && !m_On && m_Go.activeInHierarchy) { m_On = true; Send("OnEnable"); }
            else if (!enabled) Off();
        }
        internal void Off() { if (m_On) { m_On = false; Send("OnDisable"); } }

        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        internal void Send(string msg, object arg = null)
        {
            var key = (GetType(), msg);
            if (!s_Methods.TryGetValue(key, out var m))
            {
                for (var t = GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == msg && x.GetParameters().Length <= 1);
                s_Methods[key] = m;
            }
            if (m == null) return;
            try { m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }

    public class ScriptableObject : Object { }

    static class Copier
    {
        internal static bool IsEngine(Type t) => t.Assembly == typeof(Object).Assembly;
        internal static bool Serialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) &&
            (IsEngine(f.DeclaringType) || f.IsPublic || f.IsDefined(typeof(SerializeField)));
        internal static IEnumerable<FieldInfo> All(Type t)
        {
            for (; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) yield return f;
        }

        internal static GameObject Tree(GameObject src, Dictionary<object, object> map)
        {
            var pairs = new List<(object, object)>();
            GameObject copy = Make(src, null, map, pairs);
            foreach (var (a, b) in pairs) Fields(a, b, map);
            return copy;
        }
        static GameObject Make(GameObject src, Transform parent, Dictionary<object, object> map, List<(object, object)> pairs)
        {
            var g = new GameObject(src.name);
            if (parent != null) { EngineLoop.roots.Remove(g); g.transform.m_Parent = parent; parent.m_Children.Add(g.transform); }
            map[src] = g; map[src.transform] = g.transform;
            pairs.Add((src, g)); pairs.Add((src.transform, g.transform));
            foreach (var c in src.m_Comps.Skip(1))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_Go = g; g.m_Comps.Add(n); map[c] = n; pairs.Add((c, n));
            }
            foreach (var ch in src.transform.m_Children) Make(ch.m_Go, g.transform, map, pairs);
            return g;
        }

        internal static void Fields(object a, object b, Dictionary<object, object> map)
        {
            foreach (var f in All(a.GetType()))
            {
                object v = f.GetValue(a);
                if (Value(v, f.FieldType, map, out object nv)) f.SetValue(b, nv);
            }
        }
        static bool Value(object v, Type t, Dictionary<object, object> map, out object r)
        {
            r = v;
            if (v == null || v is string || v.GetType().IsValueType) return true;
            if (v is Object o) { if (map.TryGetValue(o, out var m)) r = m; return true; }
            if (v is UnityEngine.Events.UnityEventBase) { r = Activator.CreateInstance(v.GetType()); return true; }
            if (v is Array arr)
            {
                var et = arr.GetType().GetElementType();
                var na = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++) if (Value(arr.GetValue(i), et, map, out var e)) na.SetValue(e, i);
                r = na; return true;
            }
            var vt = v.GetType();
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = vt.GetGenericArguments()[0];
                var nl = (IList)Activator.CreateInstance(vt);
                foreach (var e in (IList)v) nl.Add(Value(e, et, map, out var ne) ? ne : null);
                r = nl; return true;
            }
            if (vt.IsDefined(typeof(SerializableAttribute)) && !typeof(Delegate).IsAssignableFrom(vt) && vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                r = Activator.CreateInstance(vt, true);
                Fields(v, r, map);
                return true;
            }
            return false;
        }
    }

    static class Placeholders
    {
        const int MaxDepth = 4;
        /// <summary>
        /// Unity leaves an unassigned serialized reference null. Here, a null GameObject or
        /// Component field in game code, up to four levels deep, gets a new child GameObject named
        /// after the field, and other non-abstract Object types with a parameterless constructor
        /// get a fresh instance. Null arrays and lists become empty ones, as Unity's serializer
        /// also does.
        /// </summary>
        internal static void Fill(Component c, int depth)
        {
            foreach (var f in Copier.All(c.GetType()))
            {
                if (Copier.IsEngine(f.DeclaringType)) continue;
                Type t = f.FieldType;
                object v = f.GetValue(c);
                if (typeof(Object).IsAssignableFrom(t))
                {
                    if ((Object)v || depth >= MaxDepth || t.IsAbstract) continue;
                    object nv = null;
                    if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
                    {
                        var g = new GameObject(f.Name);
                        g.transform.SetParent(c.transform, false);
                        nv = t == typeof(GameObject) ? g : (object)g.Add(t, depth + 1, true);
                    }
                    else if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    {
                        var o = (Object)Activator.CreateInstance(t, true);
                        o.name = f.Name;
                        nv = o;
                    }
                    if (nv != null) f.SetValue(c, nv);
                }
                else if (v == null && t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if (v == null && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
            }
        }
    }
}
