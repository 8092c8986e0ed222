/*
 * A reward popup that shows the amount gained. When the caller passes a multiplier above one, it
 * also offers a video that submits the multiplied mission claim and then closes the panel. Its
 * OnClose sends the prop-closed event.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
	public class GetPropertyPanel : AbstractPanel
	{
		[SerializeField]
		private Text m_TxtCount;

		[SerializeField]
		private Button m_BtnClose;

		[SerializeField]
		private Button m_BtnVideo;

		private int m_Multiple;

		private string m_MissionId;

		private string m_RecordId;

		protected override void OnUIInit()
		{
			m_BtnClose.onClick.AddListener(CloseSelfPanel);
			m_BtnVideo.onClick.AddListener(OnClickVideo);
		}

		protected override void OnPanelOpen(params object[] args)
		{
			OpenDependPanel(EngineUI.MaskPanel);
			m_TxtCount.text = string.Format("获得{0}金豆", args[1]);
			// Argument layout: args[1] is the amount, and args[2] to args[4] are read as
			// multiplier, mission id and record id only when there are at least five arguments.
			// For example (x, 50, 2, m, r) shows the video button for a 2x claim.
			m_Multiple = args.Length > 4 ? int.Parse(args[2].ToString()) : 1;
			m_MissionId = m_Multiple > 1 ? args[3].ToString() : null;
			m_RecordId = m_Multiple > 1 ? args[4].ToString() : null;
			m_BtnVideo.gameObject.SetActive(m_Multiple > 1);
		}

		protected override void OnClose()
		{
			base.OnClose();
			TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditGetPropClosed);
		}

		private void OnClickVideo()
		{
			// PlayAd runs this callback only after a rewarded view, so the panel stays open if the
			// video is closed early.
			CustomExtensions.PlayAd("GetPropDouble", delegate(bool b)
			{
				TSingleton<CreditServerMgr>.S.MissionSubmitMultple(m_MissionId, m_RecordId, m_Multiple);
				CloseSelfPanel();
			}, "Reward0", "MainReward");
		}
	}
}
