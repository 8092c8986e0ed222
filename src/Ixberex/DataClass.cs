/*
 * Stores each save-data type as one JSON file. The file is loaded lazily on first access and
 * written back by Save, either on demand or from a repeating real-time timer. A DataDirtyRecorder
 * attached to the data tells the auto-save whether anything changed: SetDataDirty marks it and
 * Save clears it. Data without a recorder is saved on every tick. The static constructor registers
 * LitJson converters so EInt and EFloat are written as plain numbers and read back from them.
 */
using System;
using System.IO;
using LitJson;
using UnityEngine;

namespace Ixberex
{
    public class DataDirtyRecorder
    {
        private bool m_IsDirty;

        public bool isDirty
        {
            get { return m_IsDirty; }
        }

        public void SetDirty()
        {
            m_IsDirty = true;
        }

        public void ClearDirty()
        {
            m_IsDirty = false;
        }
    }

    /// <summary>
    /// Base of save data. Its public fields and properties are what is saved.
    /// </summary>
    public class IDataClass
    {
        private DataDirtyRecorder m_DirtyRecorder;

        internal DataDirtyRecorder dirtyRecorder
        {
            get { return m_DirtyRecorder; }
        }

        public virtual void InitWithEmptyData()
        {
        }

        public virtual void OnDataLoadFinish()
        {
        }

        public void SetDirtyRecorder(DataDirtyRecorder recorder)
        {
            m_DirtyRecorder = recorder;
        }

        public void SetDataDirty()
        {
            if (m_DirtyRecorder != null)
            {
                m_DirtyRecorder.SetDirty();
            }
        }
    }

    /// <summary>
    /// Keeps one T as JSON in persistentDataPath/&lt;T&gt;.json. Reading data loads it first if
    /// needed; with no save, a new T gets InitWithEmptyData.
    /// </summary>
    public class DataClassHandler<T> where T : IDataClass, new()
    {
        private const float AUTO_SAVE_INTERVAL = 5f;
        /// <summary>
        /// Static fields of a generic class exist once per closed type, so each T has its own
        /// cached instance, timer id and file.
        /// </summary>
        private static T m_Data;
        /// <summary>
        /// Holds the id returned by the timer post; -1 means auto-save has not been enabled for
        /// this T.
        /// </summary>
        private static int m_AutoSaveTimer = -1;

        static DataClassHandler()
        {
            JsonMapper.RegisterExporter<EInt>((v, writer) => writer.Write((int)v));
            JsonMapper.RegisterImporter<int, EInt>(v => v);
            // EFloat is written through a double. When read back, an int is accepted as well,
            // since a JSON number without a decimal point is read as an int.
            JsonMapper.RegisterExporter<EFloat>((v, writer) => writer.Write((double)(float)v));
            JsonMapper.RegisterImporter<double, EFloat>(v => (float)v);
            JsonMapper.RegisterImporter<int, EFloat>(v => (float)v);
        }

        public static T data
        {
            get
            {
                // The first read of data triggers Load. Load always leaves an instance, so this
                // getter does not return null.
                if (m_Data == null)
                {
                    Load();
                }
                return m_Data;
            }
        }

        private static string savePath
        {
            // The file is named after the type's simple name, so two types with the same name in
            // different namespaces would share one file.
            get { return Path.Combine(Application.persistentDataPath, typeof(T).Name + ".json"); }
        }

        public static void Load()
        {
            // Clearing the field first means a failed parse falls through to fresh empty data
            // instead of keeping the previous instance.
            m_Data = null;
            if (File.Exists(savePath))
            {
                try
                {
                    m_Data = JsonMapper.ToObject<T>(File.ReadAllText(savePath));
                }
                catch (Exception e)
                {
                    // A corrupt file is only logged. The data then starts empty, and the next Save
                    // overwrites that file.
                    Log.e("Load {0} failed: {1}", typeof(T).Name, e.Message);
                }
            }
            if (m_Data == null)
            {
                m_Data = new T();
                m_Data.InitWithEmptyData();
                m_Data.SetDataDirty();
            }
            else
            {
                m_Data.OnDataLoadFinish();
            }
        }

        public static void Save()
        {
            if (m_Data == null)
            {
                return;
            }
            // Creates the folder if it is missing; File.WriteAllText throws when the directory
            // does not exist.
            Directory.CreateDirectory(Path.GetDirectoryName(savePath));
            File.WriteAllText(savePath, JsonMapper.ToJson(m_Data));
            if (m_Data.dirtyRecorder != null)
            {
                m_Data.dirtyRecorder.ClearDirty();
            }
        }

        /// <summary>
        /// Saves every few seconds of real time while the data is marked dirty (always, for data
        /// without a recorder).
        /// </summary>
        public static void EnableAutoSave()
        {
            // Once a timer is posted, further calls do nothing, so there is at most one auto-save
            // loop per type.
            if (m_AutoSaveTimer > 0)
            {
                return;
            }
            m_AutoSaveTimer = TMonoSingleton<Timer>.S.Post2Really(count =>
            {
                if (m_Data != null && (m_Data.dirtyRecorder == null || m_Data.dirtyRecorder.isDirty))
                {
                    Save();
                }
            }, AUTO_SAVE_INTERVAL, -1);
        }
    }
}
