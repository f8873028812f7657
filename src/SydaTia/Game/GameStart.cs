/*
 * Starts the game in a fixed order: the tables load first, then panels are registered, then the
 * ads, analytics and reward managers are set up. CreditMgr.Init and the main panel come last. Game
 * panels are registered after the credit panels, so an id that both register ends up with the
 * game's path. UIMgr loads each registered path through Resources.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    /// <summary>
    /// The object the engine starts. Loads the tables, registers the panels, sets every manager going
    /// (listeners before CreditMgr.Init sends the first requests), then opens the main screen.
    /// </summary>
    public class GameStart : MonoBehaviour
    {
        private void Start()
        {
            CreditMgr creditMgr = TMonoSingleton<CreditMgr>.S;
            // CreditMgr's table metadata is merged in before loading, so OnTableLoaded and
            // InitInfo run with the tables ready.
            TDTableLoader.Load(creditMgr.CombineMetaData(new TDTableMetaData[0]));
            creditMgr.OnTableLoaded();
            creditMgr.InitInfo();
            creditMgr.RegisterPanels();
            // This comes after creditMgr.RegisterPanels, so any id that both register keeps the
            // path given here.
            RegisterPanels();

            TSingleton<AdsMgr>.S.Init(new SDKConfig(), new DspAdsConfig());
            TTEvtAdapter ttAdapter = new TTEvtAdapter();
            ttAdapter.Init(new SDKConfig(), null);
            TMonoSingleton<DataAnalysisMgr>.S.AddAdapter(ttAdapter);
            TMonoSingleton<DataAnalysisMgr>.S.AddAdapter(AbstractSDKAdapter.Create(new SDKConfig(), new RangersSdkConfig()) as IDataAnalysisAdapter);

            RichOXMgr richOX = TSingleton<RichOXMgr>.S;
            // Each manager gets its float and dialog handlers from RichOXMgr by scene key.
            TSingleton<OXCCLMgr>.S.Init(richOX.GetSceneHandler(OXSceneKey.ccl_float), richOX.GetSceneHandler(OXSceneKey.ccl_dialog));
            TSingleton<OXSignMgr>.S.Init(richOX.GetSceneHandler(OXSceneKey.sign_float), richOX.GetSceneHandler(OXSceneKey.sign_dialog),
                richOX.GetSceneHandler(OXSceneKey.sign_native));
            TSingleton<FloatBXMgr>.S.Init();
            TSingleton<CreditSignMgr>.S.Init();
            TSingleton<AutoClearMgr>.S.Init();
            TSingleton<XiaomanMgr>.S.Init();
            TSingleton<DorneZoInsightMgr>.S.Init();
            new SplashWCHandler().Init();

            // Runs only after every manager and listener above has been initialised.
            creditMgr.Init();
            TMonoSingleton<UIMgr>.S.OpenPanel(UIID.MainGamePanel);
        }

        /// <summary>
        /// The game's own panels (UIID, EngineUI) with their views under Resources.
        /// </summary>
        public static void RegisterPanels()
        {
            // UIMgr caches one instance per id, so two ids with the same path get separate
            // instances, as with the tool panel below.
            UIDataTable.AddPanelData(UIID.MainGamePanel, null, "Game/MainGamePanel");
            UIDataTable.AddPanelData(UIID.CubeModeGamePanel, null, "Game/CubeModeGamePanel");
            UIDataTable.AddPanelData(UIID.CubeModePausePanel, null, "Game/CubeModePausePanel");
            UIDataTable.AddPanelData(UIID.CubeModeRevivePanel, null, "Game/CubeModeRevivePanel");
            UIDataTable.AddPanelData(UIID.CubeModeOverPanel, null, "Game/CubeModeGameOverPanel");
            UIDataTable.AddPanelData(UIID.CubeModeGameFinishPanel, null, "Game/CubeModeGameFinishPanel");
            UIDataTable.AddPanelData(UIID.CubeModeBombPanel, null, "Game/CubeModeBombPanel");
            UIDataTable.AddPanelData(UIID.CubeModeToolPanel, null, "Game/CubeModeToolPanel");
            // The change tool's refill offer (arg 1) is the tool panel.
            UIDataTable.AddPanelData(UIID.CubeModeTipsPanel, null, "Game/CubeModeToolPanel");
            UIDataTable.AddPanelData(UIID.ClassicModeGamePanel, null, "Game/ClassicModeGamePanel");
            UIDataTable.AddPanelData(UIID.RealNameGetRewardPanel, null, "RealName/RealNameGetRewardPanel");
            UIDataTable.AddPanelData(UIID.RealNameRewardShowPanel, null, "RealName/RealNameRewardShowPanel");
            // EngineUI ids go through the same int conversion as UIID ids, so both share one key
            // space in UIDataTable.
            UIDataTable.AddPanelData(EngineUI.RealNameCommitPanel, null, "RealName/RealNameCommitPanel");
            UIDataTable.AddPanelData(EngineUI.RealNameRewardCommitPanel, null, "RealName/RealNameRewardCommitPanel");
            UIDataTable.AddPanelData(UIID.CreditAchievementPanel, null, "CreditPanels_Common/CreditAchievementPanel/CreditAchievementPanel");
            UIDataTable.AddPanelData(UIID.CreditMixAdDisplayPanel, null, "CreditPanels_Common/CreditMixAdDisplayPanel/CreditMixAdDisplayPanel");
            // The claim buttons beside the balance open the withdraw screens.
            UIDataTable.AddPanelData(UIID.BonusGamePanel, null, "CreditPanels_Common/CreditWithdrawPanel/CreditAdWithdrawPanel");
            // Shares the withdraw folder with the entry above but loads a different view.
            UIDataTable.AddPanelData(UIID.CubeModePropertyInfoPanel, null, "CreditPanels_Common/CreditWithdrawPanel/CreditWithdrawPanel");
            // The first-water pop of the orchard.
            UIDataTable.AddPanelData(UIID.OrchardGuidePanel, null, "GamePanels/FruitFirstPopPanel");
        }
    }
}
