/*
 * A banner object takes its client from ClientFactory once, in the constructor, and keeps it for
 * life. Each public method then forwards to that client one to one, with Request mapping to Load
 * and Show passing its x and y through.
 */
using System;
using Dsp.Common;
using Dsp.Platforms;

namespace Dsp.Api
{
    /// <summary>
    /// Wraps a platform banner client and re-raises its events with this wrapper as sender.
    /// </summary>
    public class DspBannerAd
    {
        private IBannerClient mClient;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdShown;
        public event EventHandler<EventArgs> OnAdClicked;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public DspBannerAd()
        {
            this.mClient = ClientFactory.BuildBannerClient();
            // Subscribed once per wrapper; handlers the game adds later still run, because
            // ?.Invoke reads the event's list at the moment it is raised.
            this.mClient.OnAdLoaded += (sender, args) => this.OnAdLoaded?.Invoke(this, args);
            this.mClient.OnAdShown += (sender, args) => this.OnAdShown?.Invoke(this, args);
            this.mClient.OnAdClicked += (sender, args) => this.OnAdClicked?.Invoke(this, args);
            this.mClient.OnAdClosed += (sender, args) => this.OnAdClosed?.Invoke(this, args);
            this.mClient.OnAdFailedToLoad += (sender, args) => this.OnAdFailedToLoad?.Invoke(this, args);
        }

        public void SetBidFloor(float bid)
        {
            this.mClient.SetBidFloor(bid);
        }

        /// <summary>
        /// The size is passed through as a plain int; its values are the client's to interpret.
        /// </summary>
        public void SetAdSize(int size)
        {
            this.mClient.SetAdSize(size);
        }

        public void Request()
        {
            this.mClient.Load();
        }

        public void Show(int x, int y)
        {
            this.mClient.Show(x, y);
        }

        /// <summary>
        /// Only forwards; the wrapper keeps its subscriptions to the client's events.
        /// </summary>
        public void Destroy()
        {
            this.mClient.Destroy();
        }
    }
}
