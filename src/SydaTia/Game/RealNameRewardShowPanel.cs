/*
 * Shows the real-name reward prompt with three routes: skip, verify and child protection, each
 * opening another top panel. Two separate PlayerPrefs flags limit analytics to one panel-shown
 * event on the first open and one source event on the first confirm tap.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixberex;
using SydaTia.Game;
namespace SydaTia.Game
{
    public class RealNameRewardShowPanel : AbstractPanel
    {
        [SerializeField] private Button m_SkipBtn;
        [SerializeField] private Button m_ConfirmBtn;
        [SerializeField] private Button m_ProtectBtn;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_SkipBtn.onClick.AddListener(() => {
                TMonoSingleton<UIMgr>.S.OpenTopPanel<EngineUI>(EngineUI.RealNameSkipPanel);
            });
            m_ConfirmBtn.onClick.AddListener(() => {
                TMonoSingleton<UIMgr>.S.OpenTopPanel<EngineUI>(EngineUI.RealNameCommitPanel);
                // This is checked after opening the commit panel, and the flag keeps this source
                // event to at most one across sessions.
                if(PlayerPrefs.GetInt("RealName_From_BonusPanel", 0) < 1)
                {
                    TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("RealName_from", "BonusPanel");
                    PlayerPrefs.SetInt("RealName_From_BonusPanel", 1);
                }
            });
            m_ProtectBtn.onClick.AddListener(() => {
                TMonoSingleton<UIMgr>.S.OpenTopPanel<EngineUI>(EngineUI.RealNameChildProtectedPanel);
            });
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            // This uses the same once-only pattern as the confirm tap but with its own key, so the
            // two events are counted independently.
            if(PlayerPrefs.GetInt("RealName_PanelShow_BonusPanel", 0) < 1)
            {
                TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("RealName_panelShow", "BonusPanel");
                PlayerPrefs.SetInt("RealName_PanelShow_BonusPanel", 1);
            }
        }

        protected override void OnClose()
        {
            base.OnClose();
        }
    }
}
