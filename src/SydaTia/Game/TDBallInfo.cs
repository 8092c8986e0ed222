/*
 * One row of the ball-info table: id, a collider offset kept as text, radius, mass and size rate,
 * held in wrapper types and exposed as plain ints and floats. ReadRow fills it field by field
 * through the slot array built from GetFieldHeadIndex. The offset text is parsed only on demand by
 * GetColliderOffset.
 */
using Ixberex;
using System.Collections.Generic;
using UnityEngine;

namespace SydaTia.Game
{
public class TDBallInfo
{
	private EInt m_Id = 0;

	private string m_ColliderOffset;

	private EFloat m_Radius = 0f;

	private EFloat m_Mass = 0f;

	private EInt m_SizeRate = 0;

	public void Reset()
	{
	}

	/// <summary>
	/// Splits the offset on '|' into two floats, e.g. "0.5|-1" gives [0.5, -1]; a null result or
	/// any count other than two logs an error and returns [0, 0].
	/// </summary>
	public List<float> GetColliderOffset()
	{
		List<float> list = new List<float>();
		list = Helper.String2ListFloat(colliderOffset, "|");
		if (list != null && list.Count == 2)
		{
			return list;
		}
		Log.e("parse offset error!!!");
		return new List<float>
		{
			0f,
			0f
		};
	}

	/// <summary>
	/// Reparses the offset string on each call, so reading both X and Y parses it twice.
	/// </summary>
	public float GetOffsetX()
	{
		return GetColliderOffset()[0];
	}

	public float GetOffsetY()
	{
		return GetColliderOffset()[1];
	}

	public int id
	{
		get
		{
			return m_Id;
		}
	}

	public string colliderOffset
	{
		get
		{
			return m_ColliderOffset;
		}
	}

	public float radius
	{
		get
		{
			return m_Radius;
		}
	}

	public float mass
	{
		get
		{
			return m_Mass;
		}
	}

	public int sizeRate
	{
		get
		{
			return m_SizeRate;
		}
	}

	/// <summary>
	/// Columns absent from a row leave that member at 0, or null for the offset text.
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
				m_ColliderOffset = dataR.ReadString();
				break;
			case 2:
				m_Radius = dataR.ReadFloat();
				break;
			case 3:
				m_Mass = dataR.ReadFloat();
				break;
			case 4:
				m_SizeRate = dataR.ReadInt();
				break;
			}
		}
	}

	public static Dictionary<string, int> GetFieldHeadIndex()
	{
		Dictionary<string, int> dictionary = new Dictionary<string, int>(5);
		dictionary.Add("Id", 0);
		dictionary.Add("ColliderOffset", 1);
		dictionary.Add("Radius", 2);
		dictionary.Add("Mass", 3);
		dictionary.Add("SizeRate", 4);
		return dictionary;
	}
}
}
