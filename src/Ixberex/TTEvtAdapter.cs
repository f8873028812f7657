/*
 * Forwards analytics events through TTEventSender.TTEventSendV3, which flattens a dictionary into
 * alternating key and value strings and calls the native tracker only in non-editor iOS builds.
 * Init stores nothing and reports success. Only CustomEvent and CustomEventDic produce events;
 * every other member is empty.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Ixberex
{
    /// <summary>
    /// 头条数据分析服务
    /// </summary>
    public class TTEvtAdapter : AbstractSDKAdapter, IDataAnalysisAdapter
    {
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
            // A null or empty label is replaced by the literal string null, so the event always
            // carries a label key. For example, CustomEvent("x") sends {"label":"null"}.
            if (string.IsNullOrEmpty(label))
            {
                label = "null";
            }
            Dictionary<string, string> dic = new Dictionary<string, string>
                {
                    { "label", label }
                };
            TTEventSender.TTEventSendV3(eventID, dic);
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
            return true;
        }

        public void SetUserLevel(int level)
        {
            
        }

        public void CustomEventDic(string eventId, Dictionary<string, string> dic)
        {
            // The dictionary must be non-null, because TTEventSendV3 enumerates its keys before
            // any platform check.
            TTEventSender.TTEventSendV3(eventId, dic);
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
