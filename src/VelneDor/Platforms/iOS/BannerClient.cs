/*
 * Drives one native banner ad from C# on iOS and turns its native callbacks back into C# events.
 * The constructor pins the instance with a GCHandle, creates the native banner with that handle as
 * its context pointer, then registers five static callbacks. Native code passes the handle back as
 * the first argument, and IntPtrToBannerClient turns it into this instance so the matching event
 * can be raised. Setters, load, show and queries forward BannerAdPtr to Externs. Destroy tears
 * down and clears the native banner, and Dispose also frees the handle.
 */
using AOT;
using System;
using System.Runtime.InteropServices;
using VelneDor.Api;
using VelneDor.Common;
using UnityEngine;
using UnityEngine.Rendering;

namespace VelneDor.Platforms.iOS
{
    public class BannerClient : IDisposable, IBannerClient
    {
        /// <summary>
        /// Native banner handle; it is only changed through the BannerAdPtr setter, so that the old
        /// handle is released on each change.
        /// </summary>
        IntPtr mBannerAdPtr;
        /// <summary>
        /// The GCHandle for this instance, stored as an IntPtr so it can be given to native code as
        /// context. It becomes IntPtr.Zero once Dispose has freed it.
        /// </summary>
        IntPtr mBannerClientPtr;

        /// <summary>
        /// Stays null until SetLineItemFilter receives a non-null filter.
        /// </summary>
        LineItemFilter mLineItemFilter;

        /// <summary>
        /// Each assignment releases the previous handle before storing the new one. In the
        /// constructor the first assignment passes the initial IntPtr.Zero to TXADRelease, and
        /// Destroy's assignment of IntPtr.Zero releases the handle it has just destroyed.
        /// </summary>
        IntPtr BannerAdPtr
        {
            get
            {
                return mBannerAdPtr;
            }
            set
            {
                Externs.TXADRelease(mBannerAdPtr);
                mBannerAdPtr = value;
            }
        }

        /// <summary>
        /// These signatures must match the function pointer types the native side calls; the first
        /// argument is always the client handle from mBannerClientPtr.
        /// </summary>
        internal delegate void TXADBannerAdDidReceiveAdCallback(IntPtr bannerClient);
        internal delegate void TXADBannerAdDidFailToReceiveAdWithErrorCallback(IntPtr bannerClient, int errorCode, string errorMessage);
        internal delegate void TXADBannerAdWillPresentScreenCallback(IntPtr bannerClient);
        internal delegate void TXADBannerAdDidDismissScreenCallback(IntPtr bannerClient);
        internal delegate void TXADBannerAdWillLeaveApplicationCallback(IntPtr bannerClient);
        /// <summary>
        /// The native side calls this once per candidate line item, and the returned bool tells it
        /// whether that line item is accepted.
        /// </summary>
        internal delegate bool TXADAdLineItemFilterCallback(IntPtr bannerClient, IntPtr lineItem);

        public BannerClient(string adUnitId)
        {
            // A normal GCHandle keeps this instance from being collected while native code holds
            // the pointer. It must exist before the banner is created, because it is the context
            // passed in.
            mBannerClientPtr = (IntPtr)GCHandle.Alloc(this);

            // Creation must come before registering callbacks, since the callbacks attach to the
            // handle returned here.
            BannerAdPtr = Externs.TXADCreateBannerAd(mBannerClientPtr, adUnitId);
            Externs.TXADSetBannerAdCallbacks(
                BannerAdPtr,
                new TXADBannerAdDidReceiveAdCallback(BannerAdDidReceiveAdCallback),
                new TXADBannerAdDidFailToReceiveAdWithErrorCallback(BannerAdDidFailToReceiveAdWithErrorCallback),
                new TXADBannerAdWillPresentScreenCallback(BannerAdWillPresentScreenCallback),
                new TXADBannerAdDidDismissScreenCallback(BannerAdDidDismissScreenCallback),
                new TXADBannerAdWillLeaveApplicationCallback(BannerAdWillLeaveApplicationCallback)
            );
        }

        /// <summary>
        /// Only OnAdLoaded and OnAdFailedToLoad match their native callback names. Will-present
        /// raises OnAdShown, did-dismiss raises OnAdClosed, and will-leave-application raises
        /// OnAdClicked.
        /// </summary>
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdShown;
        public event EventHandler<EventArgs> OnAdClicked;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public void SetPosition(BannerAdPosition position)
        {
            // The enum's numeric value is passed straight through, so BannerAdPosition values must
            // match the codes the native side expects.
            Externs.TXADSetBannerAdPosition(BannerAdPtr, (int)position);
        }

        public void SetPosition(int x, int y)
        {
            Externs.TXADSetBannerAdPositionWithPos(BannerAdPtr, x, y);
        }

        public void SetAdSize(BannerAdSize adSize)
        {
            // As with position, the BannerAdSize value crosses as its raw integer.
            Externs.TXADSetBannerAdSize(BannerAdPtr, (int)adSize);
        }

        public void SetExpressAdSize(int width, int height)
        {
            Externs.TXADSetBannerAdExpressAdSize(BannerAdPtr, width, height);
        }

        public void SetMuted(bool muted)
        {
            Externs.TXADSetBannerAdMuted(BannerAdPtr, muted);
        }

        public void SetNetworkConfigs(NetworkConfigs networkConfigs)
        {
            // Utils.ToNetworkConfigs turns the managed configs into the native pointer form that
            // TXADSetBannerAdNetworkConfigs takes.
            Externs.TXADSetBannerAdNetworkConfigs(BannerAdPtr, Utils.ToNetworkConfigs(networkConfigs));
        }

