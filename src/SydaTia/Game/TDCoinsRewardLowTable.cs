/*
 * Static store of TDCoinsRewardLow rows, kept by id in a dictionary and in file order in a list.
 * The metadata object registers Parse under the name "CoinsRewardLow". Parse or Reload replaces
 * the whole contents. GetTargetConf picks a row from the player's current points.
 */
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
	public static class TDCoinsRewardLowTable
	{
		private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "CoinsRewardLow");

		private static Dictionary<int, TDCoinsRewardLow> m_DataCache = new Dictionary<int, TDCoinsRewardLow>();

		private static List<TDCoinsRewardLow> m_DataList = new List<TDCoinsRewardLow>();

		private static void CompleteRowAdd(TDCoinsRewardLow tdData)
		{
		}

		/// <summary>
		/// Returns the first row in file order whose range is above the points, so rows must be in
		/// ascending range. With ranges 100, 500 and 1000, 300 points give the 500 row and 2000
		/// points give the last row. An empty table throws on the final index.
		/// </summary>
		public static TDCoinsRewardLow GetTargetConf()
		{
			for (int i = 0; i < dataList.Count; i++)
			{
				if (DataClassHandler<CreditLocalData>.data.GetPts() < dataList[i].range)
				{
					return dataList[i];
				}
			}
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
			// Clearing both collections first makes a reload replace rows rather than append them.
			m_DataCache.Clear();
			m_DataList.Clear();
			DataStreamReader dataStreamReader = new DataStreamReader(fileData);
			int rowCount = dataStreamReader.GetRowCount();
			// The column map is resolved once per file and reused for every row.
			int[] fieldIndex = dataStreamReader.GetFieldIndex(TDCoinsRewardLow.GetFieldHeadIndex());
			for (int i = 0; i < rowCount; i++)
			{
				TDCoinsRewardLow tDCoinsRewardLow = new TDCoinsRewardLow();
				tDCoinsRewardLow.ReadRow(dataStreamReader, fieldIndex);
				// A row with a duplicate id is logged and dropped, and the first one is kept.
				OnAddRow(tDCoinsRewardLow);
				tDCoinsRewardLow.Reset();
				CompleteRowAdd(tDCoinsRewardLow);
			}
			Log.i(string.Format("Parse Success TDCoinsRewardLow"));
		}

		private static void OnAddRow(TDCoinsRewardLow memberInstance)
		{
			int id = memberInstance.id;
			if (m_DataCache.ContainsKey(id))
			{
				Log.e(string.Format("Invaild,  TDCoinsRewardLowTable Id already exists {0}", id));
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
				// Counted from the dictionary, so dropped duplicates are not included; this
				// matches the list length.
				return m_DataCache.Count;
			}
		}

		public static List<TDCoinsRewardLow> dataList
		{
			get
			{
				// Returns the live list, so changes made by callers alter the table itself.
				return m_DataList;
			}
		}

		public static TDCoinsRewardLow GetData(int key)
		{
			if (m_DataCache.ContainsKey(key))
			{
				return m_DataCache[key];
			}
			// A missing key logs a warning and returns null instead of throwing.
			Log.w(string.Format("Can't find key {0} in TDCoinsRewardLow", key));
			return null;
		}
	}
}
