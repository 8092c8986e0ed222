/*
 * Shows one day of the sign-in calendar: the day number, the server bonus for that day (blank when
 * the bonus is negative) and a signed mark for every day before the stored sign index.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
	public class CreditSignItemBase : MonoBehaviour
	{
		[SerializeField]
		private Text m_TxtDay;

		[SerializeField]
		private Text m_TxtReward;

		[SerializeField]
		private GameObject m_ObjSigned;

		public void SetView(int signId)
		{
			CreditLocalData data = DataClassHandler<CreditLocalData>.data;
			// Server keys are one-based, so day index 0 reads sign_1.
			int bonus = TSingleton<CreditTaskMgr>.S.GetSignServerValue("sign_" + (signId + 1));
			m_TxtDay.text = string.Format("第{0}天", signId + 1);
			m_TxtReward.text = bonus < 0 ? "" : string.Format("{0}金豆", bonus);
			m_ObjSigned.SetActive(signId < data.signData.signId);
			// Today's day stays clickable once signed: the server answers a second sign-in of the day.
			if (signId == data.signData.signId - (data.signData.isGetDaily() ? 1 : 0))
			{
				// Example: stored signId 3 with today's daily already taken checks day index 2; if
				// it is not yet taken, day index 3 is checked.
				TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditSignChecked, true, signId);
			}
		}
	}
}
