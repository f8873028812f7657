using AOT;
using Ixberex;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Ixberex
{
    public class TTEventSender
    {
        public static void TTEventSendV3(string eventName, Dictionary<string, string> dict)
        {
            List<string> paramList = new List<string>();
            foreach (var key in dict.Keys)
            {
                paramList.Add(key);
                paramList.Add(dict[key]);
            }
#if UNITY_IOS && !UNITY_EDITOR
            TTSDK.TTSDKApi.TrackEventV3(eventName, paramList.ToArray());
#endif
        }

        private static bool m_HasFetchLibraIos = false;
        private static Dictionary<string, string> m_ABConfDic = new Dictionary<string, string>();
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void ABConfsCallback(string resultStr);
        [MonoPInvokeCallback(typeof(ABConfsCallback))]
        private static void abConfsCallback(string resultStr)
        {
            if (string.IsNullOrEmpty(resultStr) || m_HasFetchLibraIos)
            {
                return;
            }
            try
            {
                m_ABConfDic.Clear();
                List<string> keyValues = Helper.String2ListString(resultStr.Replace("\"", ""), "=");
                if(keyValues.Count % 2 != 0)
                {
                    keyValues.RemoveAt(keyValues.Count - 1);
                }
                if (keyValues.Count > 1)
                {
                    for (int i = 0; i < keyValues.Count - 1; i += 2)
                    {
                        m_ABConfDic.Add(keyValues[i].Trim(), keyValues[i + 1].Trim());
                    }
                    //发送事件通知AB测试参数获取完毕
                    TSingleton<EventSystem>.S.Send<SDKEventID>(SDKEventID.OnLibraABAllFetch); 
                }
                m_HasFetchLibraIos = true;
            }
            catch (Exception e)
            {
                Log.e("abconfs exception:" + e.Message);
            }
        }

        public static void GetABTestConfs()
        {
        }

        public static string GetABTestConf(string keyName, string defaultVal)
        {
            string returnVal = PlayerPrefs.GetString("LibraABConfig_" + keyName, defaultVal);
            if (m_ABConfDic != null && m_ABConfDic.ContainsKey(keyName))
            {
                return m_ABConfDic[keyName];
            }
            return returnVal;
        }
    }
}
