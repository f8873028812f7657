/*
 * Plugs the DSP ad SDK into the generic ad framework under the platform name "dspmob". It
 * initializes the SDK with credentials from the adapter config and creates a new handler object
 * for each ad format on every request.
 */
using Dsp.Api;
using UnityEngine;


namespace Ixberex
{
    public class DspAdsAdapter : AbstractAdsAdapter
    {
        public override string adPlatform => "dspmob";

        protected override bool DoAdapterInit(SDKConfig config, SDKAdapterConfig adapterConfig)
        {
            DspAdsConfig dspConfig = adapterConfig as DspAdsConfig;
            // A missing config, or one of another type, falls back to built-in values that match
            // DspAdsConfig's field defaults. In both cases init reports success.
            if (dspConfig == null)
            {
                DspMob.Init("YOUR_DSP_APP_ID","YOUR_DSP_TOKEN","YOUR_PUB_NAME","https://onlineapi.rtb.rtblab.net/");
            }
            else
            {
                DspMob.Init(dspConfig.appid, dspConfig.token, dspConfig.pubName, dspConfig.domian);
            }
            
            return true;
        }

        /// <summary>
        /// 创建广告 handler
        /// </summary>
        public override AdHandler CreateRewardVideoHandler()
        {
            return new DspRewardVideoHandler();
        }

        public override AdHandler CreateInterstitialHandler()
        {
            return new DspInterstitialHandler();
        }

        public override AdHandler CreateBannerHandler()
        {
            return new DspBannerHandler();
        }
    }
}
