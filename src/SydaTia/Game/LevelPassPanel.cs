/*
 * Level-clear reward panel. On open it reads the coin reward for the LevelPass scene, fills the
 * reward and balance texts, and shows one of two mix ad views, picked by a static open counter and
 * remote config. The close button shows an interstitial and sends the base reward as a task event.
 * The rewarded-ad button submits double the coins to the server instead. Both paths resume the
 * ball game. Ad clicks and the OnOfflineBack event hide the ads.
 */
using Ixberex;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
	public class LevelPassPanel : AbstractAnimPanel
	{

		#region UI 脚本组件

		[SerializeField]
		private Button m_BtnClose;

		[SerializeField]
		private AdMixViewView m_ADView;

		[SerializeField]
		private AdMixViewView m_FakeADView;

		[SerializeField]
		private Button m_BtnAD;

		[SerializeField]
		private Text m_TxtRewardsShow;

		[SerializeField]
		private Text m_TxtCoinShow;

        [SerializeField]
        private Text m_TxtDesc;

        /// <summary>
        /// Holds whichever of the two views was shown on the last open; HideMixAds hides it along
        /// with both views.
        /// </summary>
        private AdMixViewView m_CurMixView;
		#endregion
		#region Member
		private int coinNum;
		/// <summary>
		/// Counts opens across all instances because it is static. It is read before being
		/// incremented, so the first open tests 0.
		/// </summary>
		public static int count = 0;
		#endregion

		#region Panel

		protected override void OnUIInit()
		{
			base.OnUIInit();
			m_BtnClose.onClick.AddListener(OnClickClose);
			m_BtnAD.onClick.AddListener(OnClickAD);
			m_ADView.BindAdInterface("LevelMixView");
			m_FakeADView.BindAdInterface("FakeLevelMixView");
		}

		protected override void OnPanelOpen(params object[] args)
		{
			base.OnPanelOpen();
			RegisterEvent(SDKEventID.OnMixViewViewClicked, OnClick);
			RegisterEvent(CreditEventID.OnOfflineBack, OnOfflineBack);
			coinNum = PlayerInfoMgr.GetCoinByTable(CoinScene.LevelPass);
			InitUI();
			// The fake view is picked only when ctrUpDuration is positive and count modulo it
			// equals ctrUpStart; with duration 3 and start 0 it is picked on the 1st, 4th and 7th
			// opens.
			if (TSingleton<CreditRemoteConfMgr>.S.coinCtrHandler.ctrUpDuration > 0 && LevelPassPanel.count % TSingleton<CreditRemoteConfMgr>.S.coinCtrHandler.ctrUpDuration == TSingleton<CreditRemoteConfMgr>.S.coinCtrHandler.ctrUpStart)
			{
				m_CurMixView = this.m_FakeADView;
				// The ad is offset from the top by the absolute value of the anchored y, truncated
				// to int, so -120.7 gives an offset of 120.
				int offsetY = Mathf.Abs((int)m_FakeADView.GetComponent<RectTransform>().anchoredPosition.y);
				m_FakeADView.ShowAd(0, offsetY, TaurusXAdSdk.Api.AdPosition.Top);
			}
			else
            {
                m_CurMixView = this.m_ADView;
                int offsetY = Mathf.Abs((int)m_ADView.GetComponent<RectTransform>().anchoredPosition.y);
                m_ADView.ShowAd(0, offsetY, TaurusXAdSdk.Api.AdPosition.Top);
            }
            count++;
        }

		private void InitUI()
		{
			m_TxtRewardsShow.text = string.Format("获得奖励<color=#E33026><size=65>{0}</size></color>金豆", coinNum);
			// Cash is the points parsed to int and divided by todayRatio as a float, so 5000
			// points at a ratio of 10000 shows ≈ ¥0.5.
			m_TxtCoinShow.text = string.Format("我的金豆: {0} ≈ ¥{1}", DataClassHandler<CreditLocalData>.data.GetPts(), (float)Helper.String2Int(DataClassHandler<CreditLocalData>.data.GetPts().ToString()) / DataClassHandler<CreditLocalData>.data.withdrawData.todayRatio);
            m_TxtCoinShow.gameObject.SetActive(!CustomExtensions.GetSDKChannel().Equals("taptap"));
            m_TxtDesc.gameObject.SetActive(!CustomExtensions.GetSDKChannel().Equals("taptap"));
        }

		protected override void OnClose()
		{
			this.HideMixAds();
			base.OnClose();
		}

		protected override void OnPanelHideComplete()
		{
			base.OnPanelHideComplete();
			CloseSelfPanel();
		}

		private void OnClickClose()
		{
			CloseSelfPanel();
			AdDisplayer.Builder()
				.SetPlacementID("MainInter")
				.Show("LevelPassInter");
			TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditTaskRewardGet, "levelup_coin_old", coinNum);
			TMonoSingleton<BallMgr>.S.GameResume();
		}

		private void OnClickAD()
		{
			CustomExtensions.PlayAd("GameLevelPass", delegate (bool successful)
			{
				this.CloseSelfPanel();
				// The ad path submits twice the base coins through MissionSubmit, rather than
				// sending the task event that the close path uses.
				TSingleton<CreditServerMgr>.S.MissionSubmit("levelup_coin_old", coinNum * 2, 0, 1);
				TMonoSingleton<BallMgr>.S.GameResume();
			}, "Reward0", "MainReward");
		}

		private void OnClick(int key, params object[] param)
		{
			// Clicks made while the offline panel is on top leave the ads visible.
			if (TMonoSingleton<UIMgr>.S.FindTopPanel<int>(null, true) == (int)CreditUI.CreditOfflinePanel)
				return;
			this.HideMixAds();
		}

		private void OnOfflineBack(int key, params object[] args)
		{
			this.HideMixAds();
		}

		private void HideMixAds()
		{
			if (this.m_CurMixView != null)
			{
				this.m_CurMixView.HideAd();
			}
			if (this.m_ADView != null)
			{
				this.m_ADView.HideAd();
			}
			if (this.m_FakeADView != null)
			{
				this.m_FakeADView.HideAd();
			}
		}


		#endregion
	}
}
