/*
 * Manages a DSP rewarded video through the full-screen handler. Each preload destroys any previous
 * ad, creates a new one with a zero bid floor, subscribes eight handlers, then calls Load. Every
 * event is logged and routed to a base class callback, and the reward event alone triggers
 * HandleOnAdRewarded. When the ad closes, a new unloaded instance replaces it for the next
 * preload.
 */
using Dsp.Api;
using System;
using UnityEngine;


namespace Ixberex
{
    public class DspRewardVideoHandler : AdFullScreenHandler
    {
        private DspRewardedVideoAd _rewardedVideoAd = null;

        /// <summary>
        /// Readiness is delegated to the SDK's check; false before the first preload has created an
        /// ad.
        /// </summary>
        public override bool isAdReady
        {
            get
            {
                if (_rewardedVideoAd == null)
                {
                    return false;
                }
                return _rewardedVideoAd.IsReady();
            }
        }

        protected override bool DoPreLoadAd()
        {
            CreateRewardvideo();
            Log.i("Dsp DopreLoad reward video");
            _rewardedVideoAd.Load();
            return true;
        }

        /// <summary>
        /// Destroying first leaves only one ad instance and one set of subscriptions active in this
        /// handler.
        /// </summary>
        private void CreateRewardvideo() {
            if (_rewardedVideoAd != null)
            {
                _rewardedVideoAd.Destroy();
                _rewardedVideoAd = null;
            }
            if (_rewardedVideoAd == null)
            {
                _rewardedVideoAd = new DspRewardedVideoAd();

                _rewardedVideoAd.SetBidFloor(0.00f);

                _rewardedVideoAd.OnRewarded += OnReward;
                _rewardedVideoAd.OnAdShown += OnAdShown;
                _rewardedVideoAd.OnAdClosed += OnAdClosed;
                _rewardedVideoAd.OnAdLoaded += OnAdLoaded;
                _rewardedVideoAd.OnAdClicked += OnAdClicked;
                _rewardedVideoAd.OnVideoStarted += OnVideoStarted;
                _rewardedVideoAd.OnAdFailedToLoad += OnAdFailedToLoad;

                _rewardedVideoAd.OnVideoCompleted += OnVideoCompleted;
            }
        }
        /// <summary>
        /// Both this and OnVideoStarted call HandleOnAdOpened, so the base class can receive the
        /// open signal twice for one playback.
        /// </summary>
        void OnAdShown(System.Object sender, EventArgs e)
        {
            Log.i("Dsp shown reward video");
            HandleOnAdOpened();
        }
        /// <summary>
        /// The ad is recreated after close so the next preload starts from a fresh object.
        /// </summary>
        void OnAdClosed(System.Object sender, EventArgs e)
        {
            Log.i("Dsp close reward video");
            HandleOnAdClosed();
            CreateRewardvideo();
        }
        void OnAdLoaded(System.Object sender, EventArgs e)
        {
            Log.i("Dsp loaded reward video");
            HandleOnAdLoaded();
        }
        void OnAdClicked(System.Object sender, EventArgs e)
        {
            Log.i("Dsp click reward video");
            HandleOnAdClick();
        }
        void OnVideoStarted(System.Object sender, EventArgs e)
        {
            Log.i("Dsp start reward video");
            HandleOnAdOpened();
        }

        void OnAdFailedToLoad(System.Object sender, AdFailedToLoadEventArgs e)
        {
            HandleOnAdFailedToLoad(e.ExchangeAdError.ToString());
        }
        /// <summary>
        /// Video completion is reported to the base class as a close, separately from the ad-closed
        /// event.
        /// </summary>
        void OnVideoCompleted(System.Object sender, EventArgs e)
        {
            Log.i("Dsp complete reward video");
            HandleOnAdClosed();
        }
        /// <summary>
        /// The reward is reported only from this event; completion alone does not report one.
        /// </summary>
        void OnReward(System.Object sender, RewardedEventArgs e)
        {
            Log.i("Dsp rewarded reward video");
            HandleOnAdRewarded();
        }

        protected override bool DoShowAd()
        {
            Log.i("Dsp Doshowad reward video");
            _rewardedVideoAd?.Show();
            return true;
        }
    }

}
