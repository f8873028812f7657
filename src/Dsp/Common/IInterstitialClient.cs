/*
 * The contract a platform interstitial client fulfils: the same five events as a banner, with a
 * readiness check and a full-screen show that takes no position.
 */
using System;
using Dsp.Api;

namespace Dsp.Common
{
    public interface IInterstitialClient
    {
        event EventHandler<EventArgs> OnAdLoaded;
        event EventHandler<EventArgs> OnAdShown;
        event EventHandler<EventArgs> OnAdClicked;
        event EventHandler<EventArgs> OnAdClosed;
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        void SetBidFloor(float bid);
        void Load();
        bool IsReady();
        void Show();
        void Destroy();
    }
}