        public void SetLineItemFilter(LineItemFilter filter)
        {
            // A null filter is ignored: the earlier filter, if any, stays stored and registered.
            if (filter != null)
            {
                // The filter is stored before the callback is registered, so
                // LineItemFilterCallback never finds mLineItemFilter null once native code can
                // call it.
                mLineItemFilter = filter;
                Externs.TXADSetBannerLineItemFilterCallback(BannerAdPtr, new TXADAdLineItemFilterCallback(LineItemFilterCallback));
            }
        }

        public void LoadAd()
        {
            Externs.TXADLoadBannerAd(BannerAdPtr);
        }

        public bool IsReady()
        {
            return Externs.TXADIsBannerAdReady(BannerAdPtr);
        }

        public LineItem GetReadyLineItem()
        {
            // The native pointer is wrapped without checking it, so a LineItem is returned even
            // when the native call yields IntPtr.Zero.
            return new LineItem(new LineItemClient(Externs.TXADGetBannerAdReadyLineItem(BannerAdPtr)));
        }

        public void Show()
        {
            Externs.TXADShowBanner(BannerAdPtr);
        }

        public void Hide()
        {
            Externs.TXADHideBannerAd(BannerAdPtr);
        }

        public void Destroy()
        {
            // After the native view is destroyed, setting IntPtr.Zero releases the old handle
            // through the property setter. A second call passes IntPtr.Zero to both native calls.
            Externs.TXADDestroyBannerView(BannerAdPtr);
            BannerAdPtr = IntPtr.Zero;
        }

        public void Dispose()
        {
            Destroy();
            // This guard makes repeated Dispose calls free the GCHandle at most once.
            if (mBannerClientPtr != IntPtr.Zero)
            {
                GCHandle.FromIntPtr(mBannerClientPtr).Free();
                mBannerClientPtr = IntPtr.Zero;
            }
        }


        /// <summary>
        /// Runs the same teardown as Dispose.
        /// </summary>
        ~BannerClient()
        {
            Dispose();
        }

        /// <summary>
        /// MonoPInvokeCallback marks a static method that native code calls back into, which
        /// ahead-of-time compiled Unity builds require. Each callback therefore resolves its
        /// instance from the handle argument.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADBannerAdDidReceiveAdCallback))]
        private static void BannerAdDidReceiveAdCallback(IntPtr bannerClient)
        {
            BannerClient client = IntPtrToBannerClient(bannerClient);
            // Handlers are checked for null before invoking, so an event with no subscribers is
            // silently skipped.
            if (client.OnAdLoaded != null)
            {
                client.OnAdLoaded(client, EventArgs.Empty);
            }

        }

        [MonoPInvokeCallback(typeof(TXADBannerAdDidFailToReceiveAdWithErrorCallback))]
        private static void BannerAdDidFailToReceiveAdWithErrorCallback(IntPtr bannerClient, int errorCode, string errorMessage)
        {
            BannerClient client = IntPtrToBannerClient(bannerClient);
            if (client.OnAdFailedToLoad != null)
            {
                // The error arguments are wrapped in AdErrorClient and AdError only when a handler
                // is attached; otherwise they are dropped.
                var eventArgs = new AdFailedToLoadEventArgs()
                {
                    AdError = new AdError(new AdErrorClient(errorCode, errorMessage))
                };
                client.OnAdFailedToLoad(client, eventArgs);
            }

        }

        /// <summary>
        /// The native will-present notification is surfaced as OnAdShown.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADBannerAdWillPresentScreenCallback))]
        private static void BannerAdWillPresentScreenCallback(IntPtr bannerClient)
        {
            BannerClient client = IntPtrToBannerClient(bannerClient);
            if (client.OnAdShown != null)
            {
                client.OnAdShown(client, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The native did-dismiss notification is surfaced as OnAdClosed.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADBannerAdDidDismissScreenCallback))]
        private static void BannerAdDidDismissScreenCallback(IntPtr bannerClient)
        {
            BannerClient client = IntPtrToBannerClient(bannerClient);
            if (client.OnAdClosed != null)
            {
                client.OnAdClosed(client, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The native will-leave-application notification is surfaced as OnAdClicked.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADBannerAdWillLeaveApplicationCallback))]
        private static void BannerAdWillLeaveApplicationCallback(IntPtr bannerClient)
        {
            BannerClient client = IntPtrToBannerClient(bannerClient);
            if (client.OnAdClicked != null)
            {
                client.OnAdClicked(client, EventArgs.Empty);
            }
        }

        [MonoPInvokeCallback(typeof(TXADAdLineItemFilterCallback))]
        private static bool LineItemFilterCallback(IntPtr bannerClient, IntPtr lineItem)
        {
            BannerClient client = IntPtrToBannerClient(bannerClient);
            // The native line item is wrapped in LineItemClient and LineItem, and the stored
            // filter's Accept result is returned to native code unchanged.
            return client.mLineItemFilter.Accept(new LineItem(new LineItemClient(lineItem)));
        }

        private static BannerClient IntPtrToBannerClient(IntPtr bannerClient)
        {
            // The pointer must be the handle made in the constructor. Because of the "as" cast, a
            // handle whose target is not a BannerClient yields null rather than throwing.
            return GCHandle.FromIntPtr(bannerClient).Target as BannerClient;
        }


    }
}
