using System;
using System.Collections.Generic;

namespace Ixberex
{
    /// <summary>
    /// Builds the ad adapters from their configs and one handler for each ad interface the game
    /// names, preloads them, and shows them by interface name. A handler that is not ready loads
    /// again when it is next asked for.
    /// </summary>
    public class AdsMgr : TSingleton<AdsMgr>
    {
        public const string splashInterface = "splash";
        public const string fullMixViewInterface = "FullscreenMixViewReward";

        private readonly List<AbstractAdsAdapter> m_Adapters = new List<AbstractAdsAdapter>();
        private readonly Dictionary<string, AdHandler> m_Handlers = new Dictionary<string, AdHandler>();

        public void Init(SDKConfig config, params SDKAdapterConfig[] adapterConfigs)
        {
            foreach (SDKAdapterConfig adapterConfig in adapterConfigs)
            {
                AbstractAdsAdapter adapter = AbstractSDKAdapter.Create(config, adapterConfig) as AbstractAdsAdapter;
                if (adapter != null && adapter.isInited)
                {
                    m_Adapters.Add(adapter);
                }
            }

            AddInterface("Reward0", AdType.RewardVideo);
            AddInterface("MainReward", AdType.RewardVideo);
            AddInterface(fullMixViewInterface, AdType.RewardVideo);
            AddInterface("Inter0", AdType.Interstitial);
            AddInterface(splashInterface, AdType.Interstitial);
            AddInterface("MainMixView", AdType.Banner);
            AddInterface("FakeMixView", AdType.Banner);
        }

        private void AddInterface(string name, AdType adType)
        {
            AdHandler handler = null;
            for (int i = 0; i < m_Adapters.Count && handler == null; i++)
            {
                switch (adType)
                {
                    case AdType.RewardVideo:
                        handler = m_Adapters[i].CreateRewardVideoHandler();
                        break;
                    case AdType.Interstitial:
                        handler = m_Adapters[i].CreateInterstitialHandler();
                        break;
                    default:
                        handler = m_Adapters[i].CreateBannerHandler();
                        break;
                }
            }
            if (handler == null)
            {
                Log.w("no ad handler for " + name);
                return;
            }
            handler.BindAdInterface(new AdInterface(name));
            handler.onAdEvent = OnAdEvent;
            m_Handlers[name] = handler;
            handler.PreLoadAd();
        }

        public AdHandler GetHandler(string adInterface)
        {
            AdHandler handler;
            if (adInterface == null || !m_Handlers.TryGetValue(adInterface, out handler))
            {
                return null;
            }
            return handler;
        }

        public bool IsAdReady(string adInterface)
        {
            AdHandler handler = GetHandler(adInterface);
            if (handler == null)
            {
                return false;
            }
            if (!handler.isAdReady && !handler.isShowing)
            {
                handler.PreLoadAd();
            }
            return handler.isAdReady;
        }

        /// <summary>
        /// False when the interface has no ad ready; onRewarded runs when the ad grants its reward.
        /// </summary>
        public bool ShowAd(string adInterface, string adTag, Action onRewarded)
        {
            if (!IsAdReady(adInterface))
            {
                Log.i("ad not ready: " + adInterface + " for " + adTag);
                return false;
            }
            Log.i("show ad " + adInterface + " for " + adTag);
            return GetHandler(adInterface).ShowAd(onRewarded);
        }

        public void HideAd(string adInterface)
        {
            (GetHandler(adInterface) as AdBannerHandler)?.HideAd();
        }

        public void RequestSplashAD()
        {
            ShowAd(splashInterface, splashInterface, null);
        }

        /// <summary>
        /// A banner click is a mix-view click; the full-screen mix view's close is announced.
        /// </summary>
        private void OnAdEvent(AdHandler handler, AdEvent adEvent)
        {
            if (adEvent == AdEvent.Clicked && handler is AdBannerHandler)
            {
                TSingleton<EventSystem>.S.Send(SDKEventID.OnMixViewViewClicked, handler.adInterface.name);
            }
            else if (adEvent == AdEvent.Closed && handler.adInterface.name == fullMixViewInterface)
            {
                TSingleton<EventSystem>.S.Send(SDKEventID.OnFullMixViewClosed);
            }
        }
    }

    public class AdHelper : TSingleton<AdHelper>
    {
        /// <summary>
        /// onRewarded runs only when the full-screen mix view grants its reward.
        /// </summary>
        public void ShowMixFullScreen(string adKey, Action onRewarded)
        {
            TSingleton<AdsMgr>.S.ShowAd(adKey, adKey, onRewarded);
        }

        public void ShowInterAD(string adTag, string adInterface)
        {
            TSingleton<AdsMgr>.S.ShowAd(adInterface, adTag, null);
        }
    }

    public static partial class CustomExtensions
    {
        /// <summary>
        /// Plays the rewarded ad of rewardInterface, or of mixInterface when that one is not ready.
        /// onFinish gets true once the ad rewards, false when no ad could be shown.
        /// </summary>
        public static void PlayAd(this string adTag, Action<bool> onFinish, string rewardInterface, string mixInterface)
        {
            string adInterface = IsAdReady(rewardInterface) ? rewardInterface : mixInterface;
            if (!TSingleton<AdsMgr>.S.ShowAd(adInterface, adTag, () => onFinish?.Invoke(true)))
            {
                onFinish?.Invoke(false);
            }
        }

        public static bool IsAdReady(string adInterface)
        {
            return TSingleton<AdsMgr>.S.IsAdReady(adInterface);
        }
    }
}
