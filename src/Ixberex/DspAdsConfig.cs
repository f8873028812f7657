/*
 * Serializable settings for the DSP adapter; adapterClassName points at Ixberex.DspAdsAdapter, and
 * the four fields feed DspMob.Init in declaration order.
 */
using System;

namespace Ixberex
{
    [Serializable]
    public class DspAdsConfig : SDKAdapterConfig
    {
        public override string adapterClassName => "Ixberex.DspAdsAdapter";
        public string appid = "YOUR_DSP_APP_ID";
        public string token="YOUR_DSP_TOKEN";
        public string pubName="YOUR_PUB_NAME";
        public string domian = "https://onlineapi.rtb.rtblab.net/";
    }
}
