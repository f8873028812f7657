/*
 * Defines ad placements, ad types and ad events, and the base handler that loads and shows the ads
 * of one placement. ShowAd checks isAdReady, clears the per-show flags, stores the reward callback
 * and marks the handler as showing before calling the subclass's DoShowAd. Subclasses report SDK
 * callbacks through the protected Handle methods, which turn each into an AdEvent for onAdEvent.
 * Load, failure and click pass on every time. Banner handlers add hooks for hiding, moving and
 * refreshing.
 */
using System;
using UnityEngine;

namespace Ixberex
{
    public enum AdPosition
    {
        Bottom,
        CustomDefine,
    }

    public enum AdType
    {
        RewardVideo,
        Interstitial,
        Banner,
    }

    public enum AdEvent
    {
        Loaded,
        FailedToLoad,
        Opened,
        Clicked,
        Rewarded,
        Closed,
    }

    /// <summary>
    /// One ad placement as the game names it, and where its banner sits.
    /// </summary>
    public class AdInterface
    {
        public readonly string name;
        public AdPosition adPosition = AdPosition.Bottom;
        /// <summary>
        /// AdMixViewView sets this together with AdPosition.CustomDefine.
        /// </summary>
        public Vector2Int adCustomGrid;

        public AdInterface(string name)
        {
            this.name = name;
        }
    }

    /// <summary>
    /// Loads and shows the ads of one interface. SDKs may report opened and closed more than once
    /// for one show: each is passed on once per show, and so is the reward.
    /// </summary>
    public abstract class AdHandler
    {
        /// <summary>
        /// Receives the handler and the event; when it is unset, events are dropped without notice.
        /// </summary>
        public Action<AdHandler, AdEvent> onAdEvent;

        protected bool m_IsShowing;
        protected AdInterface m_AdInterface;

        private Action m_OnRewarded;
        /// <summary>
        /// Only ShowAd clears these flags, so after a close, any further close is dropped until the
        /// next show; before the first show they are false, so an early close still passes on.
        /// </summary>
        private bool m_Opened;
        private bool m_Closed;
        private bool m_Rewarded;

        public abstract bool isAdReady { get; }

        public AdInterface adInterface => m_AdInterface;

        public bool isShowing => m_IsShowing;

        public void BindAdInterface(AdInterface adInterface)
        {
            m_AdInterface = adInterface;
        }

        public bool PreLoadAd()
        {
            return DoPreLoadAd();
        }

        /// <summary>
        /// onRewarded runs once the ad grants its reward. False when no ad is ready.
        /// </summary>
        public bool ShowAd(Action onRewarded)
        {
            // With no ad ready, it returns at once and leaves the previous show's flags and
            // callback as they were.
            if (!isAdReady)
            {
                return false;
            }
            m_Opened = false;
            m_Closed = false;
            m_Rewarded = false;
            // Replaces any callback from an earlier show that never rewarded, so that callback
            // will never run.
            m_OnRewarded = onRewarded;
            m_IsShowing = true;
            return DoShowAd();
        }

        protected abstract bool DoPreLoadAd();

        protected abstract bool DoShowAd();

        protected void HandleOnAdLoaded()
        {
            Raise(AdEvent.Loaded);
        }

        protected void HandleOnAdFailedToLoad(string error)
        {
            Log.w(GetType().Name + " failed to load: " + error);
            Raise(AdEvent.FailedToLoad);
        }

        protected void HandleOnAdClick()
        {
            Raise(AdEvent.Clicked);
        }

        protected void HandleOnAdOpened()
        {
            if (m_Opened)
            {
                return;
            }
            m_Opened = true;
            Raise(AdEvent.Opened);
        }

        protected void HandleOnAdClosed()
        {
            if (m_Closed)
            {
                return;
            }
            m_Closed = true;
            // Only the first close of a show clears isShowing.
            m_IsShowing = false;
            Raise(AdEvent.Closed);
        }

        protected void HandleOnAdRewarded()
        {
            if (m_Rewarded)
            {
                return;
            }
            m_Rewarded = true;
            // Listeners to the Rewarded event run before the caller's callback.
            Raise(AdEvent.Rewarded);
            Action onRewarded = m_OnRewarded;
            // The callback is cleared before it runs, so it runs at most once even if the reward
            // path is entered again.
            m_OnRewarded = null;
            onRewarded?.Invoke();
        }

        private void Raise(AdEvent adEvent)
        {
            onAdEvent?.Invoke(this, adEvent);
        }
    }

    public abstract class AdFullScreenHandler : AdHandler
    {
    }

    public abstract class AdBannerHandler : AdHandler
    {
        public void HideAd()
        {
            DoHideAd();
        }

        protected virtual void DoHideAd()
        {
            // An override that skips this base call leaves isShowing true.
            m_IsShowing = false;
        }

        /// <summary>
        /// Empty by default; a banner handler overrides this to move its banner to the placement's
        /// position.
        /// </summary>
        public virtual void SyncAdPosition()
        {
        }

        public virtual void RefreshAd()
        {
        }
    }
}
