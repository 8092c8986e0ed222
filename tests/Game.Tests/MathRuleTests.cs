/*
 * Checks static helper rules without loading a scene: shortening BigInteger values to unit text
 * and floats, the level-based formula calculator, culture independence, decimal-to-fraction
 * conversion, signed angles and colour gradients. Each test compares direct calls against fixed
 * values, except the culture test, which uses results taken under the starting culture as its
 * reference.
 */
using System.Globalization;
using Ixberex;
using SydaTia.Game;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MathRuleTests
    {
        /// <summary>
        /// Builds a BigInteger from decimal text, so inputs longer than a long, such as the
        /// 34-digit one, can be written as literals.
        /// </summary>
        static BigInteger B(string s) { return new BigInteger(s); }

        [Fact]
        public void BigIntToShortUsesStrictUnitsAndTruncates()
        {
            // 10000 stays as it is, 10001 becomes 10.0K and 1000000 still reads 1000.0K, so
            // shortening starts only above 10000 and M only above 1000000. 12399999 gives 12.3M
            // because the decimal is cut off, not rounded.
            Assert.Equal("10000", BigIntToShortHelper.BigToShortString(B("10000")));
            Assert.Equal("10.0K", BigIntToShortHelper.BigToShortString(B("10001")));
            Assert.Equal("1000.0K", BigIntToShortHelper.BigToShortString(B("1000000")));
            Assert.Equal("12.3M", BigIntToShortHelper.BigToShortString(B("12399999")));
            Assert.Equal("4.5B", BigIntToShortHelper.BigToShortString(B("4500000001"), " "));
            Assert.Equal("2.5 Q", BigIntToShortHelper.BigToShortString(B("2500000000000000"), " "));
            // LongLine replaces the letter unit with a word, such as Million for M or GG where the
            // short form is G.
            Assert.Equal("12.3 Million", BigIntToShortHelper.BigToShortString(B("12345678"), " ", BigIntToShortHelper.ShortType.LongLine));
            // Only the numeric part of the short form, truncated the same way.
            Assert.Equal(12.3f, BigIntToShortHelper.BigToShortFloat(B("12345678")));
            Assert.Equal("2.0G", BigIntToShortHelper.BigToShortString(B("2000000000000000000000000000000000")));
            Assert.Equal("2.0 GG", BigIntToShortHelper.BigToShortString(B("2000000000000000000000000000000000"), " ", BigIntToShortHelper.ShortType.LongLine));
        }

        [Fact]
        public void FormulaTypesFollowTheirFormulas()
        {
            // Arguments are formula type, level and parameters. The last three cases expect 0, not
            // an exception, for type 2 with only two parameters, for type 5, and for null
            // parameters.
            Assert.Equal("25", FormulaCaculator.CalcFormulaVal(1, 3, new[] { B("10"), B("5") }).ToString());
            Assert.Equal("136", FormulaCaculator.CalcFormulaVal(2, 3, new[] { B("100"), B("10"), B("2") }).ToString());
            Assert.Equal("20", FormulaCaculator.CalcFormulaVal(3, 2, new[] { B("2"), B("2"), B("1") }).ToString());
            Assert.Equal("81", FormulaCaculator.CalcFormulaVal(4, 2, new[] { B("0"), B("1") }).ToString());
            Assert.Equal("16", FormulaCaculator.CalcFormulaVal(7, 4, new[] { B("1"), B("2"), B("3") }).ToString());
            Assert.Equal("0", FormulaCaculator.CalcFormulaVal(2, 3, new[] { B("1"), B("2") }).ToString());
            Assert.Equal("0", FormulaCaculator.CalcFormulaVal(5, 3, new[] { B("1"), B("2"), B("3") }).ToString());
            Assert.Equal("0", FormulaCaculator.CalcFormulaVal(1, 3, null).ToString());
        }

        // A device whose decimal separator is a comma gets the same short values and formula results.
        [Fact]
        public void ShortFloatAndFormulasIgnoreTheDeviceDecimalComma()
        {
            BigInteger[] a3 = { B("1"), B("9"), B("0") }, a4 = { B("0"), B("1") };
            string t3 = FormulaCaculator.CalcFormulaVal(3, 10, a3).ToString(), t4 = FormulaCaculator.CalcFormulaVal(4, 200, a4).ToString();
            CultureInfo old = CultureInfo.CurrentCulture;
            // de-DE writes decimals with a comma, so any number passed through culture-sensitive
            // text would change or fail to parse here.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            // The finally block restores the previous culture so later tests do not run under
            // de-DE.
            try
            {
                Assert.Equal(12.3f, BigIntToShortHelper.BigToShortFloat(B("12345678")));
                Assert.Equal(t3, FormulaCaculator.CalcFormulaVal(3, 10, a3).ToString());
                Assert.Equal(t4, FormulaCaculator.CalcFormulaVal(4, 200, a4).ToString());
            }
            finally { CultureInfo.CurrentCulture = old; }
        }

        [Fact]
        public void DecimalToFractionReducesAndKeepsSign()
        {
            // Numerator and denominator come back as strings in lowest terms, with the sign on the
            // numerator and 1 as the denominator of a whole number; 0.1f must still give 1/10.
            Assert.Equal(new[] { "3", "4" }, GameExtensions.dicimalToFraction(0.75f));
            Assert.Equal(new[] { "1", "10" }, GameExtensions.dicimalToFraction(0.1f));
            Assert.Equal(new[] { "-1", "2" }, GameExtensions.dicimalToFraction(-0.5f));
            Assert.Equal(new[] { "3", "1" }, GameExtensions.dicimalToFraction(3f));
        }

        [Fact]
        public void AngleSignedIsSignedAboutTheNormal()
        {
            Assert.Equal(90f, GameExtensions.AngleSigned(Vector3.right, Vector3.up, Vector3.forward), 3);
            Assert.Equal(-90f, GameExtensions.AngleSigned(Vector3.up, Vector3.right, Vector3.forward), 3);
            Assert.Equal(180f, GameExtensions.AngleSigned(Vector3.right, new Vector3(-1, 0, 0), Vector3.forward), 3);
        }

        [Fact]
        public void ColorGradientMixesNeighboursEvenly()
        {
            // With three stops, t covers two equal spans. At t 0.6 the position is 1.2, a fifth of
            // the way from the second stop to the third: r 1, g 0.2, a 0.8. At t 0.1 the position
            // is 0.2, between black and red: r 0.2. t 1.5 is expected to stay on the last stop.
            Color[] c = { new Color(0, 0, 0, 1), new Color(1, 0, 0, 1), new Color(1, 1, 0, 0) };
            Color mid = ColorGradientHelper.CalcualteColor(c, 0.6f);
            Assert.Equal(1f, mid.r, 4);
            Assert.Equal(0.2f, mid.g, 4);
            Assert.Equal(0.8f, mid.a, 4);
            Assert.Equal(0.2f, ColorGradientHelper.CalcualteColor(c, 0.1f).r, 4);
            Assert.Equal(1f, ColorGradientHelper.CalcualteColor(c, 1f).g, 4);
            Assert.Equal(0f, ColorGradientHelper.CalcualteColor(c, 1.5f).a, 4);
        }
    }
}
