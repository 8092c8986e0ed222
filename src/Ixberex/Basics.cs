/*
 * Collects small helpers used across the code: formatted logging, parsing strings into numbers,
 * lists and vectors, a seedable random source, time formatting, JSON file reading and writing,
 * value wrappers, an integer of any size, and Unity transform and component extensions.
 * String2Vector3 parses through String2ListFloat and String2ListString, so every list parser
 * splits the same way. CallWithDelay goes through Timer's scaled-time queue.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using LitJson;
using UnityEngine;

namespace Ixberex
{
    public static class Log
    {
        public static void i(object msg, params object[] args)
        {
            Debug.Log(Format(msg, args));
        }

        public static void w(object msg, params object[] args)
        {
            Debug.LogWarning(Format(msg, args));
        }

        public static void e(object msg, params object[] args)
        {
            Debug.LogError(Format(msg, args));
        }

        private static string Format(object msg, object[] args)
        {
            string text = msg == null ? "null" : msg.ToString();
            // Without args the text is used as it is, so braces in a plain message are printed
            // unchanged. With args, string.Format fills {0}, {1} and so on.
            return args == null || args.Length == 0 ? text : string.Format(text, args);
        }
    }

    public static class Helper
    {
        public static int String2Int(string str)
        {
            int value;
            // Text that does not parse leaves the value at 0, so "abc" and "12.5" both give 0.
            int.TryParse(str, out value);
            return value;
        }

        public static long String2Int64(string str)
        {
            long value;
            long.TryParse(str, out value);
            return value;
        }

        private static float String2Float(string str)
        {
            float value;
            // Invariant culture reads "1.5" as one and a half on any device locale; a failed parse
            // gives 0.
            float.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            return value;
        }

        public static int[] String2IntArray(string str, string sep)
        {
            return String2ListInt(str, sep).ToArray();
        }

        public static List<int> String2ListInt(string str, string sep)
        {
            return String2ListString(str, sep).ConvertAll(String2Int);
        }

        public static List<float> String2ListFloat(string str, string sep)
        {
            return String2ListString(str, sep).ConvertAll(String2Float);
        }

        /// <summary>
        /// Null or empty input gives an empty list. Otherwise empty parts are kept, so "1,,2" split
        /// on "," gives three parts, and String2ListInt turns them into 1, 0, 2.
        /// </summary>
        public static List<string> String2ListString(string str, string sep)
        {
            if (string.IsNullOrEmpty(str))
            {
                return new List<string>();
            }
            return new List<string>(str.Split(new string[] { sep }, StringSplitOptions.None));
        }

        /// <summary>
        /// "1.5|2|0" with '|' gives (1.5, 2, 0); missing parts are 0.
        /// </summary>
        public static Vector3 String2Vector3(string str, char sep)
        {
            List<float> list = String2ListFloat(str, sep.ToString());
            Vector3 v = Vector3.zero;
            if (list.Count > 0) v.x = list[0];
            if (list.Count > 1) v.y = list[1];
            if (list.Count > 2) v.z = list[2];
            return v;
        }
    }

    public static class RandomHelper
    {
        private static System.Random m_Random = new System.Random();

        /// <summary>
        /// Setting a seed replaces the generator, so the same seed repeats the same sequence.
        /// </summary>
        public static int seed
        {
            set { m_Random = new System.Random(value); }
        }

        /// <summary>
        /// As UnityEngine.Random: min is inclusive and max exclusive, also when max is below min.
        /// </summary>
        public static int Range(int min, int max)
        {
            // Range(2, 5) gives 2, 3 or 4; equal bounds give min.
            return min + (int)Math.Floor(m_Random.NextDouble() * (max - min));
        }

        public static float Range(float min, float max)
        {
            // Returns a value from min up to, but not including, max.
            return min + (float)m_Random.NextDouble() * (max - min);
        }
    }

    public static class DateFormatHelper
    {
        /// <summary>
        /// 180 gives "03:00", or "00:03:00" with hours. Negative seconds count as 0.
        /// </summary>
        public static string FormatTime(int seconds, bool showHour)
        {
            TimeSpan span = TimeSpan.FromSeconds(Math.Max(0, seconds));
            if (showHour)
            {
                // TotalHours is cast to int, so 90000 seconds shows 25 hours rather than wrapping
                // at a day.
                return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)span.TotalHours, span.Minutes, span.Seconds);
            }
            // TotalMinutes lets minutes pass 59: 3725 seconds gives "62:05", or "01:02:05" with
            // hours.
            return string.Format("{0:D2}:{1:D2}", (int)span.TotalMinutes, span.Seconds);
        }
    }

    public static class DeviceID
    {
        public static string Get()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }
    }

    public static class FilePath
    {
        public static string streamingAssetsPath
        {
            // The trailing slash lets relative paths be appended directly.
            get { return Application.streamingAssetsPath + "/"; }
        }
    }

    public static class SerializeHelper
    {
        public static void SerializeJson(string path, object obj, bool encrypt)
        {
            // Writes the JSON form of obj, replacing any file already at path.
            File.WriteAllText(path, JsonMapper.ToJson(obj));
        }

        public static T DeserializeJson<T>(Stream stream, bool encrypt)
        {
            // Disposing the reader also closes the stream passed in.
            using (StreamReader reader = new StreamReader(stream))
            {
                return JsonMapper.ToObject<T>(reader.ReadToEnd());
            }
        }

        /// <summary>
        /// The path is relative to the streaming assets folder; a missing file gives default(T).
        /// </summary>
        public static T DeserializeJsonRelativePath<T>(string relativePath, bool encrypt)
        {
            string path = FilePath.streamingAssetsPath + relativePath;
            if (!File.Exists(path))
            {
                return default(T);
            }
            return JsonMapper.ToObject<T>(File.ReadAllText(path));
        }
    }

    /// <summary>
    /// Wraps an int with implicit conversions both ways, so it can be used wherever an int is
    /// expected.
    /// </summary>
    public struct EInt
    {
        private int m_Value;

        public static implicit operator int(EInt v)
        {
            return v.m_Value;
        }

        public static implicit operator EInt(int v)
        {
            EInt e;
            e.m_Value = v;
            return e;
        }

        public override string ToString()
        {
            return m_Value.ToString();
        }
    }

    public struct EFloat
    {
        private float m_Value;

        public static implicit operator float(EFloat v)
        {
            return v.m_Value;
        }

        public static implicit operator EFloat(float v)
        {
            EFloat e;
            e.m_Value = v;
            return e;
        }

        public override string ToString()
        {
            // Invariant culture keeps a dot as the decimal separator, so 1.5 prints "1.5" on any
            // locale.
            return m_Value.ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Integer of any size, written and read as a decimal string.
    /// </summary>
    public struct BigInteger : IComparable<BigInteger>
    {
        /// <summary>
        /// The default struct value holds zero.
        /// </summary>
        private System.Numerics.BigInteger m_Value;

        private BigInteger(System.Numerics.BigInteger value)
        {
            m_Value = value;
        }

        /// <summary>
        /// A fractional or exponent form such as "2.83" or "1E+30" keeps its whole part.
        /// </summary>
        public BigInteger(string str)
        {
            // Plain integer text parses exactly. Other text goes through double, so "-2.83" gives
            // -2 and a large exponent form keeps only double precision. Text that double cannot
            // parse throws.
            if (!System.Numerics.BigInteger.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out m_Value))
            {
                m_Value = new System.Numerics.BigInteger(double.Parse(str, CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Values beyond the int range give int.MaxValue or int.MinValue.
        /// </summary>
        public static int ToInt32(BigInteger v)
        {
            // For example, 3000000000 gives 2147483647.
            if (v.m_Value > int.MaxValue) return int.MaxValue;
            if (v.m_Value < int.MinValue) return int.MinValue;
            return (int)v.m_Value;
        }

        /// <summary>
        /// The conversion is implicit, so assigning a BigInteger to an int clamps the value as
        /// ToInt32 does.
        /// </summary>
        public static implicit operator int(BigInteger v) { return ToInt32(v); }
        public static implicit operator BigInteger(int v) { return new BigInteger(v); }
        public static implicit operator BigInteger(long v) { return new BigInteger(v); }
        public static BigInteger operator +(BigInteger a, BigInteger b) { return new BigInteger(a.m_Value + b.m_Value); }
        public static BigInteger operator -(BigInteger a, BigInteger b) { return new BigInteger(a.m_Value - b.m_Value); }
        public static BigInteger operator -(BigInteger a) { return new BigInteger(-a.m_Value); }
        public static BigInteger operator *(BigInteger a, BigInteger b) { return new BigInteger(a.m_Value * b.m_Value); }
        /// <summary>
        /// Division truncates toward zero, so 7 / -2 gives -3, and a zero divisor throws
        /// DivideByZeroException.
        /// </summary>
        public static BigInteger operator /(BigInteger a, BigInteger b) { return new BigInteger(a.m_Value / b.m_Value); }
        /// <summary>
        /// The remainder takes the sign of the dividend: -7 % 2 gives -1.
        /// </summary>
        public static BigInteger operator %(BigInteger a, BigInteger b) { return new BigInteger(a.m_Value % b.m_Value); }
        public static bool operator <(BigInteger a, BigInteger b) { return a.m_Value < b.m_Value; }
        public static bool operator >(BigInteger a, BigInteger b) { return a.m_Value > b.m_Value; }
        public static bool operator <=(BigInteger a, BigInteger b) { return a.m_Value <= b.m_Value; }
        public static bool operator >=(BigInteger a, BigInteger b) { return a.m_Value >= b.m_Value; }
        public static bool operator ==(BigInteger a, BigInteger b) { return a.m_Value == b.m_Value; }
        public static bool operator !=(BigInteger a, BigInteger b) { return a.m_Value != b.m_Value; }

        public int CompareTo(BigInteger other)
        {
            return m_Value.CompareTo(other.m_Value);
        }

        public override bool Equals(object obj)
        {
            // Equals matches ==, and GetHashCode uses the same value, so equal numbers act as one
            // dictionary key.
            return obj is BigInteger && ((BigInteger)obj).m_Value == m_Value;
        }

        public override int GetHashCode()
        {
            return m_Value.GetHashCode();
        }

        public override string ToString()
        {
            return m_Value.ToString();
        }
    }

    public static class UnityExtensions
    {
        public static void SetLocalX(this Transform trs, float x)
        {
            Vector3 pos = trs.localPosition;
            pos.x = x;
            trs.localPosition = pos;
        }

        public static void ResetTrs(this GameObject go)
        {
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Runs the action after delay seconds of scaled time, unless the behaviour was destroyed.
        /// </summary>
        public static void CallWithDelay(this MonoBehaviour behaviour, Action action, float delay)
        {
            TMonoSingleton<Timer>.S.Post2Scale(count =>
            {
                // Unity's overloaded null check treats a destroyed behaviour as null, which skips
                // the action.
                if (behaviour != null)
                {
                    action();
                }
            }, delay);
        }

        public static T AddMissingComponent<T>(this GameObject go) where T : Component
        {
            T com = go.GetComponent<T>();
            // Unity's null check also treats a destroyed component as missing, so a new one is
            // added.
            return com != null ? com : go.AddComponent<T>();
        }

        public static void SetAllLayer(this GameObject go, int layer)
        {
            go.layer = layer;
            // Recurses through every descendant, not just the direct children.
            foreach (Transform child in go.transform)
            {
                child.gameObject.SetAllLayer(layer);
            }
        }

        public static RectTransform rectTransform(this Component com)
        {
            // Gives null when the transform is not a RectTransform.
            return com.transform as RectTransform;
        }

        public static Vector3 String2Vector3(this string str)
        {
            // Splits on commas, so "1,2" gives (1, 2, 0).
            return Helper.String2Vector3(str, ',');
        }
    }
}
