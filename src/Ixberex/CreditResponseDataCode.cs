namespace Ixberex
{
    /// <summary>
    /// Non-zero reply codes of the credit backend; 0 is success. -306..-301 are the withdraw
    /// refusals whose message is shown to the player as it is.
    /// </summary>
    public enum CreditResponseDataCode
    {
        CODE_DEVICE_ID_IS_CANCELED = -101,
        CODE_OLD_APP_VERSION = -102,
        CODE_USER_NOT_EXISTS = -103,
        CODE_PARAMS_INVALID = -104,

        CODE_MISSION_NOT_EXISTS = -201,
        CODE_MISSION_DAILY_COUNT = -202,
        CODE_MISSION_GLOBAL_COUNT = -203,
        CODE_MISSION_BONUS_MAX = -204,
        CODE_MISSION_RECORD_NOT_EXISTS = -205,

        CODE_COIN_NOT_ENOUGH = -301,
        CODE_WITHDRAW_LIMIT = -302,
        CODE_WITHDRAW_NO_WECHAT = -303,

        CODE_RANKING_LIST_NOT_EXISTS = -401,
        CODE_RANKING_REPORT_EXIST = -402,

        CODE_INVITEE_NO_WECHAT = -501,
        CODE_INVITE_CODE_INVALID = -502,
        CODE_INVITE_ALREADY_BOUND = -503,
    }
}
