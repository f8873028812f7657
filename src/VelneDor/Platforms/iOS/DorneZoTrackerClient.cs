/*
 * Bridges a native iOS ad tracker to .NET events. The constructor wraps this instance in a
 * GCHandle, creates the native tracker with that handle as its context, and registers one static
 * callback for each native event kind. When native code fires a callback, the handle is mapped
 * back to the instance. Only if a handler is subscribed is the raw info pointer wrapped in
 * TrackerEventArgs or TrackerAdUnitEventArgs and the matching event raised. Destroy releases the
 * native tracker, and Dispose also frees the handle.
 */
using System;
using System.Runtime.InteropServices;
using VelneDor.Api;
using VelneDor.Common;
using UnityEngine;
using AOT;

namespace VelneDor.Platforms.iOS
{
    public class DorneZoTrackerClient : IDorneZoTrackerClient, IDisposable
    {
        /// <summary>
        /// Native-callable signatures. The first pointer is the GCHandle given to
        /// TXADCreateTracker, and the second points at that event's tracker or ad-unit info. Each
        /// MonoPInvokeCallback attribute below names one of these types so that AOT builds can
        /// expose the static method to native code.
        /// </summary>
        internal delegate void TXADTrackAdCallShowCallback(IntPtr trackerClient, IntPtr trackerInfo);

        internal delegate void TXADTrackAdClickedCallback(IntPtr trackerClient, IntPtr trackerInfo);

        internal delegate void TXADTrackAdClosedCallback(IntPtr trackerClient, IntPtr trackerInfo);

        internal delegate void TXADTrackAdFailedToLoadCallback(IntPtr trackerClient, IntPtr trackerInfo);

        internal delegate void TXADTrackAdLoadedCallback(IntPtr trackerClient, IntPtr trackerInfo);

        internal delegate void TXADTrackAdRequestCallback(IntPtr trackerClient, IntPtr trackerInfo);

        internal delegate void TXADTrackAdShownCallback(IntPtr trackerClient, IntPtr trackerInfo);

        internal delegate void TXADTrackAdUnitCallShowCallback(IntPtr trackerClient, IntPtr adUnitInfo);

        internal delegate void TXADTrackAdUnitClickedCallback(IntPtr trackerClient, IntPtr adUnitInfo);

        internal delegate void TXADTrackAdUnitClosedCallback(IntPtr trackerClient, IntPtr adUnitInfo);

        internal delegate void TXADTrackAdUnitFailedToLoadCallback(IntPtr trackerClient, IntPtr adUnitInfo);

        internal delegate void TXADTrackAdUnitLoadedCallback(IntPtr trackerClient, IntPtr adUnitInfo);

        internal delegate void TXADTrackAdUnitRequestCallback(IntPtr trackerClient, IntPtr adUnitInfo);

        internal delegate void TXADTrackAdUnitRewardFailedCallback(IntPtr trackerClient, IntPtr adUnitInfo);

        internal delegate void TXADTrackAdUnitRewardedCallback(IntPtr trackerClient, IntPtr adUnitInfo);

        internal delegate void TXADTrackAdUnitShownCallback(IntPtr trackerClient, IntPtr adUnitInfo);

        internal delegate void TXADTrackAdUnitVideoCompletedCallback(IntPtr trackerClient, IntPtr adUnitInfo);

        internal delegate void TXADTrackAdUnitVideoStartedCallback(IntPtr trackerClient, IntPtr adUnitInfo);

        internal delegate void TXADTrackRewardFailedCallback(IntPtr trackerClient, IntPtr trackerInfo);

        internal delegate void TXADTrackRewardedCallback(IntPtr trackerClient, IntPtr trackerInfo);

        internal delegate void TXADTrackVideoCompletedCallback(IntPtr trackerClient, IntPtr trackerInfo);

        internal delegate void TXADTrackVideoStartedCallback(IntPtr trackerClient, IntPtr trackerInfo);

        /// <summary>
        /// Tracker-level events. Each is raised with this client as sender and a TrackerInfo built
        /// over the native info pointer.
        /// </summary>
        public event EventHandler<TrackerEventArgs> OnAdRequest;

        public event EventHandler<TrackerEventArgs> OnAdLoaded;

