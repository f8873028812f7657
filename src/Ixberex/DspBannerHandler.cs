/*
 * Drives one DSP banner through the generic banner handler. Preloading creates the banner on first
 * use, with a zero bid floor and its events routed to the base class Handle callbacks, then
 * requests it. Hiding destroys the banner and drops the reference, so the next preload builds a
 * fresh one. RefreshAd destroys any current banner and builds a new one without requesting it.
 */
using Dsp.Api;
using System;
using UnityEngine;


namespace Ixberex
{
    public class DspBannerHandler : AdBannerHandler
    {
        private DspBannerAd _bannerAd = null;
        private Vector2Int _bannerPos;

        /// <summary>
        /// Ready means only that a banner object exists, not that it has loaded, so this is true
        /// right after creation.
        /// </summary>
        public override bool isAdReady
        {
            get
            {
                if (_bannerAd == null)
                {
                    return false;
                }
                return true;
            }
        }

        protected override bool DoPreLoadAd()
        {
            if (_bannerAd == null)
            {
                CreateBannerAd();
            }
            // Request runs on every preload, including repeat calls that reuse the existing
            // banner.
            _bannerAd.Request();
            return true;
        }

        private void CreateBannerAd()
        {
            _bannerAd = new DspBannerAd();

            _bannerAd.SetBidFloor(0.00f);

           
            _bannerAd.OnAdShown += OnAdShown;
            _bannerAd.OnAdClosed += OnAdClosed;
            _bannerAd.OnAdLoaded += OnAdLoaded;
            _bannerAd.OnAdClicked += OnAdClicked;
            _bannerAd.OnAdFailedToLoad += OnAdFailedToLoad;

            _bannerAd.SetAdSize(1);

        }

        void OnAdShown(System.Object sender, EventArgs e)
        {
            HandleOnAdOpened();
        }

        void OnAdClosed(System.Object sender, EventArgs e)
        {
            HandleOnAdClosed();
        }

        void OnAdLoaded(System.Object sender, EventArgs e)
        {
            HandleOnAdLoaded();
        }

        void OnAdClicked(System.Object sender, EventArgs e)
        {
            HandleOnAdClick();
        }
        void OnVideoStarted(System.Object sender, EventArgs e)
        {
            HandleOnAdOpened();
        }

        void OnAdFailedToLoad(System.Object sender, AdFailedToLoadEventArgs e)
        {
            // The failure reason passed on is the text form of the exchange error.
            HandleOnAdFailedToLoad(e.ExchangeAdError.ToString());
        }

        void ConvertPosition(AdPosition position)
        {

        }

        public override void SyncAdPosition()
        {
            if (_bannerAd == null)
                return;

            if (m_AdInterface.adPosition == AdPosition.CustomDefine)
            {
                var pos = m_AdInterface.adCustomGrid;
            }
        }

        public override void RefreshAd()
        {
            if (_bannerAd != null)
            {
                _bannerAd.Destroy() ;
                
            }
            CreateBannerAd();
        }

        protected override void DoHideAd()
        {
            if (_bannerAd == null)
            {
                return;
            }

            // Showing state is cleared before the banner is destroyed; a hide with no banner
            // leaves m_IsShowing unchanged.
            m_IsShowing = false;
            _bannerAd.Destroy();
            _bannerAd = null;
        }

        protected override bool DoShowAd()
        {
            // With no banner nothing is shown, but success is still returned.
            _bannerAd?.Show(_bannerPos.x, _bannerPos.y);
            return true;
        }
    }
}
