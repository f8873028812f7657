using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// Withdraw options tied to a condition table (watch ads, check in, fake draw) get one; the
    /// checks are the condition row's.
    /// </summary>
    public class WithdrawConditionHandler
    {
        private CreditWithdrawConditionItemBase m_ConditionItem;

        /// <summary>
        /// Null when the mission id belongs to none of the condition tables.
        /// </summary>
        public static WithdrawConditionHandler WithdrawConditionHandlerSelector(string missionId)
        {
            if (TDConditionTable.GetWatchAdCondition().GetMissionId(0) == missionId ||
                TDConditionTable.GetActiveCondition().CheckHasMissionId(missionId) ||
                TDConditionTable.GetFakeDrawCondition().CheckHasMissionId(missionId))
            {
                return new WithdrawConditionHandler();
            }
            return null;
        }

        public void SetConditionItem(CreditWithdrawItem item, CreditWithdrawConditionItemBase conditionItem)
        {
            m_ConditionItem = conditionItem;
            m_ConditionItem.RefreshItem(item);
        }

        public bool IsConditionItem()
        {
            return m_ConditionItem.IsConditionItem();
        }

        public bool MissionComplete()
        {
            return m_ConditionItem.MissionComplete();
        }
    }
}
