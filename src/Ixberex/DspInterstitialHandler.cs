/*
 * Manages a DSP interstitial through the full-screen handler and rebuilds it each cycle. Every
 * preload destroys any existing ad, creates a new one with a zero bid floor and routed events, and
 * requests it. After the ad closes, a fresh instance is created at once, but it is requested only
 * on the next preload.
 */
using Dsp.Api;
using System;
using UnityEngine;


namespace Ixberex
{
    public class DspInterstitialHandler : AdFullScreenHandler
    {
        private DspInterstitialAd _interstitialAd = null;

        /// <summary>
        /// Readiness comes from the SDK's own check; false while no ad object exists.
        /// </summary>
        public override bool isAdReady
        {
            get
            {
                if (_interstitialAd == null)
                {
                    return false;
                }
                return _interstitialAd.IsReady();
            }
        }

        protected override bool DoPreLoadAd()
        {
            CreateInterstitial();
            _interstitialAd.Request();
            return true;
        }

        /// <summary>
        /// The old ad is destroyed before the new one is created, so the handler keeps at most one
        /// interstitial at a time.
        /// </summary>
        private void CreateInterstitial() {
            if (_interstitialAd != null) {
                _interstitialAd.Destroy();
                _interstitialAd = null;
            }
            if (_interstitialAd == null)
            {
                _interstitialAd = new DspInterstitialAd();

                _interstitialAd.SetBidFloor(0.00f);

                _interstitialAd.OnAdShown += OnAdShown;
                _interstitialAd.OnAdClosed += OnAdClosed;
                _interstitialAd.OnAdLoaded += OnAdLoaded;
                _interstitialAd.OnAdClicked += OnAdClicked;
                _interstitialAd.OnAdFailedToLoad += OnAdFailedToLoad;
            }
        }
        void OnAdShown(System.Object sender, EventArgs e)
        {
            HandleOnAdOpened();
        }

        /// <summary>
        /// On close the handler reports closed and then rewarded, in that order, then builds a
        /// fresh ad for the next preload.
        /// </summary>
        void OnAdClosed(System.Object sender, EventArgs e)
        {
            HandleOnAdClosed();
            HandleOnAdRewarded();
            CreateInterstitial();
        }

        void OnAdLoaded(System.Object sender, EventArgs e)
        {
            HandleOnAdLoaded();
        }

        void OnAdClicked(System.Object sender, EventArgs e)
        {
            HandleOnAdClick();
        }
       
        void OnAdFailedToLoad(System.Object sender, AdFailedToLoadEventArgs e)
        {
            HandleOnAdFailedToLoad(e.ExchangeAdError.ToString());
        }

        /// <summary>
        /// Returns true even when no ad exists and nothing is shown.
        /// </summary>
        protected override bool DoShowAd()
        {
            _interstitialAd?.Show();
            return true;
        }
    }
}
