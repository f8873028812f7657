// Stand-in for the DorneZo ad SDK's Unity API (namespace VelneDor.Api): only what the game names.
// The channel and the ad unit ids come from settings (GAME_CHANNEL, GAME_AD_UNIT_<PLACEMENT>).
using System;

namespace VelneDor.Api
{
    public enum AdPosition
    {
        Top,
        Center,
    }

    public static class DorneZoConfigUtil
    {
        public static string GetChannel()
        {
            return Environment.GetEnvironmentVariable("GAME_CHANNEL") ?? "official";
        }

        public static string GetAdUnitId(string placement)
        {
            return Environment.GetEnvironmentVariable("GAME_AD_UNIT_" + placement.ToUpperInvariant()) ?? "";
        }
    }

    public class TrackerEventArgs : EventArgs
    {
    }

    public class TrackerAdUnitEventArgs : EventArgs
    {
    }
}
