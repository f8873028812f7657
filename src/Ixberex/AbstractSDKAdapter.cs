using System;

namespace Ixberex
{
    /// <summary>
    /// Settings shared by every adapter of one SDK manager.
    /// </summary>
    public class SDKConfig
    {
    }

    /// <summary>
    /// Serialized settings of one adapter; adapterClassName is the full name of the adapter class
    /// built for it.
    /// </summary>
    [Serializable]
    public abstract class SDKAdapterConfig
    {
        public abstract string adapterClassName { get; }
    }

    public abstract class AbstractSDKAdapter
    {
        public bool isInited { get; private set; }

        /// <summary>
        /// Builds the adapter named by the config and initialises it; null when no such adapter
        /// class exists.
        /// </summary>
        public static AbstractSDKAdapter Create(SDKConfig config, SDKAdapterConfig adapterConfig)
        {
            Type type = Type.GetType(adapterConfig.adapterClassName);
            AbstractSDKAdapter adapter = type == null ? null : Activator.CreateInstance(type) as AbstractSDKAdapter;
            if (adapter == null)
            {
                Log.e("no sdk adapter " + adapterConfig.adapterClassName);
                return null;
            }
            adapter.Init(config, adapterConfig);
            return adapter;
        }

        public bool Init(SDKConfig config, SDKAdapterConfig adapterConfig)
        {
            isInited = DoAdapterInit(config, adapterConfig);
            Log.i(GetType().Name + " init: " + isInited);
            return isInited;
        }

        protected abstract bool DoAdapterInit(SDKConfig config, SDKAdapterConfig adapterConfig);
    }

    /// <summary>
    /// An ad SDK: it builds one handler per ad interface, by the interface's ad type. A null
    /// handler means the SDK serves no such ad.
    /// </summary>
    public abstract class AbstractAdsAdapter : AbstractSDKAdapter
    {
        public abstract string adPlatform { get; }

        public virtual AdHandler CreateRewardVideoHandler()
        {
            return null;
        }

        public virtual AdHandler CreateInterstitialHandler()
        {
            return null;
        }

        public virtual AdHandler CreateBannerHandler()
        {
            return null;
        }
    }
}