        public event EventHandler<TrackerEventArgs> OnAdFailedToLoad;

        public event EventHandler<TrackerEventArgs> OnAdCallShow;

        public event EventHandler<TrackerEventArgs> OnAdShown;

        public event EventHandler<TrackerEventArgs> OnAdClicked;

        public event EventHandler<TrackerEventArgs> OnAdSkipped;

        public event EventHandler<TrackerEventArgs> OnAdClosed;

        public event EventHandler<TrackerEventArgs> OnVideoStarted;

        public event EventHandler<TrackerEventArgs> OnVideoCompleted;

        public event EventHandler<TrackerEventArgs> OnRewarded;

        public event EventHandler<TrackerEventArgs> OnRewardFailed;

        /// <summary>
        /// Ad-unit events carry a TrackerAdUnitInfo instead, built from the second native pointer
        /// of the AdUnit callbacks.
        /// </summary>
        public event EventHandler<TrackerAdUnitEventArgs> OnAdUnitRequest;

        public event EventHandler<TrackerAdUnitEventArgs> OnAdUnitLoaded;

        public event EventHandler<TrackerAdUnitEventArgs> OnAdUnitFailedToLoad;

        public event EventHandler<TrackerAdUnitEventArgs> OnAdUnitShown;

        public event EventHandler<TrackerAdUnitEventArgs> OnAdUnitCallShow;

        public event EventHandler<TrackerAdUnitEventArgs> OnAdUnitClicked;

        public event EventHandler<TrackerAdUnitEventArgs> OnAdUnitSkipped;

        public event EventHandler<TrackerAdUnitEventArgs> OnAdUnitClosed;

        public event EventHandler<TrackerAdUnitEventArgs> OnAdUnitVideoStarted;

        public event EventHandler<TrackerAdUnitEventArgs> OnAdUnitVideoCompleted;

        public event EventHandler<TrackerAdUnitEventArgs> OnAdUnitRewarded;

        public event EventHandler<TrackerAdUnitEventArgs> OnAdUnitRewardFailed;
        
        /// <summary>
        /// Native tracker created in the constructor; later changes go through TrackerPtr so that
        /// the previous tracker is released first.
        /// </summary>
        private IntPtr mTrackerPtr;

        /// <summary>
        /// GCHandle to this instance, stored as a pointer. Native code passes it back as the first
        /// argument of every callback, and Dispose sets it to zero once the handle is freed.
        /// </summary>
        private IntPtr mTrackerClientPtr;

        /// <summary>
        /// The setter releases the current native tracker before storing the new value, so
        /// assigning IntPtr.Zero is how Destroy tears the tracker down.
        /// </summary>
        private IntPtr TrackerPtr
        {
            get => mTrackerPtr;
            set
            {
                Externs.TXADRelease(mTrackerPtr);
                mTrackerPtr = value;
            }
        }

        /// <summary>
        /// Order matters here. The handle must exist before the tracker is created, because it is
        /// passed in as the tracker's context, and callbacks can only be registered on a tracker
        /// pointer that already exists.
        /// </summary>
        public DorneZoTrackerClient()
        {
            // The default GCHandle type keeps this object reachable while the handle is allocated,
            // so callbacks can always map the pointer back to a live instance.
            mTrackerClientPtr = (IntPtr)GCHandle.Alloc(this);
            // Writes the field directly rather than through TrackerPtr, so no release call is made
            // on the initial zero pointer.
            mTrackerPtr = Externs.TXADCreateTracker(mTrackerClientPtr);
            // Arguments bind to the extern's parameters by position, so the order of callbacks
            // here decides which native event reaches which handler. Swapping two entries would
            // route, for example, loaded notifications to OnAdRequest.
            Externs.TXADSetTrackerCallbacks(mTrackerPtr,
                TrackAdRequestCallback,
                TrackAdLoadedCallback,
                TrackAdFailedToLoadCallback,
                TrackAdCallShowCallback,
                TrackAdShownCallback,
                TrackAdClickedCallback,
                TrackAdClosedCallback,
                TrackVideoStartedCallback,
                TrackVideoCompletedCallback,
                TrackRewardedCallback,
                TrackRewardFailedCallback,
                TrackAdUnitRequestCallback,
                TrackAdUnitLoadedCallback,
                TrackAdUnitFailedToLoadCallback,
                TrackAdUnitCallShowCallback,
                TrackAdUnitShownCallback,
                TrackAdUnitClickedCallback,
                TrackAdUnitClosedCallback,
                TrackAdUnitVideoStartedCallback,
                TrackAdUnitVideoCompletedCallback,
                TrackAdUnitRewardedCallback,
                TrackAdUnitRewardFailedCallback);
        }

