/*
 * Fetches the "act_params" remote config entry for a channel and exposes its entry level and
 * initial chance, which read -1 and 8 until a fetch succeeds. Init starts the asynchronous
 * request. On a 200 response with no error and a successful payload, the inner JSON string is
 * parsed, the initial chance is written into the jackpot data as daily supply, and the activity
 * fetched event is sent.
 */
using Proyecto26;
using UnityEngine;
using LitJson;
using SydaTia.Game;

namespace Ixberex
{
	public class CreditRCActivityHandler:CreditRCHandler
	{
		public int entryLvl{
			get{
				if (m_Data != null) {
					return m_Data.entry_lvl;
				}
				return -1;
			}
		}

		public int init_chance{
			get{
				if (m_Data != null) {
					return m_Data.init_chance;
				}
				return 8;
			}
		}

		private ActParamsResponse m_Data;
		public class ActParamsResponse
		{
			public int entry_lvl {
				get;
				set;
			}

			public int init_chance {
				get;
				set;
			}
		}

		public override void Init (string channelId)
		{
			base.Init (channelId);
			FetchActParams (channelId);
		}

		private void FetchActParams(string channelId = "all")
		{
			RestClient.Request (TSingleton<CreditRemoteConfMgr>.S.GetRequestHelper_Get("act_params", channelId)).Then (response => {
				if(response.StatusCode == 200 && string.IsNullOrEmpty(response.Error))
				{
					RemoteConfResponse lr = JsonMapper.ToObject<RemoteConfResponse>(response.Text);
					if(lr != null && lr.success && !string.IsNullOrEmpty(lr.data.v))
					{
						m_Data = JsonMapper.ToObject<ActParamsResponse>(lr.data.v);
						SetInitActChance(m_Data);
						TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditRemoteConfFetched_Act);
						return;
					}
				}
				else
				{
					Debug.LogError(response.StatusCode+" >>> "+response.Error);
				}
			}, reject => {Debug.LogError(reject.Message);}).Catch(err =>{
				Debug.LogError(this.GetType().Name + " remote conf :"+err.Message);
			});
		}

		private void SetInitActChance(ActParamsResponse data)
		{
			// A null argument falls back to 8, the same value init_chance reports before any data
			// arrives.
			DataClassHandler<CreditJackpotData>.data.SetDailySupply(data == null ? 8 : data.init_chance);
		}
	}
}
