/*
 * Decides once per install whether auto-clear is enabled and, when it is, drives a repeating timer
 * that points the hint hand at a match and clears it. The decision is stored in PlayerPrefs as 1
 * for open or 0 for closed. With no stored value, Init waits for the remote config event, and
 * HandleEvent rolls against the remote openRate. AutoOpen and AutoClose start and stop the timer,
 * and each tick runs StartAutoClear on the cached game panel.
 */
using Ixberex;
using System.Collections.Generic;
using UnityEngine;

namespace SydaTia.Game
{
    public class AutoClearMgr : TSingleton<AutoClearMgr>
    {
        /// <summary>
        /// True while the timer runs. It keeps AutoOpen from starting a second timer and AutoClose
        /// from cancelling twice.
        /// </summary>
        private bool m_Auto;
        private string m_SaveKey = "auto_clear_save";
        private float m_ClearInterval = 1.0f;
        private WaitForSeconds m_WaitForSeconds;
        private List<ClassicGridItem> m_TipItemList;
        private int m_TimerId = -1;
        private ClassicModeGamePanel m_ClassicModeGamePanel;

        public bool autoOpen;
        public void Init()
        {
            // -1 means no decision is stored yet, so autoOpen stays false until HandleEvent runs.
            if (PlayerPrefs.GetInt(m_SaveKey, -1) == 1)
            {
                autoOpen = true;
                TMonoSingleton<DataAnalysisMgr>.S.EmbedAbTestLog("auto_clear_ab", "open");
            }
            else if (PlayerPrefs.GetInt(m_SaveKey, -1) == 0)
            {
                autoOpen = false;
                TMonoSingleton<DataAnalysisMgr>.S.EmbedAbTestLog("auto_clear_ab", "close");
            }

            m_WaitForSeconds = new WaitForSeconds(m_ClearInterval);
            if (PlayerPrefs.GetInt(m_SaveKey, -1) == -1)
            {
                TSingleton<EventSystem>.S.Register(EventID.OnAutoRemoteFetched, HandleEvent);
            }
        }

        private void HandleEvent(int id, params object[] args)
        {
            var channel = CustomExtensions.GetSDKChannel();
            // A channel missing from the remote list disables auto-clear without saving anything,
            // so the roll happens again on a later event.
            if (!TSingleton<CreditRemoteConfMgr>.S.autoClearRemoteHandler.remoteData.channel.Contains(channel))
            {
                autoOpen = false;
                return;
            }
            int openRate = TSingleton<CreditRemoteConfMgr>.S.autoClearRemoteHandler.remoteData.openRate;
            // Range(0, 100) on ints yields 0 to 99, so openRate works as a percentage. With
            // openRate 30, rolls 0 to 29 open it, which is 30 in 100; 100 always opens and 0 never
            // does.
            int random = UnityEngine.Random.Range(0, 100);
            if (openRate > random)
            {
                autoOpen = true;
                PlayerPrefs.SetInt(m_SaveKey, 1);
                TMonoSingleton<DataAnalysisMgr>.S.EmbedAbTestLog("auto_clear_ab", "open");
            }
            else
            {
                autoOpen = false;
                PlayerPrefs.SetInt(m_SaveKey, 0);
                TMonoSingleton<DataAnalysisMgr>.S.EmbedAbTestLog("auto_clear_ab", "close");
            }
            TSingleton<EventSystem>.S.Send(EventID.OnAutoAbSet);
        }

        public void AutoOpen()
        {
            if (!autoOpen)
            {
                return;
            }

            if (!m_Auto)
            {
                m_Auto = true;
                // The panel is looked up once and then cached for the ticks and for AutoClose.
                if (m_ClassicModeGamePanel == null)
                {
                    m_ClassicModeGamePanel = TMonoSingleton<UIMgr>.S.FindPanel(UIID.ClassicModeGamePanel) as ClassicModeGamePanel;
                }
                // The timer fires every m_ClearInterval seconds (1 s) and is stopped only when
                // AutoClose cancels m_TimerId.
                m_TimerId = Timer.S.Post2Really(i => { StartAutoClear(); }, m_ClearInterval, -1);
                TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("auto_clear_start", null);
                TMonoSingleton<DataAnalysisMgr>.S.EmbedAbTestLog("auto_clear_start_ab", "start");
            }
        }

        public void AutoClose()
        {
            if (!autoOpen)
            {
                return;
            }
            if (m_Auto)
            {
                m_Auto = false;

                Timer.S.Cancel(m_TimerId);

                m_ClassicModeGamePanel?.HideAutoHand();
                TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("auto_clear_close", null);
            }
        }

        private void StartAutoClear()
        {
            if (!TMonoSingleton<ClassicModeMgr>.S.IsLevelComplete)
            {


                // Only the first item of the found match is used: the hand moves to it, and the
                // callback clears it. The callback reads m_TipItemList when it runs, so it uses
                // the list from the latest tick.
                m_TipItemList = TMonoSingleton<ClassicModeMgr>.S.Grid.FindMatchItems();
                if (m_TipItemList != null)
                {

                    m_ClassicModeGamePanel.SetAutoHandPos(m_TipItemList[0].transform.position,
                        () => TMonoSingleton<ClassicModeMgr>.S.Grid.AutoClearItem(m_TipItemList[0]));
                }
                else
                {
                    m_ClassicModeGamePanel.HideAutoHand();
                }
            }
        }
    }
}
