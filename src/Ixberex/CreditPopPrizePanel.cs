/*
 * Pops a prize display: the show image grows in, coin items get staged reward amounts and
 * scattered positions, and the image shrinks away after a delay. An SDK click event taps one coin,
 * the prop-closed event closes the panel, and closing hides every coin.
 */
using DG.Tweening;
using SydaTia.Game;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
	public class CreditPopPrizePanel : AbstractPanel
	{
		[SerializeField]
		private Image m_ImgShow;

		[SerializeField]
		private CreditPopPrizeItemBase[] m_Coins;

		private int m_PopCount = 5;

		protected override void OnUIInit()
		{
		}

		protected override void OnPanelOpen(params object[] args)
		{
			RegisterEvent<SDKEventID>(SDKEventID.OnMixViewViewClicked, OnMixViewViewClicked);
			RegisterEvent<CreditEventID>(CreditEventID.OnCreditGetPropClosed, OnGetPropClosed);

			// Killing running tweens first lets a reopen restart the grow animation from zero
			// instead of blending with a half-finished one.
			m_ImgShow.transform.DOKill();
			m_ImgShow.transform.localScale = Vector3.zero;
			m_ImgShow.transform.DOScale(Vector3.one, 0.2f).OnComplete(delegate
			{
				for (int i = 0; i < m_Coins.Length; i++)
				{
					// All coins but the last get a random multiple of 10 and a y between -500 and
					// -50, keeping their x; the last gets 150 at y -680 with a random x.
					if (i < m_Coins.Length - 1)
					{
						int amount = RandomHelper.Range(1, 4) * 10;
						m_Coins[i].Show(CreditUtils.GetStagedRewardAmount(amount));
						m_Coins[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(m_Coins[i].rectTransform().anchoredPosition.x, RandomHelper.Range(-500f, -50f));
					}
					else
					{
						m_Coins[i].Show(CreditUtils.GetStagedRewardAmount(150));
						m_Coins[i].rectTransform().anchoredPosition = new Vector3(RandomHelper.Range(-200f, 200f), -680f);
					}
				}
				m_ImgShow.transform.DOScale(Vector3.zero, 0.2f).SetDelay(2.3f);
			});
		}
        
		protected override void OnClose()
		{
			base.OnClose();
			for (int i = 0; i < m_Coins.Length; i++)
			{
				m_Coins[i].Hide();
			}
		}

		private void OnMixViewViewClicked(int key, params object[] args)
		{
			// m_PopCount is 5, so this taps the coin at index 4.
			m_Coins[m_PopCount-1].OnClickCoin();
		}

		private void OnGetPropClosed(int key, params object[] args)
		{
			CloseSelfPanel();
		}

		/// <summary>
		/// Example: screen width 1080 over reference width 720 gives scale 1.5, so y 100 becomes
		/// 150; on screens taller than twice their width the panel root's top offset is subtracted
		/// first.
		/// </summary>
		private float AppropDifferScreenY(float y)
		{
			if ((float)Screen.height / Screen.width > 2f)
			{
				RectTransform panelRootRect = TMonoSingleton<UIMgr>.S.uiRoot.panelRoot.GetComponent<RectTransform>();
				y -= (int)panelRootRect.offsetMax.y;
			}
			CanvasScaler canvasScaler = TMonoSingleton<UIMgr>.S.uiRoot.rootCanvas.GetComponent<CanvasScaler>();
			float scale = Screen.width / canvasScaler.referenceResolution.x;
			return (int)(y * scale);
		}
	}
}
