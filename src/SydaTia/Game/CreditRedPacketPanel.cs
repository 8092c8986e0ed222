/*
 * Shows a red packet of coins converted to yuan. The get button submits the coins as a
 * "combo_coin_old" mission and then closes the panel, while the background button closes it
 * without submitting.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
	public class CreditRedPacketPanel : AbstractPanel
	{
		[SerializeField] private Button m_GetButton; 
		[SerializeField] private Text m_ValueTxt;
		[SerializeField] private Button m_BackPanel;

		private int m_CoinCount;
		
		protected override void OnUIInit()
		{
			m_GetButton.onClick.AddListener(OnGetButtonClick);
			m_BackPanel.onClick.AddListener(CloseSelfPanel);
		}

		protected override void OnPanelOpen(params object[] args)
		{
			// With no arguments, the count and text from the previous open remain.
			if (args == null || args.Length == 0)
			{
				return;
			}

			m_CoinCount = (int) args[0];
			// Coins are divided by today's ratio, so 5000 coins at a ratio of 10000 show 0.5元.
			m_ValueTxt.text = $"{(float)m_CoinCount / DataClassHandler<CreditLocalData>.data.withdrawData.todayRatio}<size=35>元</size>";
		}

		private void OnGetButtonClick()
		{
			TSingleton<CreditServerMgr>.S.MissionSubmit("combo_coin_old", m_CoinCount, 0, 1);
			CloseSelfPanel();
		}
	}
}
