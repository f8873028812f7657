/*
 * Exposes native screen queries, portrait orientation and tablet detection, through a single
 * shared instance whose constructor is private.
 */
using VelneDor.Common;

namespace VelneDor.Platforms.iOS
{
    public class ScreenUtilClient : IScreenUtilClient
    {
        private static ScreenUtilClient sInstance = new ScreenUtilClient();
        public static ScreenUtilClient Instance => sInstance;

        private ScreenUtilClient()
        {
        }

        public bool IsPortrait()
        {
            return Externs.TXADScreen_IsPortrait();
        }

        public bool IsTablet()
        {
            return Externs.TXADScreen_IsTablet();
        }
    }
}