        /// <summary>
        /// Releases the native tracker through the TrackerPtr setter and leaves the field at zero;
        /// the GCHandle and the event subscriptions stay as they are.
        /// </summary>
        public void Destroy()
        {
            TrackerPtr = IntPtr.Zero;
        }

        /// <summary>
        /// Frees the GCHandle once; mTrackerClientPtr is then zero, so a second call skips it.
        /// </summary>
        public void Dispose()
        {
            // The native tracker is released first, then the handle that its callbacks resolve.
            Destroy();
            if (mTrackerClientPtr != IntPtr.Zero)
            {
                ((GCHandle)mTrackerClientPtr).Free();
                mTrackerClientPtr = IntPtr.Zero;
            }
            // The finalizer below also calls Dispose; suppressing it after an explicit Dispose
            // stops a second run.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Falls back to Dispose when the object is finalized without an explicit Dispose.
        /// </summary>
        ~DorneZoTrackerClient()
        {
            Dispose();
        }

        /// <summary>
        /// Wraps the raw pointer without reading from it. The TrackerInfoClient getters query
        /// native code each time they are called, so values are fetched when accessed, not when the
        /// event fires.
        /// </summary>
        private static TrackerEventArgs FromTrackerInfo(IntPtr trackInfo)
        {
            return new TrackerEventArgs
            {
                TrackerInfo = new TrackerInfo(new TrackerInfoClient(trackInfo))
            };
        }

        /// <summary>
        /// Pattern for every callback below: map the handle back to the client, then build event
        /// args only when something is subscribed, so an event nobody listens to allocates nothing.
        /// This one raises OnAdRequest.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADTrackAdRequestCallback))]
        private static void TrackAdRequestCallback(IntPtr trackerClient, IntPtr trackerInfo)
        {
            var trackerClientClass = IntPtrToDorneZoTrackerClient(trackerClient);
            if (trackerClientClass.OnAdRequest != null)
            {
                var trackerEventArgs = FromTrackerInfo(trackerInfo);
                trackerClientClass.OnAdRequest(trackerClientClass, trackerEventArgs);
            }
        }

        /// <summary>
        /// The native ad-loaded notification is raised as OnAdLoaded, with the client as sender.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADTrackAdLoadedCallback))]
        private static void TrackAdLoadedCallback(IntPtr trackerClient, IntPtr trackerInfo)
        {
            var trackerClientClass = IntPtrToDorneZoTrackerClient(trackerClient);
            if (trackerClientClass.OnAdLoaded != null)
            {
                var trackerEventArgs = FromTrackerInfo(trackerInfo);
                trackerClientClass.OnAdLoaded(trackerClientClass, trackerEventArgs);
            }
        }

        /// <summary>
        /// A native load failure is raised as OnAdFailedToLoad; the failure details travel only
        /// through the wrapped TrackerInfo.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADTrackAdFailedToLoadCallback))]
        private static void TrackAdFailedToLoadCallback(IntPtr trackerClient, IntPtr trackerInfo)
        {
            var trackerClientClass = IntPtrToDorneZoTrackerClient(trackerClient);
            if (trackerClientClass.OnAdFailedToLoad != null)
            {
                var trackerEventArgs = FromTrackerInfo(trackerInfo);
                trackerClientClass.OnAdFailedToLoad(trackerClientClass, trackerEventArgs);
            }
        }

        /// <summary>
        /// The call-show notification is a separate native event from shown and goes to
        /// OnAdCallShow.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADTrackAdCallShowCallback))]
        private static void TrackAdCallShowCallback(IntPtr trackerClient, IntPtr trackerInfo)
        {
            var trackerClientClass = IntPtrToDorneZoTrackerClient(trackerClient);
            if (trackerClientClass.OnAdCallShow != null)
            {
                var trackerEventArgs = FromTrackerInfo(trackerInfo);
                trackerClientClass.OnAdCallShow(trackerClientClass, trackerEventArgs);
            }
        }

        /// <summary>
        /// The shown notification is raised as OnAdShown.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADTrackAdShownCallback))]
        private static void TrackAdShownCallback(IntPtr trackerClient, IntPtr trackerInfo)
        {
            var trackerClientClass = IntPtrToDorneZoTrackerClient(trackerClient);
            if (trackerClientClass.OnAdShown != null)
            {
                var trackerEventArgs = FromTrackerInfo(trackerInfo);
                trackerClientClass.OnAdShown(trackerClientClass, trackerEventArgs);
            }
        }

        /// <summary>
        /// The click notification is raised as OnAdClicked.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADTrackAdClickedCallback))]
        private static void TrackAdClickedCallback(IntPtr trackerClient, IntPtr trackerInfo)
        {
            var trackerClientClass = IntPtrToDorneZoTrackerClient(trackerClient);
            if (trackerClientClass.OnAdClicked != null)
            {
                var trackerEventArgs = FromTrackerInfo(trackerInfo);
                trackerClientClass.OnAdClicked(trackerClientClass, trackerEventArgs);
            }
        }

        /// <summary>
        /// The close notification is raised as OnAdClosed.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADTrackAdClosedCallback))]
        private static void TrackAdClosedCallback(IntPtr trackerClient, IntPtr trackerInfo)
        {
            var trackerClientClass = IntPtrToDorneZoTrackerClient(trackerClient);
            if (trackerClientClass.OnAdClosed != null)
            {
                var trackerEventArgs = FromTrackerInfo(trackerInfo);
                trackerClientClass.OnAdClosed(trackerClientClass, trackerEventArgs);
            }
        }

        /// <summary>
        /// The video-start notification is raised as OnVideoStarted.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADTrackVideoStartedCallback))]
        private static void TrackVideoStartedCallback(IntPtr trackerClient, IntPtr trackerInfo)
        {
            var trackerClientClass = IntPtrToDorneZoTrackerClient(trackerClient);
            if (trackerClientClass.OnVideoStarted != null)
            {
                var trackerEventArgs = FromTrackerInfo(trackerInfo);
                trackerClientClass.OnVideoStarted(trackerClientClass, trackerEventArgs);
            }
        }

        /// <summary>
        /// The video-complete notification is raised as OnVideoCompleted.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADTrackVideoCompletedCallback))]
        private static void TrackVideoCompletedCallback(IntPtr trackerClient, IntPtr trackerInfo)
        {
            var trackerClientClass = IntPtrToDorneZoTrackerClient(trackerClient);
            if (trackerClientClass.OnVideoCompleted != null)
            {
                var trackerEventArgs = FromTrackerInfo(trackerInfo);
                trackerClientClass.OnVideoCompleted(trackerClientClass, trackerEventArgs);
            }
        }

        /// <summary>
        /// The reward notification is raised as OnRewarded, with the reward context available only
        /// through the TrackerInfo getters.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADTrackRewardedCallback))]
        private static void TrackRewardedCallback(IntPtr trackerClient, IntPtr trackerInfo)
        {
            var trackerClientClass = IntPtrToDorneZoTrackerClient(trackerClient);
            if (trackerClientClass.OnRewarded != null)
            {
                var trackerEventArgs = FromTrackerInfo(trackerInfo);
                trackerClientClass.OnRewarded(trackerClientClass, trackerEventArgs);
            }
        }

        /// <summary>
        /// The reward-failure notification is raised as OnRewardFailed. This is the last
        /// tracker-level callback; the ones below carry ad-unit info.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADTrackRewardFailedCallback))]
        private static void TrackRewardFailedCallback(IntPtr trackerClient, IntPtr trackerInfo)
        {
            var trackerClientClass = IntPtrToDorneZoTrackerClient(trackerClient);
            if (trackerClientClass.OnRewardFailed != null)
            {
                var trackerEventArgs = FromTrackerInfo(trackerInfo);
                trackerClientClass.OnRewardFailed(trackerClientClass, trackerEventArgs);
            }
        }

        /// <summary>
        /// Same lazy wrapping as FromTrackerInfo, applied to the ad-unit pointer that the AdUnit
        /// callbacks receive.
        /// </summary>
        private static TrackerAdUnitEventArgs FromAdUnitInfo(IntPtr adUnitInfo)
        {
            return new TrackerAdUnitEventArgs
            {
                TrackerAdUnitInfo = new TrackerAdUnitInfo(new TrackerAdUnitInfoClient(adUnitInfo))
            };
        }

        /// <summary>
        /// Ad-unit callbacks follow the same check-then-raise pattern but pass
        /// TrackerAdUnitEventArgs. This one raises OnAdUnitRequest.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADTrackAdUnitRequestCallback))]
        private static void TrackAdUnitRequestCallback(IntPtr trackerClient, IntPtr adUnitInfo)
        {
            var trackerClientClass = IntPtrToDorneZoTrackerClient(trackerClient);
            if (trackerClientClass.OnAdUnitRequest != null)
            {
                var trackerAdUnitEventArgs = FromAdUnitInfo(adUnitInfo);
                trackerClientClass.OnAdUnitRequest(trackerClientClass, trackerAdUnitEventArgs);
            }
        }

        /// <summary>
        /// The ad-unit loaded notification is raised as OnAdUnitLoaded.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADTrackAdUnitLoadedCallback))]
        private static void TrackAdUnitLoadedCallback(IntPtr trackerClient, IntPtr adUnitInfo)
        {
            var trackerClientClass = IntPtrToDorneZoTrackerClient(trackerClient);
            if (trackerClientClass.OnAdUnitLoaded != null)
            {
                var trackerAdUnitEventArgs = FromAdUnitInfo(adUnitInfo);
                trackerClientClass.OnAdUnitLoaded(trackerClientClass, trackerAdUnitEventArgs);
            }
        }

        /// <summary>
        /// The ad-unit load failure is raised as OnAdUnitFailedToLoad.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADTrackAdUnitFailedToLoadCallback))]
        private static void TrackAdUnitFailedToLoadCallback(IntPtr trackerClient, IntPtr adUnitInfo)
        {
            var trackerClientClass = IntPtrToDorneZoTrackerClient(trackerClient);
            if (trackerClientClass.OnAdUnitFailedToLoad != null)
            {
                var trackerAdUnitEventArgs = FromAdUnitInfo(adUnitInfo);
                trackerClientClass.OnAdUnitFailedToLoad(trackerClientClass, trackerAdUnitEventArgs);
            }
        }

        /// <summary>
        /// The ad-unit call-show notification is raised as OnAdUnitCallShow.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADTrackAdUnitCallShowCallback))]
        private static void TrackAdUnitCallShowCallback(IntPtr trackerClient, IntPtr adUnitInfo)
        {
            var trackerClientClass = IntPtrToDorneZoTrackerClient(trackerClient);
            if (trackerClientClass.OnAdUnitCallShow != null)
            {
                var trackerAdUnitEventArgs = FromAdUnitInfo(adUnitInfo);
                trackerClientClass.OnAdUnitCallShow(trackerClientClass, trackerAdUnitEventArgs);
            }
        }

        /// <summary>
        /// The ad-unit shown notification is raised as OnAdUnitShown.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADTrackAdUnitShownCallback))]
        private static void TrackAdUnitShownCallback(IntPtr trackerClient, IntPtr adUnitInfo)
        {
            var trackerClientClass = IntPtrToDorneZoTrackerClient(trackerClient);
            if (trackerClientClass.OnAdUnitShown != null)
            {
                var trackerAdUnitEventArgs = FromAdUnitInfo(adUnitInfo);
                trackerClientClass.OnAdUnitShown(trackerClientClass, trackerAdUnitEventArgs);
            }
        }

        /// <summary>
        /// The ad-unit click notification is raised as OnAdUnitClicked.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADTrackAdUnitClickedCallback))]
        private static void TrackAdUnitClickedCallback(IntPtr trackerClient, IntPtr adUnitInfo)
        {
            var trackerClientClass = IntPtrToDorneZoTrackerClient(trackerClient);
            if (trackerClientClass.OnAdUnitClicked != null)
            {
                var trackerAdUnitEventArgs = FromAdUnitInfo(adUnitInfo);
                trackerClientClass.OnAdUnitClicked(trackerClientClass, trackerAdUnitEventArgs);
            }
        }

        /// <summary>
        /// The ad-unit close notification is raised as OnAdUnitClosed.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADTrackAdUnitClosedCallback))]
        private static void TrackAdUnitClosedCallback(IntPtr trackerClient, IntPtr adUnitInfo)
        {
            var trackerClientClass = IntPtrToDorneZoTrackerClient(trackerClient);
            if (trackerClientClass.OnAdUnitClosed != null)
            {
                var trackerAdUnitEventArgs = FromAdUnitInfo(adUnitInfo);
                trackerClientClass.OnAdUnitClosed(trackerClientClass, trackerAdUnitEventArgs);
            }
        }

        /// <summary>
        /// The ad-unit video-start notification is raised as OnAdUnitVideoStarted.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADTrackAdUnitVideoStartedCallback))]
        private static void TrackAdUnitVideoStartedCallback(IntPtr trackerClient, IntPtr adUnitInfo)
        {
            var trackerClientClass = IntPtrToDorneZoTrackerClient(trackerClient);
            if (trackerClientClass.OnAdUnitVideoStarted != null)
            {
                var trackerAdUnitEventArgs = FromAdUnitInfo(adUnitInfo);
                trackerClientClass.OnAdUnitVideoStarted(trackerClientClass, trackerAdUnitEventArgs);
            }
        }

        /// <summary>
        /// The ad-unit video-complete notification is raised as OnAdUnitVideoCompleted.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADTrackAdUnitVideoCompletedCallback))]
        private static void TrackAdUnitVideoCompletedCallback(IntPtr trackerClient, IntPtr adUnitInfo)
        {
            var trackerClientClass = IntPtrToDorneZoTrackerClient(trackerClient);
            if (trackerClientClass.OnAdUnitVideoCompleted != null)
            {
                var trackerAdUnitEventArgs = FromAdUnitInfo(adUnitInfo);
                trackerClientClass.OnAdUnitVideoCompleted(trackerClientClass, trackerAdUnitEventArgs);
            }
        }

        /// <summary>
        /// The ad-unit reward notification is raised as OnAdUnitRewarded.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADTrackAdUnitRewardedCallback))]
        private static void TrackAdUnitRewardedCallback(IntPtr trackerClient, IntPtr adUnitInfo)
        {
            var trackerClientClass = IntPtrToDorneZoTrackerClient(trackerClient);
            if (trackerClientClass.OnAdUnitRewarded != null)
            {
                var trackerAdUnitEventArgs = FromAdUnitInfo(adUnitInfo);
                trackerClientClass.OnAdUnitRewarded(trackerClientClass, trackerAdUnitEventArgs);
            }
        }

        /// <summary>
        /// The ad-unit reward failure is raised as OnAdUnitRewardFailed.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADTrackAdUnitRewardFailedCallback))]
        private static void TrackAdUnitRewardFailedCallback(IntPtr trackerClient, IntPtr adUnitInfo)
        {
            var trackerClientClass = IntPtrToDorneZoTrackerClient(trackerClient);
            if (trackerClientClass.OnAdUnitRewardFailed != null)
            {
                var trackerAdUnitEventArgs = FromAdUnitInfo(adUnitInfo);
                trackerClientClass.OnAdUnitRewardFailed(trackerClientClass, trackerAdUnitEventArgs);
            }
        }

        /// <summary>
        /// Converts the handle back to its target. The `as` cast yields null when the target is not
        /// a DorneZoTrackerClient.
        /// </summary>
        private static DorneZoTrackerClient IntPtrToDorneZoTrackerClient(IntPtr trackerClient)
        {
            // Casting the IntPtr to GCHandle only reinterprets it, so the value must be the one
            // produced by GCHandle.Alloc in the constructor and must not yet have been freed.
            return ((GCHandle)trackerClient).Target as DorneZoTrackerClient;
        }
    }
}
