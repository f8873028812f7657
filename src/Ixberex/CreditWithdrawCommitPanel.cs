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

        protected override void OnUIInit()
        {
            m_ConfirmBtn.onClick.AddListener(OnClickConfirm);
            m_CloseBtn.onClick.AddListener(CloseSelfPanel);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            m_WithdrawId = args[0].ToString();
            CreditWithdrawItemData item = Mission();
            double money = item != null ? item.cash : Task().money;
            m_MoneyText.text = string.Format("{0}元", money);
        }

        private CreditWithdrawItemData Mission()
        {
            return DataClassHandler<CreditLocalData>.data.withdrawData.lstItems.Find(p => p.missionId == m_WithdrawId);
        }

        private RichOXMgr.WithdrawTask Task()
        {
            return TSingleton<RichOXMgr>.S.GetWithdrawTasks().FirstOrDefault(t => t.id == m_WithdrawId);
        }

        private void OnClickConfirm()
        {
            if (Mission() != null)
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
