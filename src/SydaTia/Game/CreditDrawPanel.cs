/*
 * Runs the daily egg draw. Pressing draw plays the Spine "catch" animation once; at half its
 * length a randomly coloured egg appears and CreditDrawMgr picks the target id, and at its full
 * length the reward for that id is claimed and the looping "idle" animation returns. m_Drawing
 * stays true from DoDraw until OnDrawOver and blocks both a new draw and closing the panel. The
 * remaining count comes from CreditLocalData and is redrawn on open and on each OnDrawComplete
 * event.
 */
using System;
using System.Collections.Generic;
using Ixberex;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
	public class CreditDrawPanel : AbstractPanel
	{
		[SerializeField] private SkeletonGraphic m_SpineGraph;
		[SerializeField] private Image m_ImgEgg;
		[SerializeField] private Button m_BtnClose;
		[SerializeField] private Button m_BtnDraw;
		[SerializeField] private Text m_TxtLeft;

		private int m_DrawTimer = -1;
		private int m_DrawId;
		private bool m_Drawing;
		private Dictionary<int, string> m_DictEggColors;
		private int m_DrawRewardTimer = -1;

		protected override void OnUIInit()
		{
			base.OnUIInit();

			m_BtnClose.onClick.AddListener(OnClickClose);
			m_BtnDraw.onClick.AddListener(OnClickDraw);

			// Keys 0 to 3 map to sprite names by colour, and the random pick uses the dictionary
			// count as its range.
			m_DictEggColors = new Dictionary<int, string>();
			m_DictEggColors.Add(0, "紫");
			m_DictEggColors.Add(1, "金");
			m_DictEggColors.Add(2, "红");
			m_DictEggColors.Add(3, "蓝");
		}

		protected override void OnPanelOpen(params object[] args)
		{
			base.OnPanelOpen(args);

			OpenDependPanel<EngineUI>(EngineUI.MaskPanel, -1);

			RegisterEvent<CreditEventID>(CreditEventID.OnDrawComplete, UpdateDrawInfo);

			ResetDraw();
			UpdateDrawInfo(0);
		}

		protected override void OnClose()
		{
			base.OnClose();
		}

		private void OnClickClose()
		{
			if (m_Drawing) return;
			CloseSelfPanel();
		}

		private void OnClickDraw()
		{
			if (m_Drawing || DataClassHandler<CreditLocalData>.data.drawData.dailyCount <= 0) return;

			// Draws go straight through while the remaining count is above DAILY_DRAW_LIMIT minus
			// 4: with a limit of 10, counts 7 to 10 draw directly and 6 or fewer need a rewarded
			// ad first.
			if (DataClassHandler<CreditLocalData>.data.drawData.dailyCount >
			    TDCreditConstTable.GetKeyInt("DAILY_DRAW_LIMIT") - 4)
			{
				DoDraw();
				return;
			}

			CustomExtensions.PlayAd("DoDraw", DoDraw, "Reward0", "MainReward");
		}

		private void DoDraw(bool click = false)
		{
			m_Drawing = true;
			var anim = m_SpineGraph.Skeleton.Data.FindAnimation("catch");
			m_SpineGraph.AnimationState.SetAnimation(0, "catch", false);
			// A timer id above zero means a timer is pending and -1 means none, so any pending
			// timer is cancelled before a new one replaces it.
			if (m_DrawTimer > 0)
				TMonoSingleton<Timer>.S.Cancel(m_DrawTimer);
			m_DrawTimer =
				TMonoSingleton<Timer>.S.Post2Scale(delegate(int count)
				{
					m_ImgEgg.sprite = FindSprite(m_DictEggColors[RandomHelper.Range(0, m_DictEggColors.Count)]);
					m_ImgEgg.gameObject.SetActive(true);
					m_DrawId = TSingleton<CreditDrawMgr>.S.GetRandomTarId();

					// The callback cancels its own timer so the egg is chosen only once.
					TMonoSingleton<Timer>.S.Cancel(m_DrawTimer);
					m_DrawTimer = -1;
				}, anim.Duration / 2f);

			if (m_DrawRewardTimer > 0)
				TMonoSingleton<Timer>.S.Cancel(m_DrawRewardTimer);
			m_DrawRewardTimer = TMonoSingleton<Timer>.S.Post2Scale(OnDrawOver, anim.Duration);
		}

		private void OnDrawOver(int count)
		{
			// The m_Drawing check stops a reward from being claimed when no draw is running.
			if (m_Drawing)
			{
				TSingleton<CreditDrawMgr>.S.GetDrawReward(m_DrawId);
				ResetDraw();
				TMonoSingleton<Timer>.S.Cancel(m_DrawRewardTimer);
				m_DrawRewardTimer = -1;
			}
		}

		private void ResetDraw()
		{
			m_Drawing = false;
			m_ImgEgg.gameObject.SetActive(false);
			m_SpineGraph.AnimationState.SetAnimation(0, "idle", true);
		}

		private void UpdateDrawInfo(int key, params object[] args)
		{
			m_TxtLeft.text = string.Format("剩余{0}次", DataClassHandler<CreditLocalData>.data.drawData.dailyCount);
		}

		/// <summary>
		/// The back key acts like the close button and is consumed even while a draw blocks
		/// closing.
		/// </summary>
		public override BackKeyCodeResult OnBackKeyDown()
		{
			OnClickClose();
			return BackKeyCodeResult.PROCESS_AND_BLOCK;
		}
	}
}
