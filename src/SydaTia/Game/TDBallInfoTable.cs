/*
 * Static registry of ball-info rows. Parse rebuilds it from table file bytes, keying rows by id in
 * a dictionary and keeping them in file order in a list. The metadata object ties the "ballInfo"
 * name to Parse; Reload simply reparses, and GetData looks rows up by id.
 */
using Ixberex;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace SydaTia.Game
{
public static class TDBallInfoTable
{
	private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "ballInfo");

	private static Dictionary<int, TDBallInfo> m_DataCache = new Dictionary<int, TDBallInfo>();

	private static List<TDBallInfo> m_DataList = new List<TDBallInfo>();

	private static void CompleteRowAdd(TDBallInfo tdData)
	{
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
		// Both collections are cleared first, so a reload replaces the old rows instead of
		// appending to them.
		m_DataCache.Clear();
		m_DataList.Clear();
		DataStreamReader dataStreamReader = new DataStreamReader(fileData);
		int rowCount = dataStreamReader.GetRowCount();
		int[] fieldIndex = dataStreamReader.GetFieldIndex(TDBallInfo.GetFieldHeadIndex());
		for (int i = 0; i < rowCount; i++)
		{
			TDBallInfo tDBallInfo = new TDBallInfo();
			tDBallInfo.ReadRow(dataStreamReader, fieldIndex);
			OnAddRow(tDBallInfo);
			tDBallInfo.Reset();
			CompleteRowAdd(tDBallInfo);
		}
		Log.i(string.Format("Parse Success TDBallInfo"));
	}

	private static void OnAddRow(TDBallInfo memberInstance)
	{
		int id = memberInstance.id;
		// A duplicate id is logged and dropped: the first row with that id stays, and neither the
		// list nor count includes the later one.
		if (m_DataCache.ContainsKey(id))
		{
			Log.e(string.Format("Invaild,  TDBallInfoTable Id already exists {0}", id));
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

	public static List<TDBallInfo> dataList
	{
		get
		{
			return m_DataList;
		}
	}

	/// <summary>
	/// Unknown ids log a warning and return null, so callers must check the result.
	/// </summary>
	public static TDBallInfo GetData(int key)
	{
		if (m_DataCache.ContainsKey(key))
		{
			return m_DataCache[key];
		}
		Log.w(string.Format("Can't find key {0} in TDBallInfo", key));
		return null;
	}
}
}
