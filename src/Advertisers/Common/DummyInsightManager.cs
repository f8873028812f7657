/*
 * Implements IInsightManager with no effect: init, setReportStatus and both listener methods do
 * nothing, and getReportStatus always returns true whatever was set, so listeners registered here
 * receive nothing.
 */
using UnityEngine;

using Advertisers.Api;
using Advertisers.Common;


namespace Advertisers.Common {
    public class DummyInsightManager : IInsightManager {
        public DummyInsightManager() {

        }

        public void init() {

        }

        public bool getReportStatus() {
            return true;
        }

        public void setReportStatus(bool status) {
            
        }

        public void registerTrackListener(TrackListener listener) {
            
        }

        public void unRegisterTrackListener(TrackListener listener) {
            
        }
    }
}
