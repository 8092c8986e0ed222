/*
 * Computes a BigInteger from a formula type, a level and an argument array. Null args, too few
 * args, or a type with no case (such as 5 or 6) all give 0.
 */
using System.Globalization;
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
	public class FormulaCaculator
	{
		public static BigInteger CalcFormulaVal(int type, int lvl, BigInteger[] args)
		{
			if (args == null)
			{
				return (BigInteger)0;
			}
			BigInteger result = new BigInteger("0");
			switch (type)
			{
			case 1:
				if (args.Length < 2)
				{
					return result;
				}
				// Linear, args[0] + lvl * args[1]. With lvl 3 and args {10, 5} the result is 25.
				result = (BigInteger)lvl * args[1] + args[0];
				break;
			case 2:
				if (args.Length < 3)
				{
					return result;
				}
				// Sums n * args[2] + args[1] for n from 0 to lvl - 1, then adds args[0]. With lvl
				// 3 and args {100, 10, 2} this gives 10 + 12 + 14 + 100 = 136. A level of 0 or
				// less returns just args[0].
				for (int n = lvl - 1; n >= 0; n--)
				{
					result += (BigInteger)n * args[2] + args[1];
				}
				result += args[0];
				break;
			case 3:
			{
				if (args.Length < 3)
				{
					return result;
				}
				// The power is taken in float and turned into a BigInteger through its
				// invariant-culture text. The result is args[0] * ((lvl + 1)^args[1] + args[2]).
				float power = Mathf.Pow(lvl + 1, float.Parse(args[1].ToString()));
				result = (new BigInteger(power.ToString(CultureInfo.InvariantCulture)) + args[2]) * args[0];
				break;
			}
			// 公式代码：第Lvl*(4*N^3+6*N^2+4*N+1)+A|N=0~Lvl
			case 4:
				if (args.Length < 2)
				{
					return result;
				}
				for (int n = lvl; n >= 0; n--)
				{
					// 4n^3 + 6n^2 + 4n + 1 equals (n + 1)^4 - n^4, so the sum over 0..lvl
					// telescopes to (lvl + 1)^4. The result is therefore args[1] * (lvl + 1)^4 +
					// args[0].
					float term = 4 * Mathf.Pow(n, 3) + 6 * Mathf.Pow(n, 2) + 4 * n + 1;
					result += args[1] * new BigInteger(term.ToString(CultureInfo.InvariantCulture));
				}
				result += args[0];
				break;
			// 公式代码：D + C*(Lvl-1) + E*((Lvl-1)*(Lvl-2))/2
			case 7:
				if (args.Length < 3)
				{
					return result;
				}
				// The multiplication runs before the division, so args[2] * (lvl - 1)(lvl - 2) is
				// halved as a whole; the product itself is computed in int. With lvl 4 and args
				// {10, 3, 2} the result is 10 + 9 + 6 = 25.
				result = args[0] + args[1] * (BigInteger)(lvl - 1) + args[2] * (BigInteger)((lvl - 1) * (lvl - 2)) / (BigInteger)2;
				break;
			}
			return result;
		}
	}
}
