using Ixberex;
using System.Collections.Generic;

namespace SydaTia.Game
{
public class TDCoinsReward
{
	private EInt m_Id = (EInt)0;

	private EInt m_Range = (EInt)0;

	private EInt m_Level = (EInt)0;

	private EInt m_Collect = (EInt)0;

	private EInt m_Combo = (EInt)0;

	private EInt m_Wheel = (EInt)0;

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
	/// Columns absent from the file leave their fields at 0.
	/// </summary>
	public void ReadRow(DataStreamReader dataR, int[] filedIndex)
	{
		while (true)
		{
			int num = dataR.MoreFieldOnRow();
			if (num == -1)
			{
				break;
			}
			switch (filedIndex[num])
			{
			case 0:
				m_Id = (EInt)dataR.ReadInt();
				break;
			case 1:
				m_Range = (EInt)dataR.ReadInt();
				break;
			case 2:
				m_Level = (EInt)dataR.ReadInt();
				break;
			case 3:
				m_Collect = (EInt)dataR.ReadInt();
				break;
			case 4:
				m_Combo = (EInt)dataR.ReadInt();
				break;
			case 5:
				m_Wheel = (EInt)dataR.ReadInt();
				break;
			}
		}
	}

	/// <summary>
	/// Keys must match the column headers exactly, and values must match the cases in ReadRow.
	/// </summary>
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
