using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    public static partial class CustomExtensions
    {
        private static readonly DateTime m_Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Days since the date stored under prefsKey (1 when none is stored), then stores today.
        /// </summary>
        public static int CheckIsNewDay(string prefsKey)
        {
            int today = (int)(DateTime.Now.Date - m_Epoch.Date).TotalDays;
            int lastDay = PlayerPrefs.GetInt(prefsKey, -1);
            PlayerPrefs.SetInt(prefsKey, today);
            return lastDay < 0 ? 1 : today - lastDay;
        }

        /// <summary>
        /// Unix time in seconds (10 digits) or milliseconds (13 digits), as UTC.
        /// </summary>
        public static DateTime GetTimeFromTimestamp(this string timestamp)
        {
            long value = long.Parse(timestamp);
            return value > 99999999999L ? m_Epoch.AddMilliseconds(value) : m_Epoch.AddSeconds(value);
        }

        public static string GetTimeStampUniSec()
        {
            return ((long)(DateTime.UtcNow - m_Epoch).TotalSeconds).ToString();
        }

        public static string GetTimeStamp()
        {
            return ((long)(DateTime.UtcNow - m_Epoch).TotalMilliseconds).ToString();
        }

        /// <summary>
        /// The build channel, as the ad SDK reports it.
        /// </summary>
        public static string GetSDKChannel()
        {
            return VelneDor.Api.DorneZoConfigUtil.GetChannel();
        }
    }

    public static class GameExtensions
    {
        private static Dictionary<string, bool> m_NewDayResults = new Dictionary<string, bool>();

        /// <summary>
        /// True when the day stored under prefsKey is not today; stores today. The first answer
        /// holds for the rest of the launch, so every check of one key in a launch agrees.
        /// </summary>
        public static bool CheckIsNewDay(string prefsKey)
        {
            bool isNew;
            if (!m_NewDayResults.TryGetValue(prefsKey, out isNew))
            {
                string today = DateTime.Now.ToString("yyyyMMdd");
                isNew = PlayerPrefs.GetString(prefsKey, "") != today;
                PlayerPrefs.SetString(prefsKey, today);
                m_NewDayResults.Add(prefsKey, isNew);
            }
            return isNew;
        }

        /// <summary>
        /// Unix seconds; DateTimeOffset.FromUnixTimeSeconds turns it back.
        /// </summary>
        public static long GetTimeStamp()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        public static T GetStringEnum<T>(this string name) where T : struct
        {
            return (T)Enum.Parse(typeof(T), name);
        }

        /// <summary>
        /// Pixels to density-independent units, the screen being 360 dp wide.
        /// </summary>
        public static float Pixel2DP(this int px)
        {
            return px / (Screen.width / 360f);
        }

        public static void ResetTrans(this Transform trans)
        {
            trans.localPosition = Vector3.zero;
            trans.localRotation = Quaternion.identity;
            trans.localScale = new Vector3(1, 1, 1);
        }

        public static RectTransform rectTransform(this Transform trans)
        {
            return trans as RectTransform;
        }

        /// <summary>
        /// The toggle of the group that is on, or null.
        /// </summary>
        public static Toggle GetActive(this ToggleGroup group)
        {
            foreach (Toggle toggle in group.ActiveToggles())
            {
                return toggle;
            }
            return null;
        }
    }
}
