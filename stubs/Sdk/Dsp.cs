// Stand-in for the Dsp ad network SDK (DspMob): its client interfaces, its interstitial and banner ads
// and the platform client behind ClientFactory. No network here: an ad loads and shows at once and
// raises its events in order (loaded; shown, started, completed, rewarded, closed).
using System;
using Dsp.Api;
using Dsp.Common;
using Dsp.Platforms;

namespace Dsp.Common
{
    public interface IRewardedVideoClient
    {
        event EventHandler<EventArgs> OnAdLoaded;
        event EventHandler<EventArgs> OnAdShown;
        event EventHandler<EventArgs> OnAdClicked;
        event EventHandler<EventArgs> OnAdClosed;
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        event EventHandler<EventArgs> OnVideoStarted;
        event EventHandler<EventArgs> OnVideoCompleted;
        event EventHandler<RewardedEventArgs> OnRewarded;

        void SetBidFloor(float bid);
        void SetOrientation(int orientation);
        void Load();
        bool IsReady();
        void Show();
        void Destroy();
    }

    public interface INativeAdDataClient
    {
        string GetTitle();
        string GetDesc();
        string GetCallToAction();
        string GetIconUrl();
        string GetImageUrl();
        double GetRating();
        string GetAdvertiser();
    }

    public interface IRewardItemClient
    {
        string GetRewardType();
        int GetAmount();
    }
}

namespace Dsp.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string ExchangeAdError { get; set; }
    }

    public static class DspMob
    {
        public static string appId { get; private set; }

        public static void Init(string appId, string token, string pubName, string domain)
        {
            DspMob.appId = appId;
        }
    }

    public class DspInterstitialAd : DspAdClient
    {
        public DspInterstitialAd() : base(false, true)
        {
        }

        public void Request()
        {
            Load();
        }
    }

    /// <summary>
    /// A shown banner stays up until it is destroyed.
    /// </summary>
    public class DspBannerAd : DspAdClient
    {
        public DspBannerAd() : base(false, false)
        {
        }

        public void SetAdSize(int size)
        {
        }

        public void Request()
        {
            Load();
        }

        public void Show(int x, int y)
        {
            Show();
        }
    }
}

namespace Dsp.Platforms
{
    public static class ClientFactory
    {
        public static IRewardedVideoClient BuildRewardedVideoClient()
        {
            return new DspAdClient(true, true);
        }
    }

    /// <summary>
    /// One ad of the network. A load fails while the SDK has no app id; a shown ad is spent, so
    /// it must load again before the next show.
    /// </summary>
    public class DspAdClient : IRewardedVideoClient
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdShown;
        public event EventHandler<EventArgs> OnAdClicked;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnVideoStarted;
        public event EventHandler<EventArgs> OnVideoCompleted;
        public event EventHandler<RewardedEventArgs> OnRewarded;

        private readonly bool m_Video;
        private readonly bool m_Closes;
        private bool m_Loaded;
        private bool m_Destroyed;

        public DspAdClient(bool video, bool closes)
        {
            m_Video = video;
            m_Closes = closes;
        }

        public void SetBidFloor(float bid)
        {
        }

        public void SetOrientation(int orientation)
        {
        }

        public void Load()
        {
            if (m_Destroyed)
            {
                return;
            }
            if (string.IsNullOrEmpty(DspMob.appId))
            {
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { ExchangeAdError = "no app id: DspMob.Init first" });
                return;
            }
            m_Loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsReady()
        {
            return m_Loaded && !m_Destroyed;
        }

        public void Show()
        {
            if (!IsReady())
            {
                return;
            }
            m_Loaded = false;
            OnAdShown?.Invoke(this, EventArgs.Empty);
            if (m_Video)
            {
                OnVideoStarted?.Invoke(this, EventArgs.Empty);
                OnVideoCompleted?.Invoke(this, EventArgs.Empty);
                OnRewarded?.Invoke(this, new RewardedEventArgs());
            }
            if (m_Closes)
            {
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Destroy()
        {
            m_Destroyed = true;
        }
    }
}
