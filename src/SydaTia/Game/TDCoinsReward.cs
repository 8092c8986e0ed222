/*
 * One row of a coins-reward table holding six integers: id, range, level, collect, combo and
 * wheel. GetFieldHeadIndex names header slots 0 to 5, ReadRow writes each field into the member of
 * its slot until the row reports -1, and the getters expose the values as plain ints.
 */
using Ixberex;
using System.Collections.Generic;

namespace SydaTia.Game
{
public class TDCoinsReward
{
	private EInt m_Id = 0;

	private EInt m_Range = 0;

	private EInt m_Level = 0;

	private EInt m_Collect = 0;

	private EInt m_Combo = 0;

	private EInt m_Wheel = 0;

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

	public int range
	{
		get
		{
			return m_Range;
		}
	}

	public int level
	{
		get
		{
			return m_Level;
		}
	}

	public int collect
	{
		get
		{
			return m_Collect;
		}
	}

	public int combo
	{
		get
		{
			return m_Combo;
		}
	}

	public int wheel
	{
		get
		{
			return m_Wheel;
		}
	}

	/// <summary>
	/// Any column missing from a row leaves that member at its initial 0.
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
				m_Range = dataR.ReadInt();
				break;
			case 2:
				m_Level = dataR.ReadInt();
				break;
			case 3:
				m_Collect = dataR.ReadInt();
				break;
			case 4:
				m_Combo = dataR.ReadInt();
				break;
			case 5:
				m_Wheel = dataR.ReadInt();
				break;
			}
		}
	}

	public static Dictionary<string, int> GetFieldHeadIndex()
	{
		Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
		dictionary.Add("Id", 0);
		dictionary.Add("Range", 1);
		dictionary.Add("Level", 2);
		dictionary.Add("Collect", 3);
		dictionary.Add("Combo", 4);
		dictionary.Add("Wheel", 5);
		return dictionary;
	}
}
}
