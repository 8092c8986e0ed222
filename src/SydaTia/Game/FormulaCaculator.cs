using System.Globalization;
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
	public class FormulaCaculator
	{
		/// <summary>
		/// A null args, too few args or an unknown type gives 0.
		/// </summary>
		public static BigInteger CalcFormulaVal(int type, int lvl, BigInteger[] args)
		{
			if (args == null)
			{
				return (BigInteger)0;
			}
			BigInteger bigInteger = new BigInteger("0");
			switch (type)
			{
			case 1:
				if (args.Length < 2)
				{
					return bigInteger;
				}
				// For lvl 3 and args {10, 5}, the result is 10 + 3*5 = 25.
				bigInteger = (BigInteger)lvl * args[1] + args[0];
				break;
			case 2:
				if (args.Length < 3)
				{
					return bigInteger;
				}
				// Adds N*args[2] + args[1] for N = 0 to lvl-1. For lvl 3 and args {100, 10, 2},
				// this is 10 + 12 + 14 + 100 = 136.
				for (int num = lvl - 1; num >= 0; num--)
				{
					bigInteger += (BigInteger)num * args[2] + args[1];
				}
				bigInteger += args[0];
				break;
			case 3:
			{
				if (args.Length < 3)
				{
					return bigInteger;
				}
				// The power is worked out in float and then passed through its string form.
				float a = Mathf.Pow((float)(lvl + 1), float.Parse(args[1].ToString()));
				bigInteger = (new BigInteger(a.ToString(CultureInfo.InvariantCulture)) + args[2]) * args[0];
				break;
			}
			// 公式代码：第Lvl*(4*N^3+6*N^2+4*N+1)+A|N=0~Lvl
			case 4:
				if (args.Length < 2)
				{
					return bigInteger;
				}
				// Each term equals (N+1)^4 - N^4, so the sum is (lvl+1)^4. For lvl 1 that is 1 +
				// 15 = 16.
				for (int num = lvl; num >= 0; num--)
				{
					float a = (float)(4 * Mathf.Pow((float)num, 3) + 6 * Mathf.Pow((float)num, 2) + 4 * num + 1);
					bigInteger += args[1] * new BigInteger(a.ToString(CultureInfo.InvariantCulture));
				}
				bigInteger += args[0];
				break;
			// 公式代码：D + C*(Lvl-1) + E*((Lvl-1)*(Lvl-2))/2
			case 7:
				if (args.Length < 3)
				{
					return bigInteger;
				}
				// The product runs before the BigInteger division, which truncates. For lvl 1 or
				// 2, the E term is 0.
				bigInteger = args[0] + args[1] * (BigInteger)(lvl - 1) + args[2] * (BigInteger)((lvl - 1) * (lvl - 2)) / (BigInteger)2;
				break;
			}
			return bigInteger;
		}
	}
}
