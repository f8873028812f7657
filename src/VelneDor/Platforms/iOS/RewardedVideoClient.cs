/*
 * Wraps one native rewarded video ad for one placement. The constructor allocates a GCHandle to
 * this object and passes it to native code as context. Native code returns that handle with every
 * callback, and the static callbacks resolve it back to the instance. Each callback raises the
 * matching managed event if it has subscribers. All other calls forward the native ad pointer to
 * Externs functions. Destroy tears down the native ad and zeroes the pointer. Dispose also frees
 * the handle, and the finalizer calls Dispose.
 */
using System;
using System.Runtime.InteropServices;
using AOT;
using VelneDor.Api;
using VelneDor.Common;

namespace VelneDor.Platforms.iOS
{
    public class RewardedVideoClient : IRewardedVideoClient, IDisposable
    {
        
        /// <summary>
        /// Native ad object. Every ad operation passes it, and it is only changed through
        /// RewardedVideoAdPtr.
        /// </summary>
        private IntPtr mRewardedVideoAdPtr;
        /// <summary>
        /// Native code echoes this GCHandle back as the first argument of every callback; it is
        /// zero once Dispose has freed it.
        /// </summary>
        private IntPtr mRewardedVideoClientPtr;
        /// <summary>
        /// Used by the static LineItemFilterCallback after the instance is resolved from the
        /// handle.
        /// </summary>
        private LineItemFilter mLineItemFilter;
        /// <summary>
        /// The setter always releases the previous native object, so assigning a new value, or
        /// IntPtr.Zero in Destroy, also drops the old reference.
        /// </summary>
        private IntPtr RewardedVideoAdPtr
        {
            get => mRewardedVideoAdPtr;
            set
            {
                // On the constructor's first assignment the field still holds IntPtr.Zero, so that
                // is the value passed to TXADRelease.
                Externs.TXADRelease(mRewardedVideoAdPtr);
                mRewardedVideoAdPtr = value;
            }
        }
        
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdShown;
        public event EventHandler<EventArgs> OnAdClicked;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnVideoStarted;
        public event EventHandler<EventArgs> OnVideoCompleted;
        public event EventHandler<RewardedEventArgs> OnRewarded;
        public event EventHandler<EventArgs> OnRewardFailed;

        public RewardedVideoClient(string placementName)
        {
            // The handle must exist before the native ad is created, because creation receives it
            // as the callback context.
            mRewardedVideoClientPtr = (IntPtr) GCHandle.Alloc(this); 
            RewardedVideoAdPtr = Externs.TXADCreateRewardedVideoAd(mRewardedVideoClientPtr, placementName);
            // The callbacks are passed by position, so this order must match the native parameter
            // order exactly. Changing the order would route native events to the wrong managed
            // events.
            Externs.TXADSetRewardedVideoAdCallbacks(RewardedVideoAdPtr, 
            RewardedVideoDidReceiveAdCallback, 
                RewardedVideoDidOpenCallback,
                RewardedVideoWillLeaveApplicationCallback,
                RewardedVideoDidCloseCallback,
                RewardedVideoDidFailToReceiveAdWithErrorCallback,
                RewardedVideoDidStartCallback,
                RewardedVideoDidCompleteCallback,
                RewardedVideoDidRewardCallback,
                RewardedVideoDidFailedToRewardCallback);
        }

        public void SetMuted(bool muted)
        {
            Externs.TXADSetRewardedVideoAdMuted(RewardedVideoAdPtr, muted);
        }

        public void SetNetworkConfigs(NetworkConfigs networkConfigs)
        {
            Externs.TXADSetRewardedVideoAdNetworkConfigs(RewardedVideoAdPtr, Utils.ToNetworkConfigs(networkConfigs));
        }

        /// <summary>
        /// A null filter is ignored and any earlier filter stays. The field is set before
        /// registration, so the callback always finds a filter.
        /// </summary>
        public void SetLineItemFilter(LineItemFilter filter)
        {
            if (filter != null)
            {
                mLineItemFilter = filter;
                Externs.TXADSetRewardedVideoAdLineItemFilterCallback(RewardedVideoAdPtr, LineItemFilterCallback);
            }
        }

        public void LoadAd()
        {
            Externs.TXADLoadRewardedVideoAd(RewardedVideoAdPtr);
        }

