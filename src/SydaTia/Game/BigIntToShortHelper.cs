/*
 * Formats a BigInteger as a short string with a magnitude suffix, testing thresholds from the
 * largest down with a strict greater-than. ShortType picks a letter suffix or a spelled-out word.
 * GetString renders the quotient and one truncated decimal digit. BigToShortFloat parses that
 * string back into a float.
 */
using System;
using UnityEngine;
using System.Globalization;
using System.Text.RegularExpressions;
using Ixberex;

namespace SydaTia.Game
{
	public class BigIntToShortHelper
	{
		/// <summary>
		/// ShortLine yields single or double letters such as "M" or "GG"; LongLine yields words
		/// such as "Million".
		/// </summary>
		public enum ShortType
		{
			ShortLine = 0,
			LongLine = 1
		}

		/// <summary>
		/// Here 10^33, one step above the 10^30 value in m_Nonillion.
		/// </summary>
		private static BigInteger m_M = new BigInteger("1000000000000000000000000000000000");

		private static BigInteger m_Nonillion = new BigInteger("1000000000000000000000000000000");

		private static BigInteger m_Octillion = new BigInteger("1000000000000000000000000000");

		private static BigInteger m_Septillion = new BigInteger("1000000000000000000000000");

		private static BigInteger m_Sextillion = new BigInteger("1000000000000000000000");

		private static BigInteger m_Quintillion = new BigInteger("1000000000000000000");

		private static BigInteger m_Quadrillion = new BigInteger("1000000000000000");

		private static BigInteger m_Trillion = new BigInteger("1000000000000");

		private static BigInteger m_Billion = new BigInteger("1000000000");

		private static BigInteger m_Million = new BigInteger("1000000");

		private static BigInteger m_Thousand = new BigInteger("1000");

		/// <summary>
		/// The seq text goes between the number and the suffix, except in the short form for T, B,
		/// M and K, which pass an empty string. Because each test is strict, exactly 1000000 falls
		/// through to the K branch and gives "1000.0K".
		/// </summary>
		public static string BigToShortString(BigInteger num, string seq = "", ShortType showtype = ShortType.ShortLine)
		{
			if (num > m_M)
			{
				if (showtype == ShortType.ShortLine)
				{
					return GetString(num, m_M, "G", seq);
				}
				return GetString(num, m_M, "GG", seq);
			}
			if (num > m_Nonillion)
			{
				if (showtype == ShortType.ShortLine)
				{
					return GetString(num, m_Nonillion, "N", seq);
				}
				return GetString(num, m_Nonillion, "Nonillion", seq);
			}
			if (num > m_Octillion)
			{
				if (showtype == ShortType.ShortLine)
				{
					return GetString(num, m_Octillion, "Y", seq);
				}
				return GetString(num, m_Octillion, "Octillion", seq);
			}
			if (num > m_Septillion)
			{
				if (showtype == ShortType.ShortLine)
				{
					return GetString(num, m_Septillion, "Z", seq);
				}
				return GetString(num, m_Septillion, "Septillion", seq);
			}
			if (num > m_Sextillion)
			{
				if (showtype == ShortType.ShortLine)
				{
					return GetString(num, m_Sextillion, "E", seq);
				}
				return GetString(num, m_Sextillion, "Sextillion", seq);
			}
			if (num > m_Quintillion)
			{
				if (showtype == ShortType.ShortLine)
				{
					return GetString(num, m_Quintillion, "P", seq);
				}
				return GetString(num, m_Quintillion, "Quintillion", seq);
			}
			if (num > m_Quadrillion)
			{
				if (showtype == ShortType.ShortLine)
				{
					return GetString(num, m_Quadrillion, "Q", seq);
				}
				return GetString(num, m_Quadrillion, "Quadrillion", seq);
			}
			if (num > m_Trillion)
			{
				if (showtype == ShortType.ShortLine)
				{
					return GetString(num, m_Trillion, "T", "");
				}
				return GetString(num, m_Trillion, "Trillion", seq);
			}
			if (num > m_Billion)
			{
				if (showtype == ShortType.ShortLine)
				{
					return GetString(num, m_Billion, "B", "");
				}
				return GetString(num, m_Billion, "Billion", seq);
			}
			if (num > m_Million)
			{
				if (showtype == ShortType.ShortLine)
				{
					return GetString(num, m_Million, "M", "");
				}
				return GetString(num, m_Million, "Million", seq);
			}
			// The K suffix starts only above 10000: 5000 prints as "5000" and 10001 as "10.0K".
			if (num > m_Thousand * (BigInteger)10)
			{
				if (showtype == ShortType.ShortLine)
				{
					return GetString(num, m_Thousand, "K", "");
				}
				return GetString(num, m_Thousand, "Thousand", seq);
			}
			// Values up to 10000 are returned as plain digits.
			return num.ToString();
		}

		/// <summary>
		/// Shows the whole part and one decimal digit, truncated, not rounded. For 12345678 with
		/// unit 1000000 and "M", the result is "12.3M".
		/// </summary>
		private static string GetString(BigInteger num, BigInteger unit, string sympol, string seg = "\n")
		{
			// num % unit divided by unit / 10 is the first digit after the point, truncated. For
			// 12345678 with unit 1000000, the remainder 345678 divided by 100000 gives 3.
			return string.Format("{0}.{1}{2}{3}", num / unit, int.Parse((num % unit / (unit / (BigInteger)10)).ToString()), seg, sympol);
		}

		public static float BigToShortFloat(BigInteger num)
		{
			// Uses the default short form with an empty separator, so only capital letters follow
			// the number. Removing them turns "12.3M" into "12.3".
			string input = Regex.Replace(BigToShortString(num), "[A-Z]", "");
			float result = 0f;
			// If parsing fails, result stays 0.
			float.TryParse(input, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
			return result;
		}
	}
}
