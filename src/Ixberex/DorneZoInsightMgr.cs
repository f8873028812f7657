/*
 * Sets up insight tracking for the game through a singleton. Init creates an InsightManager,
 * builds one TrackListener with a handler attached to every per-ad and ad-unit event, initialises
 * the manager and then registers the listener with it.
 */
using Advertisers.Api;
using VelneDor.Api;

namespace Ixberex
{
    public class DorneZoInsightMgr : TSingleton<DorneZoInsightMgr>
    {
        /// <summary>
        /// Each Init call creates a new manager here together with a new listener.
        /// </summary>
        private InsightManager m_InsightMgr;
        /// <summary>
        /// Values are set explicitly, so reordering or inserting members leaves existing numbers
        /// unchanged; Unknown is 0, the default for an unassigned field of this enum type.
        /// </summary>
        public enum AdTypeEnum
        {
            Unknown = 0,
            Banner = 1,
            Interstitial = 2,
            Native = 3,
            RewardedVideo = 4,
            MixView = 5,
            MixFullScreen = 6,
            Splash = 7,
            FeedList = 8
        }

        public void Init()
        {
            m_InsightMgr = new InsightManager();
            // One listener receives all 22 handlers: 11 for per-ad events taking TrackerEventArgs
            // and 11 for ad-unit events taking TrackerAdUnitEventArgs.
            var trackListener = new TrackListener();
            trackListener.OnAdRequest +=
                (object sender, TrackerEventArgs args) => { };
            trackListener.OnAdLoaded +=
                (object sender, TrackerEventArgs args) => { };
            trackListener.OnAdFailedToLoad +=
                (object sender, TrackerEventArgs args) => { };
            trackListener.OnAdShown +=
                (object sender, TrackerEventArgs args) => { };
            trackListener.OnAdCallShow +=
                (object sender, TrackerEventArgs args) => { };
            trackListener.OnAdClicked +=
                (object sender, TrackerEventArgs args) => { };
            trackListener.OnAdClosed +=
                (object sender, TrackerEventArgs args) => { };
            trackListener.OnVideoStarted +=
                (object sender, TrackerEventArgs args) => { };
            trackListener.OnVideoCompleted +=
                (object sender, TrackerEventArgs args) => { };
            trackListener.OnRewarded +=
                (object sender, TrackerEventArgs args) => { };
            trackListener.OnRewardFailed +=
                (object sender, TrackerEventArgs args) => { };
            
            trackListener.OnAdUnitRequest +=
                (object sender, TrackerAdUnitEventArgs args) => { };
            trackListener.OnAdUnitLoaded +=
                (object sender, TrackerAdUnitEventArgs args) => { };
            trackListener.OnAdUnitFailedToLoad +=
                (object sender, TrackerAdUnitEventArgs args) => { };
            trackListener.OnAdUnitShown +=
                (object sender, TrackerAdUnitEventArgs args) => { };
            trackListener.OnAdUnitCallShow +=
                (object sender, TrackerAdUnitEventArgs args) => { };
            trackListener.OnAdUnitClicked +=
                (object sender, TrackerAdUnitEventArgs args) => { };
            trackListener.OnAdUnitClosed +=
                (object sender, TrackerAdUnitEventArgs args) => { };
            trackListener.OnAdUnitVideoStarted +=
                (object sender, TrackerAdUnitEventArgs args) => { };
            trackListener.OnAdUnitVideoCompleted +=
                (object sender, TrackerAdUnitEventArgs args) => { };
            trackListener.OnAdUnitRewarded +=
                (object sender, TrackerAdUnitEventArgs args) => { };
            trackListener.OnAdUnitRewardFailed +=
                (object sender, TrackerAdUnitEventArgs args) => { };
            
            // init runs before registration, so with the Android client the Java manager has
            // already received the activity before this listener's proxy is attached.
            m_InsightMgr.init();
            // Registration comes last, after every handler has been attached to the listener.
            m_InsightMgr.registerTrackListener(trackListener);
        }
    }
}
