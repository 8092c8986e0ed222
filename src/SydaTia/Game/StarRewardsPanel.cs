/*
 * Reward popup: each open picks a random reward count and one of two ball-chance kinds, and shows
 * the matching sprite and count. Pressing Get closes the panel and credits that count to the
 * chosen kind in GameData.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Ixberex;

namespace SydaTia.Game
{
	public class StarRewardsPanel : AbstractAnimPanel
	{
		[SerializeField] private Button m_BtnGet;
		[SerializeField] private Image m_ImgRewards;
		[SerializeField] private Text m_TxtRewardsNum;

		private int rewardCount;
		private int type;
		private ResLoader m_Loader;
		protected override void OnUIInit()
		{
			base.OnUIInit();

			m_BtnGet.onClick.AddListener(OnClickClose);
		}

		protected override void OnPanelOpen(params object[] args)
		{
			base.OnPanelOpen();
			// Both values are picked anew on each open, so the display and the later grant use the
			// same roll.
			rewardCount = RandomHelper.Range(5, 11);
			type = RandomHelper.Range(0, 2);
			
			// Type 0 shows the "any" sprite, matching the AddAnyBallChance branch; any other type
			// shows the force sprite.
			m_ImgRewards.sprite = FindSprite(type == 0 ? "MainGame_btn_any" : "MainGame_btn_Force");
			m_TxtRewardsNum.text = "×" + rewardCount;
		}

		protected override void OnClose()
		{
			base.OnClose();
		}

		protected override void OnPanelHideComplete()
		{
			base.OnPanelHideComplete();

			// Closes the panel once its hide animation has finished.
			CloseSelfPanel();
		}

		/// <summary>
		/// rewardCount and type keep their values after CloseSelfPanel, so the grant can follow it.
		/// </summary>
		void OnClickClose()
		{
			CloseSelfPanel();
			if(type==0)
				DataClassHandler<GameData>.data.gamingData.AddAnyBallChance(rewardCount);
			else
				DataClassHandler<GameData>.data.gamingData.AddForceBallChance(rewardCount);
		}
	}
}
