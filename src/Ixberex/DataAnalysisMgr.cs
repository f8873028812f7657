/*
 * Fans analytics calls out to a list of adapters. AddAdapter appends to the list, and the event,
 * white-list and quit calls each loop over it in the order the adapters were added. EmbedAbTestLog
 * and SatoriEvt_WithdrawSuccess build a string dictionary and send it through CustomEventDic, so
 * they reach the adapters in the same way. Nothing is buffered, so an adapter added after an event
 * never receives that event.
 */
using System.Collections.Generic;

namespace Ixberex
{
    public interface IDataAnalysisAdapter
    {
        void OnApplicationQuit();
        void CustomEvent(string eventID, string label = null);
        void CustomEventDic(string eventId, Dictionary<string, string> dic);
        void AddWhiteListEvent(string adapterClassName, List<string> eventIDs);
    }

    /// <summary>
    /// Sends every analytics event to each of its adapters.
    /// </summary>
    public class DataAnalysisMgr : TMonoSingleton<DataAnalysisMgr>
    {
        /// <summary>
        /// There is no duplicate check, so an adapter added twice receives each event twice.
        /// </summary>
        private readonly List<IDataAnalysisAdapter> m_Adapters = new List<IDataAnalysisAdapter>();

        public void AddAdapter(IDataAnalysisAdapter adapter)
        {
            m_Adapters.Add(adapter);
        }

        public void CustomEvent(string eventId, string label = null)
        {
            foreach (IDataAnalysisAdapter adapter in m_Adapters)
            {
                adapter.CustomEvent(eventId, label);
            }
        }

        public void CustomEventDic(string eventId, Dictionary<string, string> dic)
        {
            foreach (IDataAnalysisAdapter adapter in m_Adapters)
            {
                adapter.CustomEventDic(eventId, dic);
            }
        }

        /// <summary>
        /// Records the A/B group the user fell into for a test.
        /// </summary>
        public void EmbedAbTestLog(string key, string group)
        {
            CustomEventDic("ab_test", new Dictionary<string, string> { { key, group } });
        }

        /// <summary>
        /// The adapter of that class name sends the listed events even if it filters others out.
        /// </summary>
        public void AddWhiteListEvent(string adapterClassName, List<string> eventIds)
        {
            foreach (IDataAnalysisAdapter adapter in m_Adapters)
            {
                // Every adapter gets the call with the class name, because no filtering happens
                // here. Each adapter must tell on its own whether the name is its own.
                adapter.AddWhiteListEvent(adapterClassName, eventIds);
            }
        }

        public void SatoriEvt_WithdrawSuccess(string missionId, object coinDelta)
        {
            // coinDelta is sent as its ToString text. A null coinDelta throws here, before any
            // adapter is called.
            CustomEventDic("withdraw_success", new Dictionary<string, string> { { "mission_id", missionId }, { "coin_delta", coinDelta.ToString() } });
        }

        /// <summary>
        /// Unity calls this on the component when the application quits, and each adapter then gets
        /// OnApplicationQuit in turn.
        /// </summary>
        private void OnApplicationQuit()
        {
            foreach (IDataAnalysisAdapter adapter in m_Adapters)
            {
                adapter.OnApplicationQuit();
            }
        }
    }
}