        public bool IsReady()
        {
            return Externs.TXADIsRewardedVideoAdReady(RewardedVideoAdPtr);
        }

        public LineItem GetReadyLineItem()
        {
            // Wraps the native pointer returned for the ready line item without checking it.
            return  new LineItem(new LineItemClient((Externs.TXADGetRewardedVideoAdReadyLineItem(RewardedVideoAdPtr))));
        }

        public RewardItem GetRewardItem()
        {
            // The type and amount are read from the native reward item and copied into a managed
            // RewardItemClient, so the result holds no native pointer.
            var rewardItemPtr = Externs.TXADGetRewardedVideoAdRewardItem(RewardedVideoAdPtr);
            
            string rewardType = Externs.TXADGetRewardItemType(rewardItemPtr);
            int amount = Externs.TXADGetRewardItemAmount(rewardItemPtr);
            return new RewardItem(new RewardItemClient(rewardType, amount));
        }

        public void Show()
        {
            Externs.TXADShowRewardedVideoAd(RewardedVideoAdPtr);
        }

        /// <summary>
        /// After Destroy, the pointer is IntPtr.Zero, and any later call on this object passes zero
        /// to native code.
        /// </summary>
        public void Destroy()
        {
            Externs.TXADDestroyRewardedVideoAd(RewardedVideoAdPtr);
            // Assigning through the property also calls TXADRelease on the pointer that was just
            // destroyed.
            RewardedVideoAdPtr = IntPtr.Zero;
        }

        /// <summary>
        /// These delegate types mirror the native callback signatures. The MonoPInvokeCallback
        /// attributes on the static handlers below name them.
        /// </summary>
        internal delegate bool TXADAdLineItemFilterCallback(IntPtr rewardedVideoClient, IntPtr lineItem);

        internal delegate void TXADRewardVideoDidCloseCallback(IntPtr rewardedVideoClient);

        internal delegate void TXADRewardVideoDidCompleteCallback(IntPtr rewardedVideoClient);

        internal delegate void TXADRewardVideoDidFailToReceiveAdWithErrorCallback(IntPtr rewardedVideoClient,
            int errorCode,
            string errorMessage);

        internal delegate void TXADRewardVideoDidFailedToRewardCallback(IntPtr rewardedVideoClient);

        internal delegate void TXADRewardVideoDidOpenCallback(IntPtr rewardedVideoClient);

        internal delegate void TXADRewardVideoDidReceiveAdCallback(IntPtr rewardedVideoClient);

        internal delegate void TXADRewardVideoDidRewardCallback(IntPtr rewardedVideoClient,
            string rewardType,
            int rewardAmount);

        internal delegate void TXADRewardVideoDidStartCallback(IntPtr rewardedVideoClient);

        internal delegate void TXADRewardVideoWillLeaveApplicationCallback(IntPtr rewardedVideoClient);

        /// <summary>
        /// Every handler below follows the same pattern. It resolves the instance from the echoed
        /// handle, then raises its event only if at least one handler is attached.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADRewardVideoDidReceiveAdCallback))]
        private static void RewardedVideoDidReceiveAdCallback(IntPtr rewardedVideoClient)
        {
            var videoClient = IntPtrToRewardedVideoClient(rewardedVideoClient);
            
            if (null != videoClient.OnAdLoaded)
            {
                videoClient.OnAdLoaded(videoClient, EventArgs.Empty);
            }
        }

        [MonoPInvokeCallback(typeof(TXADRewardVideoDidOpenCallback))]
        private static void RewardedVideoDidOpenCallback(IntPtr rewardedVideoClient)
        {
            var videoClient = IntPtrToRewardedVideoClient(rewardedVideoClient);
            
            if (null != videoClient.OnAdShown)
            {
                videoClient.OnAdShown(videoClient, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Native "will leave application" is reported to managed code as OnAdClicked.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADRewardVideoWillLeaveApplicationCallback))]
        private static void RewardedVideoWillLeaveApplicationCallback(IntPtr rewardedVideoClient)
        {
            var videoClient = IntPtrToRewardedVideoClient(rewardedVideoClient);
            
            if (null != videoClient.OnAdClicked)
            {
                videoClient.OnAdClicked(videoClient, EventArgs.Empty);
            }
        }

