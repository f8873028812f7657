/*
 * Contract the InsightManager wrapper forwards to: initialise, get or set a report flag, and add
 * or remove TrackListener instances.
 */
using Advertisers.Api;


namespace Advertisers.Common {
    public interface IInsightManager {
        void init();

        bool getReportStatus();

        void setReportStatus(bool status);

        void registerTrackListener(TrackListener listener);

        void unRegisterTrackListener(TrackListener listener);
    }
}
