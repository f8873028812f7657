using System;
using System.Collections.Generic;
using LitJson;
using Proyecto26;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Base of every remote-config handler: CreditRemoteConfMgr registers it on a channel, and a
    /// subclass that needs a value fetches it in Init.
    /// </summary>
    public class CreditRCHandler
    {
        protected string m_ChannelId;

        public class RemoteConfResponse
        {
            public bool success;
            public ConfData data;

            public class ConfData
            {
                public string v;
            }
        }

        public virtual void Init(string channelId)
        {
            m_ChannelId = channelId;
        }

        /// <summary>
        /// Fetches key on this handler's channel; onValue gets data.v of a successful reply.
        /// </summary>
        protected void FetchValue(string key, Action<string> onValue)
        {
            RequestValue(TSingleton<CreditRemoteConfMgr>.S.GetRequestHelper_Get(key, m_ChannelId), onValue, null);
        }

        /// <summary>
        /// Every failure, an exception in onValue included, ends in onFailed (when given) after a log.
        /// </summary>
        public static void RequestValue(RequestHelper helper, Action<string> onValue, Action onFailed)
        {
            RestClient.Request(helper).Then(response =>
            {
                if (response.StatusCode == 200 && string.IsNullOrEmpty(response.Error))
                {
                    RemoteConfResponse conf = JsonMapper.ToObject<RemoteConfResponse>(response.Text);
                    if (conf != null && conf.success && conf.data != null && !string.IsNullOrEmpty(conf.data.v))
                    {
                        onValue(conf.data.v);
                        return;
                    }
                    Log.w("remote conf " + helper.Uri + " has no value");
                }
                else
                {
                    Log.w(response.StatusCode + " >>> " + response.Error);
                }
                onFailed?.Invoke();
            }, reject =>
            {
                Log.w(helper.Uri + " >>> " + reject.Message);
                onFailed?.Invoke();
            }).Catch(e =>
            {
                Log.e("remote conf " + helper.Uri + " : " + e.Message);
                onFailed?.Invoke();
            });
        }
    }

    public static partial class CustomExtensions
    {
        /// <summary>
        /// The request of CreditRemoteConfMgr.GetRequestHelper_Get against another base URL and
        /// headers: onFetched gets data.v, every failure calls onFailed.
        /// </summary>
        public static void FetchRemoteConfParams(string appName, string key, Action<string> onFetched, Action onFailed, string channelId, string baseUrl, Dictionary<string, string> headers)
        {
            var helper = new RequestHelper()
            {
                Uri = baseUrl + string.Format("/v1/kv/{0}/{1}/{2}", appName, channelId, key),
                Method = "GET",
                Timeout = 15,
                Retries = 3,
                RetrySecondsDelay = 5.0f,
                ContentType = "application/json",
                Headers = headers
            };
            CreditRCHandler.RequestValue(helper, onFetched, onFailed);
        }
    }
}
