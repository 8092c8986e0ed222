/*
 * Splash ad panel that shows a centered mix ad with a countdown. It closes itself when the
 * countdown ends or the close button is pressed. The Action passed as the first open arg is called
 * once on close and then cleared.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Ixberex;

namespace SydaTia.Game
{
	public class SplashPanel : AbstractPanel
	{
		#region UI 脚本组件

		[SerializeField]
		private Button m_BtnClose;

		[SerializeField]
		private Text m_TxtClose;

		[SerializeField]
		private AdMixViewView m_AdView;
		#endregion
		#region Member
		private Action m_Listener;
		/// <summary>
		/// Timer id, where -1 means no countdown is active. Both open and close cancel any running
		/// timer first.
		/// </summary>
		private int m_CloseTimer = -1;
		private int m_CloseDuration = 3;

		#endregion

		#region Panel

		protected override void OnUIInit()
		{
			base.OnUIInit ();
			m_BtnClose.onClick.AddListener (OnClickClose);
			m_AdView.BindAdInterface("SplashMixView");
			m_AdView.SetRetryParams(1, 2);
		}

		protected override void OnPanelOpen(params object[] args)
		{
			if(args != null && args.Length > 0)
				m_Listener = args [0] as Action;

			int centerY = Mathf.Abs((int)m_AdView.GetComponent<RectTransform>().anchoredPosition.y);
			m_AdView.ShowAd(0, centerY, TaurusXAdSdk.Api.AdPosition.Center);

			if (m_CloseTimer > 0)
			{
				TMonoSingleton<Timer>.S.Cancel(m_CloseTimer);
				m_CloseTimer = -1;
			}
			m_CloseTimer = TMonoSingleton<Timer>.S.Post2Really(OnCloseTick, 1f, m_CloseDuration);
			m_TxtClose.text = m_CloseDuration.ToString();
		}

		protected override void OnClose()
		{
			base.OnClose ();
			m_AdView.HideAd();
			if (m_CloseTimer > 0)
			{
				TMonoSingleton<Timer>.S.Cancel(m_CloseTimer);
				m_CloseTimer = -1;
			}
		}

		private void OnCloseTick(int count)
        {
			// The remaining seconds are the duration minus count, clamped at 0. With a duration of
			// 3, a count of 1 shows 2, and a count of 3 shows 0 and closes.
			int time = Mathf.Max(0, m_CloseDuration - count);

			if (time <= 0)
			{
				m_TxtClose.text = "0";
				TMonoSingleton<Timer>.S.Cancel(m_CloseTimer);
				m_CloseTimer = -1;
				OnClickClose();
			}
			else
            {
				m_TxtClose.text = time.ToString();
			}
        }
		private void OnClickClose()
		{
			CloseSelfPanel();
			if(m_Listener != null)
			{
				m_Listener();
				m_Listener = null;
			}
		}


		#endregion
	}
}
