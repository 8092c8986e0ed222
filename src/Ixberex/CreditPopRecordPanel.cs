/*
 * Shows a record view over a mask panel, opened with -1 as its extra argument, and closes itself
 * when the back button is clicked.
 */
using System.Runtime.CompilerServices;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
	public class CreditPopRecordPanel : AbstractPanel
	{
		[SerializeField]
		private Button m_BtnBack;

		protected override void OnUIInit()
		{
			m_BtnBack.onClick.AddListener(OnClickBack);
		}
        
		protected override void OnPanelOpen(params object[] args)
		{
			OpenDependPanel(EngineUI.MaskPanel, -1);
		}

		private void OnClickBack()
		{
			CloseSelfPanel();
		}
	}
}
