/*
 * Holds an ad cooldown read from the remote config key passed to the constructor. It starts at 40
 * and is replaced when the fetch started by Init returns a successful, non-empty value.
 */
using Proyecto26;
using UnityEngine;
using LitJson;

namespace Ixberex
{
	public class CreditRCAdCDHandler:CreditRCHandler
	{
		public int adCD {
			get {
				return m_AdCD;
			}
		}
		private string m_CdKey = "fullad_cd";
		private int m_AdCD = 40;

		public CreditRCAdCDHandler(string key)
		{
			m_CdKey = key;
		}

		public override void Init(string channelId)
		{
			base.Init (channelId);
			FetchAdCD(channelId);
		}

		private void FetchAdCD(string channelId = "all")
		{
			RestClient.Request (TSingleton<CreditRemoteConfMgr>.S.GetRequestHelper_Get(m_CdKey, channelId)).Then (response => {
				if(response.StatusCode == 200 && string.IsNullOrEmpty(response.Error))
				{
					RemoteConfResponse lr = JsonMapper.ToObject<RemoteConfResponse>(response.Text);
					if(lr != null && lr.success && !string.IsNullOrEmpty(lr.data.v))
					{
						// int.Parse throws on non-numeric text, so the field is assigned only
						// after a clean parse. No event is sent, so callers read adCD whenever
						// they need it.
						m_AdCD = int.Parse(lr.data.v);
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
	}
}
