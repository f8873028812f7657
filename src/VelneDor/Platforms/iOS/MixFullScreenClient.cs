#if UNITY_IPHONE || UNITY_IOS
using System;
using System.Runtime.InteropServices;
using AOT;
using VelneDor.Api;
using VelneDor.Common;
using UnityEngine;


namespace VelneDor.Platforms.iOS
{
    public class MixFullScreenClient : IMixFullScreenClient, IDisposable
    {
        private IntPtr mMixFullScreenAdPtr;
        private IntPtr mMixFullScreenClientPtr;

        private LineItemFilter mLineItemFilter;

        private IntPtr MixFullScreenAdPtr
        {
            get { return this.mMixFullScreenAdPtr; }
            set
            {
                Externs.TXADRelease(this.mMixFullScreenAdPtr);
                this.mMixFullScreenAdPtr = value;
            }
        }

        public MixFullScreenClient(string adUnitId)
        {
            this.mMixFullScreenClientPtr = (IntPtr) GCHandle.Alloc(this);
            this.MixFullScreenAdPtr = Externs.TXADCreateMixFullScreenAd(this.mMixFullScreenClientPtr, adUnitId);
            Externs.TXADSetMixFullScreenAdCallbacks(this.MixFullScreenAdPtr,
                MixFullScreenDidReceiveAdCallback,
                MixFullScreenDidFailToReceiveAdWithErrorCallback,
                MixFullScreenWillPresentScreenCallback,
                MixFullScreenDidDismissScreenCallback,
                MixFullScreenWillLeaveApplicationCallback);
        }

        #region VelneDor.Common.IMixFullScreenClient

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdShown;
        public event EventHandler<EventArgs> OnAdClicked;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public void SetBannerAdSize(BannerAdSize adSize)
        {
            Externs.TXADSetMixFullScreenAdBannerAdSize(this.MixFullScreenAdPtr, (int) adSize);
        }
        
        public void SetNativeAdLayout(NativeAdLayout layout)
        {
            if (layout != null)
            {
                IntPtr l = Utils.ToUnityNativeAdLayout(layout);
                Externs.TXADSetMixFullScreenAdLayout(this.MixFullScreenAdPtr, l);
            }
        }

        public void SetExpressAdSize(int width, int height)
        {
            Externs.TXADSetMixFullScreenAdExpressAdSize(this.MixFullScreenAdPtr, width, height);
        }

        public void SetMuted(bool muted)
        {
            Externs.TXADSetMixFullScreenAdMuted(this.MixFullScreenAdPtr, muted);
        }

        public void SetNetworkConfigs(NetworkConfigs networkConfigs)
        {
            var nc = Utils.ToNetworkConfigs(networkConfigs);
            Externs.TXADSetMixFullScreenAdNetworkConfigs(this.MixFullScreenAdPtr, nc);
        }

        public void SetLineItemFilter(LineItemFilter filter)
        {
            if (filter != null)
            {
                this.mLineItemFilter = filter;
                Externs.TXADSetMixFullScreenAdLineItemFilterCallback(this.MixFullScreenAdPtr, LineItemFilterCallback);
            }
        }

        public void LoadAd()
        {
            Externs.TXADLoadMixFullScreenAd(this.MixFullScreenAdPtr);
        }

        public bool IsReady()
        {
            return Externs.TXADIsMixFullScreenAdReady(this.MixFullScreenAdPtr);
        }

        public LineItem GetReadyLineItem()
        {
            return new LineItem(new LineItemClient(Externs.TXADGetMixFullScreenAdReadyLineItem(this.MixFullScreenAdPtr))); 
        }

        public void Show()
        {
            Externs.TXADShowMixFullScreenAd(this.MixFullScreenAdPtr);
        }

        public void Destroy()
        {
            Externs.TXADDestroyMixFullScreenAd(this.MixFullScreenAdPtr);
            MixFullScreenAdPtr = IntPtr.Zero;
        }

        public void Dispose()
        {
            ((IMixFullScreenClient) this).Destroy();
            if (this.mMixFullScreenClientPtr != IntPtr.Zero)
            {
                GCHandle handle = (GCHandle) this.mMixFullScreenClientPtr;
                handle.Free();
                this.mMixFullScreenClientPtr = IntPtr.Zero;
            }
            GC.SuppressFinalize(this);
        }

