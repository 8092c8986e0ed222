/*
 * Keyboard input, polled once per frame: each registered key calls its end action on the frame it
 * is released. Only the key and the end action are kept from a registration.
 */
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

    public class KeyboardInputter : IInputter
    {
        private class KeyCodeMonitor
        {
            public KeyCode keyCode;
            public Action onEnd;
        }

        private List<KeyCodeMonitor> m_Monitors = new List<KeyCodeMonitor>();

        public void RegisterKeyCodeMonitor(KeyCode keyCode, Action onBegin, Action onEnd, Action onPress)
        {
            KeyCodeMonitor monitor = new KeyCodeMonitor();
            monitor.keyCode = keyCode;
            monitor.onEnd = onEnd;
            // Registering the same key twice adds a second monitor, so both end actions run on
            // release.
            m_Monitors.Add(monitor);
        }

        public void LateUpdate()
        {
            foreach (KeyCodeMonitor monitor in m_Monitors)
            {
                if (Input.GetKeyUp(monitor.keyCode))
                {
                    // Called without a null check, so every monitor needs a non-null end action.
                    monitor.onEnd();
                }
            }
        }
    }
}
