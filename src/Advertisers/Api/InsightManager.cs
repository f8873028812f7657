/*
 * Wraps an IInsightManager obtained from ClientFactory when constructed and forwards each call
 * unchanged to it, so callers use one class while the factory decides which implementation does
 * the work.
 */
using Advertisers.Common;
using Advertisers.Platforms;

namespace Advertisers.Api {
    public class InsightManager {

        /// <summary>
        /// Set once in the constructor and never replaced afterwards.
        /// </summary>
        private IInsightManager mClient;

        public InsightManager() {
            mClient = ClientFactory.InsightManagerInstance();
        }

        public void init() {
            mClient.init();
        }

        public bool getReportStatus() {
            return mClient.getReportStatus();
        }

        public void setReportStatus(bool status) {
            mClient.setReportStatus(status);
        }

        public void registerTrackListener(TrackListener listener) {
            mClient.registerTrackListener(listener);
        }

        public void unRegisterTrackListener(TrackListener listener) {
            mClient.unRegisterTrackListener(listener);
        }

    }
}
