/*
 * Static store of TDCoinsReward rows, registered with the metadata as "CoinsReward". It is filled
 * by Parse into an id dictionary and an ordered list, with duplicate ids rejected. GetTargetConf
 * selects a row by the player's points in the same way as the CoinsRewardLow table.
 */
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
	public static class TDCoinsRewardTable
	{
		private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "CoinsReward");

		private static Dictionary<int, TDCoinsReward> m_DataCache = new Dictionary<int, TDCoinsReward>();

		private static List<TDCoinsReward> m_DataList = new List<TDCoinsReward>();

		private static void CompleteRowAdd(TDCoinsReward tdData)
		{
		}

		public static TDCoinsReward GetTargetConf()
		{
			for (int i = 0; i < dataList.Count; i++)
			{
				// The first row whose range is above the current points wins, so the file must
				// list ranges in ascending order.
				if (DataClassHandler<CreditLocalData>.data.GetPts() < dataList[i].range)
				{
					return dataList[i];
				}
			}
			// Points at or above every range fall back to the last row; with no rows this index is
			// -1 and throws.
			return dataList[dataList.Count - 1];
		}

		public static TDTableMetaData metaData
		{
			get
			{
				return m_MetaData;
			}
		}

		public static void Parse(byte[] fileData)
		{
			// Both collections are emptied so that Reload replaces the previous data.
			m_DataCache.Clear();
			m_DataList.Clear();
			DataStreamReader dataStreamReader = new DataStreamReader(fileData);
			int rowCount = dataStreamReader.GetRowCount();
			int[] fieldIndex = dataStreamReader.GetFieldIndex(TDCoinsReward.GetFieldHeadIndex());
			for (int i = 0; i < rowCount; i++)
			{
				TDCoinsReward tDCoinsReward = new TDCoinsReward();
				tDCoinsReward.ReadRow(dataStreamReader, fieldIndex);
				OnAddRow(tDCoinsReward);
				tDCoinsReward.Reset();
				CompleteRowAdd(tDCoinsReward);
			}
			Log.i(string.Format("Parse Success TDCoinsReward"));
		}

		private static void OnAddRow(TDCoinsReward memberInstance)
		{
			int id = memberInstance.id;
			// Keeps the first row for an id; later duplicates are only logged.
			if (m_DataCache.ContainsKey(id))
			{
				Log.e(string.Format("Invaild,  TDCoinsRewardTable Id already exists {0}", id));
				return;
			}
			m_DataCache.Add(id, memberInstance);
			m_DataList.Add(memberInstance);
		}

		public static void Reload(byte[] fileData)
		{
			Parse(fileData);
		}

		public static int count
		{
			get
			{
				return m_DataCache.Count;
			}
		}

		public static List<TDCoinsReward> dataList
		{
			get
			{
				// The list is shared, not copied, so callers see and can change the table's
				// contents.
				return m_DataList;
			}
		}

		public static TDCoinsReward GetData(int key)
		{
			// Unknown keys produce a warning and a null result.
			if (m_DataCache.ContainsKey(key))
			{
				return m_DataCache[key];
			}
			Log.w(string.Format("Can't find key {0} in TDCoinsReward", key));
			return null;
		}
	}
}
