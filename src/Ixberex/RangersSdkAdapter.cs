/*
 * Forwards analytics events to a native Android client built from a serializable adapter config.
 * DoAdapterInit creates the client and passes it the app id, app name and a channel. CustomEvent
 * and CustomEventDic then hand events to that client, and every other IDataAnalysisAdapter member
 * has an empty body.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
namespace Ixberex
{
    [Serializable]
    public class RangersSdkConfig : SDKAdapterConfig
    {
        public string appId;
        public string appName;
        public string channel;

        public override string adapterClassName
        {
            get { return "Ixberex.RangersSdkAdapter"; }
        }
    }

    public class RangersSdkAdapter : AbstractSDKAdapter, IDataAnalysisAdapter
    {
        /// <summary>
        /// This is assigned only in DoAdapterInit, and CustomEvent and CustomEventDic dereference
        /// it, so init must run before either is called.
        /// </summary>
        RangersAndroidClient androidClient;
        public void OnApplicationQuit()
        {
        }

        public void LevelBegin(string levelID)
        {
        }
        public void LevelComplete(string levelID)
        {
        }

        public void LevelFailed(string levelID, string reason)
        {
        }

        public void CustomEvent(string eventID, string label = null)
        {
            // The event is sent only when the global channel equals one of these two strings.
            // Under any other channel CustomEvent does nothing.
            if (VelneDor.Api.DorneZoConfigUtil.GetChannel() == "toutiao"|| VelneDor.Api.DorneZoConfigUtil.GetChannel() == "bytedance")
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // An empty or null label sends the single pair null=null instead of a label key.
                // For example, label "" sends {"null":"null"} and label "x" sends {"label":"x"}.
                if (string.IsNullOrEmpty(label))
                {
                    dic.Add("null", "null");
                }
                else
                {
                    dic.Add("label", label);
                }
                androidClient.SendEvent(eventID, dic);
            }
        }

        public void CustomValueEvent(string eventID, float value, string label = null, Dictionary<string, string> dic = null)
        {
        }

        public void Pay(double cash, double coin)
        {
        }

        public void CustomEventDuration(string eventID, long duration)
        {
        }

        public void CustomEventMapValue(string key, string value)
        {
        }

        public void CustomEventMapSend(string eventID)
        {
        }

        protected override bool DoAdapterInit(SDKConfig config, SDKAdapterConfig adapterConfig)
        {
            RangersSdkConfig rangersConfig = adapterConfig as RangersSdkConfig;
            androidClient = new RangersAndroidClient();
            // A null or empty channel in the adapter config falls back to the global channel. For
            // example, a config channel of "" with global channel "abc" initialises with "abc".
            androidClient.InitConf(rangersConfig.appId, rangersConfig.appName, string.IsNullOrEmpty(rangersConfig.channel) ? VelneDor.Api.DorneZoConfigUtil.GetChannel() : rangersConfig.channel);
            return true;
        }

        public void SetUserLevel(int level)
        {
        }

        public void CustomEventDic(string eventId, Dictionary<string, string> dic)
        {
            // Unlike CustomEvent, this makes no channel check.
            androidClient.SendEvent(eventId, dic);
        }

        public void CheckRemoteConfig()
        {

        }

        public void AddIgnoreEvent(string adapterClassName, List<string> eventIDs)
        {
        }


        public void AddWhiteListEvent(string adapterClassName, List<string> eventIDs)
        {
        }
    }
}
