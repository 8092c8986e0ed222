/*
 * Shows the player's name, point balance and its cash value, refreshing them on point-update or
 * user-info events. Each time the panel opens it builds one withdraw button per stored withdraw
 * mission, and each button opens the withdraw commit panel with its mission id. OnClose destroys
 * every built button, so reopening rebuilds the list from the current data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
	public class MyInfoPanel : AbstractPanel
	{
		[SerializeField]
		private Button m_BtnClose;

		[SerializeField]
		private Text m_TxtName;

		[SerializeField]
		private Text m_TxtPts;

		[SerializeField]
		private Text m_TxtCash;

		[SerializeField]
		private Button m_BtnWithdrawItem;

		[SerializeField]
		private Transform m_TrsWithdrawRoot;

		private List<GameObject> m_ObjItems = new List<GameObject>();

		protected override void OnUIInit()
		{
			m_BtnClose.onClick.AddListener(CloseSelfPanel);
		}

		protected override void OnPanelOpen(params object[] args)
		{
			OpenDependPanel(EngineUI.MaskPanel);
			RegisterEvent(CreditEventID.OnCreditPtUpdate, UpdateInfo);
			RegisterEvent(CreditEventID.OnCreditUserInfoFetched, UpdateInfo);
			UpdateInfo(0);
			foreach (CreditHttpPortData.Get_Withdraw_Info.MissionItem mission in DataClassHandler<CreditLocalData>.data.withdrawData.missions)
			{
				// The click closure captures this copy, so each button keeps its own mission id.
				string missionId = mission.id;
				Button btn = Object.Instantiate(m_BtnWithdrawItem, m_TrsWithdrawRoot);
				// Appending the mission id keeps the clones apart by name in the hierarchy.
				btn.name = m_BtnWithdrawItem.name + missionId;
				btn.gameObject.SetActive(true);
				btn.GetComponentInChildren<Text>().text = string.Format("{0}\n{1}金豆", mission.name, mission.coin);
				btn.onClick.AddListener(delegate
				{
					TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.CreditWithdrawCommitPanel, null, missionId);
				});
				m_ObjItems.Add(btn.gameObject);
			}
		}

		protected override void OnClose()
		{
			base.OnClose();
			m_ObjItems.ForEach(delegate(GameObject p)
			{
				Object.Destroy(p);
			});
			m_ObjItems.Clear();
		}

		private void UpdateInfo(int key, params object[] args)
		{
			CreditLocalData data = DataClassHandler<CreditLocalData>.data;
			// The WeChat nickname is used when it is set, otherwise the plain nickname; Replace
			// then swaps one fixed word in whichever name was chosen.
			m_TxtName.text = (string.IsNullOrEmpty(data.wxnickname) ? data.nickname : data.wxnickname).Replace("游客", "用户");
			m_TxtPts.text = string.Format("金豆:{0}", data.strPt);
			// Cash is points divided by today's ratio, shown with two decimals: 12345 points at
			// ratio 10000 shows 1.23. A zero ratio gives infinity rather than an exception,
			// because the division is done in float.
			m_TxtCash.text = string.Format("￥{0:N2}", (float)Helper.String2Int(data.strPt) / (float)data.withdrawData.todayRatio);
		}
	}
}
