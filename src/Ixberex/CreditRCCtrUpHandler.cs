/*
 * Reads a duration and a start value from the remote config key given at construction. Start
 * defaults to 4 and duration to 6. The fetched value is a "|"-separated list.
 */
using Proyecto26;
using UnityEngine;
using LitJson;

namespace Ixberex
{
	public class CreditRCCtrUpHandler:CreditRCHandler
	{
		private string m_CtrUpKey = "ctrup_frequency";
		private int m_CtrUpStart = 4;
		private int m_CtrUpDuration = 6;

		public int ctrUpStart {
			get {
				return m_CtrUpStart;
			}
		}

		public int ctrUpDuration {
			get {
				return m_CtrUpDuration;
			}
		}

		public CreditRCCtrUpHandler(string key)
		{
			m_CtrUpKey = key;
		}
		public override void Init(string channelId)
		{
			base.Init (channelId);
			FetchCTRFrequency (channelId);
		}

		private void FetchCTRFrequency(string channelId = "all")
		{
			RestClient.Request (TSingleton<CreditRemoteConfMgr>.S.GetRequestHelper_Get(m_CtrUpKey, channelId)).Then (response => {
				if(response.StatusCode == 200 && string.IsNullOrEmpty(response.Error))
				{
					RemoteConfResponse lr = JsonMapper.ToObject<RemoteConfResponse>(response.Text);
					if(lr != null && lr.success && !string.IsNullOrEmpty(lr.data.v))
					{
						System.Collections.Generic.List<int> ints = Helper.String2ListInt(lr.data.v, "|");
						// Fewer than two numbers leave both defaults untouched, and extra numbers
						// are ignored. For example, "6|4" sets duration 6 and start 4, because the
						// first number is the duration. No event is sent.
						if(ints.Count > 1)
						{
							m_CtrUpDuration = ints[0];
							m_CtrUpStart = ints[1];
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
	}
}
