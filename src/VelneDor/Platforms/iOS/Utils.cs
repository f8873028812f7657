/*
 * Converts managed ad configuration objects into their native iOS counterparts. Each method asks
 * native code for a new object, copies values or flags onto it one extern call at a time, and
 * returns the native pointer. A null input, where it is allowed, still yields a freshly created
 * native object rather than IntPtr.Zero.
 */
using System;
using VelneDor.Api;

namespace VelneDor.Platforms.iOS
{
    public static class Utils
    {
        /// <summary>
        /// The base layout comes from layout.GetLayout(). Each interactive part that the managed
        /// area reports as present is then added to the native layout with its own extern call.
        /// </summary>
        public static IntPtr ToUnityNativeAdLayout(NativeAdLayout layout)
        {
            var result = Externs.TXADCreateNativeAdLayout(layout.GetLayout());
            var interactiveArea = layout.GetInteractiveArea();
            // With a null area, none of the thirteen checks below run. The checks are independent,
            // so an area with only a title and a call-to-action leads to exactly two add calls.
            if (interactiveArea != null)
            {
                if (interactiveArea.HasTitle())
                {
                    Externs.TXADAddInteractiveAreaTitle(result);
                }

                if (interactiveArea.HasSubTitle())
                {
                    Externs.TXADAddInteractiveAreaSubTitle(result);
                }

                if (interactiveArea.HasBody())
                {
                    Externs.TXADAddInteractiveAreaBody(result);
                }

                if (interactiveArea.HasAdvertiser())
                {
                    Externs.TXADAddInteractiveAreaAdvertiser(result);
                }

                if (interactiveArea.HasCallToAction())
                {
                    Externs.TXADAddInteractiveAreaCallToAction(result);
                }

                if (interactiveArea.HasIconLayout())
                {
                    Externs.TXADAddInteractiveAreaIcon(result);
                }

                if (interactiveArea.HasMediaViewLayout())
                {
                    Externs.TXADAddInteractiveAreaMediaView(result);
                }

                if (interactiveArea.HasAdChoicesLayout())
                {
                    Externs.TXADAddInteractiveAreaAdChoices(result);
                }

                if (interactiveArea.HasRatingView())
                {
                    Externs.TXADAddInteractiveAreaRatingView(result);
                }

                // HasRatingTextView maps to the native rating-label call, not to a text-view call.
                if (interactiveArea.HasRatingTextView())
                {
                    Externs.TXADAddInteractiveAreaRatingLabel(result);
                }

                if (interactiveArea.HasPrice())
                {
                    Externs.TXADAddInteractiveAreaPrice(result);
                }

                if (interactiveArea.HasStore())
                {
                    Externs.TXADAddInteractiveAreaStore(result);
                }

                // The root layout flag is checked last and adds the native root view as an
                // interactive part.
                if (interactiveArea.HasRootLayout())
                {
                    Externs.TXADAddInteractiveAreaRootView(result);
                }
            }

            return result;
        }

        /// <summary>
        /// Copies all six timing and cache values onto a fresh native config. The config is read
        /// without a null check, so it must be non-null.
        /// </summary>
        public static IntPtr ToCLConfig(CLConfig config)
        {
            var result = Externs.TXADCreateCLConfig();
            Externs.TXADSetCLConfigMinErrorTime(result, config.GetMinErrorTime());
            Externs.TXADSetCLConfigMaxErrorTime(result, config.GetMaxErrorTime());
            Externs.TXADSetCLConfigMinFreezeTime(result, config.GetMinFreezeTime());
            Externs.TXADSetCLConfigMaxFreezeTime(result, config.GetMaxFreezeTime());
            Externs.TXADSetCLConfigDelayFactor(result, config.GetDelayFactor());
            Externs.TXADSetCLConfigCacheCount(result, config.GetCacheCount());
            return result;
        }

        /// <summary>
        /// A null configs argument returns an empty native collection instead of a zero pointer.
        /// </summary>
        public static IntPtr ToNetworkConfigs(NetworkConfigs configs)
        {
            var result = Externs.TXADCreateNetworkConfigs();
            if (configs != null)
            {
                var configList = configs.GetConfigList();
                for (var i = 0; i < configList.Count; i++)
                {
                    // Null entries are skipped; each remaining entry converts itself with
                    // ToiOSIntPrt and is appended to the native collection in list order.
                    var config = (NetworkConfig)configList[i];
                    if (config != null)
                    {
                        Externs.TXADAddNetworkConfig(result, config.ToiOSIntPrt());
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// A null segment still returns a new native segment, just without a channel set.
        /// </summary>
        public static IntPtr ToSegment(Segment segment)
        {
            var result = Externs.TXADCreateSegment();
            if (segment != null)
            {
                Externs.TXADSetSegmentChannel(result, segment.GetChannel());
            }
            return result;
        }
    }
}
