/*
 * Main menu panel that shows the player's points, their cash value, name, portrait and daily sign
 * state, and opens the draw, rule, task, sign, wheel and player info panels. OnUIInit wires the
 * buttons once. OnPanelOpen registers credit events and then calls the same handlers with key 0,
 * so the view is filled at once and refreshed when the events fire later. On the taptap channel
 * the player info button gets no listener, the m_GoTixian object and activity button are hidden,
 * and the cash text is not set from points.
 */
using Ixberex;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
	public class MainPanel : AbstractPanel
	{

		#region UI 脚本组件

		[SerializeField]
		private GameObject m_ObjWithdraw;

		[SerializeField]
		private Button m_BtnPlayerInfo;

		[SerializeField]
		private Button m_BtnDraw;

		[SerializeField]
		private Button m_BtnInvite;

		[SerializeField]
		private Button m_BtnRule;

		[SerializeField]
		private Button m_BtnTask;

		[SerializeField]
		private Button m_BtnSign;

		[SerializeField]
		private Toggle m_ToggleSound;

		[SerializeField]
		private Button m_BtnCollection;

		[SerializeField]
		private Button m_BtnMine;

		[SerializeField]
		private Text m_TxtCoins;

		[SerializeField]
		private Text m_TxtUserName;

		[SerializeField]
		private Text m_TxtCash;

		[SerializeField]
		private NetImageView m_ImgPortrait;

		[SerializeField]
		private Image m_ImgUnSign;

		[SerializeField]
		private GameObject m_GoTixian;

		[SerializeField]
		private GameObject m_ObjRedpointTask;

		[SerializeField]
		private Button m_BtnAct;

		[SerializeField]
		private Image m_ImgPortraitDefualt;

		#endregion
		#region Panel
		protected override void OnUIInit()
		{
			base.OnUIInit();
			// On taptap the player info button is left without a click listener, so clicking it
			// does nothing.
			if (!CustomExtensions.GetSDKChannel().Equals("taptap"))
			{
				m_BtnPlayerInfo.onClick.AddListener(OnClickPlayerInfo);
			}
			m_BtnDraw.onClick.AddListener(OnClickDraw);
			m_BtnRule.onClick.AddListener(OnClickRule);
			m_BtnSign.onClick.AddListener(OnClickSign);
			m_BtnTask.onClick.AddListener(OnClickTask);
			m_ToggleSound.onValueChanged.AddListener(OnToggleSound);
			m_BtnAct.onClick.AddListener(OnClickAct);

			// The task red point starts hidden until OnCreditTaskRedPoint reports true.
			m_ObjRedpointTask.gameObject.SetActive(false);
		}

		protected override void OnPanelOpen(params object[] args)
		{
			base.OnPanelOpen(args);
			RegisterEvent(CreditEventID.OnCreditPtUpdate, UpdatePt);
			RegisterEvent(CreditEventID.OnCreditTaskRedPoint, OnCreditTaskRedPoint);
			RegisterEvent(CreditEventID.OnCreditRemoteConfFetched_Withdraw, UpdateWithdrawState);
			RegisterEvent(CreditEventID.OnCreditRemoteConfFetched_Act, UpdateActState);
			RegisterEvent(CreditEventID.OnCreditInviteInfoFetched, OnCreditInviteInfoFetched);
			RegisterEvent(CreditEventID.OnCreditDoSign, UpdateSign);
			RegisterEvent(CreditEventID.OnCreditUserInfoFetched, UpdateUserInfo);
			// The handlers are called directly with key 0 after registering, so the panel shows
			// current local data without waiting for an event.
			UpdatePt(0);
			UpdateSign(0);
			UpdateActState(0);
			// Passing Withdraw as the first arg lets UpdateWithdrawState pass its type check, so
			// the button state comes from the current withdrawHandler when one exists.
			UpdateWithdrawState(0, CreditRemoteConfType.Withdraw);
			m_ToggleSound.isOn = TMonoSingleton<AudioMgr>.S.isSoundEnable;
			m_GoTixian.SetActive(!CustomExtensions.GetSDKChannel().Equals("taptap"));
			m_BtnAct.gameObject.SetActive(!CustomExtensions.GetSDKChannel().Equals("taptap"));
			if (!CustomExtensions.GetSDKChannel().Equals("taptap"))
			{
				// The cash text is the point string parsed to int, divided by todayRatio and
				// formatted with two decimals; 12345 points at ratio 10000 show ￥1.23.
				m_TxtCash.text = string.Format("￥{0:N2}", (float)Helper.String2Int(DataClassHandler<CreditLocalData>.data.strPt) / DataClassHandler<CreditLocalData>.data.withdrawData.todayRatio);
			}
			UpdateUserInfo(0);
		}

		protected override void OnClose()
		{
			base.OnClose();
		}

		private void OnClickBuyGasNotEnough()
		{
		}


		#region event
		/// <summary>
		/// 提现配置拉取完成后，启用/禁用玩家信息按钮的点击状态
		/// </summary>
		private void UpdateWithdrawState(int key, params object[] args)
		{
			// Ignores events with no args or with no withdrawHandler yet, and reacts only when the
			// first arg names the Withdraw config type.
			if (args != null && args.Length != 0 && TSingleton<CreditRemoteConfMgr>.S.withdrawHandler != null)
			{
				CreditRemoteConfType creditRemoteConfType = CustomExtensions.GetStringEnum<CreditRemoteConfType>(args[0].ToString());
				if (creditRemoteConfType == CreditRemoteConfType.Withdraw)
				{
					m_BtnPlayerInfo.interactable = TSingleton<CreditRemoteConfMgr>.S.withdrawHandler.hasWithdraw;
				}
			}
		}

		/// <summary>
		/// 用户信息拉取完成的时候调用（从本地数据中获取）
		/// </summary>
		private void UpdateUserInfo(int key, params object[] args)
		{
			//如果有wx头像，就显示，没有就显示默认头像
			m_ImgPortrait.imageUrl = DataClassHandler<CreditLocalData>.data.headImgurl;
			// The default portrait is shown only when the head image URL is null or empty.
			m_ImgPortraitDefualt.gameObject.SetActive(string.IsNullOrEmpty(m_ImgPortrait.imageUrl));
			// The wx nickname is used when set, otherwise the plain nickname. Any 游客 in the result
			// is replaced with 用户.
			string name = string.Format("{0}", string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.wxnickname) ? DataClassHandler<CreditLocalData>.data.nickname : DataClassHandler<CreditLocalData>.data.wxnickname);
			m_TxtUserName.text = name.Replace("游客", "用户");
		}

		private void UpdateActState(int key, params object[] args)
		{
		}

		/// <summary>
		/// 显示红点
		/// </summary>
		private void OnCreditTaskRedPoint(int key, params object[] args)
		{
			if (args != null && args.Length != 0)
			{
				// args[0] must be a bool; any other type throws on the cast.
				bool active = (bool)args[0];
				m_ObjRedpointTask.gameObject.SetActive(active);
			}
		}

		/// <summary>
		/// 金豆数量刷新
		/// </summary>
		private void UpdatePt(int key, params object[] args)
		{
			// Points are shown as the raw strPt string. The cash line repeats the ratio conversion
			// used in OnPanelOpen.
			m_TxtCoins.text = string.Format("金豆:{0}", DataClassHandler<CreditLocalData>.data.strPt);
			if (!CustomExtensions.GetSDKChannel().Equals("taptap"))
			{
				m_TxtCash.text = string.Format("￥{0:N2}", (float)Helper.String2Int(DataClassHandler<CreditLocalData>.data.strPt) / DataClassHandler<CreditLocalData>.data.withdrawData.todayRatio);
			}
		}

		private void OnCreditInviteInfoFetched(int key, params object[] args)
		{
			if (args != null && args.Length != 0)
			{
				// This event only refreshes the cash text, or clears it on taptap. The cast still
				// requires args[0] to be an invitation record SubData.
				CreditHttpPortData.Get_Invitation_Record.SubData invitationRecord = (CreditHttpPortData.Get_Invitation_Record.SubData)args[0];
				if (!CustomExtensions.GetSDKChannel().Equals("taptap"))
				{
					m_TxtCash.text = string.Format("￥{0:N2}", (float)Helper.String2Int(DataClassHandler<CreditLocalData>.data.strPt) / DataClassHandler<CreditLocalData>.data.withdrawData.todayRatio);
				}
				else
                {
					m_TxtCash.text = "";
				}
			}
		}


		private void UpdateSign(int key, params object[] args)
		{
			// The unsigned marker stays visible while signData.isGetDaily reports that the daily
			// sign has not been taken.
			this.m_ImgUnSign.gameObject.SetActive(!DataClassHandler<CreditLocalData>.data.signData.isGetDaily());
		}




		#endregion
		#region onclick

		/// <summary>
		/// 点击奖励按钮打开奖池
		/// </summary>
		private void OnClickAct()
		{
			TMonoSingleton<UIMgr>.S.OpenPanel(CreditUI.CreditWheelPanel);
		}
		/// <summary>
		/// 打开玩家信息界面
		/// </summary>
		private void OnClickPlayerInfo()
		{
			// Each click handler plays the default button sound from the const table before
			// opening its panel.
			TMonoSingleton<AudioMgr>.S.PlaySound(TDConstTable.QueryString(ConstType.SOUND_DEFAULT_BUTTON, ""), false, null, -1);
			TMonoSingleton<UIMgr>.S.OpenPanel(CreditUI.MyInfoPanel);
		}

		/// <summary>
		/// 点击邀请好友打开界面
		/// </summary>
		private void OnClickInvite()
		{
			TMonoSingleton<AudioMgr>.S.PlaySound(TDConstTable.QueryString(ConstType.SOUND_DEFAULT_BUTTON, ""), false, null, -1);
			TMonoSingleton<UIMgr>.S.OpenPanel(CreditUI.CreditInvitationPanel);
		}

		/// <summary>
		/// 点击砸蛋抽奖打开界面
		/// </summary>
		private void OnClickDraw()
		{
			TMonoSingleton<AudioMgr>.S.PlaySound(TDConstTable.QueryString(ConstType.SOUND_DEFAULT_BUTTON, ""), false, null, -1);
			TMonoSingleton<UIMgr>.S.OpenPanel(CreditUI.CreditBreakEggPanel);
		}

		/// <summary>
		/// 点击规则打开规则界面
		/// </summary>
		private void OnClickRule()
		{
			TMonoSingleton<AudioMgr>.S.PlaySound(TDConstTable.QueryString(ConstType.SOUND_DEFAULT_BUTTON, ""), false, null, -1);
			TMonoSingleton<UIMgr>.S.OpenPanel(UIID.RulePanel);
		}

		/// <summary>
		/// 点击任务打开任务界面
		/// </summary>
		private void OnClickTask()
		{
			TMonoSingleton<AudioMgr>.S.PlaySound(TDConstTable.QueryString(ConstType.SOUND_DEFAULT_BUTTON, ""), false, null, -1);
			TMonoSingleton<UIMgr>.S.OpenPanel(CreditUI.CreditTaskPanel);
		}

		/// <summary>
		/// 点击签到打开签到界面
		/// </summary>
		private void OnClickSign()
		{
			TMonoSingleton<AudioMgr>.S.PlaySound(TDConstTable.QueryString(ConstType.SOUND_DEFAULT_BUTTON, ""), false, null, -1);
			TMonoSingleton<UIMgr>.S.OpenPanel(CreditUI.CreditSignPanel);
		}

		/// <summary>
		/// 点击切换音效开关
		/// </summary>
		/// <param name="isOn"></param>
		private void OnToggleSound(bool isOn)
		{
			// The single toggle drives both music and sound, while OnPanelOpen syncs the toggle
			// from isSoundEnable only.
			TMonoSingleton<AudioMgr>.S.isMusicEnable = isOn;
			TMonoSingleton<AudioMgr>.S.isSoundEnable = isOn;
		}

		private void OnClickShop()
		{
			TMonoSingleton<AudioMgr>.S.PlaySound(TDConstTable.QueryString(ConstType.SOUND_DEFAULT_BUTTON, ""), false, null, -1);
			TMonoSingleton<UIMgr>.S.OpenPanel(UIID.ShopPanel);
		}
		#endregion

		#endregion

		private int m_CurrentBuyLvl = 1;
		private int m_CancleID = -1;
	}
}
