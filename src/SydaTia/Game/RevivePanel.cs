/*
 * Revive prompt. The rewarded-ad button closes the panel and revives the ball game. The No button
 * ends the game and opens the level failed panel.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;
namespace SydaTia.Game
{
	public class RevivePanel : AbstractAnimPanel
	{
		[SerializeField]
		private Button m_BtnRevive;

		[SerializeField]
		private Button m_BtnNo;

		protected override void OnUIInit()
		{
			base.OnUIInit();
			m_BtnRevive.onClick.AddListener(OnClickRevive);
			m_BtnNo.onClick.AddListener(OnClickClose);
		}

		protected override void OnPanelOpen(params object[] args)
		{
			base.OnPanelOpen();
			// The No button is hidden for the first 2 seconds after each open, leaving only the
			// revive choice during that time.
			m_BtnNo.gameObject.SetActive(false);
			this.CallWithDelay(() =>
			{
				m_BtnNo.gameObject.SetActive(true);
			}, 2f);
		}

		protected override void OnClose()
		{
			base.OnClose();
		}

		protected override void OnPanelHideComplete()
		{
			base.OnPanelHideComplete();
			CloseSelfPanel();
		}

		private void OnClickClose()
		{
			CloseSelfPanel();
			TMonoSingleton<BallMgr>.S.GameOver();
			TMonoSingleton<UIMgr>.S.OpenPanel(UIID.LevelFailedPanel);
		}

		private void OnClickRevive()
		{
			CustomExtensions.PlayAd("Revive",delegate (bool successful)
			{
				this.CloseSelfPanel();
				TMonoSingleton<BallMgr>.S.Revive();
			}, "Reward0", "MainReward");

		}

	}
}
