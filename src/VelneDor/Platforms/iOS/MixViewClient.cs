#if UNITY_IPHONE || UNITY_IOS
using System;
using System.Runtime.InteropServices;
using AOT;
using VelneDor.Api;
using VelneDor.Common;
using UnityEngine;


namespace VelneDor.Platforms.iOS
{
    public class MixViewClient : IMixViewClient, IDisposable
    {
        private IntPtr mMixViewAdPtr;
        private IntPtr mMixViewClientPtr;

        private LineItemFilter mLineItemFilter;

        private IntPtr MixViewAdPtr
        {
            get { return this.mMixViewAdPtr; }
            set
            {
                Externs.TXADRelease(this.mMixViewAdPtr);
                this.mMixViewAdPtr = value;
            }
        }

        public MixViewClient(string adUnitId)
        {
            this.mMixViewClientPtr = (IntPtr) GCHandle.Alloc(this);
            this.MixViewAdPtr = Externs.TXADCreateMixViewAd(this.mMixViewClientPtr, adUnitId);
            Externs.TXADSetMixViewAdCallbacks(this.MixViewAdPtr,
                MixViewAdDidReceiveAdCallback,
                MixViewAdDidFailToReceiveAdWithErrorCallback,
                MixViewAdWillPresentScreenCallback,
                MixViewAdDidDismissScreenCallback,
                MixViewAdWillLeaveApplicationCallback);
        }

        #region VelneDor.Common.IMixViewClient

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdShown;
        public event EventHandler<EventArgs> OnAdClicked;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public void SetPosition(AdPosition position)
        {
            Externs.TXADSetMixViewAdPosition(this.MixViewAdPtr, (int) position);
        }

        public void SetPosition(int x, int y)
        {
            Externs.TXADSetMixViewAdPositionWithPos(this.MixViewAdPtr, x, y);
        }

        public void SetPositionRelative(AdPosition position, int offsetX, int offsetY)
        {
            Externs.TXADSetMixViewAdPositionRelative(this.MixViewAdPtr, (int) position, offsetX, offsetY);
        }

        public void SetBannerAdSize(BannerAdSize adSize)
        {
            Externs.TXADSetMixViewAdBannerAdSize(this.MixViewAdPtr, (int) adSize);
        }

        public void SetExpressAdSize(int width, int height)
        {
            Externs.TXADSetMixViewAdExpressAdSize(this.MixViewAdPtr, width, height);
        }

        public void SetMuted(bool muted)
        {
            Externs.TXADSetMixViewAdMuted(this.MixViewAdPtr, muted);
        }

        public void SetNativeAdLayout(NativeAdLayout layout)
        {
            if (layout != null)
            {
                IntPtr l = Utils.ToUnityNativeAdLayout(layout);
                Externs.TXADSetMixViewAdLayout(this.MixViewAdPtr, l);
            }
        }

        public void SetNetworkConfigs(NetworkConfigs networkConfigs)
        {
            var nc = Utils.ToNetworkConfigs(networkConfigs);
            Externs.TXADSetMixViewAdNetworkConfigs(this.MixViewAdPtr, nc);
        }

        public void SetLineItemFilter(LineItemFilter filter)
        {
            if (filter != null)
            {
                this.mLineItemFilter = filter;
                Externs.TXADSetMixViewAdLineItemFilterCallback(this.MixViewAdPtr, LineItemFilterCallback);
            }
        }

        public void SetWidth(int widthPx)
        {
        }

        public void SetHeight(int heightPx)
        {
        }

        public void SetAndroidWidth(float widthDp)
        {
        }

        public void SetAndroidHeight(float heightDp)
        {
        }

        public void LoadAd()
        {
            Externs.TXADLoadMixViewAd(this.MixViewAdPtr);
        }

        public bool IsReady()
        {
            return Externs.TXADIsMixViewAdReady(this.MixViewAdPtr);
        }

        public LineItem GetReadyLineItem()
        {
            return new LineItem(new LineItemClient(Externs.TXADGetMixViewAdReadyLineItem(this.MixViewAdPtr))); 
        }

        public void Show()
        {
            Externs.TXADShowMixView(this.MixViewAdPtr);
        }

