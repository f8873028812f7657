/*
 * Prompts for real-name verification and shows one of two buttons depending on whether the player
 * already has a real-name state. With state None, the confirm button opens the commit panel.
 * Otherwise the get-reward button opens the reward commit panel. The close button just closes this
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixberex;

namespace SydaTia.Game
{
    public class RealNameGetRewardPanel : AbstractPanel
    {
        [SerializeField] private Button m_ConfirmBtn;
        [SerializeField] private Button m_GetRewardBtn;
        [SerializeField] private Button m_CloseBtn;
        
        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_ConfirmBtn.onClick.AddListener(() => {
                TMonoSingleton<UIMgr>.S.OpenTopPanel<EngineUI>(EngineUI.RealNameCommitPanel);
            });
            m_GetRewardBtn.onClick.AddListener(() => {
                TMonoSingleton<UIMgr>.S.OpenTopPanel<EngineUI>(EngineUI.RealNameRewardCommitPanel);
            });
            m_CloseBtn.onClick.AddListener(() => {
                CloseSelfPanel();
            });
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            // The choice is made on every open, so reopening after verification switches which
            // button is visible.
            if(TSingleton<RealNameMgr>.S.GetRealNameState==RealNameHelper.RealNameAgeType.None)
            {
                m_ConfirmBtn.gameObject.SetActive(true);
                m_GetRewardBtn.gameObject.SetActive(false);
            }
            else
            {
                m_ConfirmBtn.gameObject.SetActive(false);
                m_GetRewardBtn.gameObject.SetActive(true);
            }
        }

        protected override void OnClose()
        {
            base.OnClose();
        }
    }
}
