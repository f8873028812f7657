/*
 * Bridges a Java insight manager on Android to C# TrackListener objects. The constructor fetches
 * the Java singleton through its static getInstance, init hands it the current Unity activity, and
 * registerTrackListener keeps listeners in a local list while registering this object with Java
 * only once. As an AndroidJavaProxy for a Java listener interface, this object has its public
 * on... methods invoked by Java by name; each wraps the Java info object into event args and
 * passes them to every stored listener in the order added. Events come in two families, per ad and
 * per ad unit, each with its own conversion helper.
 */
using System.Collections;
using UnityEngine;
using Advertisers.Common;
using Advertisers.Api;

using VelneDor.Api;
using VelneDor.Platforms.Android;

namespace Advertisers.Platforms.Android {
    public class InsightManagerClient : AndroidJavaProxy, IInsightManager {
        private AndroidJavaObject mInsightManager;
        private AndroidJavaObject mContext;
        private AndroidJavaClass mInsightManagerClass;

        /// <summary>
        /// Guards the one-time registration of this proxy with Java; nothing resets it, so every
        /// later listener is only added to the local list.
        /// </summary>
        private bool hasRegistered = false;
        /// <summary>
        /// Listeners notified on each callback, in insertion order. ArrayList accepts duplicates,
        /// so a listener added twice is called twice per event.
        /// </summary>
        private ArrayList mDorneZoTrackerList = new ArrayList();
        /// <summary>
        /// The base constructor names the Java interface this proxy implements; Java calls on that
        /// interface are routed to the same-named public methods below, so renaming one of them
        /// stops it receiving its event.
        /// </summary>
        public InsightManagerClient () : base("com.dornezo.ads.core.api.tracker.TrackerListener") {
            mInsightManagerClass = new AndroidJavaClass("com.fodlab.insight.InsightManager");
            mInsightManager = mInsightManagerClass.CallStatic<AndroidJavaObject>("getInstance");
        }

 

        /// <summary>
        /// Reads the current activity from UnityPlayer's static field and passes it to the Java
        /// init; the activity is also kept in mContext.
        /// </summary>
        public void init() {
            AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            mContext = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            mInsightManager.Call("init", mContext);
        }

        public bool getReportStatus() {
            return mInsightManager.Call<bool>("getReportStatus");
        }

        public void setReportStatus(bool status) {
            mInsightManager.Call("setReportStatus", status);
        }

        public void registerTrackListener(TrackListener listener) {
            Debug.Log("registerTrackListener----");
            mDorneZoTrackerList.Add(listener);
            // Java holds a single reference to this proxy, which fans out to the whole list, so
            // only the first registration crosses to Java. The add comes first, so the first
            // listener is already in the list when events can start arriving.
            if (!hasRegistered) {
                mInsightManager.Call("registerTrackListener", this);
                hasRegistered = true;
            }
        }

        public void unRegisterTrackListener(TrackListener listener) {
            
        }

        /// <summary>
        /// Wraps the Java tracker info in TrackerInfoClient and then TrackerInfo, giving the event
        /// args used by the per-ad callbacks.
        /// </summary>
        private TrackerEventArgs FromTrackerInfo(AndroidJavaObject trackerInfo) {
            return new TrackerEventArgs
            {
                TrackerInfo = new TrackerInfo(new TrackerInfoClient(trackerInfo))
            };
        }

        public void onAdRequest(AndroidJavaObject trackerInfo) {
            Debug.Log("onAdRequest----");
            Debug.Log("onAdRequest---- and size is " + mDorneZoTrackerList.Count);

            // The args are built once per event, even when no listener is stored, and the same
            // instance is handed to every listener.
            var eventArgs = FromTrackerInfo(trackerInfo);
            // Adding a listener from inside a callback changes the ArrayList while it is being
            // enumerated, which makes the enumerator throw InvalidOperationException and ends
            // delivery to the remaining listeners.
            foreach (TrackListener l in mDorneZoTrackerList) {
                l.reportOnAdRequest(eventArgs);
            }
        }

        public void onAdLoaded(AndroidJavaObject trackerInfo) {
            Debug.Log("onAdLoaded----");
            var eventArgs = FromTrackerInfo(trackerInfo);
            foreach (TrackListener l in mDorneZoTrackerList) {
                l.reportOnAdLoaded(eventArgs);
            }
        }

        public void onAdFailedToLoad(AndroidJavaObject trackerInfo) {
            Debug.Log("onAdFailedToLoad----");
            var eventArgs = FromTrackerInfo(trackerInfo);
            foreach (TrackListener l in mDorneZoTrackerList) {
                l.reportOnAdFailedToLoad(eventArgs);
            }
        }

        public void onAdCallShow(AndroidJavaObject trackerInfo) {
            Debug.Log("onAdCallShow----");
            var eventArgs = FromTrackerInfo(trackerInfo);
            foreach (TrackListener l in mDorneZoTrackerList) {
                l.reportOnAdCallShow(eventArgs);
            }
        }

        public void onAdShown(AndroidJavaObject trackerInfo) {
            Debug.Log("onAdShown----");
            var eventArgs = FromTrackerInfo(trackerInfo);
            foreach (TrackListener l in mDorneZoTrackerList) {
                l.reportOnAdShown(eventArgs);
            }
        }

        /// <summary>
        /// This and the per-ad callbacks after it follow the same pattern as above, without the
        /// debug logging.
        /// </summary>
        public void onAdClicked(AndroidJavaObject trackerInfo) {
            var eventArgs = FromTrackerInfo(trackerInfo);
            foreach (TrackListener l in mDorneZoTrackerList) {
                l.reportOnAdClicked(eventArgs);
            }
        }

