/*
 * Provides invitation requirements: an invite count and a coin amount, which default to 5 and
 * 50000. Init fetches "invite_need" and splits the value on "|". When at least two ints result,
 * the first becomes the count, the second the coin amount, and the fetched event is sent.
 */
using Proyecto26;
using UnityEngine;
using LitJson;

namespace Ixberex
{
	public class CreditRCInvitationHandler:CreditRCHandler
	{
		private int m_InviteCountNeed = 5;
		private int m_InviteCoinNeed = 50000;

		public int inviteCountNeed{
			get{
				return m_InviteCountNeed;
			}
		}

		public int inviteCoinNeed{
			get{
				return m_InviteCoinNeed;
			}
		}

		public override void Init(string channelId)
		{
			base.Init (channelId);
			FetchInviteNeeds (channelId);
		}

		private void FetchInviteNeeds(string channelId = "all")
		{
			RestClient.Request (TSingleton<CreditRemoteConfMgr>.S.GetRequestHelper_Get("invite_need", channelId)).Then(response => {
				if(response.StatusCode == 200 && string.IsNullOrEmpty(response.Error))
				{
					RemoteConfResponse lr = JsonMapper.ToObject<RemoteConfResponse>(response.Text);
					if(lr != null && lr.success && !string.IsNullOrEmpty(lr.data.v))
					{
						System.Collections.Generic.List<int> ints = Helper.String2ListInt(lr.data.v, "|");
						// With only one number nothing changes and no event is sent.
						if(ints.Count > 1)
						{
							m_InviteCountNeed = ints[0];
							m_InviteCoinNeed = ints[1];
							TSingleton<EventSystem>.S.Send (CreditEventID.OnCreditRemoteConfFetched_InviteNeed);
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
