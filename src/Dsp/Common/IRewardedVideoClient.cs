/*
 * The contract for a rewarded video client: the interstitial's calls plus an orientation setting.
 */
using System;
using Dsp.Api;

namespace Dsp.Common
{
    public interface IRewardedVideoClient
    {
        event EventHandler<EventArgs> OnAdLoaded;
        event EventHandler<EventArgs> OnAdShown;
        event EventHandler<EventArgs> OnAdClicked;
        event EventHandler<EventArgs> OnAdClosed;
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        /// <summary>
        /// Beyond the five common ad events, it raises video start and completion, and the reward
        /// with RewardedEventArgs.
        /// </summary>
        event EventHandler<EventArgs> OnVideoStarted;
        event EventHandler<EventArgs> OnVideoCompleted;
        event EventHandler<RewardedEventArgs> OnRewarded;

        void SetBidFloor(float bid);
        void SetOrientation(int orientation);
        void Load();
        bool IsReady();
        void Show();
        void Destroy();
    }
}