        public void onAdClosed(AndroidJavaObject trackerInfo) {
            var eventArgs = FromTrackerInfo(trackerInfo);
            foreach (TrackListener l in mDorneZoTrackerList) {
                l.reportOnAdClosed(eventArgs);
            }
        }

        public void onVideoStarted(AndroidJavaObject trackerInfo) {
            var eventArgs = FromTrackerInfo(trackerInfo);
            foreach (TrackListener l in mDorneZoTrackerList) {
                l.reportOnVideoStarted(eventArgs);
            }
        }

        public void onVideoCompleted(AndroidJavaObject trackerInfo) {
            var eventArgs = FromTrackerInfo(trackerInfo);
            foreach (TrackListener l in mDorneZoTrackerList) {
                l.reportOnVideoCompleted(eventArgs);
            }
        }

        public void onRewarded(AndroidJavaObject trackerInfo) {
            var eventArgs = FromTrackerInfo(trackerInfo);
            foreach (TrackListener l in mDorneZoTrackerList) {
                l.reportOnRewarded(eventArgs);
            }
        }

        public void onRewardFailed(AndroidJavaObject trackerInfo) {
            var eventArgs = FromTrackerInfo(trackerInfo);
            foreach (TrackListener l in mDorneZoTrackerList) {
                l.reportOnRewardFailed(eventArgs);
            }
        }

        /// <summary>
        /// Same wrapping for the ad-unit family: TrackerAdUnitInfoClient inside TrackerAdUnitInfo
        /// inside TrackerAdUnitEventArgs.
        /// </summary>
        private TrackerAdUnitEventArgs FromAdUnitInfo(AndroidJavaObject adUnitInfo) {
            return new TrackerAdUnitEventArgs
            {
                TrackerAdUnitInfo = new TrackerAdUnitInfo(new TrackerAdUnitInfoClient(adUnitInfo))
            };
        }

        /// <summary>
        /// Ad-unit callbacks mirror the per-ad ones one for one, passing TrackerAdUnitEventArgs to
        /// the matching reportOnAdUnit method of each listener.
        /// </summary>
        public void onAdUnitRequest(AndroidJavaObject adUnitInfo) {
            var eventArgs = FromAdUnitInfo(adUnitInfo);
            foreach (TrackListener l in mDorneZoTrackerList) {
                l.reportOnAdUnitRequest(eventArgs);
            }
        }

        public void onAdUnitLoaded(AndroidJavaObject adUnitInfo) {
            var eventArgs = FromAdUnitInfo(adUnitInfo);
            foreach (TrackListener l in mDorneZoTrackerList) {
                l.reportOnAdUnitLoaded(eventArgs);
            }
        }

        public void onAdUnitFailedToLoad(AndroidJavaObject adUnitInfo) {
            var eventArgs = FromAdUnitInfo(adUnitInfo);
            foreach (TrackListener l in mDorneZoTrackerList) {
                l.reportOnAdUnitFailedToLoad(eventArgs);
            }
        }

        public void onAdUnitCallShow(AndroidJavaObject adUnitInfo) {
            var eventArgs = FromAdUnitInfo(adUnitInfo);
            foreach (TrackListener l in mDorneZoTrackerList) {
                l.reportOnAdUnitCallShow(eventArgs);
            }
        }

        public void onAdUnitShown(AndroidJavaObject adUnitInfo) {
            var eventArgs = FromAdUnitInfo(adUnitInfo);
            foreach (TrackListener l in mDorneZoTrackerList) {
                l.reportOnAdUnitShown(eventArgs);
            }
        }

        public void onAdUnitClicked(AndroidJavaObject adUnitInfo) {
            var eventArgs = FromAdUnitInfo(adUnitInfo);
            foreach (TrackListener l in mDorneZoTrackerList) {
                l.reportOnAdUnitClicked(eventArgs);
            }
        }

        public void onAdUnitClosed(AndroidJavaObject adUnitInfo) {
            var eventArgs = FromAdUnitInfo(adUnitInfo);
            foreach (TrackListener l in mDorneZoTrackerList) {
                l.reportOnAdUnitClosed(eventArgs);
            }
        }

        public void onAdUnitVideoStarted(AndroidJavaObject adUnitInfo) {
            var eventArgs = FromAdUnitInfo(adUnitInfo);
            foreach (TrackListener l in mDorneZoTrackerList) {
                l.reportOnAdUnitVideoStarted(eventArgs);
            }
        }

        public void onAdUnitVideoCompleted(AndroidJavaObject adUnitInfo) {
            var eventArgs = FromAdUnitInfo(adUnitInfo);
            foreach (TrackListener l in mDorneZoTrackerList) {
                l.reportOnAdUnitVideoCompleted(eventArgs);
            }
        }

        public void onAdUnitRewarded(AndroidJavaObject adUnitInfo) {
            var eventArgs = FromAdUnitInfo(adUnitInfo);
            foreach (TrackListener l in mDorneZoTrackerList) {
                l.reportOnAdUnitRewarded(eventArgs);
            }
        }

        /// <summary>
        /// Last of the ad-unit callbacks; a new Java callback needs a public method here with the
        /// exact Java method name and a matching report method on TrackListener.
        /// </summary>
        public void onAdUnitRewardFailed(AndroidJavaObject adUnitInfo) {
            var eventArgs = FromAdUnitInfo(adUnitInfo);
            foreach (TrackListener l in mDorneZoTrackerList) {
                l.reportOnAdUnitRewardFailed(eventArgs);
            }
        }


    }
}
