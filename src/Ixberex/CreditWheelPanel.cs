/*
 * Runs a prize wheel. On open it builds one rotated slice per wheel table row, shows the remaining
 * spin chances and starts the cooldown display. A spin first plays a rewarded ad; its callback
 * spins to a target picked by CreditWheelMgr, sets a 180-second cooldown and restarts the
 * countdown. When the spin tween ends, the reward for that slice is granted, and m_IsWheeling
 * blocks Back and further spins while turning.
 */
using DG.Tweening;
using SydaTia.Game;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
	public class CreditWheelPanel : AbstractPanel
	{
		[SerializeField]
		private Button m_BtnWheel;

		[SerializeField]
		private Button m_BtnBack;

		[SerializeField]
		private GameObject m_ObjItemBase;

		[SerializeField]
		private Transform m_TrsItemParent;

		[SerializeField]
		private Text m_TxtPts;

		[SerializeField]
		private Text m_TxtWheelCount;

		[SerializeField]
		private CreditWheelPopMsg m_PopMsg;

		[SerializeField]
		private Text m_LeftTimeTxt;

		private List<GameObject> m_ObjItems = new List<GameObject>();

		/// <summary>
		/// Angle in degrees added to every slice and subtracted again from the spin target, so
		/// slice positions and the stop angle stay aligned.
		/// </summary>
		private float m_Offset = 30f;

		private int m_WheelPiece = 6;

		private bool m_IsWheeling;

		private int m_RewardId;

		/// <summary>
		/// Id of the countdown timer, or -1 when none runs; OnClose cancels it.
		/// </summary>
		private int m_CancleID = -1;

		protected override void OnUIInit()
		{
			m_BtnBack.onClick.AddListener(OnClickBack);
			m_BtnWheel.onClick.AddListener(OnClickWheel);
			m_WheelPiece = TDCreditWheelTable.count;
		}

		protected override void OnPanelOpen(params object[] args)
		{
			RegisterEvent<CreditEventID>(CreditEventID.OnCreditPtUpdate, UpdateWheelCount);
			InitWheelContent();
			UpdateWheelCount(0);
			DoRemainColdTime();
		}

		protected override void OnClose()
		{
			base.OnClose();
			m_ObjItems.ForEach(delegate(GameObject p)
			{
				UnityEngine.Object.Destroy(p);
			});
			m_ObjItems.Clear();
			if (m_CancleID >= 0)
			{
				TMonoSingleton<Timer>.S.Cancel(m_CancleID);
				m_CancleID = -1;
			}
		}

		private void InitWheelContent()
		{
			// Slice i sits at pieceAngle * i + m_Offset; with 6 rows that is 30, 90, 150 and so
			// on.
			float pieceAngle = 360f / m_WheelPiece;
			for (int i = 0; i < m_WheelPiece; i++)
			{
				TDCreditWheel wheelConf = TDCreditWheelTable.dataList[i];
				GameObject item = UnityEngine.Object.Instantiate(m_ObjItemBase, m_TrsItemParent);
				item.transform.localPosition = Vector3.zero;
				item.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, pieceAngle * i + m_Offset));
				item.GetComponent<CreditWheelItemBase>().UpdateItem(this, wheelConf, i);
				m_ObjItems.Add(item);
			}
		}

		private void UpdateWheelCount(int key, params object[] args)
		{
			m_TxtWheelCount.text = string.Format("{0}", DataClassHandler<CreditLocalData>.data.wheelData.chance);
		}

		private void OnClickBack()
		{
			if (!m_IsWheeling)
			{
				CloseSelfPanel();
			}
		}

		private void OnClickWheel()
		{
			if (!m_IsWheeling)
			{
				CustomExtensions.PlayAd("PlayWheel", delegate
				{
					UpdateWheelCount(0);
					GoWheeling();
					// The cooldown stamp is the current Unix time in seconds plus 180;
					// DoRemainColdTime then reads it to disable the button and count down.
					DataClassHandler<GameData>.data.SetStampWheel(long.Parse(CustomExtensions.GetTimeStampUniSec()) + 180);
					DoRemainColdTime();
				}, "Reward0", "MainReward");
			}
		}

		public void DoRemainColdTime()
		{
			if (m_CancleID >= 0)
			{
				TMonoSingleton<Timer>.S.Cancel(m_CancleID);
				m_CancleID = -1;
			}
			m_LeftTimeTxt.gameObject.SetActive(true);
			m_BtnWheel.interactable = false;
			// Example: stamp 1000180 and now 1000000 leave 180 seconds, so the button stays
			// disabled and a timer is posted; 0 or less re-enables it at once.
			int leftSeconds = (int)(DataClassHandler<GameData>.data.GetStampWheel() - long.Parse(CustomExtensions.GetTimeStampUniSec()));
			m_LeftTimeTxt.text = DateFormatHelper.FormatTime(leftSeconds, false);
			if (leftSeconds <= 0)
			{
				TMonoSingleton<Timer>.S.Cancel(m_CancleID);
				m_CancleID = -1;
				m_LeftTimeTxt.gameObject.SetActive(false);
				m_BtnWheel.interactable = true;
				return;
			}
            // Recomputes the remaining seconds from the stamp on each call rather than counting
            // down, and cancels itself at 0, re-enabling the button.
            m_CancleID = TMonoSingleton<Timer>.S.Post2Scale(delegate
            {
                int secondsLeft = (int)(DataClassHandler<GameData>.data.GetStampWheel() - long.Parse(CustomExtensions.GetTimeStampUniSec()));
                if (secondsLeft <= 0)
                {
                    TMonoSingleton<Timer>.S.Cancel(m_CancleID);
                    m_CancleID = -1;
                    m_LeftTimeTxt.gameObject.SetActive(false);
                    m_BtnWheel.interactable = true;
                }
                m_LeftTimeTxt.text = DateFormatHelper.FormatTime(secondsLeft, false);
            }, 0.5f, -1);
        }

		private void GoWheeling(bool free = true)
		{
			m_IsWheeling = true;
			float pieceAngle = 360f / m_WheelPiece;
			m_RewardId = TSingleton<CreditWheelMgr>.S.GetRandomTarId();
			Log.i(m_RewardId);
			float eulerZ = m_TrsItemParent.eulerAngles.z;
			// The end angle is 4 to 6 full turns minus the target slice's angle, which brings that
			// slice to 0 degrees. Example: 6 slices, target 2: the slice sits at 150 and the end
			// is 360k - 150, so 150 + 360k - 150 is a whole number of turns.
			m_TrsItemParent.DORotate(new Vector3(0f, 0f, 360 * UnityEngine.Random.Range(4, 7) - m_RewardId * pieceAngle - m_Offset), 4.5f, RotateMode.FastBeyond360).OnUpdate(delegate
			{
				float z = m_TrsItemParent.eulerAngles.z;
				float rotated = 0f;
				if (z >= eulerZ)
				{
					rotated = z - eulerZ;
				}
				else
				{
					rotated = 360f - eulerZ + z;
				}
				if (rotated >= 35f)
				{
					eulerZ = m_TrsItemParent.eulerAngles.z;
				}
			}).OnComplete(delegate
			{
				m_IsWheeling = false;
                OnWheelComplete();
			}).SetEase(Ease.InOutCubic);
		}
		
		private void OnWheelComplete()
		{
			TDCreditWheel wheelConf = TDCreditWheelTable.dataList[m_RewardId];
			// Slices with amount 0 or less grant nothing and show no interstitial; the wheel count
			// still refreshes.
			if (wheelConf.amount > 0)
			{
				switch (wheelConf.type.GetStringEnum<WheelRewardType>())
				{
				case WheelRewardType.Redpack:
				{
					// The coin value comes from the coin table for the wheel scene, not from the
					// slice amount.
					int coin = PlayerInfoMgr.GetCoinByTable(CoinScene.WheelRedPag);
					TSingleton<CreditServerMgr>.S.MissionSubmit("wheel_coin", coin, 0);
					break;
				}
				case WheelRewardType.AnyBall:
					m_PopMsg.ShowMsg("266fe8", wheelConf.tips);
					DataClassHandler<GameData>.data.gamingData.AddAnyBallChance(wheelConf.amount);
					break;
				case WheelRewardType.ForceBall:
					m_PopMsg.ShowMsg("31c041", wheelConf.tips);
					DataClassHandler<GameData>.data.gamingData.AddForceBallChance(wheelConf.amount);
					break;
				}
				AdDisplayer.Builder().SetPlacementID("MainInter").Show("CreditWheelInter");
			}
			UpdateWheelCount(0);
		}
	}
}
