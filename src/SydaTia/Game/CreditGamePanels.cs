using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// The credit screens that have game ids (UIID, EngineUI). The start calls RegisterPanels
    /// next to CreditMgr.RegisterPanels.
    /// </summary>
    public static class CreditGamePanels
    {
        public static void RegisterPanels()
        {
            UIDataTable.AddPanelData<UIID>(UIID.RealNameGetRewardPanel, null, "RealName/RealNameGetRewardPanel");
            UIDataTable.AddPanelData<UIID>(UIID.RealNameRewardShowPanel, null, "RealName/RealNameRewardShowPanel");
            UIDataTable.AddPanelData<EngineUI>(EngineUI.RealNameRewardCommitPanel, null, "RealName/RealNameRewardCommitPanel");
            UIDataTable.AddPanelData<UIID>(UIID.CreditAchievementPanel, null, "CreditPanels_Common/CreditAchievementPanel/CreditAchievementPanel");
            UIDataTable.AddPanelData<UIID>(UIID.CreditMixAdDisplayPanel, null, "CreditPanels_Common/CreditMixAdDisplayPanel/CreditMixAdDisplayPanel");
            // The first-water pop of the orchard.
            UIDataTable.AddPanelData<UIID>(UIID.OrchardGuidePanel, null, "GamePanels/FruitFirstPopPanel");
        }
    }
}
