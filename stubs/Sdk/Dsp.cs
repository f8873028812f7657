// Stand-in for the Dsp ad network SDK's platform side: the clients behind ClientFactory. No network
// here: an ad loads and shows at once and raises its events in order (loaded; shown, started,
// completed, rewarded, closed).
using System;
using Dsp.Api;
using Dsp.Common;

namespace Dsp.Platforms
{
    public static class ClientFactory
    {
        public static IMobClient BuildMobClient()
        {
            return new DspMobClient();
        }

        public static IRewardedVideoClient BuildRewardedVideoClient()
        {
            return new DspAdClient(true, true);
        }

        public static IInterstitialClient BuildInterstitialClient()
        {
            return new DspAdClient(false, true);
        }

        /// <summary>
        /// A shown banner stays up until it is destroyed.
        /// </summary>
        public static IBannerClient BuildBannerClient()
        {
            return new DspAdClient(false, false);
        }
    }

    public class DspMobClient : IMobClient
    {
        public static string appId { get; private set; }

        public void Init(string appId, string token, string pubName, string domain)
        {
            DspMobClient.appId = appId;
        }
    }

    /// <summary>
    /// One ad of the network. A load fails while the SDK has no app id; a shown ad is spent, so
    /// it must load again before the next show.
    /// </summary>
    public class DspAdClient : IRewardedVideoClient, IInterstitialClient, IBannerClient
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

        public void SetAdSize(int size)
        {
        }

        public void Load()
        {
            if (m_Destroyed)
            {
                return;
            }
            if (string.IsNullOrEmpty(DspMobClient.appId))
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

        public void Show(int x, int y)
        {
            Show();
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
