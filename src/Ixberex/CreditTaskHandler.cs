/*
 * Counts progress for one task recorder by listening for task trigger events. RegisterHandler
 * stores the recorder and subscribes. Each matching event adds to the recorder and broadcasts a
 * checked event carrying it. The play-time subclass also posts a timer whose callback raises a
 * trigger with its own task type, or cancels the timer once the recorder is completed.
 */
using System;

namespace Ixberex
{
	[Obsolete("Use CreditTaskHandler instead.")]
	public class CreditAchievementHandler{}

	public class CreditTaskHandler
	{
		protected CreditTaskRecorder m_Recorder;
		protected virtual void RegisterEvent()
		{
			TSingleton<EventSystem>.S.Register (CreditEventID.OnCreditTaskTrigger, OnEventTrigger);
		}

		protected virtual void UnRegisterEvent()
		{
			TSingleton<EventSystem>.S.UnRegister (CreditEventID.OnCreditTaskTrigger, OnEventTrigger);
		}

		protected virtual void LoadCurrentNum()
		{
		}

		protected virtual void OnEventTrigger(int key, params object[] args)
		{
			// args[0] must equal the recorder's task type. When args[2] exists and the recorder
			// has a type parameter, the two must also match. args[1], if present, must parse as an
			// int and gives the amount added; otherwise 1 is added.
			if (args != null && args.Length > 0 && args[0].ToString() == m_Recorder.GetTaskType().ToString()) {
				if (args.Length > 2 && !string.IsNullOrEmpty (m_Recorder.GetTaskTypeParam ())
					&& m_Recorder.GetTaskTypeParam () != args [2].ToString ()) {
					return;
				}
				int lrAddNum = 1;
				if (args.Length > 1) {
					lrAddNum = int.Parse (args [1].ToString ());
				}
				m_Recorder.AddCurrent (lrAddNum);
				TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditTaskChecked, m_Recorder);
			}
		}

		public void RegisterHandler(CreditTaskRecorder recorder)
		{
			m_Recorder = recorder;
			RegisterEvent ();
		}

		public void UnRegisterHandler()
		{
			UnRegisterEvent ();
		}
	}

	public class CreditTaskHandler_CheckPlayTime:CreditTaskHandler
	{
		private int m_PlayTimer  = -1;

		protected override void RegisterEvent()
		{
			base.RegisterEvent();
			CleanTimer ();

			m_PlayTimer = TMonoSingleton<Timer>.S.Post2Really (OnTimerOneMinute, 60, -1);
		}

		protected override void OnEventTrigger(int key, params object[] args)
		{
			base.OnEventTrigger (key, args);
		}

		protected override void UnRegisterEvent()
		{
			base.UnRegisterEvent();
			CleanTimer ();
		}

		private void CleanTimer()
		{
			// -1 marks no active timer, so cancelling twice is skipped.
			if (m_PlayTimer > 0) {
				TMonoSingleton<Timer>.S.Cancel (m_PlayTimer);
				m_PlayTimer = -1;
			}
		}

		private void OnTimerOneMinute(int count)
		{
			if (m_Recorder.completed) {
				CleanTimer ();
				return;
			}

			TSingleton<EventSystem>.S.Send (CreditEventID.OnCreditTaskTrigger, m_Recorder.GetTaskType());
		}
	}
}
