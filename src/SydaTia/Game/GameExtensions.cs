/*
 * Static helpers for game code: sending an analytics event and then a share request, building a
 * mask image name, measuring the signed angle between two vectors, and turning a float into a
 * reduced fraction held as two strings.
 */
using System;
using System.Globalization;
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
    public static class GameExtensions
    {
        public static void ShareGame()
        {
            // The analytics event is sent before the share request, so it is recorded even if
            // sharing does not complete.
            TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("ShareGameLink");

            string title = "Let's play!";
            string description = "Such a Funny Game!";
            
            TSingleton<SocialMgr>.S.ShareTextWithURL(title, description, "https://play.google.com/");
        }

        public static string GetMaskImg(string name)
        {
            // Appends the suffix, e.g. "gem" gives "gem_h".
            return $"{name}_h";
        }
        public static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n)
        {
            // Atan2 of the cross product's part along n and the dot product gives degrees in
            // (-180, 180]; e.g. v1=(1,0,0), v2=(0,1,0), n=(0,0,1) gives atan2(1, 0) = 90. The size
            // is exact only for a unit-length n at right angles to both vectors.
            return Mathf.Atan2(
                Vector3.Dot(n, Vector3.Cross(v1, v2)),
                Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
        }
        
      
      
        /// <summary>
        /// 十进制转分数
        /// </summary>
        /// <param name="inNum">十进制数</param>
        /// <returns>返回值为数组，只有两个分数为一个，比如：1/2 => 分子：string[0],分母：string[1]</returns>
        public static string[] dicimalToFraction(float inNum)
        {
            // Invariant culture keeps '.' as the separator whatever the device locale.
            string[] inNumString = inNum.ToString(CultureInfo.InvariantCulture).Split('.');
            if (inNumString.Length < 2)
            {
                // Whole numbers, including 0, return n/1; this also keeps 0 out of the subtraction
                // loop below, which would never end on it.
                return new string[] { inNumString[0], "1" };
            }

            int decimalDigits = inNumString[1].Length;//小数点后面几位
            // e.g. 0.75 has two decimals, so the denominator is 100 and the numerator 75.
            int denominator = Convert.ToInt32(Math.Pow(10, decimalDigits));//按小数点后几位扩大倍数
            int numerator = Convert.ToInt32((inNum * denominator));//得出分子

            // Subtraction form of Euclid's method on the absolute value: 75,100 → 75,25 → 50,25 →
            // 25,25, so gcd 25 and 0.75 becomes 3/4; a negative input keeps its sign, -0.5 giving
            // -1/2.
            int gcd = Math.Abs(numerator);
            int other = denominator;
            while (gcd != other)//用辗转相除法求得最大公约数
            {
                if (gcd > other)
                    gcd -= other;
                else
                    other -= gcd;
            }
            numerator /= gcd;
            denominator /= gcd;

            return new string[] { numerator.ToString(), denominator.ToString() };
        }
    }
}
