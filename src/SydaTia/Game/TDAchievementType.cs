/*
 * Holds one row of an achievement-type table: an integer id and a process string.
 * GetFieldHeadIndex maps header names to slots 0 and 1, and ReadRow uses the per-column slot array
 * built from it to route each field into the matching member, stopping when the row reports -1.
 */
using Ixberex;
using System.Collections.Generic;

namespace SydaTia.Game
{
public class TDAchievementType
{
	private EInt m_Id = 0;

	private string m_Process;

	public void Reset()
	{
	}

	public int id
	{
		get
		{
			return m_Id;
		}
	}

	public string process
	{
		get
		{
			return m_Process;
		}
	}

	/// <summary>
	/// Fields missing from a row keep their defaults: 0 for id, null for process.
	/// </summary>
	public void ReadRow(DataStreamReader dataR, int[] filedIndex)
	{
		while (true)
		{
			int column = dataR.MoreFieldOnRow();
			if (column == -1)
			{
				break;
			}
			switch (filedIndex[column])
			{
			case 0:
				m_Id = dataR.ReadInt();
				break;
			case 1:
				m_Process = dataR.ReadString();
				break;
			}
		}
	}

	public static Dictionary<string, int> GetFieldHeadIndex()
	{
		Dictionary<string, int> dictionary = new Dictionary<string, int>(2);
		dictionary.Add("Id", 0);
		dictionary.Add("Process", 1);
		return dictionary;
	}
}
}
