/*
 * Confirms placing a bomb on a cube. The cube index arrives as the first panel-open argument. The
 * ad button hides the panel, logs an item-use event and shows a full-screen ad, and the bomb is
 * applied only from the ad's callback. The close button just hides the panel.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class CubeModeBombPanel : AdMixViewPanel
    {
        [SerializeField]
        private Button m_CloseBtn;

        [SerializeField]
        private Button m_AdBtn;

        /// <summary>
        /// Read when the ad callback runs, not when the button is clicked, so it holds whatever
        /// index the latest open stored; an open without arguments keeps the previous value.
        /// </summary>
        private int m_BombIndex;
        protected override void OnUIInit()
        {
            base.OnUIInit();
            this.m_CloseBtn.onClick.AddListener(delegate
            {
                AudioMgr.S.PlaySoundShoot("default_Btn");
                base.HideSelfWithAnim();
            });
            this.m_AdBtn.onClick.AddListener(delegate
            {
                AudioMgr.S.PlaySoundShoot("default_Btn");
                base.HideSelfWithAnim();
                DataAnalysisMgr.S.CustomEvent("UseItem", "PutBomb");
                AdHelper.S.ShowMixFullScreen("FullscreenMixViewReward", delegate {
                    CubeGameProgressMgr.S.OnUsingBombAtCube(m_BombIndex);
                });
            });
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            if (args.Length != 0)
            {
                m_BombIndex = (int)args[0];
            }
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();

        }

    }
}
