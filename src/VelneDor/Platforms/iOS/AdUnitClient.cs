/*
 * Wraps a native ad-unit pointer and reads its name and id from native code on every call; nothing
 * is cached and the pointer is never released here.
 */
using VelneDor.Api;
using VelneDor.Common;
using System;

namespace VelneDor.Platforms.iOS
{
    public class AdUnitClient : IAdUnitClient
    {
        IntPtr mAdUnit;

        public AdUnitClient(IntPtr adUnit)
        {
            this.mAdUnit = adUnit;
        }

        public string GetName()
        {
            return Externs.TXADGetAdUnitName(mAdUnit);
        }

        public string GetId()
        {
            return Externs.TXADGetAdUnitId(mAdUnit);
        }
    }
}
