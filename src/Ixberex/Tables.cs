/*
 * Table loading: TableModule.OnComAwake scans this assembly for types with a public static
 * metaData property of type TDTableMetaData. For each one it loads the resource Table/<tableName>
 * as a TextAsset and hands its bytes to the matching parse callback, all synchronously.
 * DataStreamReader splits the text into a header and rows and serves the cells through a row and
 * column cursor. ReadKeyValue builds the two-column const and language tables on it. Lookups made
 * before loading find empty dictionaries and fall back to the default value or the key.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Ixberex
{
    public delegate void DTableOnParse(byte[] fileData);

    public class TDTableMetaData
    {
        private DTableOnParse m_OnParse;
        private string m_TableName;

        public TDTableMetaData(DTableOnParse parse, string tableName)
        {
            m_OnParse = parse;
            m_TableName = tableName;
        }

        public DTableOnParse onParse
        {
            get { return m_OnParse; }
        }

        public string tableName
        {
            get { return m_TableName; }
        }
    }

    /// <summary>
    /// Loads every table when added: each type with a public static metaData property parses the
    /// text asset Table/&lt;tableName&gt;.
    /// </summary>
    public class TableModule : AbstractModule
    {
        private bool m_IsTableLoadFinish;

        public bool isTableLoadFinish
        {
            get { return m_IsTableLoadFinish; }
        }

        protected override void OnComAwake()
        {
            foreach (Type type in typeof(TableModule).Assembly.GetTypes())
            {
                PropertyInfo prop = type.GetProperty("metaData", BindingFlags.Public | BindingFlags.Static);
                // Generic type definitions are skipped, since a static property of an open generic
                // type cannot be read; the property must be typed exactly TDTableMetaData.
                if (type.IsGenericTypeDefinition || prop == null || prop.PropertyType != typeof(TDTableMetaData))
                {
                    continue;
                }
                // Reading the property runs the table class's static initializer, which is where
                // its metadata is created.
                TDTableMetaData meta = (TDTableMetaData)prop.GetValue(null, null);
                TextAsset asset = Resources.Load<TextAsset>("Table/" + meta.tableName);
                if (asset == null)
                {
                    Log.e("Table not found: {0}", meta.tableName);
                    // A missing table is logged and skipped; the rest still load.
                    continue;
                }
                meta.onParse(asset.bytes);
            }
            // Set once the scan ends, even when some tables were missing.
            m_IsTableLoadFinish = true;
        }
    }

    /// <summary>
    /// Reads UTF-8 tab-separated text whose first line holds the column names. Fields are read
    /// row by row: MoreFieldOnRow moves to the next field of the current row and returns its
    /// column, or -1 at the row's end, after which the next row is current.
    /// </summary>
    public class DataStreamReader
    {
        private List<string[]> m_Rows = new List<string[]>();
        private string[] m_Header;
        private int m_Row;
        private int m_Col = -1;

        public DataStreamReader(byte[] fileData)
        {
            // The byte-order mark is removed so the first column name matches its field.
            string text = Encoding.UTF8.GetString(fileData).TrimStart('\uFEFF');
            foreach (string line in text.Split('\n'))
            {
                // Dropping a trailing carriage return accepts CRLF files; blank lines are skipped,
                // so the header is the first non-empty line.
                string row = line.TrimEnd('\r');
                if (row.Length == 0)
                {
                    continue;
                }
                if (m_Header == null)
                {
                    m_Header = row.Split('\t');
                }
                else
                {
                    m_Rows.Add(row.Split('\t'));
                }
            }
            if (m_Header == null)
            {
                // An empty file yields no columns, so MoreFieldOnRow never returns a column.
                m_Header = new string[0];
            }
        }

        public int GetRowCount()
        {
            return m_Rows.Count;
        }

        /// <summary>
        /// Maps each column of the file to the index the row class gives its name, -1 for a column
        /// the class does not know.
        /// </summary>
        public int[] GetFieldIndex(Dictionary<string, int> fieldHead)
        {
            int[] index = new int[m_Header.Length];
            for (int i = 0; i < m_Header.Length; i++)
            {
                int value;
                // Names are trimmed; a duplicate column name maps both columns to the same field,
                // so the later cell wins.
                index[i] = fieldHead.TryGetValue(m_Header[i].Trim(), out value) ? value : -1;
            }
            return index;
        }

        public int MoreFieldOnRow()
        {
            // Example with a three-cell row and three columns: the calls return 0, 1, 2, then -1
            // while m_Row moves on and m_Col resets. A shorter row ends after its last cell, cells
            // past the header are never visited, and after the last row every call returns -1.
            if (m_Row < m_Rows.Count)
            {
                m_Col++;
                if (m_Col < m_Rows[m_Row].Length && m_Col < m_Header.Length)
                {
                    return m_Col;
                }
                m_Row++;
            }
            m_Col = -1;
            return -1;
        }

        public string ReadString()
        {
            // Valid only right after MoreFieldOnRow returned a column.
            return m_Rows[m_Row][m_Col];
        }

        public int ReadInt()
        {
            int value;
            // A failed parse leaves value at 0: " 12 " reads as 12, "abc" as 0.
            int.TryParse(ReadString().Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
            return value;
        }

        public float ReadFloat()
        {
            float value;
            float.TryParse(ReadString().Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            return value;
        }

        /// <summary>
        /// Reads a two-column table of Id and Value into a dictionary, for the key-value tables.
        /// </summary>
        internal static void ReadKeyValue(byte[] fileData, Dictionary<string, string> dict)
        {
            dict.Clear();
            DataStreamReader reader = new DataStreamReader(fileData);
            // The Id column maps to 0 and Value to 1; other columns map to -1 and are ignored.
            int[] fieldIndex = reader.GetFieldIndex(new Dictionary<string, int> { { "Id", 0 }, { "Value", 1 } });
            for (int i = 0; i < reader.GetRowCount(); i++)
            {
                string key = null;
                // A row without an Id cell is dropped, one without a Value cell stores an empty
                // string, and a repeated key keeps the later row's value.
                string value = "";
                int num;
                while ((num = reader.MoreFieldOnRow()) != -1)
                {
                    if (fieldIndex[num] == 0)
                    {
                        key = reader.ReadString();
                    }
                    else if (fieldIndex[num] == 1)
                    {
                        value = reader.ReadString();
                    }
                }
                if (key != null)
                {
                    dict[key] = value;
                }
            }
        }
    }

    public enum ConstType
    {
        SOUND_DEFAULT_BUTTON,
        SOUND_MAINBGM,
    }

    public static class TDConstTable
    {
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "const");
        private static Dictionary<string, string> m_DataCache = new Dictionary<string, string>();

        public static TDTableMetaData metaData
        {
            get { return m_MetaData; }
        }

        public static void Parse(byte[] fileData)
        {
            DataStreamReader.ReadKeyValue(fileData, m_DataCache);
            Log.i("Parse Success TDConst");
        }

        public static string QueryString(ConstType type, string defaultValue = "")
        {
            string value;
            // The enum member's name is the key, for example SOUND_MAINBGM.
            return m_DataCache.TryGetValue(type.ToString(), out value) ? value : defaultValue;
        }
    }

    public static class TDLanguageTable
    {
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "language");
        private static Dictionary<string, string> m_DataCache = new Dictionary<string, string>();

        public static TDTableMetaData metaData
        {
            get { return m_MetaData; }
        }

        public static void Parse(byte[] fileData)
        {
            DataStreamReader.ReadKeyValue(fileData, m_DataCache);
            Log.i("Parse Success TDLanguage");
        }

        /// <summary>
        /// An unknown key is logged and comes back as itself.
        /// </summary>
        public static string Get(string key)
        {
            string value;
            if (m_DataCache.TryGetValue(key, out value))
            {
                return value;
            }
            Log.w("Can't find language key {0}", key);
            return key;
        }
    }
}
