using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    /// <summary>
    /// Confirm step of a withdrawal. args[0] is the option's id: a withdraw mission, paid through
    /// WeChat, or a RichOX 元宝 task.
    /// </summary>
    public class CreditWithdrawCommitPanel : AbstractPanel
    {
        [SerializeField]
        private Text m_MoneyText;

        [SerializeField]
        private Button m_ConfirmBtn;

        [SerializeField]
        private Button m_CloseBtn;

        private string m_WithdrawId;

        // The withdraw mission of that id; null for a 元宝 task.
        private CreditWithdrawItemData m_Mission;

        protected override void OnUIInit()
        {
            m_ConfirmBtn.onClick.AddListener(OnClickConfirm);
            m_CloseBtn.onClick.AddListener(CloseSelfPanel);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            m_WithdrawId = args[0].ToString();
            m_Mission = DataClassHandler<CreditLocalData>.data.withdrawData.lstItems.Find(p => p.missionId == m_WithdrawId);
            double money = m_Mission != null ? m_Mission.cash : TSingleton<RichOXMgr>.S.GetWithdrawTasks().First(t => t.id == m_WithdrawId).money;
            m_MoneyText.text = string.Format("{0}元", money);
        }

        private void OnClickConfirm()
        {
            if (m_Mission != null)
            {
                TSingleton<CreditServerMgr>.S.WithdrawRequest_WXPay(m_WithdrawId,
                    Application.productName, "提现活动_" + DataClassHandler<CreditLocalData>.data.userId);
            }
            else
            {
                TSingleton<RichOXMgr>.S.ExtremeWithdraw(m_WithdrawId, null);
            }
            CloseSelfPanel();
        }
    }
}
