/*
 * Shows a message popup with a mask panel opened as its depend; the close button closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
	public class CreditCommonPopPanel : AbstractPanel
	{
		[SerializeField]
		private Text m_TxtMsg;

		[SerializeField]
		private Button m_BtnClose;

		protected override void OnUIInit()
		{
			m_BtnClose.onClick.AddListener(CloseSelfPanel);
		}

		protected override void OnPanelOpen(params object[] args)
		{
			OpenDependPanel(EngineUI.MaskPanel);
			// With no arguments the text is left blank.
			m_TxtMsg.text = (args != null && args.Length > 0) ? args[0].ToString() : "";
		}
	}
}
