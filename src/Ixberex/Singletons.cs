/*
 * Lazy singletons: TSingleton builds a plain T on the first read of S. TMonoSingleton creates a
 * GameObject named after T that is kept across scene loads, adds T to it and calls OnSingletonInit
 * once before returning it, so overrides can set up state there. MonoSingleton only holds a shared
 * static flag.
 */
using UnityEngine;

namespace Ixberex
{
    public class TSingleton<T> where T : class, new()
    {
        private static T m_Instance;

        public static T S
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new T();
                }
                return m_Instance;
            }
        }
    }

    public class TMonoSingleton<T> : MonoBehaviour where T : TMonoSingleton<T>
    {
        private static T m_Instance;

        public static T S
        {
            get
            {
                if (m_Instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    m_Instance = go.AddComponent<T>();
                    m_Instance.OnSingletonInit();
                }
                return m_Instance;
            }
        }

        public virtual void OnSingletonInit()
        {
        }

        protected virtual void OnDestroy()
        {
            // Only the registered instance clears the field, so the next read of S builds a fresh
            // one.
            if (m_Instance == this)
            {
                m_Instance = null;
            }
        }
    }

    public static class MonoSingleton
    {
        public static bool isApplicationQuit;
    }
}
