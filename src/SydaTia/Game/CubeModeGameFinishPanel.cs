/*
 * Shown when a level is finished. On open it writes the current score and a fixed percentage of 20
 * into the description text. Both the continue and close buttons hide the panel and start the next
 * level.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class CubeModeGameFinishPanel : AdMixViewPanel
    {
        [SerializeField]
        private Text m_DescribeText;

        [SerializeField]
        private Button m_ContinueBtn;

        [SerializeField]
        private Button m_CloseBtn;
        protected override void OnUIInit()
        {
            base.OnUIInit();
            this.m_ContinueBtn.onClick.AddListener(delegate
            {
                HideSelfWithAnim();
                CubeGameProgressMgr.S.StartNextLevel();
            });
            this.m_CloseBtn.onClick.AddListener(delegate
            {
                HideSelfWithAnim();
                CubeGameProgressMgr.S.StartNextLevel();
            });
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);

            // The score is read only at open time, so later score changes do not update this text.
            int score = CubeGameProgressMgr.S.Score;
            int percent = 20;
            this.m_DescribeText.text = string.Format("本次挑战获得{0}分，超越了{1}%的用户", score, percent);
        }
    }
}
