using Ixberex;

namespace SydaTia.Game
{
    public enum GamePlayMode
    {
        None,
        ClassicMode,
        CubeMode,
    }

    /// <summary>
    /// Starts a game mode with its game panel, or takes the player back to the home screen.
    /// </summary>
    public class GameWorldMgr : TSingleton<GameWorldMgr>
    {
        private GamePlayMode m_GamePlayMode = GamePlayMode.None;

        /// <summary>
        /// Registers the game's panels with their views under Resources.
        /// </summary>
        public void RegisterPanels()
        {
            UIDataTable.AddPanelData(UIID.MainGamePanel, null, "Game/MainGamePanel");
            UIDataTable.AddPanelData(UIID.CubeModeGamePanel, null, "Game/CubeModeGamePanel");
            UIDataTable.AddPanelData(UIID.CubeModePausePanel, null, "Game/CubeModePausePanel");
            UIDataTable.AddPanelData(UIID.CubeModeRevivePanel, null, "Game/CubeModeRevivePanel");
            UIDataTable.AddPanelData(UIID.CubeModeOverPanel, null, "Game/CubeModeGameOverPanel");
            UIDataTable.AddPanelData(UIID.CubeModeGameFinishPanel, null, "Game/CubeModeGameFinishPanel");
            UIDataTable.AddPanelData(UIID.CubeModeBombPanel, null, "Game/CubeModeBombPanel");
            UIDataTable.AddPanelData(UIID.CubeModeToolPanel, null, "Game/CubeModeToolPanel");
            UIDataTable.AddPanelData(UIID.ClassicModeGamePanel, null, "Game/ClassicModeGamePanel");
        }

        public void PlayClassicMode()
        {
            m_GamePlayMode = GamePlayMode.ClassicMode;
            TMonoSingleton<ClassicModeMgr>.S.Restart();
            TMonoSingleton<UIMgr>.S.OpenPanel(UIID.ClassicModeGamePanel);
        }

        public void PlayCubeMode()
        {
            m_GamePlayMode = GamePlayMode.CubeMode;
            // Resumes the play kept from the last visit, if any.
            TMonoSingleton<CubeGameProgressMgr>.S.ReStartPlay();
            TMonoSingleton<UIMgr>.S.OpenPanel(UIID.CubeModeGamePanel);
        }

        public void OnEnterHome()
        {
            if (m_GamePlayMode == GamePlayMode.CubeMode)
            {
                TMonoSingleton<CubeGameProgressMgr>.S.SaveLastPlay();
            }
            m_GamePlayMode = GamePlayMode.None;
            ClosePanel(UIID.CubeModeGamePanel);
            ClosePanel(UIID.ClassicModeGamePanel);
            TMonoSingleton<UIMgr>.S.OpenPanel(UIID.MainGamePanel);
        }

        private void ClosePanel(UIID id)
        {
            AbstractPanel panel = TMonoSingleton<UIMgr>.S.FindPanel(id);
            if (panel != null)
            {
                panel.CloseSelfPanel();
            }
        }
    }
}
