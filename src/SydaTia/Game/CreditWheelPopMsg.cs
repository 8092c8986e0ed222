/*
 * Shows a "got" message in the given colour and hides itself after a one-second scaled timer; each
 * call cancels the previous timer, so the countdown restarts.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
	public class CreditWheelPopMsg : MonoBehaviour
	{
		[SerializeField] private Text m_ShowMsg;

		private int m_CancleID;

		public void ShowMsg(string color, string msg)
		{
			gameObject.SetActive(true);
			TMonoSingleton<Timer>.S.Cancel(m_CancleID);
			m_CancleID = TMonoSingleton<Timer>.S.Post2Scale(delegate(int v) { gameObject.SetActive(false); }, 1.0f, 1);
			// The colour arrives as hex without alpha, and FF is appended to make it fully opaque.
			m_ShowMsg.text = string.Format("获得<color=#{0}FF>{1}</color>", color, msg);
		}
	}
}
