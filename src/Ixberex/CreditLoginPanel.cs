/*
 * Shows a login button that starts the WeChat login; the button is disabled on click, and the
 * returned code is forwarded to any OnLoginCallBack subscribers.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
	public class CreditLoginPanel : AbstractPanel
	{
		public static event Action<string> OnLoginCallBack;

		[SerializeField]
		private Button m_BtnLogin;

		protected override void OnUIInit()
		{
			m_BtnLogin.onClick.AddListener(OnClickLogin);
		}

		private void OnClickLogin()
		{
			m_BtnLogin.interactable = false;
			TMonoSingleton<WeGameSdkAdapter>.S.LoginWeChat(delegate(string code)
			{
				if (OnLoginCallBack != null)
				{
					OnLoginCallBack(code);
				}
			});
		}
	}
}
