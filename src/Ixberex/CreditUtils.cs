namespace Ixberex
{
    public static class CreditUtils
    {
        /// <summary>
        /// The server's id of a daily mission. Daily missions keep the table's id on the server, so
        /// the staged id is the origin id.
        /// </summary>
        public static string GetStagedMissionId(string originId)
        {
            return originId;
        }

        public static string GetOriginMissionId(string stagedId)
        {
            return stagedId;
        }
    }

    /// <summary>
    /// Checks run on OnCreditTaskTrigger; the value travels by name.
    /// </summary>
    public enum CreditTaskType
    {
        CheckSign,
        CheckActAdShow,
        CheckMaxLvlUp,
    }
}
