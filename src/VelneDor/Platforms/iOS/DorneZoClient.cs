/*
 * Wraps the native iOS ad SDK's global calls for managed callers through a single shared instance.
 * Most setters pass their argument straight to an Externs function, and enum and config objects
 * are first converted to ints or native forms. Installing a line item filter stores it on the
 * instance and registers a static callback with native code. That callback gets no context from
 * native code, so it reaches the filter through the shared instance.
 */
using System;
using AOT;
using VelneDor.Api;
using VelneDor.Common;

namespace VelneDor.Platforms.iOS
{
    public class DorneZoClient : IDorneZoClient
    {
        /// <summary>
        /// Created when the class is initialised and exposed through Instance; the private
        /// constructor means this is the only instance, which LineItemFilterCallback depends on.
        /// </summary>
        private static DorneZoClient sInstance = new DorneZoClient();
        public static DorneZoClient Instance => sInstance;
        
        /// <summary>
        /// Native signature of the global line item filter; the MonoPInvokeCallback attribute on
        /// LineItemFilterCallback names it.
        /// </summary>
        internal delegate bool TXADLineItemFilterCallback(IntPtr lineItem);
        /// <summary>
        /// Read by the static LineItemFilterCallback through Instance; it stays null until
        /// SetLineItemFilter receives a non-null filter.
        /// </summary>
        private LineItemFilter mLineItemFilter;
        
        private DorneZoClient()
        {
        }

        public void Init(string appId)
        {
            Externs.TXADInit(appId);
        }

        public void SetGdprConsent(bool consent)
        {
            Externs.TXADSetGdprConsent(consent);
        }

        public void SetLogEnable(bool enable)
        {
            Externs.TXADSetLogEnable(enable);
        }
        
        public void SetTestMode(bool testMode)
        {
            Externs.TXADSetTestMode(testMode);
        }

        public void SetTestServer(string testServer)
        {
            Externs.TXADSetTestServer(testServer);
        }

        public void SetNetworkDebugMode(bool debugMode)
        {
            Externs.TXADSetGlobalNetworkDebugMode(debugMode);
        }

        public void SetNetworkDebugMode(Network network, bool debugMode)
        {
            // The Network enum crosses to native code as its integer value, so native code must
            // use the same numbering.
            Externs.TXADSetNetworkDebugMode((int) network, debugMode);
        }

        public void SetNetworkTestMode(bool testMode)
        {
            Externs.TXADSetGlobalNetworkTestMode(testMode);
        }

        public void SetNetworkTestMode(Network network, bool testMode)
        {
            Externs.TXADSetNetworkTestMode((int) network, testMode);
        }
        
        public void SetiOSAppPauseOnBackground(bool pause)
        {
            Externs.TXADSetiOSAppPauseOnBackground(pause);
        }

        public void SetGlobalNetworkConfigs(NetworkConfigs networkConfigs)
        {
            Externs.TXADSetGlobalNetworkConfigs(Utils.ToNetworkConfigs(networkConfigs));
        }

        public void SetSegment(Segment segment)
        {
            Externs.TXADSetSegment(Utils.ToSegment(segment));
        }

        public void SetDownloadConfirmNetwork(DownloadNetwork network)
        {
        }

        public void SetLineItemFilter(LineItemFilter filter)
        {
            // A null filter is ignored and any earlier filter stays active. The callback is
            // registered only after the field is set, so native code never calls it before a
            // filter exists.
            if (filter != null)
            {
                mLineItemFilter = filter;
                Externs.TXADSetLineItemFilterCallback(LineItemFilterCallback);
            }
        }

        public string GetUid()
        {
            return Externs.TXADGetUid();
        }
        
        /// <summary>
        /// Native code can only call back into a static method carrying this attribute under
        /// ahead-of-time compilation. The instance filter is therefore found through Instance.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADLineItemFilterCallback))]
        private static bool LineItemFilterCallback(IntPtr lineItem)
        {
            // Each native line item pointer is wrapped in new managed objects, and the filter's
            // true or false result goes back to native code.
            return Instance.mLineItemFilter.Accept(new LineItem(new LineItemClient(lineItem)));
        }
    }
}
