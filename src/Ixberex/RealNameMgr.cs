using UnityEngine;

namespace Ixberex
{
    public class RealNameHelper
    {
        public enum RealNameAgeType
        {
            None,
            Adult,
        }
    }

    /// <summary>
    /// The real-name verification state, kept across runs.
    /// </summary>
    public class RealNameMgr : TSingleton<RealNameMgr>
    {
        private const string k_StateKey = "real_name_state";

        public RealNameHelper.RealNameAgeType GetRealNameState
        {
            // A stored int that matches no member is still cast and returned as is. A missing key
            // gives None.
            get { return (RealNameHelper.RealNameAgeType)PlayerPrefs.GetInt(k_StateKey, (int)RealNameHelper.RealNameAgeType.None); }
        }

        public void SetRealNameState(RealNameHelper.RealNameAgeType state)
        {
            PlayerPrefs.SetInt(k_StateKey, (int)state);
            PlayerPrefs.Save();
        }
    }
}
