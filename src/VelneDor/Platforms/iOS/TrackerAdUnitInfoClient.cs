/*
 * Reads ad-unit details from a native pointer on demand. Each getter calls native code with the
 * stored pointer, the ad type comes back as an integer cast to AdType, and content info is wrapped
 * in a fresh AdContentInfo on every call.
 */
using VelneDor.Api;
using VelneDor.Common;

namespace VelneDor.Platforms.iOS
{
    public class TrackerAdUnitInfoClient : ITrackerAdUnitInfoClient
    {
        private readonly System.IntPtr mAdUnitInfo;

        public TrackerAdUnitInfoClient(System.IntPtr adUnitInfo)
        {
            mAdUnitInfo = adUnitInfo;
        }

        public string GetAdUnitId()
        {
            return Externs.TXADGetAdUnitInfoAdUnitId(mAdUnitInfo);
        }

        public string GetAdUnitName()
        {
            return Externs.TXADGetAdUnitInfoAdUnitName(mAdUnitInfo);
        }

        public AdType GetAdType()
        {
            return (AdType)Externs.TXADGetAdUnitInfoAdType(mAdUnitInfo);
        }

        public AdContentInfo GetAdContentInfo()
        {
            return new AdContentInfo(new AdContentInfoClient(Externs.TXADGetAdUnitInfoAdContentInfo(mAdUnitInfo)));
        }
    }
}
