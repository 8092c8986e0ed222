/*
 * Serves as the base for remote config handlers. Init is an empty hook that subclasses override.
 * The nested types model the JSON envelope, whose data.v string carries each entry's payload.
 */
using Proyecto26;
using UnityEngine;
using LitJson;

namespace Ixberex
{
	public class CreditRCHandler
	{
		public virtual void Init(string channelId)
		{

		}

		public class RemoteConfResponse
		{
			public RemoteConfData data {
				get;
				set;
			}

			public string msg {
				get;
				set;
			}

			public bool success {
				get;
				set;
			}
		}

		public class RemoteConfData
		{
			public string app {
				get;
				set;
			}

			public string k {
				get;
				set;
			}

			public string ns {
				get;
				set;
			}

			public string v {
				get;
				set;
			}
		}
	}
}
