using Dsp.Api;
using System;
using UnityEngine;


namespace Ixberex
{
    public class DspInterstitialHandler : AdFullScreenHandler
    {
        private DspInterstitialAd _interatitailAd = null;

        public override bool isAdReady
        {
            get
            {
                if (_interatitailAd == null)
                {
                    return false;
                }
                return _interatitailAd.IsReady();
            }
        }

        /// <summary>
        /// Every preload discards the current ad, even a loaded unshown one, and requests a fresh
        /// instance.
        /// </summary>
        protected override bool DoPreLoadAd()
        {
            CreateInterstitial();
            _interatitailAd.Request();
            return true;
        }

        /// <summary>
        /// After the first block the field is always null, so a new ad is always built and wired.
        /// </summary>
        private void CreateInterstitial() {
            if (_interatitailAd != null) {
                _interatitailAd.Destroy();
                _interatitailAd = null;
            }
            if (_interatitailAd == null)
            {
                _interatitailAd = new DspInterstitialAd();

                _interatitailAd.SetBidFloor(0.00f);

                _interatitailAd.OnAdShown += OnAdShown;
                _interatitailAd.OnAdClosed += OnAdClosed;
                _interatitailAd.OnAdLoaded += OnAdLoaded;
                _interatitailAd.OnAdClicked += OnAdClicked;
                _interatitailAd.OnAdFailedToLoad += OnAdFailedToLoad;
            }
        }
        void OnAdShown(System.Object sender, EventArgs e)
        {
            HandleOnAdOpened();
        }

        /// <summary>
        /// Swaps in a new, unrequested ad after closing, so the shown instance is never reused.
        /// Loading waits for the next DoPreLoadAd.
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
        /// Returns true even when no ad object exists.
        /// </summary>
        protected override bool DoShowAd()
        {
            _interatitailAd?.Show();
            return true;
        }
    }
}
