/*
 * Keeps which game mode was started last, so that going home knows whether to save. Each play
 * method records its mode, prepares that mode's manager and then opens its game panel. OnEnterHome
 * saves cube progress only for cube mode, resets the mode to None, closes both game panels whether
 * or not they are open, and opens the main panel.
 */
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
            // This test must come before the reset to None below, or the cube save would never
            // run.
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
