/*
 * The contract a platform banner client fulfils: five ad events, a bid floor, a size, then load,
 * show at a position and destroy.
 */
using System;
using Dsp.Api;

namespace Dsp.Common
{
    public interface IBannerClient
    {
        event EventHandler<EventArgs> OnAdLoaded;
        event EventHandler<EventArgs> OnAdShown;
        event EventHandler<EventArgs> OnAdClicked;
        event EventHandler<EventArgs> OnAdClosed;
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        void SetBidFloor(float bid);
        void SetAdSize(int size);
        void Load();
        void Show(int x, int y);
        void Destroy();
    }
}
