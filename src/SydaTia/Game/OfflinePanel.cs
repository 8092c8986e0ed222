/*
 * Offline reward panel shown over a mask. Opening it sends OnOfflineBack, which makes the level
 * pass panel hide its ads. Closing grants m_Reward game tokens. Confirming plays a rewarded ad and
 * grants double. Both paths then hide the panel with its animation, and the panel closes once the
 * hide completes.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;
namespace SydaTia.Game
{
	public class OfflinePanel : AbstractAnimPanel
	{
		[SerializeField]
		private Text m_TxtReward;

		[SerializeField]
		private Button m_BtnClose;

		[SerializeField]
		private Button m_BtnConfirm;

		[SerializeField]
		private Text m_TxtCount;

		private BigInteger m_Reward;

		protected override void OnUIInit()
		{
			base.OnUIInit();
			m_BtnClose.onClick.AddListener(OnClickClose);
			m_BtnConfirm.onClick.AddListener(OnClickConfirm);
			m_TxtCount.gameObject.SetActive(false);
		}

		protected override void OnPanelOpen(params object[] args)
		{
			base.OnPanelOpen(args);
			OpenDependPanel(EngineUI.MaskPanel);
			TSingleton<EventSystem>.S.Send(CreditEventID.OnOfflineBack);
			if (args != null && args.Length != 0)
			{
				// args[0] must parse as a long, otherwise long.Parse throws.
				long offlineTime = long.Parse(args[0].ToString());
				m_TxtReward.text = string.Format("+{0}壕气值", BigIntToShortHelper.BigToShortString(m_Reward, "", BigIntToShortHelper.ShortType.ShortLine));
			}
		}

		protected override void OnPanelHideComplete()
		{
			base.OnPanelHideComplete();
			CloseSelfPanel();
		}

		protected override void OnClose()
		{
			base.OnClose();
		}

		private void GetReward(int rate = 1)
		{
			PlayerInfoMgr.AddGameToken(m_Reward * rate);
			HideSelfWithAnim();
		}

		private void OnClickConfirm()
		{
			CustomExtensions.PlayAd("OfflineReward", delegate (bool successful)
			{
				this.GetReward(2);
			}, "Reward0", "MainReward");
		}

		private void OnClickClose()
		{
			GetReward(1);
		}
	}
}
