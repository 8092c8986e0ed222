using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
    public interface IInputter
    {
        void LateUpdate();
        void RegisterKeyCodeMonitor(KeyCode keyCode, Action onBegin, Action onEnd, Action onPress);
    }

    /// <summary>
    /// Polled once a frame: onBegin on the frame a key goes down, onPress on every frame it is
    /// held, onEnd on the frame it is released.
    /// </summary>
    public class KeyboardInputter : IInputter
    {
        private class KeyCodeMonitor
        {
            public KeyCode keyCode;
            public Action onBegin;
            public Action onEnd;
            public Action onPress;
        }

        private List<KeyCodeMonitor> m_Monitors = new List<KeyCodeMonitor>();

        public void RegisterKeyCodeMonitor(KeyCode keyCode, Action onBegin, Action onEnd, Action onPress)
        {
            KeyCodeMonitor monitor = new KeyCodeMonitor();
            monitor.keyCode = keyCode;
            monitor.onBegin = onBegin;
            monitor.onEnd = onEnd;
            monitor.onPress = onPress;
            m_Monitors.Add(monitor);
        }

        public void LateUpdate()
        {
            foreach (KeyCodeMonitor monitor in m_Monitors)
            {
                if (monitor.onBegin != null && Input.GetKeyDown(monitor.keyCode))
                {
                    monitor.onBegin();
                }
                if (monitor.onPress != null && Input.GetKey(monitor.keyCode))
                {
                    monitor.onPress();
                }
                if (monitor.onEnd != null && Input.GetKeyUp(monitor.keyCode))
                {
                    monitor.onEnd();
                }
            }
        }
    }
}
