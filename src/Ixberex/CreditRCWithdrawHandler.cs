/*
 * Decides whether withdrawal is enabled. For the "bytedance" and "local" channels it opens at
 * once, with no request. Otherwise the "withdraw" config is fetched, and withdrawal opens only if
 * its "|"-separated list contains the running Application.version. Opening sets hasWithdraw and
 * sends the fetched event with the Withdraw type name.
 */
using System;
using Proyecto26;
using UnityEngine;
using LitJson;

namespace Ixberex
{
	public class CreditRCWithdrawHandler:CreditRCHandler
	{
		private bool m_HasWithdraw;

		public bool hasWithdraw{
			get{
				return m_HasWithdraw;
			}
		}

		public override void Init(string channelId)
		{
			base.Init (channelId);
			if(channelId == "bytedance" || channelId == "local")
			{
				OpenWithdraw();
				return;
			}

			FetchWithdrawState (channelId);
		}

		private void FetchWithdrawState(string channelId = "all")
		{
			RestClient.Request (TSingleton<CreditRemoteConfMgr>.S.GetRequestHelper_Get("withdraw", channelId)).Then (response => {
				if(response.StatusCode == 200 && string.IsNullOrEmpty(response.Error))
				{
					RemoteConfResponse lr = JsonMapper.ToObject<RemoteConfResponse>(response.Text);
					if(lr != null && lr.success && !string.IsNullOrEmpty(lr.data.v))
					{
						// For example, "1.0|1.2" enables withdrawal only on versions 1.0 and 1.2.
						// No match leaves hasWithdraw false and sends nothing.
						if(Helper.String2ListString(lr.data.v, "|").Contains(Application.version))
						{
							OpenWithdraw();
							return;
						}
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

		private void OpenWithdraw()
		{
			m_HasWithdraw = true;
			TSingleton<EventSystem>.S.Send (CreditEventID.OnCreditRemoteConfFetched_Withdraw, 
				CreditRemoteConfType.Withdraw.ToString());
		}
	}
}
