/*
 * A coin that pops in showing its reward. The first tap submits its mission with that amount to
 * the credit server and hides the coin; Show makes it tappable again.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
	public class CreditPopPrizeItemBase : MonoBehaviour
	{
		[SerializeField]
		private Button m_BtnCoin;

		[SerializeField]
		private Text m_TxtCount;

		// The big coin's mission ("daily_dropcoin") answers with the reward panel, the small ones' with a float message.
		[SerializeField]
		private string m_MissionId = "daily_popcoin";

		private int m_Reward;

		private bool m_Clicked;

		private void Awake()
		{
			m_BtnCoin.onClick.AddListener(OnClickCoin);
		}

		public void Show(int count)
		{
			m_Reward = count;
			m_Clicked = false;
			m_TxtCount.text = string.Format("+{0}", count);
			gameObject.SetActive(true);
			// Kills any running tween on this transform first, so a repeated Show restarts the pop
			// animation from zero scale.
			transform.DOKill();
			transform.localScale = Vector3.zero;
			transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
		}

		public void Hide()
		{
			transform.DOKill();
			gameObject.SetActive(false);
		}

		public void OnClickCoin()
		{
			// Stops a second tap from submitting the mission again. Only Show clears the flag.
			if (m_Clicked)
			{
				return;
			}
			m_Clicked = true;
			TSingleton<CreditServerMgr>.S.MissionSubmit(m_MissionId, m_Reward);
			Hide();
		}
	}
}
