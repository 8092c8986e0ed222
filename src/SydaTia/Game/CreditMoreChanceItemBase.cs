/*
 * Shows one jackpot task row and lets the player claim it. InitData picks the task data by id and
 * subscribes through the owning panel's RegisterEvent, so the handlers are tied to that panel's
 * registrations. Tasks with limitType 1 are gated by a rewarded ad and refresh their button text
 * every frame to show a cooldown, while other types are claimed directly. When a claim completes
 * for this row's portId, the row marks the reward, shows a message and moves on to the next task
 * id.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
	public class CreditMoreChanceItemBase : MonoBehaviour
	{
		[SerializeField] private Text m_TitleTxt;
		[SerializeField] private Text m_LimitTxt;
		[SerializeField] private Button m_GetBtn;
		[SerializeField] private Text m_ButtonTxt;

		private CreditJPTaskData M_JPdata;
		private AbstractPanel m_Panel;

		private void Awake()
		{
			m_GetBtn.onClick.AddListener(OnGetBtnClick);
		}

		private void OnGetBtnClick()
		{
			if (M_JPdata.MConf.limitType == 1)
			{
				if (CustomExtensions.IsAdReady("Reward0"))
				{
					CustomExtensions.PlayAd("ActDaily", bo =>
					{
						TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditTaskTrigger,
							CreditTaskType.CheckActAdShow);
						// The reward is requested only inside the ad callback, so the UpdateUI
						// call below runs before it.
						M_JPdata.RequestReward();
					}, "Reward0", "MainReward");
				}
				else
				{
					TSingleton<FloatMessage>.S.ShowMsg("视频还未准备好");
				}
			}
			else
			{
				M_JPdata.RequestReward();
			}

			UpdateUI();
		}

		public void InitData(int taskid, AbstractPanel panel)
		{
			m_Panel = panel;
			M_JPdata = DataClassHandler<CreditJackpotData>.data.GetCreditJPTaskDatas()[taskid];

			RegisterInterstEvent();
			UpdateUI();
		}

		private void RegisterInterstEvent()
		{
			m_Panel.RegisterEvent(CreditEventID.OnJackPotActDone, OnJackpotActDone);
			m_Panel.RegisterEvent(CreditEventID.OnCreditTaskTrigger, OnCreditTaskTrigger);
			m_Panel.RegisterEvent(CreditEventID.OnCreditRequestTimeout, OnCreditRequestTimeout);
		}

		private void OnCreditRequestTimeout(int key, params object[] param)
		{
			if (param == null || param.Length == 0)
			{
				return;
			}

			// 表示获得的是当前这个活动组件奖励,只是重复请求
			if (param[0].ToString().Equals(DataClassHandler<CreditJackpotData>.data.m_ADTask.portId)
			    && M_JPdata.portId == DataClassHandler<CreditJackpotData>.data.m_ADTask.portId)
			{
				// Grants the AD task reward locally when a timed-out request belongs to that task
				// and this row is showing it.
				M_JPdata.GetReward();
				TSingleton<FloatMessage>.S.ShowMsg("获得" + M_JPdata.m_title);
			}
		}

		private void OnCreditTaskTrigger(int key, params object[] param)
		{
			UpdateUI();
		}

		private void OnJackpotActDone(int key, params object[] param)
		{
			if (param == null || param.Length == 0)
			{
				return;
			}

			// 表示获得的是当前这个活动组件奖励
			if (param[0].ToString() != M_JPdata.portId)
			{
				return;
			}

			M_JPdata.GetReward();
			TSingleton<FloatMessage>.S.ShowMsg("获得" + M_JPdata.m_title);

			// Task ids run up to 36: a row on task 5 switches to task 6 after claiming, while task
			// 36 stays put and shows its claimed state.
			if (M_JPdata.m_Taskid < 36)
			{
				M_JPdata = DataClassHandler<CreditJackpotData>.data.GetCreditJPTaskDatas()[M_JPdata.m_Taskid + 1];
				UpdateUI();
			}

			UpdateUI();
		}

		private void UpdateUI()
		{
			m_TitleTxt.text = M_JPdata.m_title;
			m_LimitTxt.text = M_JPdata.m_Des;
			// The button is enabled only for a completed task whose reward has not been taken.
			m_GetBtn.interactable = GetBtnState();

			if (M_JPdata.MConf.limitType == 0)
			{
				m_ButtonTxt.text = M_JPdata.rewarded ? "已领取" : "领取";
			}
			else if (M_JPdata.MConf.limitType == 1)
			{
				UpdateADUI();
			}
			else
			{
				m_ButtonTxt.text = M_JPdata.rewarded ? "已领取" : "领取";
			}
		}

		public bool GetBtnState()
		{
			return M_JPdata.completed && !M_JPdata.rewarded;
		}

		private void Update()
		{
			if (M_JPdata.MConf.limitType == 1)
			{
				UpdateADUI();
			}
		}

		public void UpdateADUI()
		{
			// Without chances the text asks the player to come back tomorrow. With chances, an
			// unfinished task shows the handler's remaining time until it may continue, and then
			// the button becomes claimable.
			if (M_JPdata.hasChance)
			{
				m_GetBtn.interactable = GetBtnState();
				if (!M_JPdata.completed)
				{
					if (M_JPdata.handler.m_CanContiune)
					{
						m_ButtonTxt.text = "领取";
						m_GetBtn.interactable = true;
					}
					else
					{
						m_ButtonTxt.text = M_JPdata.handler.GetRemainTimeStr();
					}
				}
				else if (M_JPdata.completed && !M_JPdata.rewarded)
				{
					m_ButtonTxt.text = "领取";
				}
				else
				{
					m_ButtonTxt.text = "领取";
				}
			}
			else
			{
				m_ButtonTxt.text = "明天再来";
			}
		}
	}
}