        #endregion

        internal delegate void TXADMixFullScreenAdDidReceiveAdCallback(IntPtr mixFullScreenClient);

        internal delegate void TXADMixFullScreenAdDidFailToReceiveAdWithErrorCallback(IntPtr mixFullScreenClient,
            int errorCode, string errorMessage);

        internal delegate void TXADMixFullScreenAdWillPresentScreenCallback(IntPtr mixFullScreenClient);

        internal delegate void TXADMixFullScreenAdDidDismissScreenCallback(IntPtr mixFullScreenClient);

        internal delegate void TXADMixFullScreenAdWillLeaveApplicationCallback(IntPtr mixFullScreenClient);


        [MonoPInvokeCallback(typeof(TXADMixFullScreenAdDidReceiveAdCallback))]
        private static void MixFullScreenDidReceiveAdCallback(IntPtr mixFullScreenClient)
        {
            MixFullScreenClient client = IntPtrToMixFullScreenClient(mixFullScreenClient);
            var onAdLoaded = client.OnAdLoaded;
            if (onAdLoaded != null)
            {
                onAdLoaded(client, EventArgs.Empty);
            }
        }

        [MonoPInvokeCallback(typeof(TXADMixFullScreenAdDidFailToReceiveAdWithErrorCallback))]
        private static void MixFullScreenDidFailToReceiveAdWithErrorCallback(IntPtr mixFullScreenClient,
            int errorCode, string errorMessage)
        {
            MixFullScreenClient client = IntPtrToMixFullScreenClient(mixFullScreenClient);
            var onAdFailedToLoad = client.OnAdFailedToLoad;
            if (onAdFailedToLoad != null)
            {
                AdFailedToLoadEventArgs args = new AdFailedToLoadEventArgs()
                {
                    AdError = new AdError(new AdErrorClient(errorCode, errorMessage))
                };
                onAdFailedToLoad(client, args);
            }
        }

        [MonoPInvokeCallback(typeof(TXADMixFullScreenAdWillPresentScreenCallback))]
        private static void MixFullScreenWillPresentScreenCallback(IntPtr mixFullScreenClient)
        {
            MixFullScreenClient client = IntPtrToMixFullScreenClient(mixFullScreenClient);
            var onAdShown = client.OnAdShown;
            if (onAdShown != null)
            {
                onAdShown(client, EventArgs.Empty);
            }
        }

        [MonoPInvokeCallback(typeof(TXADMixFullScreenAdDidDismissScreenCallback))]
        private static void MixFullScreenDidDismissScreenCallback(IntPtr mixFullScreenClient)
        {
            MixFullScreenClient client = IntPtrToMixFullScreenClient(mixFullScreenClient);
            var onAdClosed = client.OnAdClosed;
            if (onAdClosed != null)
            {
                onAdClosed(client, EventArgs.Empty);
            }
        }

        [MonoPInvokeCallback(typeof(TXADMixFullScreenAdWillLeaveApplicationCallback))]
        private static void MixFullScreenWillLeaveApplicationCallback(IntPtr mixFullScreenClient)
        {
            MixFullScreenClient client = IntPtrToMixFullScreenClient(mixFullScreenClient);
            var onAdClicked = client.OnAdClicked;
            if (onAdClicked != null)
            {
                onAdClicked(client, EventArgs.Empty);
            }
        }

        internal delegate bool TXADAdLineItemFilterCallback(IntPtr mixFullScreenClient, IntPtr lineItem);

        [MonoPInvokeCallback(typeof(TXADAdLineItemFilterCallback))]
        private static bool LineItemFilterCallback(IntPtr mixFullScreenClient, IntPtr lineItem)
        {
            MixFullScreenClient client = IntPtrToMixFullScreenClient(mixFullScreenClient);
            return client.mLineItemFilter.Accept(new LineItem(new LineItemClient(lineItem)));
        }


        private static MixFullScreenClient IntPtrToMixFullScreenClient(IntPtr mixFullScreenClient)
        {
            GCHandle handle = (GCHandle) (mixFullScreenClient);
            return handle.Target as MixFullScreenClient;
        }

        ~MixFullScreenClient()
        {
            this.Dispose();
        }
    }
}
#endif
