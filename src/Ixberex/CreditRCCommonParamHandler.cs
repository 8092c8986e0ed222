/*
 * Loads the "common_params" remote config, a JSON object with coin_damp, ratio_damp and
 * drop_limit, and exposes ratio dampings and a drop limit. Init seeds the dampings from
 * CreditDefine and starts the fetch. On success the object is stored, ratio_damp is split on "|"
 * into floats that replace the defaults, and the common fetched event is sent. dropLimit reads 3
 * until data arrives.
 */
using System;
using System.Collections.Generic;
using Proyecto26;
using UnityEngine;
using LitJson;
using DG.Tweening;
using SydaTia.Game;

namespace Ixberex
{
	public class CreditRCCommonParamHandler:CreditRCHandler
	{
		private float[] m_RatioDampings;

		private CommonParamsResponse m_Data;
		public class CommonParamsResponse
		{
			public string coin_damp {
				get;
				set;
			}

			public string ratio_damp {
				get;
				set;
			}

			public int drop_limit{
				get;
				set;
			}
		}

		/// <summary>
		/// Null until Init has run.
		/// </summary>
		public float[] ratioDampings
		{
			get{
				return m_RatioDampings;
			}
		}

		public int dropLimit
		{
			get{
				if (m_Data != null) {
					return m_Data.drop_limit;
				}
				return 3;
			}
		}

		public override void Init(string channelId)
		{
			base.Init (channelId);

			m_RatioDampings = CreditDefine.CREDIT_COINRANDOM_DAMPINGS;

			FetchParams (channelId);
		}

		private void FetchParams(string channelId = "all")
		{
			RestClient.Request (TSingleton<CreditRemoteConfMgr>.S.GetRequestHelper_Get("common_params", channelId)).Then (response => {
				if(response.StatusCode == 200 && string.IsNullOrEmpty(response.Error))
				{
					RemoteConfResponse lr = JsonMapper.ToObject<RemoteConfResponse>(response.Text);
					if(lr != null && lr.success && !string.IsNullOrEmpty(lr.data.v))
					{
						m_Data = JsonMapper.ToObject<CommonParamsResponse>(lr.data.v);
						SetRatioDampings();
						TSingleton<EventSystem>.S.Send (CreditEventID.OnCreditRemoteConfFetched_Common);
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

		private void SetRatioDampings()
		{
			try{
				if (m_Data == null) {
					return;
				}
				List<float> floats = Helper.String2ListFloat(m_Data.ratio_damp, "|");
				// An empty list leaves the current dampings in place.
				if (floats.Count > 0) {
					m_RatioDampings = floats.ToArray ();
				}
			}catch(Exception e){
				Debug.LogError (e);
			}
		}
	}
}