        public void Hide()
        {
            Externs.TXADHideMixViewAd(this.MixViewAdPtr);
        }

        public void Destroy()
        {
            Externs.TXADDestroyMixViewAd(this.MixViewAdPtr);
            MixViewAdPtr = IntPtr.Zero;
        }

        public void Dispose()
        {
            ((IMixViewClient) this).Destroy();
            if (this.mMixViewClientPtr != IntPtr.Zero)
            {
                GCHandle handle = (GCHandle) this.mMixViewClientPtr;
                handle.Free();
                this.mMixViewClientPtr = IntPtr.Zero;
            }
            GC.SuppressFinalize(this);
        }


        #endregion

        internal delegate void TXADMixViewAdDidReceiveAdCallback(IntPtr mixViewAdClient);

        internal delegate void TXADMixViewAdDidFailToReceiveAdWithErrorCallback(IntPtr mixViewAdClient,
            int errorCode, string errorMessage);

        internal delegate void TXADMixViewAdWillPresentScreenCallback(IntPtr mixViewAdClient);

        internal delegate void TXADMixViewAdDidDismissScreenCallback(IntPtr mixViewAdClient);

        internal delegate void TXADMixViewAdWillLeaveApplicationCallback(IntPtr mixViewAdClient);


        [MonoPInvokeCallback(typeof(TXADMixViewAdDidReceiveAdCallback))]
        private static void MixViewAdDidReceiveAdCallback(IntPtr mixViewClient)
        {
            MixViewClient client = IntPtrToMixViewClient(mixViewClient);
            var onAdLoaded = client.OnAdLoaded;
            if (onAdLoaded != null)
            {
                onAdLoaded(client, EventArgs.Empty);
            }
        }

        [MonoPInvokeCallback(typeof(TXADMixViewAdDidFailToReceiveAdWithErrorCallback))]
        private static void MixViewAdDidFailToReceiveAdWithErrorCallback(IntPtr mixViewClient,
            int errorCode, string errorMessage)
        {
            MixViewClient client = IntPtrToMixViewClient(mixViewClient);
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

        [MonoPInvokeCallback(typeof(TXADMixViewAdWillPresentScreenCallback))]
        private static void MixViewAdWillPresentScreenCallback(IntPtr mixViewClient)
        {
            MixViewClient client = IntPtrToMixViewClient(mixViewClient);
            var onAdShown = client.OnAdShown;
            if (onAdShown != null)
            {
                onAdShown(client, EventArgs.Empty);
            }
        }

        [MonoPInvokeCallback(typeof(TXADMixViewAdDidDismissScreenCallback))]
        private static void MixViewAdDidDismissScreenCallback(IntPtr mixViewClient)
        {
            MixViewClient client = IntPtrToMixViewClient(mixViewClient);
            var onAdClosed = client.OnAdClosed;
            if (onAdClosed != null)
            {
                onAdClosed(client, EventArgs.Empty);
            }
        }

        [MonoPInvokeCallback(typeof(TXADMixViewAdWillLeaveApplicationCallback))]
        private static void MixViewAdWillLeaveApplicationCallback(IntPtr mixViewClient)
        {
            MixViewClient client = IntPtrToMixViewClient(mixViewClient);
            var onAdClicked = client.OnAdClicked;
            if (onAdClicked != null)
            {
                onAdClicked(client, EventArgs.Empty);
            }
        }

        internal delegate bool TXADAdLineItemFilterCallback(IntPtr mixViewAdClient, IntPtr lineItem);

        [MonoPInvokeCallback(typeof(TXADAdLineItemFilterCallback))]
        private static bool LineItemFilterCallback(IntPtr mixViewClient, IntPtr lineItem)
        {
            MixViewClient client = IntPtrToMixViewClient(mixViewClient);
            return client.mLineItemFilter.Accept(new LineItem(new LineItemClient(lineItem)));
        }


        private static MixViewClient IntPtrToMixViewClient(IntPtr mixViewClient)
        {
            GCHandle handle = (GCHandle) (mixViewClient);
            return handle.Target as MixViewClient;
        }

        ~MixViewClient()
        {
            this.Dispose();
        }
    }
}
#endif
