/*
 * ResMgr loads each resource once through Resources.Load and caches it under its type name plus
 * the requested name. ResLoader is a thin wrapper that can queue names and load them in one batch,
 * and ResHolder keeps one loader for resources it holds. Loads are synchronous, and a missing
 * resource is logged and returned as null without being cached.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Loads resources once and keeps them. A name with the "Resources/" prefix, or a plain name,
    /// is a path under a Resources folder.
    /// </summary>
    public class ResMgr : TMonoSingleton<ResMgr>
    {
        private const string RESOURCES_PREFIX = "Resources/";
        private Dictionary<string, Object> m_ResMap = new Dictionary<string, Object>();

        public void InitResMgr()
        {
            m_ResMap.Clear();
            Log.i("InitResMgr");
        }

        internal T Load<T>(string name) where T : Object
        {
            // The type is part of the key, so the same path loaded as Texture2D and as Sprite
            // gives two cache entries.
            string key = typeof(T).Name + ":" + name;
            Object res;
            // The res == null test also catches cached objects that Unity has since destroyed;
            // those are then loaded again.
            if (!m_ResMap.TryGetValue(key, out res) || res == null)
            {
                // "Resources/UI/Icon" and "UI/Icon" load the same asset, but they get separate
                // cache keys.
                string path = name.StartsWith(RESOURCES_PREFIX) ? name.Substring(RESOURCES_PREFIX.Length) : name;
                res = Resources.Load<T>(path);
                if (res == null)
                {
                    Log.w("Res not found: {0}", name);
                    return null;
                }
                m_ResMap[key] = res;
            }
            return res as T;
        }
    }

    public class ResLoader
    {
        private List<string> m_WaitLoadList = new List<string>();

        public static ResLoader Allocate(string name)
        {
            // Each call returns a new loader with an empty queue.
            return new ResLoader();
        }

        public void Add2Load(string name)
        {
            m_WaitLoadList.Add(name);
        }

        public void LoadSync()
        {
            // Queued names are loaded into the ResMgr cache and the queue is then emptied; the
            // loaded objects are not returned.
            foreach (string name in m_WaitLoadList.ToArray())
            {
                LoadSync(name);
            }
            m_WaitLoadList.Clear();
        }

        public Object LoadSync(string name)
        {
            // Loading as Object finds any asset at the path but caches it under the Object key,
            // apart from typed loads of the same name.
            return LoadSync<Object>(name);
        }

        public T LoadSync<T>(string name) where T : Object
        {
            return TMonoSingleton<ResMgr>.S.Load<T>(name);
        }
    }

    /// <summary>
    /// Keeps resources that stay loaded for the whole run.
    /// </summary>
    public class ResHolder
    {
        private ResLoader m_Loader = ResLoader.Allocate("ResHolder");

        public ResLoader loader
        {
            get { return m_Loader; }
        }

        public void AddRes(string name)
        {
            m_Loader.Add2Load(name);
        }
    }
}
