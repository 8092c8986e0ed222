/*
 * Offers a red packet behind a rewarded ad. The close button appears only two scaled seconds after
 * opening. Watching the ad adds a combo, opens the red packet panel with the table's coin amount
 * for the Redpag scene, and closes this panel.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
	public class CreditRedpackPopPanel : AbstractPanel
	{
		[SerializeField] private Button m_OPenPackButton;
		[SerializeField] private Button m_BtnClose;
		private int timerShow;

		protected override void OnUIInit()
		{
			m_OPenPackButton.onClick.AddListener(OnOPenPackButtnClick);
			m_BtnClose.onClick.AddListener(CloseSelfPanel);
		}

		protected override void OnPanelOpen(params object[] args)
		{
			m_BtnClose.gameObject.SetActive(false);
			// Cancelling any earlier timer keeps a single pending reveal per open, and OnDisable
			// cancels it as well.
			if (timerShow > 0)
				TMonoSingleton<Timer>.S.Cancel(timerShow);
			timerShow =
				TMonoSingleton<Timer>.S.Post2Scale(delegate(int i) { m_BtnClose.gameObject.SetActive(true); }, 2);
		}

		private void OnOPenPackButtnClick()
		{
			CustomExtensions.PlayAd("OpenBag", delegate(bool b)
			{
				DataClassHandler<GameData>.data.gamingData.AddComboTimes();

				TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.CreditRedpackPanel, null, PlayerInfoMgr.GetCoinByTable(CoinScene.Redpag));
				CloseSelfPanel();
			}, "Reward0", "MainReward");
		}

		private void OnDisable()
		{
			if (timerShow > 0)
				TMonoSingleton<Timer>.S.Cancel(timerShow);
		}
	}
}
