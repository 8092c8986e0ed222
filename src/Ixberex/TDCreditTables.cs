/*
 * Static credit tables: each table class pairs its Parse with a table name in a TDTableMetaData,
 * which TableModule finds by reflection and calls with the file's bytes. Row tables replace their
 * list through TDCreditTableReader and look rows up by serverId or id, returning the first match
 * or null. Key-value tables refill a dictionary through DataStreamReader.ReadKeyValue. Before the
 * tables are parsed, the lists and dictionaries are empty, so lookups return null, the key or 0.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Ixberex
{
    /// <summary>
    /// Reads the rows of a credit table into the public fields that its header row names; other
    /// columns are skipped.
    /// </summary>
    public static class TDCreditTableReader
    {
        /// <summary>
        /// Builds a map from each public field's name to its position in fields, lets the reader
        /// turn every file column into such a position (-1 when unknown), then creates one T per
        /// data row and fills the fields its cells name.
        /// </summary>
        public static List<T> Parse<T>(byte[] fileData) where T : new()
        {
            FieldInfo[] fields = typeof(T).GetFields();
            Dictionary<string, int> head = new Dictionary<string, int>();
            for (int i = 0; i < fields.Length; i++)
            {
                head.Add(fields[i].Name, i);
            }
            DataStreamReader reader = new DataStreamReader(fileData);
            int[] fieldIndex = reader.GetFieldIndex(head);
            List<T> list = new List<T>();
            // The counter only sets how many rows to read; the reader itself walks the rows in
            // file order.
            for (int i = reader.GetRowCount(); i > 0; i--)
            {
                T row = new T();
                int num;
                // MoreFieldOnRow returns -1 at the row's end and moves the reader to the next row,
                // so the loop's end also advances the row; fields with no cell keep their defaults
                // (0 or null).
                while ((num = reader.MoreFieldOnRow()) != -1)
                {
                    if (fieldIndex[num] < 0)
                    {
                        continue;
                    }
                    FieldInfo field = fields[fieldIndex[num]];
                    // int fields are parsed, with 0 for text that is not a number; every other
                    // field gets the cell's text as is. Example: header id, name, amount and row
                    // 3, foo, 50 on TDCreditWheel give id 3 and amount 50, skip name, and leave
                    // type, weight and tips unset.
                    field.SetValue(row, field.FieldType == typeof(int) ? (object)reader.ReadInt() : reader.ReadString());
                }
                list.Add(row);
            }
            Log.i("Parse Success " + typeof(T).Name);
            return list;
        }
    }

    public class TDCreditWheel
    {
        public int id;
        public string type;
        public int amount;
        public int weight;
        public string tips;
    }

    public static class TDCreditWheelTable
    {
        /// <summary>
        /// The static initializer builds the metadata; the name picks the resource
        /// Table/CreditWheel.
        /// </summary>
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "CreditWheel");
        private static List<TDCreditWheel> m_DataList = new List<TDCreditWheel>();

        public static TDTableMetaData metaData { get { return m_MetaData; } }
        public static List<TDCreditWheel> dataList { get { return m_DataList; } }
        public static int count { get { return m_DataList.Count; } }

        public static void Parse(byte[] fileData)
        {
            // Assigns a new list, so a reference taken from dataList before a reparse keeps the
            // old rows.
            m_DataList = TDCreditTableReader.Parse<TDCreditWheel>(fileData);
        }
    }

    /// <summary>
    /// A daily task or an achievement: done when the CreditTaskType in type (with param, if set)
    /// has been triggered target times.
    /// </summary>
    public class TDCreditTask
    {
        public int id;
        public string serverId;
        public string type;
        public string param;
        public int target;
        public int canDouble;
        public string title;
    }

    public static class TDCreditTaskTable
    {
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "CreditTask");
        private static List<TDCreditTask> m_DataList = new List<TDCreditTask>();

        public static TDTableMetaData metaData { get { return m_MetaData; } }
        public static List<TDCreditTask> dataList { get { return m_DataList; } }

        public static void Parse(byte[] fileData)
        {
            m_DataList = TDCreditTableReader.Parse<TDCreditTask>(fileData);
        }

        public static TDCreditTask GetTaskConf(string serverId)
        {
            // Returns the first row with this serverId, or null when none matches.
            return m_DataList.Find(p => p.serverId == serverId);
        }
    }

    public static class TDCreditAchievementTable
    {
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "CreditAchievement");
        /// <summary>
        /// Achievements share the TDCreditTask row class, so their table has the same columns as
        /// the daily tasks.
        /// </summary>
        private static List<TDCreditTask> m_DataList = new List<TDCreditTask>();

        public static TDTableMetaData metaData { get { return m_MetaData; } }
        public static List<TDCreditTask> dataList { get { return m_DataList; } }

        public static void Parse(byte[] fileData)
        {
            m_DataList = TDCreditTableReader.Parse<TDCreditTask>(fileData);
        }

        public static TDCreditTask GetAchievementConf(string serverId)
        {
            return m_DataList.Find(p => p.serverId == serverId);
        }
    }

    /// <summary>
    /// A jackpot activity task. limitType 0: once, when target is reached (invites); 1: a video per
    /// claim, with a cool-down and a daily supply; 2: once a day. reward: "phone" or "coin" chips.
    /// </summary>
    public class TDCreditJPTask
    {
        public int id;
        public string serverId;
        public int limitType;
        public int target;
        public string reward;
        public int num;
        public string title;
    }

    public static class TDCreditJPTaskTable
    {
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "CreditJPTask");
        private static List<TDCreditJPTask> m_DataList = new List<TDCreditJPTask>();

        public static TDTableMetaData metaData { get { return m_MetaData; } }
        public static List<TDCreditJPTask> dataList { get { return m_DataList; } }

        public static void Parse(byte[] fileData)
        {
            m_DataList = TDCreditTableReader.Parse<TDCreditJPTask>(fileData);
        }

        public static TDCreditJPTask GetAchievementConf(string serverId)
        {
            // Returns the first JP task with this serverId, or null.
            return m_DataList.Find(p => p.serverId == serverId);
        }
    }

    public class TDCreditSign
    {
        public int id;
        public string serverId;
        public string title;
    }

    public static class TDCreditSignTable
    {
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "CreditSign");
        private static List<TDCreditSign> m_DataList = new List<TDCreditSign>();

        public static TDTableMetaData metaData { get { return m_MetaData; } }
        public static List<TDCreditSign> dataList { get { return m_DataList; } }

        public static void Parse(byte[] fileData)
        {
            m_DataList = TDCreditTableReader.Parse<TDCreditSign>(fileData);
        }

        public static TDCreditSign GetConfByServerId(string serverId)
        {
            return m_DataList.Find(p => p.serverId == serverId);
        }
    }

    /// <summary>
    /// Jackpot prizes (id 1 phone, 2 coin box; weight 0) and the egg draw's prizes (drawn by weight).
    /// </summary>
    public class TDCreditPrize
    {
        public int id;
        public string serverId;
        public string title;
        public int amount;
        public int weight;
    }

    public static class TDCreditPrizeTable
    {
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "CreditPrize");
        private static List<TDCreditPrize> m_DataList = new List<TDCreditPrize>();

        public static TDTableMetaData metaData { get { return m_MetaData; } }
        public static List<TDCreditPrize> dataList { get { return m_DataList; } }

        public static void Parse(byte[] fileData)
        {
            m_DataList = TDCreditTableReader.Parse<TDCreditPrize>(fileData);
        }

        public static TDCreditPrize GetData(int id)
        {
            // Finds a row by its numeric id; returns null when it is absent.
            return m_DataList.Find(p => p.id == id);
        }
    }

    public static class TDCreditLanguageTable
    {
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "CreditLanguage");
        private static Dictionary<string, string> m_DataCache = new Dictionary<string, string>();

        public static TDTableMetaData metaData { get { return m_MetaData; } }

        public static void Parse(byte[] fileData)
        {
            // ReadKeyValue clears the dictionary first, so a reparse replaces all entries instead
            // of merging.
            DataStreamReader.ReadKeyValue(fileData, m_DataCache);
        }

        public static string GetFormat(string key, params object[] args)
        {
            string value;
            // A known key's text is used as a string.Format pattern filled from args; an unknown
            // key comes back unformatted, as itself.
            return m_DataCache.TryGetValue(key, out value) ? string.Format(value, args) : key;
        }
    }

    public static class TDCreditConstTable
    {
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "CreditConst");
        private static Dictionary<string, string> m_DataCache = new Dictionary<string, string>();

        public static TDTableMetaData metaData { get { return m_MetaData; } }

        public static void Parse(byte[] fileData)
        {
            DataStreamReader.ReadKeyValue(fileData, m_DataCache);
        }

        public static int GetKeyInt(string key)
        {
            string value;
            // An absent key reads as 0; a present value is converted by Helper.String2Int.
            return m_DataCache.TryGetValue(key, out value) ? Helper.String2Int(value) : 0;
        }
    }
}
