using System;
using System.Collections.Generic;

namespace Ixberex
{
    public delegate void OnEvent(int key, params object[] param);

    /// <summary>
    /// Listeners are kept by the int value of their key, so keys of different enums must not share
    /// values.
    /// </summary>
    public class EventSystem
    {
        private Dictionary<int, List<OnEvent>> m_AllListenerMap = new Dictionary<int, List<OnEvent>>();

        public bool Register<T>(T key, OnEvent fun) where T : IConvertible
        {
            int kv = Convert.ToInt32(key);
            List<OnEvent> list;
            if (!m_AllListenerMap.TryGetValue(kv, out list))
            {
                list = new List<OnEvent>();
                m_AllListenerMap.Add(kv, list);
            }
            if (list.Contains(fun))
            {
                return false;
            }
            list.Add(fun);
            return true;
        }

        public void UnRegister<T>(T key, OnEvent fun) where T : IConvertible
        {
            List<OnEvent> list;
            if (m_AllListenerMap.TryGetValue(Convert.ToInt32(key), out list))
            {
                list.Remove(fun);
            }
        }

        /// <summary>
        /// Listeners run in registration order; ones added or removed meanwhile take effect from the
        /// next send.
        /// </summary>
        public bool Send<T>(T key, params object[] param) where T : IConvertible
        {
            int kv = Convert.ToInt32(key);
            List<OnEvent> list;
            if (!m_AllListenerMap.TryGetValue(kv, out list) || list.Count == 0)
            {
                return false;
            }
            foreach (OnEvent fun in list.ToArray())
            {
                fun(kv, param);
            }
            return true;
        }
    }

    public enum EngineEventID
    {
        OnApplicationPauseChange = 10000,
        OnApplicationFocusChange,
        OnApplicationQuit,
    }

    public enum SDKEventID
    {
        OnMixViewViewClicked = 11000,
    }
}
