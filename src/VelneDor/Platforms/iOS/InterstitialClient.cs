#if UNITY_IPHONE || UNITY_IOS
using System;
using System.Runtime.InteropServices;
using AOT;
using VelneDor.Api;
using VelneDor.Common;
using UnityEngine;


namespace VelneDor.Platforms.iOS
{
    public class InterstitialClient : IInterstitialClient, IDisposable
    {
        private IntPtr mInterstitialAdPtr;
        private IntPtr mInterstitialClientPtr;

        private LineItemFilter mLineItemFilter;

        private IntPtr InterstitialAdPtr
        {
            get { return this.mInterstitialAdPtr; }
            set
            {
                Externs.TXADRelease(this.mInterstitialAdPtr);
                this.mInterstitialAdPtr = value;
            }
        }

        public InterstitialClient(string adUnitId)
        {
            this.mInterstitialClientPtr = (IntPtr) GCHandle.Alloc(this);
            this.InterstitialAdPtr = Externs.TXADCreateInterstitialAd(this.mInterstitialClientPtr, adUnitId);
            Externs.TXADSetInterstitialAdCallbacks(this.InterstitialAdPtr,
                InterstitialDidReceiveAdCallback,
                InterstitialDidFailToReceiveAdWithErrorCallback,
                InterstitialWillPresentScreenCallback,
                InterstitialDidDismissScreenCallback,
                InterstitialWillLeaveApplicationCallback);
        }

        #region VelneDor.Common.IInterstitialClient

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdShown;
        public event EventHandler<EventArgs> OnAdClicked;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public void SetExpressAdSize(int width, int height)
        {
            Externs.TXADSetInterstitialAdExpressAdSize(this.InterstitialAdPtr, width, height);
        }

        public void SetMuted(bool muted)
        {
            Externs.TXADSetInterstitialAdMuted(this.InterstitialAdPtr, muted);
        }

        public void SetNetworkConfigs(NetworkConfigs networkConfigs)
        {
            var nc = Utils.ToNetworkConfigs(networkConfigs);
            Externs.TXADSetInterstitialAdNetworkConfigs(this.InterstitialAdPtr, nc);
        }

        public void SetLineItemFilter(LineItemFilter filter)
        {
            if (filter != null)
            {
                this.mLineItemFilter = filter;
                Externs.TXADSetInterstitialLineItemFilterCallback(this.InterstitialAdPtr, LineItemFilterCallback);
            }
        }

        public void LoadAd()
        {
            Externs.TXADLoadInterstitialAd(this.InterstitialAdPtr);
        }

        public bool IsReady()
        {
            return Externs.TXADIsInterstitialAdReady(this.InterstitialAdPtr);
        }

        public LineItem GetReadyLineItem()
        {
            return new LineItem(new LineItemClient(Externs.TXADGetInterstitialAdReadyLineItem(this.InterstitialAdPtr)));
        }

        public void Show()
        {
            Externs.TXADShowInterstitialAd(this.InterstitialAdPtr);
        }

        public void Destroy()
        {
            Externs.TXADDestroyInterstitialAd(this.InterstitialAdPtr);
            this.InterstitialAdPtr = IntPtr.Zero;
        }

        public void Dispose()
        {
            ((IInterstitialClient) this).Destroy();
            if (this.mInterstitialClientPtr != IntPtr.Zero)
            {
                GCHandle handle = (GCHandle) this.mInterstitialClientPtr;
                handle.Free();
                this.mInterstitialClientPtr = IntPtr.Zero;
            }
            GC.SuppressFinalize(this);
        }

        #endregion

        internal delegate void TXADInterstitialDidReceiveAdCallback(IntPtr interstitialClient);

        internal delegate void TXADInterstitialDidFailToReceiveAdWithErrorCallback(IntPtr interstitialClient,
            int errorCode, string errorMessage);

        internal delegate void TXADInterstitialWillPresentScreenCallback(IntPtr interstitialClient);

        internal delegate void TXADInterstitialDidDismissScreenCallback(IntPtr interstitialClient);

        internal delegate void TXADInterstitialWillLeaveApplicationCallback(IntPtr interstitialClient);


        [MonoPInvokeCallback(typeof(TXADInterstitialDidReceiveAdCallback))]
        private static void InterstitialDidReceiveAdCallback(IntPtr interstitialClient)
        {
            InterstitialClient client = IntPtrToInterstitialClient(interstitialClient);
            var onAdLoaded = client.OnAdLoaded;
            if (onAdLoaded != null)
            {
                onAdLoaded(client, EventArgs.Empty);
            }
        }

        [MonoPInvokeCallback(typeof(TXADInterstitialDidFailToReceiveAdWithErrorCallback))]
        private static void InterstitialDidFailToReceiveAdWithErrorCallback(IntPtr interstitialClient,
            int errorCode,
            string errorMessage)
        {
            InterstitialClient client = IntPtrToInterstitialClient(interstitialClient);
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

        [MonoPInvokeCallback(typeof(TXADInterstitialWillPresentScreenCallback))]
        private static void InterstitialWillPresentScreenCallback(IntPtr interstitialClient)
        {
            InterstitialClient client = IntPtrToInterstitialClient(interstitialClient);
            var onAdShown = client.OnAdShown;
            if (onAdShown != null)
            {
                onAdShown(client, EventArgs.Empty);
            }
        }

        [MonoPInvokeCallback(typeof(TXADInterstitialDidDismissScreenCallback))]
        private static void InterstitialDidDismissScreenCallback(IntPtr interstitialClient)
        {
            InterstitialClient client = IntPtrToInterstitialClient(interstitialClient);
            var onAdClosed = client.OnAdClosed;
            if (onAdClosed != null)
            {
                onAdClosed(client, EventArgs.Empty);
            }
        }

        [MonoPInvokeCallback(typeof(TXADInterstitialWillLeaveApplicationCallback))]
        private static void InterstitialWillLeaveApplicationCallback(IntPtr interstitialClient)
        {
            InterstitialClient client = IntPtrToInterstitialClient(interstitialClient);
            var onAdClicked = client.OnAdClicked;
            if (onAdClicked != null)
            {
                onAdClicked(client, EventArgs.Empty);
            }
        }


        internal delegate bool TXADAdLineItemFilterCallback(IntPtr interstitialClient, IntPtr lineItem);

        [MonoPInvokeCallback(typeof(TXADAdLineItemFilterCallback))]
        private static bool LineItemFilterCallback(IntPtr interstitialClient, IntPtr lineItem)
        {
            InterstitialClient client = IntPtrToInterstitialClient(interstitialClient);
            return client.mLineItemFilter.Accept(new LineItem(new LineItemClient(lineItem)));
        }


        private static InterstitialClient IntPtrToInterstitialClient(IntPtr interstitialClient)
        {
            GCHandle handle = (GCHandle) (interstitialClient);
            return handle.Target as InterstitialClient;
        }

        ~InterstitialClient()
        {
            this.Dispose();
        }
    }
}
#endif
