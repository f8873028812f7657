/*
 * Game-over panel that offers restart, a return home and a sound toggle, and logs a fail event
 * each time it opens. Restart clears the saved last-play data, restarts play and then hides the
 * panel. Home hides the panel and calls the home entry. The two sound buttons mirror each other,
 * and each shows only the button that matches the new state.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class CubeModeGameOverPanel : AdMixViewPanel
    {
        [SerializeField]
        private Text m_TitleText;

        [SerializeField]
        private Text m_ScoreText;

        [SerializeField]
        private Button m_RestartBtn;

        [SerializeField]
        private Button m_HomeBtn;

        [SerializeField]
        private Button m_SoundOnBtn;

        [SerializeField]
        private Button m_SoundOffBtn;
        protected override void OnUIInit()
        {
            base.OnUIInit();
            this.m_RestartBtn.onClick.AddListener(delegate
            {
                AudioMgr.S.PlaySoundShoot("default_Btn");
                GameDataMgr.S.GetCubeModeData().ClearLastPlayData();
                CubeGameProgressMgr.S.ReStartPlay();
                HideSelfWithAnim();
            });
            // The click sound plays before sound is switched off. Sound and music are turned off
            // together, and the two visibility lines then show the off button and hide this one.
            this.m_SoundOnBtn.onClick.AddListener(delegate
            {
                AudioMgr.S.PlaySoundShoot("default_Btn");
                AudioMgr.S.isSoundEnable = false;
                AudioMgr.S.isMusicEnable = false;
                this.m_SoundOnBtn.gameObject.SetActive(AudioMgr.S.isSoundEnable);
                this.m_SoundOffBtn.gameObject.SetActive(!AudioMgr.S.isSoundEnable);
            });
            // Mirror of the handler above: it turns sound and music back on, then shows the on
            // button and hides this one.
            this.m_SoundOffBtn.onClick.AddListener(delegate
            {
                AudioMgr.S.PlaySoundShoot("default_Btn");
                AudioMgr.S.isSoundEnable = true;
                AudioMgr.S.isMusicEnable = true;
                this.m_SoundOnBtn.gameObject.SetActive(AudioMgr.S.isSoundEnable);
                this.m_SoundOffBtn.gameObject.SetActive(!AudioMgr.S.isSoundEnable);
            });
            this.m_HomeBtn.onClick.AddListener(delegate
            {
                AudioMgr.S.PlaySoundShoot("default_Btn");
                HideSelfWithAnim();
                GameWorldMgr.S.OnEnterHome();
            });
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            DataAnalysisMgr.S.CustomEvent("Fail", "PutMatch");
        }


        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
        }
    }
}