        [MonoPInvokeCallback(typeof(TXADRewardVideoDidCloseCallback))]
        private static void RewardedVideoDidCloseCallback(IntPtr rewardedVideoClient)
        {
            var videoClient = IntPtrToRewardedVideoClient(rewardedVideoClient);
            
            if (null != videoClient.OnAdClosed)
            {
                videoClient.OnAdClosed(videoClient, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Error code and message are wrapped in AdError only when OnAdFailedToLoad has
        /// subscribers.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADRewardVideoDidFailToReceiveAdWithErrorCallback))]
        private static void RewardedVideoDidFailToReceiveAdWithErrorCallback(IntPtr rewardedVideoClient,
            int errorCode,
            string errorMessage)
        {
            var videoClient = IntPtrToRewardedVideoClient(rewardedVideoClient);
            
            if (null != videoClient.OnAdFailedToLoad)
            {
                var args = new AdFailedToLoadEventArgs
                {
                    AdError = new AdError(new AdErrorClient(errorCode, errorMessage))
                };
                
                videoClient.OnAdFailedToLoad(videoClient, args);
            }
        }

        [MonoPInvokeCallback(typeof(TXADRewardVideoDidStartCallback))]
        private static void RewardedVideoDidStartCallback(IntPtr rewardedVideoClient)
        {
            var videoClient = IntPtrToRewardedVideoClient(rewardedVideoClient);
            
            if (null != videoClient.OnVideoStarted)
            {
                videoClient.OnVideoStarted(videoClient, EventArgs.Empty);
            }
        }

        [MonoPInvokeCallback(typeof(TXADRewardVideoDidCompleteCallback))]
        private static void RewardedVideoDidCompleteCallback(IntPtr rewardedVideoClient)
        {
            var videoClient = IntPtrToRewardedVideoClient(rewardedVideoClient);
            
            if (null != videoClient.OnVideoCompleted)
            {
                videoClient.OnVideoCompleted(videoClient, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The reward values from native code go straight into a new RewardItemClient for the event
        /// arguments.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADRewardVideoDidRewardCallback))]
        private static void RewardedVideoDidRewardCallback(IntPtr rewardedVideoClient,
            string rewardType,
            int rewardAmount)
        {
            
            var videoClient = IntPtrToRewardedVideoClient(rewardedVideoClient);
            
            if (null != videoClient.OnRewarded)
            {
                var args = new RewardedEventArgs
                {
                    RewardItem = new RewardItem(new RewardItemClient(rewardType, rewardAmount))
                };
                videoClient.OnRewarded(videoClient, args);
            }
        }

        [MonoPInvokeCallback(typeof(TXADRewardVideoDidFailedToRewardCallback))]
        private static void RewardedVideoDidFailedToRewardCallback(IntPtr rewardedVideoClient)
        {
            var videoClient = IntPtrToRewardedVideoClient(rewardedVideoClient);
            
            if (null != videoClient.OnRewardFailed)
            {
                videoClient.OnRewardFailed(videoClient, EventArgs.Empty);
            }
        }

        [MonoPInvokeCallback(typeof(TXADAdLineItemFilterCallback))]
        private static bool LineItemFilterCallback(IntPtr rewardedVideoClient,
            IntPtr lineItem)
        {
            // The instance is found through its handle, so each ad uses its own filter rather than
            // the global one.
            return IntPtrToRewardedVideoClient(rewardedVideoClient).mLineItemFilter.Accept(new LineItem(new LineItemClient(lineItem)));
        }

        private static RewardedVideoClient IntPtrToRewardedVideoClient(IntPtr rewardedVideoClient)
        {
            // The cast uses "as", so a handle whose target is not a RewardedVideoClient yields
            // null.
            return GCHandle.FromIntPtr(rewardedVideoClient).Target as RewardedVideoClient;
        }
        

        /// <summary>
        /// Order matters: the native ad is destroyed before the handle is freed, so no native
        /// callback can arrive with a freed handle. A second call skips the free.
        /// </summary>
        public void Dispose()
        {
            Destroy();
            if (mRewardedVideoClientPtr != IntPtr.Zero)
            {
                GCHandle.FromIntPtr(mRewardedVideoClientPtr).Free();
                mRewardedVideoClientPtr = IntPtr.Zero;
            }
            GC.SuppressFinalize(this);
        }
        
        /// <summary>
        /// The finalizer runs the same teardown as an explicit Dispose.
        /// </summary>
        ~RewardedVideoClient()
        {
            Dispose();
        }
    }
}
