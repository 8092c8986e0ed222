/*
 * Maps the player's current points to a damping level using an array of point thresholds. Init
 * must run before coinDampingLvl is read, because Init fills the array from CreditDefine. The
 * "coin_damp" fetch splits its value on "|" into ints and hands them to GetCoinDampingCache.
 */
using Proyecto26;
using UnityEngine;
using LitJson;
using SydaTia.Game;

namespace Ixberex
{
	public class CreditRCCoinDampHandler:CreditRCHandler
	{
		private int[] m_CachedCoinDamings;

		public int coinDampingLvl{
			get{
				// Returns the index of the first threshold above the points, or the array length
				// when none is above. For example, thresholds 100|500 with 300 points give 1.
				for (int i = 0; i < m_CachedCoinDamings.Length; i++) {
					if (DataClassHandler<CreditLocalData>.data.GetPts () < m_CachedCoinDamings [i]) {
						return i;
					}
				}
				return m_CachedCoinDamings.Length;
			}
		}
		public override void Init(string channelId)
		{
			base.Init (channelId);
			m_CachedCoinDamings = CreditDefine.CREDIT_COIN_DAMPINGS;
			FetchCoinDampings (channelId);
		}
		private void FetchCoinDampings(string channelId = "all")
		{
			RestClient.Request (TSingleton<CreditRemoteConfMgr>.S.GetRequestHelper_Get("coin_damp", channelId)).Then (response => {
				if(response.StatusCode == 200 && string.IsNullOrEmpty(response.Error))
				{
					RemoteConfResponse lr = JsonMapper.ToObject<RemoteConfResponse>(response.Text);
					if(lr != null && lr.success && !string.IsNullOrEmpty(lr.data.v))
					{
						GetCoinDampingCache(Helper.String2IntArray(lr.data.v, "|"));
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

		public void GetCoinDampingCache(int[] dampings)
		{
			// Null or empty input keeps the current thresholds, but the event below is still sent.
			if (dampings != null && dampings.Length != 0) {
				m_CachedCoinDamings = dampings;
			}

			TSingleton<EventSystem>.S.Send (CreditEventID.OnCreditRemoteConfFetched_CoinDamp);
		}
	}
}
