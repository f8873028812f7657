/*
 * Fetches the "bx_float_ad" remote config for a channel and keeps it in remoteData. The response
 * body is a JSON envelope whose data.v is itself a JSON string, which is parsed a second time into
 * Data. OnBxRemoteFetched is sent only after a 200 response with no error, a successful envelope
 * and a non-empty v. On any other outcome remoteData keeps its previous value and no event is
 * sent, so FloatBXMgr does not allocate its activity.
 */
using System.Collections.Generic;
using System.Globalization;
using LitJson;
using Proyecto26;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class FloatBXRcHandler : CreditRCHandler
    {
        public class Data
        {
            public string bxm_open;
            public string bxn_open;
            public string orchard_open;
            
            public List<string> channelList = new List<string>();
            
            public List<string> orchardChannelList = new List<string>();

            /// <summary>
            /// float.Parse throws when the field is missing from the JSON or is not a number. The
            /// invariant culture makes "0.5" parse the same way on every device locale.
            /// </summary>
            public float GetBxmOpen()
            {
                return float.Parse(bxm_open, CultureInfo.InvariantCulture);
            }
            
            public float GetBxnOpen()
            {
                return float.Parse(bxn_open, CultureInfo.InvariantCulture);
            }
            
            public float GetOrchardOpen()
            {
                return float.Parse(orchard_open, CultureInfo.InvariantCulture);
            }
        }

        private string m_Key = "bx_float_ad";

        public Data remoteData;
        
        public override void Init(string channelId)
        {
            base.Init(channelId);
            Fetch(channelId);
        }
        
        
        private void Fetch(string channelId)
        {
            RestClient.Request(TSingleton<CreditRemoteConfMgr>.S.GetRequestHelper_Get(m_Key, channelId)).Then(response =>
            {
                if (response.StatusCode == 200 && string.IsNullOrEmpty(response.Error))
                {
                    CreditRCHandler.RemoteConfResponse conf = JsonMapper.ToObject<CreditRCHandler.RemoteConfResponse>(response.Text);
                    if (conf != null)
                    {
                        if (conf.success)
                        {
                            if (!string.IsNullOrEmpty(conf.data.v))
                            {
                                remoteData = JsonMapper.ToObject<FloatBXRcHandler.Data>(conf.data.v);
                                TSingleton<EventSystem>.S.Send((int) CreditEventID.OnBxRemoteFetched);
                            }
                        }
                    }
                }
                else
                {
                    Debug.LogError(response.StatusCode + " >>> " + response.Error);
                }
            }, reject =>
            {
                Debug.LogError(reject.Message);
            }).Catch(e => Debug.LogError(GetType().Name + " remote conf :" + e.Message));
        }
    }
}
