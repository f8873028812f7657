/*
 * Wraps a platform-specific rewarded video client behind a fixed API. The constructor gets the
 * client from ClientFactory and at once subscribes to all eight of its events, so callers never
 * touch the client directly. SetBidFloor, SetOrientation, Load, IsReady, Show and Destroy pass
 * straight through to the client. Each client event is raised again from this object, with this
 * instance as sender and the client's arguments unchanged. A typical caller subscribes to the
 * public events, calls Load, checks IsReady, calls Show, and calls Destroy when finished.
 */
using System;
using Dsp.Common;
using Dsp.Platforms;

namespace Dsp.Api
{
    public class DspRewardedVideoAd
    {
        /// <summary>
        /// Platform client that does the real work; it is assigned only in the constructor and used
        /// by every method.
        /// </summary>
        private IRewardedVideoClient mClient;

        /// <summary>
        /// Each public event is raised with this wrapper as sender, not the underlying client.
        /// </summary>
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdShown;
        public event EventHandler<EventArgs> OnAdClicked;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public event EventHandler<EventArgs> OnVideoStarted;
        public event EventHandler<EventArgs> OnVideoCompleted;
        /// <summary>
        /// Carries the client's RewardedEventArgs through unchanged, so the RewardItem inside is
        /// the one the client built.
        /// </summary>
        public event EventHandler<RewardedEventArgs> OnRewarded;

       
        public DspRewardedVideoAd()
        {
            this.mClient = ClientFactory.BuildRewardedVideoClient();
            // Wiring happens right after the client is built, so client events raised afterwards
            // reach this wrapper. Callers may attach to the public events at any time, because
            // forwarding reads each event only when it fires.
            this.ConfigureRewardedVideoEvents();
        }

        /// <summary>
        /// Bid floor and orientation are passed on as given, with no range checks here.
        /// </summary>
        public void SetBidFloor(float bid)
        {
            this.mClient.SetBidFloor(bid);
        }

        public void SetOrientation(int orientation)
        {
            this.mClient.SetOrientation(orientation);
        }

        public void Load()
        {
            this.mClient.Load();
        }
        
        /// <summary>
        /// The client answers on each call; nothing is cached in this wrapper.
        /// </summary>
        public bool IsReady()
        {
            return this.mClient.IsReady();
        }

        public void Show()
        {    
            this.mClient.Show();
        }

        /// <summary>
        /// Destroy only forwards to the client; the forwarding subscriptions made in the
        /// constructor stay attached.
        /// </summary>
        public void Destroy()
        {
            this.mClient.Destroy();
        }
        /// <summary>
        /// Attaches one forwarding lambda per client event. Each lambda copies the public event
        /// into a local before the null check, so removing the last subscriber between the check
        /// and the call cannot cause a null invocation. Called once from the constructor; a second
        /// call would forward every event twice.
        /// </summary>
        private void ConfigureRewardedVideoEvents()
        {
            this.mClient.OnAdLoaded += (object sender, EventArgs args) =>
            {
                EventHandler<EventArgs> handler = this.OnAdLoaded;
                if (handler != null)
                {
                    handler(this, args);
                }
            };

            this.mClient.OnAdShown += (object sender, EventArgs args) =>
            {
                EventHandler<EventArgs> handler = this.OnAdShown;
                if (handler != null)
                {
                    handler(this, args);
                }
            };

            this.mClient.OnAdClicked += (object sender, EventArgs args) =>
            {
                EventHandler<EventArgs> handler = this.OnAdClicked;
                if (handler != null)
                {
                    handler(this, args);
                }
            };

            this.mClient.OnAdClosed += (object sender, EventArgs args) =>
            {
                EventHandler<EventArgs> handler = this.OnAdClosed;
                if (handler != null)
                {
                    handler(this, args);
                }
            };

            this.mClient.OnAdFailedToLoad += (object sender, AdFailedToLoadEventArgs args) =>
            {
                EventHandler<AdFailedToLoadEventArgs> handler = this.OnAdFailedToLoad;
                if (handler != null)
                {
                    handler(this, args);
                }
            };

            this.mClient.OnVideoStarted += (object sender, EventArgs args) =>
            {
                EventHandler<EventArgs> handler = this.OnVideoStarted;
                if (handler != null)
                {
                    handler(this, args);
                }
            };

            this.mClient.OnVideoCompleted += (object sender, EventArgs args) =>
            {
                EventHandler<EventArgs> handler = this.OnVideoCompleted;
                if (handler != null)
                {
                    handler(this, args);
                }
            };

            this.mClient.OnRewarded += (object sender, RewardedEventArgs args) =>
            {
                EventHandler<RewardedEventArgs> handler = this.OnRewarded;
                if (handler != null)
                {
                    handler(this, args);
                }
            };
        }
    }

}
