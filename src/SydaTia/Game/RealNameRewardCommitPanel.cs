/*
 * Lets the player bind a wechat account and then claim the real-name reward once. On open it
 * refreshes the bind display and listens for the credit user-info event to refresh again. It also
 * logs a panel-shown analytics event only the first time, using a PlayerPrefs flag. The bind
 * button runs whatever m_BindAction holds. Claiming checks the bind, then the real-name state,
 * then a stored claimed flag before it submits a withdraw request.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixberex;
using System;
using SydaTia.Game;

namespace SydaTia.Game
{
    public class RealNameRewardCommitPanel : AbstractPanel
    {
        [SerializeField] private Text m_WechatNameText;
        [SerializeField] private Button m_WechatBindBtn;
        [SerializeField] private Button m_GetRewardBtn;
        [SerializeField] private Button m_CancelBtn;

        /// <summary>
        /// This is null when the account is already bound, and the ?. in the click handler then
        /// makes the bind button do nothing.
        /// </summary>
        private Action m_BindAction;
        protected override void OnUIInit()
        {
            base.OnUIInit();

            m_WechatBindBtn.onClick.AddListener(() => {
                m_BindAction?.Invoke();
            });
            m_GetRewardBtn.onClick.AddListener(() => {
                TryToGetReward();
            });
            m_CancelBtn.onClick.AddListener(() => {
                CloseSelfPanel();
            });
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            RefreshWechatBindState();

            // A bind that completes while the panel is open updates the name text through
            // HandleEvent.
            RegisterEvent(CreditEventID.OnCreditUserInfoFetched, HandleEvent);
            // The flag is set to 1 after the first event, so later opens skip the analytics call.
            if (PlayerPrefs.GetInt("RealName_PanelShow_BindWechat",0)<1)
            {
                TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("RealName_panelShow", "BindWeChat");
                PlayerPrefs.SetInt("RealName_PanelShow_BindWechat", 1);
            }
        }

        protected override void OnClose()
        {
            base.OnClose();
        }

        void HandleEvent(int id, params object[] param)
        {
            CreditEventID cid = (CreditEventID)id;
            switch (cid)
            {
                case CreditEventID.OnCreditUserInfoFetched:
                    RefreshWechatBindState();
                    break;
            }
        }

        void RefreshWechatBindState()
        {
            // Binding is judged by a non-empty wechatId, and the shown name then comes from
            // nickname.
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.wechatId))
            {
                m_WechatNameText.text = "未绑定";
                m_BindAction = () => {
                    TMonoSingleton<CreditMgr>.S.DoBindWechat();
                };
                m_WechatBindBtn.gameObject.SetActive(true);
            }
            else
            {
                m_WechatNameText.text = DataClassHandler<CreditLocalData>.data.nickname;
                m_BindAction = null;
                m_WechatBindBtn.gameObject.SetActive(false);
            }
        }

        void TryToGetReward()
        {
            // The checks stop at the first failure, so an unbound player is told to bind even when
            // also unverified.
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.wechatId))
            {
                TSingleton<FloatMessage>.S.ShowMsg("您还没有绑定微信");
                return;
            }
            else if (TSingleton<RealNameMgr>.S.GetRealNameState == RealNameHelper.RealNameAgeType.None)
            {
                TSingleton<FloatMessage>.S.ShowMsg("您还没有实名认证");
                return;
            }
            else if(PlayerPrefs.GetInt("real_name_reward_get", 0) > 0)
            {
                TSingleton<FloatMessage>.S.ShowMsg("您已经领取过实名认证奖励");
                return;
            }
            else
            {
                TSingleton<CreditServerMgr>.S.WithdrawRequest_WXPay("real_name_mission", Application.productName, "实名认证：" + DataClassHandler<CreditLocalData>.data.userId);
                // The claimed flag is set right after the request is issued, so a later tap or
                // reopen is refused by the check above.
                PlayerPrefs.SetInt("real_name_reward_get", 1);
                TSingleton<FloatMessage>.S.ShowMsg("提现申请已经提交");
                // Listeners learn of the claim through this engine event before the panel closes.
                TSingleton<EventSystem>.S.Send<EngineEventID>(EngineEventID.OnRealNameRewardGet);
                CloseSelfPanel();
            }
        }
    }
}
