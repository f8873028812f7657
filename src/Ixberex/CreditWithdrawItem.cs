using System;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    public enum WithdrawItemType
    {
        REWARD,
        INGOT,
    }

    /// <summary>
    /// What a withdraw item shows and checks; Refresh re-reads the live state.
    /// </summary>
    public abstract class CreditDrawItemData
    {
        public WithdrawItemType drawType;
        public string withdrawId;
        public double withdrawNeed;
        public double withdrawMoney;
        public int withdrawFrequency;
        // Left withdrawals: 0 = the once-only amount is taken, below 0 = no limit.
        public int withdrawLeftCount = -1;
        public bool canWithdraw;

        public abstract void Refresh();
    }

    /// <summary>
    /// A fission (red-packet coin) withdraw option; the need is in GetCoins() units.
    /// </summary>
    public class FissionDrawItemData : CreditDrawItemData
    {
        private CreditWithdrawItemData m_Item;

        public void Init(CreditWithdrawItemData item)
        {
            m_Item = item;
            drawType = WithdrawItemType.REWARD;
            withdrawId = item.missionId;
            withdrawMoney = item.cash;
            withdrawFrequency = item.limit;
            Refresh();
        }

        public override void Refresh()
        {
            CreditLocalData localData = DataClassHandler<CreditLocalData>.data;
            withdrawNeed = m_Item.needPt;
            withdrawLeftCount = m_Item.limit > 0 ? Math.Max(0, m_Item.limit - localData.withdrawData.GetMissionWithDrawCount(m_Item.missionId)) : -1;
            int inviteNeed = TSingleton<CreditRemoteConfMgr>.S.invitationHandler.inviteCountNeed;
            bool invited = inviteNeed <= 0 || TSingleton<CreditTongMgr>.S.tongInfo.tong.verified_student_count >= inviteNeed;
            canWithdraw = withdrawLeftCount != 0 && localData.GetCoins() >= withdrawNeed && invited;
        }
    }

    /// <summary>
    /// A 元宝 withdraw task; the need is a 元宝 count, the money in yuan.
    /// </summary>
    public class RoxDrawItemData : CreditDrawItemData
    {
        public void Init(RichOXMgr.WithdrawTask task)
        {
            drawType = WithdrawItemType.INGOT;
            withdrawId = task.id;
            withdrawNeed = task.need;
            withdrawMoney = task.money;
            Refresh();
        }

        public override void Refresh()
        {
            canWithdraw = TSingleton<RichOXMgr>.S.GetAssetCount(RichOXMgr.ingotAsset) >= withdrawNeed;
        }
    }

    /// <summary>
    /// A withdraw option on the withdraw screens; a click on its toggle selects it.
    /// </summary>
    public class CreditWithdrawItem : CreditWithdrawItemBase
    {
        [SerializeField]
        private Text m_TxtMoney;

        private CreditDrawItemData m_Data;
        private Action<CreditWithdrawItem> m_OnClick;

        public CreditDrawItemData data
        {
            get { return m_Data; }
        }

        public void SetItemData(CreditDrawItemData itemData, Action<CreditWithdrawItem> onClick)
        {
            m_Data = itemData;
            m_OnClick = onClick;
            Toggle toggle = GetComponentInChildren<Toggle>(true);
            if (toggle != null)
            {
                toggle.onValueChanged.RemoveAllListeners();
                toggle.onValueChanged.AddListener(isOn =>
                {
                    if (isOn)
                    {
                        m_OnClick?.Invoke(this);
                    }
                });
            }
            RefreshItem();
        }

        public void RefreshItem()
        {
            if (m_Data == null)
            {
                return;
            }
            m_Data.Refresh();
            m_TxtMoney.text = string.Format("{0}元", m_Data.withdrawMoney);
        }
    }
}
