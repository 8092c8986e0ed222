/*
 * Shows one task's title, progress, reward and claim state, all read from its recorder. It redraws
 * whenever the owning panel gets a task-checked or mission-verified event. The claim button
 * submits the task's server id and disables itself at once; only a later redraw that finds the
 * task completed and not yet rewarded enables it again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
	public class CreditTaskItemBase : MonoBehaviour
	{
		[SerializeField]
		private Text m_TxtTitle;

		[SerializeField]
		private Text m_TxtProgress;

		[SerializeField]
		private Text m_TxtReward;

		[SerializeField]
		private Button m_BtnClaim;

		[SerializeField]
		private Text m_TxtClaim;

		private CreditTaskRecorder m_Recorder;

		private void Awake()
		{
			m_BtnClaim.onClick.AddListener(OnClickClaim);
		}

		public void SetItem(AbstractPanel panel, CreditTaskRecorder recorder)
		{
			m_Recorder = recorder;
			panel.RegisterEvent(CreditEventID.OnCreditTaskChecked, UpdateItem);
			panel.RegisterEvent(CreditEventID.OnCreditMissionVerified, UpdateItem);
			UpdateItem(0);
		}

		private void UpdateItem(int key, params object[] args)
		{
			m_TxtTitle.text = m_Recorder.title;
			// Progress is capped at the target, so 7 done out of 5 shows 5/5.
			m_TxtProgress.text = string.Format("{0}/{1}", Mathf.Min(m_Recorder.current, m_Recorder.target), m_Recorder.target);
			m_TxtReward.text = string.Format("+{0}金豆", m_Recorder.pt);
			m_TxtClaim.text = m_Recorder.rewarded ? "已领取" : (m_Recorder.completed ? "领取" : "未完成");
			m_BtnClaim.interactable = m_Recorder.completed && !m_Recorder.rewarded;
		}

		private void OnClickClaim()
		{
			// Disabling the button before submitting blocks repeat claims while the request is
			// pending.
			m_BtnClaim.interactable = false;
			TSingleton<CreditServerMgr>.S.MissionSubmit(m_Recorder.serverId);
		}
	}
}
