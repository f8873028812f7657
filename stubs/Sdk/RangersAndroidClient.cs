// Stand-in for the Rangers (DataRangers) analytics Android client: no device here, so it records the
// events it is sent.
using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
    public class RangersAndroidClient
    {
        public static readonly List<KeyValuePair<string, Dictionary<string, string>>> sentEvents = new List<KeyValuePair<string, Dictionary<string, string>>>();

        public void InitConf(string appId, string appName, string channel)
        {
            Debug.Log("rangers init " + appId + " " + appName + " " + channel);
        }

        public void SendEvent(string eventId, Dictionary<string, string> dic)
        {
            sentEvents.Add(new KeyValuePair<string, Dictionary<string, string>>(eventId, dic));
        }
    }
}
