namespace Ixberex
{
    /// <summary>
    /// Checks game parameters against credit rules; a game registers one with CreditTaskMgr.
    /// </summary>
    public abstract class CreditGameParamValidator
    {
        public abstract bool IsLevelReportEvt(int level);

        /// <summary>
        /// True when the mission reply was handled here and the default handling is skipped.
        /// </summary>
        public abstract bool HandleGameItemMission(CreditHttpPortData.Mission_Submit.SubData data);
    }
}
