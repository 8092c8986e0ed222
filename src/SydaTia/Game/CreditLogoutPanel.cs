/*
 * Confirms an account deregistration request. The agree button only proceeds while the agreement
 * toggle is on; it then closes the panel, submits "user_logout_request" for the stored user id and
 * logs an analytics event. Declining closes the panel and logs "cancel".
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
	public class CreditLogoutPanel : AbstractPanel
	{
		[SerializeField] private Button m_BtnAgree;
		[SerializeField] private Button m_BtnDisAgree;
		[SerializeField] private Toggle m_ToggleOn;
		[SerializeField] private Text m_TxtTitle;
		[SerializeField] private Text m_TxtContent;
		[SerializeField] private Text m_TxtLink;
		[SerializeField] private Button m_BtnUA;

		private bool m_Agree = false;

		protected override void OnUIInit()
		{
			base.OnUIInit();
			m_BtnUA.onClick.AddListener(OnClickUA);
			m_BtnAgree.onClick.AddListener(OnClickAgree);
			m_BtnDisAgree.onClick.AddListener(OnClickDisAgree);
			m_ToggleOn.onValueChanged.AddListener(OnToggleOn);

			// m_Agree starts from the toggle's initial state and afterwards follows OnToggleOn.
			m_Agree = m_ToggleOn.isOn;
		}

		protected override void OnOpen()
		{
			base.OnOpen();
			OpenDependPanel<EngineUI>(EngineUI.MaskPanel, -1);

			// Each text is a template whose placeholder takes the product name, and the formatted
			// result replaces the template.
			m_TxtTitle.text = string.Format(m_TxtTitle.text, Application.productName);
			m_TxtContent.text = string.Format(m_TxtContent.text, Application.productName);
			m_TxtLink.text = string.Format(m_TxtLink.text, Application.productName);
		}

		protected override void OnClose()
		{
			base.OnClose();
		}

		private void OnClickUA()
		{
			Application.OpenURL(CreditHttpConfig.logoutAgreement);
		}

		private void OnClickAgree()
		{
			if (!m_Agree)
			{
				TSingleton<FloatMessage>.S.ShowMsg("请您确认阅读协议,或者点击取消退出");
				return;
			}

			// The panel closes before the server answers, and the success message shows only from
			// the response callback.
			CloseSelfPanel();

			TSingleton<CreditServerMgr>.S.StoreUserData("user_logout_request",
				DataClassHandler<CreditLocalData>.data.userId,
				delegate(CreditHttpPortData.Store_Data.DataReceive data)
				{
					TSingleton<FloatMessage>.S.ShowMsg("帐号注销申请已成功提交");
				});

			TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("CreditLogout",
				DataClassHandler<CreditLocalData>.data.userId);
		}

		private void OnClickDisAgree()
		{
			CloseSelfPanel();
			TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("CreditLogout", "cancel");
		}

		private void OnToggleOn(bool isOn)
		{
			m_Agree = isOn;
		}
	}
}
