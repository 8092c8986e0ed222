/*
 * Trigger that listens for task-added events between Start and Stop and reports each one to its
 * listener. Because isReady always returns false, every event reports false and no event clears
 * the listener. SetParam parses its first parameter's text as an int task id.
 */
using System;
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
    public class TaskStartTrigger : ITrigger
    {
		int m_NeedTaskId;

		protected System.Action<bool, ITrigger> m_Listener;

		public bool isReady
        {
            get
            {
				return false;
            }
        }
		
		public void SetParam(object[] param)
		{
			m_NeedTaskId = int.Parse(param[0].ToString());
		}

		public void Start(Action<bool, ITrigger> listener)
		{
			m_Listener = listener;
			TSingleton<EventSystem>.S.Register<EventID>(EventID.OnTaskAdd, OnEventListerner);
		}

		public void Stop()
		{
			m_Listener = null;
			TSingleton<EventSystem>.S.UnRegister<EventID>(EventID.OnTaskAdd, OnEventListerner);
		}

		void OnEventListerner(int key, params object[] args)
		{
			// Events after Stop, or after the listener was cleared, are ignored.
			if (null == m_Listener) return;

			if (this.isReady)
			{
				m_Listener(true, this);
				m_Listener = null;
			}
			else
				m_Listener.Invoke(false, this);
		}
	}
}
