using System;
using LitJson;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Part of a saved data object. SetDataDirty reaches the recorder, the data object that is
    /// saved; the recorder is a runtime link, re-attached after every load.
    /// </summary>
    public class DataDirtyHandler
    {
        protected DataDirtyHandler m_Recorder;

        public void SetDirtyRecorder(DataDirtyHandler recorder)
        {
            m_Recorder = recorder;
        }

        public virtual void SetDataDirty()
        {
            if (m_Recorder != null && m_Recorder != this)
            {
                m_Recorder.SetDataDirty();
            }
        }
    }

    /// <summary>
    /// One T per type, kept in PlayerPrefs as JSON: read on first use, written by Save and on every
    /// SetDataDirty.
    /// </summary>
    public class DataClassHandler<T> : DataDirtyHandler where T : DataClassHandler<T>, new()
    {
        private static T m_Data;

        private static string prefsKey
        {
            get { return "DataClass_" + typeof(T).Name; }
        }

        public static T data
        {
            get
            {
                if (m_Data == null)
                {
                    Load();
                }
                return m_Data;
            }
        }

        public static void Save()
        {
            if (m_Data == null)
            {
                return;
            }
            m_Data.Write();
            PlayerPrefs.Save();
        }

        private static void Load()
        {
            string json = PlayerPrefs.GetString(prefsKey, "");
            T loaded = null;
            if (!string.IsNullOrEmpty(json))
            {
                try
                {
                    loaded = JsonMapper.ToObject<T>(json);
                }
                catch (Exception e)
                {
                    Log.e("load " + typeof(T).Name + " failed: " + e.Message);
                }
            }
            m_Data = loaded ?? new T();
            m_Data.m_Recorder = m_Data;
            m_Data.OnDataLoaded();
        }

        /// <summary>
        /// Runs after the data is read or made new: re-attach recorders, fill what a new data lacks.
        /// </summary>
        protected virtual void OnDataLoaded()
        {
        }

        public override void SetDataDirty()
        {
            Write();
        }

        private void Write()
        {
            PlayerPrefs.SetString(prefsKey, JsonMapper.ToJson(this));
        }
    }
}
