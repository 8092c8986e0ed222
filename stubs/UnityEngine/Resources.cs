// Stand-in for the Unity engine: Resources.Load over <dataPath>/Resources (prefab/asset descriptions in
// <path>.json, text assets in .txt/.bytes, blank placeholders for sprites and audio), TextAsset, Sprite, AudioClip.
// A reference field's {"prefab": {...}} is a prefab asset of its own, outside the tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using LitJson;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
        public byte[] bytes { get; internal set; }
    }
    public class Sprite : Object { }
    /// <summary>
    /// length is always one second here, unlike Unity, where it is the clip's real play time.
    /// </summary>
    public class AudioClip : Object { public float length => 1f; }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> s_Cache = new Dictionary<(string, Type), Object>();

        /// <summary>
        /// With no type given, a path with no .json description gives only a TextAsset from a text
        /// file, or null; unlike Unity, it never returns a sprite or audio clip this way.
        /// </summary>
        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        static Object Load(string path, Type type)
        {
            if (s_Cache.TryGetValue((path, type), out var cached) && cached) return cached;
            string file = Path.Combine(Application.dataPath, "Resources", path);
            Object r = null;
            bool text = typeof(TextAsset).IsAssignableFrom(type);
            if (!text && File.Exists(file + ".json"))
            {
                r = Prefab.Build(JsonMapper.ToObject(File.ReadAllText(file + ".json")), Path.GetFileName(path));
                if (r is GameObject g && typeof(Component).IsAssignableFrom(type)) r = g.GetComponent(type);
            }
            else if (text || type == typeof(Object))
            {
                string f = new[] { ".txt", ".bytes", ".json" }.Select(e => file + e).FirstOrDefault(File.Exists);
                if (f != null) r = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(f), bytes = File.ReadAllBytes(f) };
            }
            else if (!typeof(GameObject).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                // A non-abstract asset type other than text, GameObject or Component is created
                // blank even when no file exists at the path; in Unity, Resources.Load returns
                // null when nothing is found there.
                r = (Object)Activator.CreateInstance(type, true);
                r.name = Path.GetFileName(path);
            }
            if (r) s_Cache[(path, type)] = r;
            return r;
        }
        internal static void Reset() => s_Cache.Clear();
    }

    static class Prefab
    {
        class Ctx { public GameObject root; public List<Action> refs = new List<Action>(); }

        internal static Type FindType(string name) =>
            AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
            ?? throw new Exception("Resources: unknown script " + name);

        internal static Object Build(JsonData d, string name)
        {
            if (d.Keys.Contains("script") && d["script"].IsString && typeof(ScriptableObject).IsAssignableFrom(FindType((string)d["script"])))
            {
                var so = (Object)Activator.CreateInstance(FindType((string)d["script"]), true);
                so.name = name;
                if (d.Keys.Contains("fields")) foreach (var k in d["fields"].Keys) Set(so, k, d["fields"][k], null, null);
                return so;
            }
            var go = new GameObject(name);
            go.transform.Detach();
            go.m_Asset = true;
            var ctx = new Ctx { root = go };
            Into(go, d, ctx);
            foreach (var a in ctx.refs) a();
            var all = new List<GameObject>();
            go.Collect(all, true);
            foreach (var c in all.SelectMany(g => g.m_Comps).Where(c => !Copier.IsEngine(c.GetType())).ToList()) Placeholders.Fill(c, 0);
            return go;
        }

        static void Into(GameObject go, JsonData d, Ctx ctx)
        {
            var keys = d.Keys;
            if (keys.Contains("name")) go.name = (string)d["name"];
            if (keys.Contains("tag")) go.tag = (string)d["tag"];
            if (keys.Contains("active")) go.m_Active = (bool)d["active"];
            if (keys.Contains("script"))
            {
                var s = d["script"];
                foreach (var n in s.IsArray ? s.Cast<JsonData>().Select(x => (string)x) : new[] { (string)s })
                    if (go.GetComponent(FindType(n)) == null) go.Add(FindType(n), 0, false);
            }
            if (keys.Contains("children"))
                foreach (JsonData c in d["children"])
                {
                    var ch = new GameObject(c.Keys.Contains("name") ? (string)c["name"] : "GameObject");
                    ch.transform.SetParent(go.transform, false);
                    Into(ch, c, ctx);
                }
            if (keys.Contains("fields"))
                foreach (var k in d["fields"].Keys)
                {
                    var comps = go.m_Comps.Skip(1).Concat(go.m_Comps.Take(1)).Cast<object>().Append(go);
                    var target = comps.FirstOrDefault(c => Member(c.GetType(), k) != null);
                    if (target == null) throw new Exception("Resources: no field " + k + " on " + go.name);
                    Set(target, k, d["fields"][k], go, ctx);
                }
        }

        static MemberInfo Member(Type t, string n)
        {
            for (; t != null; t = t.BaseType)
            {
                var m = (MemberInfo)t.GetField(n, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    ?? t.GetProperty(n, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (m is PropertyInfo p && !p.CanWrite) m = null;
                if (m != null) return m;
            }
            return null;
        }

        static void Set(object target, string k, JsonData v, GameObject owner, Ctx ctx)
        {
            var m = Member(target.GetType(), k);
            Type t = m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType;
            Action<object> set = x => { if (m is FieldInfo fi) fi.SetValue(target, x); else ((PropertyInfo)m).SetValue(target, x); };
            if (v != null && v.IsString && ((string)v).StartsWith("@") && typeof(Object).IsAssignableFrom(t))
                ctx.refs.Add(() => set(Ref(ctx.root.transform.Find(((string)v).Substring(1)), t, (string)v)));
            else set(Convert(v, t, k, owner, ctx));
        }

        static object Ref(Transform tr, Type t, string p)
        {
            if (tr == null) throw new Exception("Resources: no object " + p);
            return t == typeof(GameObject) ? tr.m_Go : (object)tr.m_Go.GetComponent(t);
        }

        static object Convert(JsonData v, Type t, string name, GameObject owner, Ctx ctx)
        {
            if (v == null) return null;
            if (t == typeof(string)) return v.IsString ? (string)v : v.ToJson();
            if (t.IsEnum) return v.IsString ? Enum.Parse(t, (string)v) : Enum.ToObject(t, (int)v);
            if (t.IsPrimitive || t == typeof(decimal))
                return System.Convert.ChangeType(v.IsBoolean ? (bool)v : v.IsDouble ? (double)v : v.IsLong ? (long)v : v.IsInt ? (int)v : (object)double.Parse((string)v, System.Globalization.CultureInfo.InvariantCulture), t, System.Globalization.CultureInfo.InvariantCulture);
            if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color))
            {
                float[] a = v.Cast<JsonData>().Select(x => (float)(double)Convert(x, typeof(double), name, owner, ctx)).ToArray();
                float At(int i, float def) => i < a.Length ? a[i] : def;
                if (t == typeof(Color)) return new Color(At(0, 0), At(1, 0), At(2, 0), At(3, 1));
                return t == typeof(Vector2) ? (object)new Vector2(At(0, 0), At(1, 0)) : new Vector3(At(0, 0), At(1, 0), At(2, 0));
            }
            if (v.IsArray)
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = v.Cast<JsonData>().Select(x => Convert(x, et, name, owner, ctx)).ToList();
                if (t.IsArray) { var arr = Array.CreateInstance(et, items.Count); for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i); return arr; }
                var l = (IList)Activator.CreateInstance(t);
                foreach (var x in items) l.Add(x);
                return l;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(t)) return Build(v, name);
            if ((t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) && v.Keys.Contains("prefab"))
            {
                var p = (GameObject)Build(v["prefab"], name);
                return t == typeof(GameObject) ? p : (object)p.GetComponent(t);
            }
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                var ch = new GameObject(name);
                ch.transform.SetParent(owner.transform, false);
                Into(ch, v, ctx);
                if (t == typeof(GameObject)) return ch;
                return (object)ch.GetComponent(t) ?? ch.Add(t, 0, false);
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                var o = (Object)Activator.CreateInstance(t, true);
                o.name = v.IsString ? (string)v : name;
                return o;
            }
            var r = Activator.CreateInstance(t, true);
            foreach (var k in v.Keys) Set(r, k, v[k], owner, ctx);
            return r;
        }
    }
}
