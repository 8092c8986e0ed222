/*
 * Switches between two tabs, daily tasks and achievements. Both groups are initialised on open and
 * cleared on close, and the toggles switch which group is visible.
 */
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
	public class CreditTaskPanel : AbstractAnimPanel
	{
		[SerializeField]
		private Text m_TxtTitle;

		[SerializeField]
		private Button m_BtnClose;

		[SerializeField]
		private Toggle m_ToggleDaily;

		[SerializeField]
		private Toggle m_ToggleAchieve;

		[SerializeField]
		private CreditDailyTaskGroup m_GroupDaily;

		[SerializeField]
		private CreditAchievementGroup m_GroupAchievement;

		protected override void OnUIInit()
		{
			base.OnUIInit();
			m_BtnClose.onClick.AddListener(OnClickClose);
			m_ToggleDaily.onValueChanged.AddListener(OnToggleDaily);
			m_ToggleAchieve.onValueChanged.AddListener(OnToggleAchievement);
		}

		protected override void OnPanelOpen(params object[] args)
		{
			base.OnPanelOpen(args);
			OpenDependPanel(EngineUI.MaskPanel);
			TSingleton<EventSystem>.S.Send<CreditEventID>(CreditEventID.OnCreditTaskRedPoint, false);
			m_GroupDaily.InitItems(this);
			m_GroupAchievement.InitItems(this);
		}

		protected override void OnClose()
		{
			base.OnClose();
			m_GroupDaily.ClearItems();
			m_GroupAchievement.ClearItems();
		}

		private void OnClickClose()
		{
			CloseSelfPanel();
		}

		/// <summary>
		/// Only the toggle turning on acts, showing its group and hiding the other; the off-change
		/// of the previously selected toggle is ignored, so the two handlers never undo each other.
		/// </summary>
		private void OnToggleDaily(bool isOn)
		{
			if (isOn)
			{
				m_GroupDaily.gameObject.SetActive(isOn);
				m_GroupAchievement.gameObject.SetActive(!isOn);
			}
		}

		private void OnToggleAchievement(bool isOn)
		{
			if (isOn)
			{
				m_GroupAchievement.gameObject.SetActive(isOn);
				m_GroupDaily.gameObject.SetActive(!isOn);
			}
		}
	}
}
