/*
 * Exposes a native tracker-info pointer through ITrackerInfoClient. Nothing is cached, so each
 * getter is a separate native call using the pointer captured at construction.
 */
using VelneDor.Api;
using VelneDor.Common;

namespace VelneDor.Platforms.iOS
{
    public class TrackerInfoClient : ITrackerInfoClient
    {
        private readonly System.IntPtr mTrackerInfo;

        public TrackerInfoClient(System.IntPtr trackerInfo)
        {
            mTrackerInfo = trackerInfo;
        }

        public float GeteCPM()
        {
            return Externs.TXADGetTrackerInfoECPM(mTrackerInfo);
        }

        /// <summary>
        /// The native integer code is cast to Api.Network without a range check, so an unlisted
        /// code becomes an unnamed enum value instead of an error.
        /// </summary>
        public Api.Network GetNetworkId()
        {
            return (Api.Network)Externs.TXADGetTrackerInfoNetworkId(mTrackerInfo);
        }

        public string GetNetworkAdUnitId()
        {
            return Externs.TXADGetTrackerInfoNetworkAdUnitId(mTrackerInfo);
        }

        public string GetAdUnitId()
        {
            return Externs.TXADGetTrackerInfoAdUnitId(mTrackerInfo);
        }

        public string GetAdUnitName()
        {
            return Externs.TXADGetTrackerInfoAdUnitName(mTrackerInfo);
        }

        public AdType GetAdType()
        {
            // Same cast pattern as GetNetworkId, here into AdType.
            return (AdType)Externs.TXADGetTrackerInfoAdType(mTrackerInfo);
        }

        /// <summary>
        /// Each call allocates new wrappers around whatever content-info pointer native code
        /// returns.
        /// </summary>
        public AdContentInfo GetAdContentInfo()
        {
            return new AdContentInfo(new AdContentInfoClient(Externs.TXADGetTrackerInfoAdContentInfo(mTrackerInfo)));
        }
    }
}
