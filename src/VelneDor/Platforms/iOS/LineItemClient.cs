#if UNITY_IPHONE || UNITY_IOS
using System;
using System.Collections.Generic;
using AOT;
using VelneDor.Api;
using VelneDor.Common;
using UnityEngine;


namespace VelneDor.Platforms.iOS
{
    public class LineItemClient : ILineItemClient
    {
        private IntPtr mLineItem;

        public LineItemClient(IntPtr lineItem)
        {
            this.mLineItem = lineItem;
        }
        
        #region VelneDor.Common.ILineItemClient

        public string GetName()
        {
            return Externs.TXADGetLineItemName(this.mLineItem);
        }
        public Network GetNetwork()
        {
            return (Network) (Externs.TXADGetLineItemNetwork(this.mLineItem));
        }
        public int GetPriority()
        {
            return Externs.TXADGetLineItemPriority(this.mLineItem);
        }
        public float GetEcpm()
        {
            return Externs.TXADGetLineItemEcpm(this.mLineItem);
        }
        public BannerAdSize GetBannerAdSize()
        {
            return (BannerAdSize) (Externs.TXADGetLineItemBannerAdSize(this.mLineItem));
        }
        public int GetBannerRefreshInterval()
        {
            return Externs.TXADGetLineItemBannerRefreshInterval(this.mLineItem);
        }
        public int GetRequestTimeOut()
        {
            return Externs.TXADGetLineItemRequestTimeOut(this.mLineItem);
        }
        public bool IsHeaderBidding()
        {
            return Externs.TXADGetLineItemIsHeaderBidding(this.mLineItem);
        }
        public int GetHeaderBiddingTimeOut()
        {
            return Externs.TXADGetLineItemHeaderBiddingTimeOut(this.mLineItem);
        }

        public Dictionary<string, string> GetServerExtras()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            JSONObject obj = (JSONObject) JSONNode.Parse(Externs.TXADGetLineItemServerExtras(this.mLineItem));
            foreach (KeyValuePair<string, JSONNode> o in obj)
            {
                dict.Add(o.Key, (string) o.Value);
            }
            return dict;
        }

        public AdUnit GetAdUnit()
        {
            return new AdUnit(new AdUnitClient(Externs.TXADGetLineItemAdUnit(this.mLineItem)));
        }
        #endregion
    }
}
#endif
