/*
 * Supplies ranking rows built from the "rank_params" remote config, a list of users with names and
 * coin strings. Each 200 response body is cached in PlayerPrefs. GetRankDatas can therefore
 * rebuild the rows from the last cached body when no fetch has filled the list yet. ExtractParams
 * converts parsed users into CreditRankPanel.RankData entries and reuses one list instance.
 */
using System;
using System.Collections.Generic;
using Proyecto26;
using UnityEngine;
using LitJson;
using DG.Tweening;

namespace Ixberex
{
	public class CreditRCRankingParamHandler:CreditRCHandler
	{
		private List<CreditRankPanel.RankData> m_LstRankDatas;

		private RankParamsResponse m_Data;
		public class RankParamsResponse
		{
			public List<RankUserItem> f_users {
				get;
				set;
			}
		}
		public class RankUserItem
		{
			public string name {
				get;
				set;
			}

			public string coins {
				get;
				set;
			}
		}

		public override void Init(string channelId)
		{
			base.Init (channelId);
			FetchParams (channelId);
		}

		private void FetchParams(string channelId = "all")
		{
			RestClient.Request (TSingleton<CreditRemoteConfMgr>.S.GetRequestHelper_Get("rank_params", channelId)).Then (response => {
				if(response.StatusCode == 200 && string.IsNullOrEmpty(response.Error))
				{
					RemoteConfResponse lr = JsonMapper.ToObject<RemoteConfResponse>(response.Text);
					// The body is stored before success is checked. GetRankDatas checks success
					// again when it reads the cache back.
					PlayerPrefs.SetString("remote_conf_rankingusers", response.Text);
					if(lr != null && lr.success && !string.IsNullOrEmpty(lr.data.v))
					{
						m_Data = JsonMapper.ToObject<RankParamsResponse>(lr.data.v);
						ExtractParams ();
						TSingleton<EventSystem>.S.Send (CreditEventID.OnCreditRemoteConfFetched_Ranking);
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

		public void ExtractParams()
		{
			try{
				// An empty user list returns before clearing, so earlier rows stay. A null f_users
				// throws, and the catch logs it.
				if (m_Data == null || m_Data.f_users.Count == 0) {
					return;
				}
				if (m_LstRankDatas == null) {
					m_LstRankDatas = new List<CreditRankPanel.RankData> ();
				} else {
					// Clearing instead of reallocating means a list already returned by
					// GetRankDatas sees later fetches.
					m_LstRankDatas.Clear ();
				}

				m_Data.f_users.ForEach (p => {m_LstRankDatas.Add(new CreditRankPanel.RankData(p.name, p.coins, ""));});
			}catch(Exception e){
				Debug.LogError (e);
			}
		}

		public List<CreditRankPanel.RankData> GetRankDatas()
		{
			if (m_LstRankDatas == null) {
				string lrCache = PlayerPrefs.GetString("remote_conf_rankingusers", "");
				if (!string.IsNullOrEmpty (lrCache)) {
					RemoteConfResponse lr = JsonMapper.ToObject<RemoteConfResponse>(lrCache);
					if(lr != null && lr.success && !string.IsNullOrEmpty(lr.data.v))
					{
						m_Data = JsonMapper.ToObject<RankParamsResponse>(lr.data.v);
						ExtractParams ();
					}
				}
			}
			// Still null if neither a fetch nor the cache produced any users.
			return m_LstRankDatas;
		}
	}
}
