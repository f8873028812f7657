/*
 * Holds the int keys used by EventSystem and the UI ids. Each enum sets only its first member, and
 * C# numbers the rest upward by one, so EventID runs 1000001, 1000002 and so on. Because each enum
 * starts a new million (events) or a new hundred thousand (UI), the ranges stay apart while no
 * enum grows past that span. BackKeyCodeResult is a small enum of its own that starts at 0.
 */
namespace Ixberex
{
    // All event ids share one key space: each enum has its own range.

    public enum EventID
    {
        OnAddCubeModeScore = 1000001,
        /// <summary>
        /// OnShowToolTips is 1000002. Inserting a member anywhere above the end shifts every later
        /// value, which matters to any handler that matches on the raw int.
        /// </summary>
        OnShowToolTips,
        OnHammerToolCountChange,
        OnChangeToolCountChange,
        OnAddLevel,
        OnLevelFinishAdShow,
        OnRedpackGet,
        OnShowDrawAd,
        OnAddCoinNum,
        OnSignSceneLoaded,
        OnWaterValueChange,
        OnAutoRemoteFetched,
        OnAutoAbSet,
        OnXiaomanFetched,
        OnXiaomanIconFetched,
    }

    public enum SDKEventID
    {
        /// <summary>
        /// This starts a new million, so an SDK id sent through EventSystem never lands on the same
        /// int as an EventID.
        /// </summary>
        OnLibraABAllFetch = 2000001,
        OnSignFloatLoaded,
        OnMixViewViewClicked,
        OnFullMixViewClosed,
    }

    public enum EngineEventID
    {
        OnRealNameRewardGet = 3000001,
    }

    public enum CreditEventID
    {
        /// <summary>
        /// OnCreditUserInfoFetched is 4000002 and OnActValueChanged is 4000028. Reordering these
        /// changes the ints that handlers receive.
        /// </summary>
        OnCreditPtUpdate = 4000001,
        OnCreditUserInfoFetched,
        OnCreditTaskRewardGet,
        OnWechatShareFetch,
        OnCreditTaskTrigger,
        OnCreditServerError,
        OnCreditRequestTimeout,
        OnCreditMissionCompletionQueried,
        OnCreditMissionVerified,
        OnCreditMissionInfoFetched,
        OnCreditMissionDoubled,
        OnCreditWithdrawProgressed,
        OnCreditWithdrawError,
        OnCreditWithdrawInfoFetched,
        OnCreditInviteAward,
        OnCreditInviteInfoFetched,
        OnCreditTongInfoFetched,
        OnCreditRemoteConfFetched_CoinDamp,
        OnCreditRemoteConfFetched_Ranking,
        OnCreditDoSign,
        OnCreditAchievementChecked,
        OnCreditSettingBack,
        OnCreditGetPropClosed,
        OnOfflineBack,
        OnBxRemoteFetched,
        OnBxStart,
        OnJackPotActDone,
        OnActValueChanged,
    }

    public enum OXEventID
    {
        OnUserAssetInfoUpdate = 5000001,
        OnNormalStrategyFetched,
    }

    // All ui ids share one key space as well.

    public enum UIID
    {
        /// <summary>
        /// MainGamePanel is 100001 and GetBonusPanel is 100019, well below CreditUI's start at
        /// 200001.
        /// </summary>
        MainGamePanel = 100001,
        ClassicModeGamePanel,
        CubeModeGamePanel,
        CubeModePausePanel,
        CubeModeOverPanel,
        CubeModeToolPanel,
        CubeModeRevivePanel,
        CubeModeGameFinishPanel,
        CubeModeBombPanel,
        CubeModePropertyInfoPanel,
        CubeModeTipsPanel,
        OrchardGuidePanel,
        RealNameGetRewardPanel,
        RealNameRewardShowPanel,
        CreditAchievementPanel,
        CreditMixAdDisplayPanel,
        BonusGamePanel,
        BonusPanel_Toast,
        GetBonusPanel,
    }

    public enum CreditUI
    {
        /// <summary>
        /// CreditActiveSignPanel ends this range at 200037, leaving the rest of the span below
        /// EngineUI's 300001 free.
        /// </summary>
        CreditLoginPanel = 200001,
        CreditInviteRecordPanel,
        WithDrawRecordPanel,
        CreditFakeDrawTipPanel,
        CreditFakeDrawFinishPanel,
        CreditTongInfoPanel,
        TongDialogPanel,
        MultiRewardPanel,
        SavePotPanel,
        CreditDrawPanel,
        CreditBreakEggPanel,
        CreditServerConnectPanel,
        CreditInvitationPanel,
        CreditGetInvitationPanel,
        CreditPopPrizePanel,
        CreditCommonPopPanel,
        CreditJackpotPanel,
        CreditJackpotPopPanel,
        CreditPrizeAddressPanel,
        CreditNewWithdrawPanel,
        CreditWithdrawPanel,
        CreditWithdrawConfirmPanel,
        CreditPopRecordPanel,
        CreditWithdrawCommitPanel,
        CreditTaskPanel,
        CreditSignPanel,
        CreditPrivacyPanel,
        CreditLogoutPanel,
        CreditRankPanel,
        CreditCodeRewardPopPanel,
        CreditSubscribePanel,
        CreditJDDownLoadPanel,
        NewInfoPanel,
        GetPropertyPanel,
        GuidePropertyPanel,
        CreditTopEntryPanel,
        CreditActiveSignPanel,
    }

    public enum EngineUI
    {
        MaskPanel = 300001,
        RealNameCommitPanel,
        RealNameRewardCommitPanel,
        RealNameSkipPanel,
        RealNameChildProtectedPanel,
    }

    /// <summary>
    /// What a panel did with the back key.
    /// </summary>
    public enum BackKeyCodeResult
    {
        /// <summary>
        /// IGNORE is 0, the enum's default value, so an unset result reads as IGNORE.
        /// </summary>
        IGNORE,
        PROCESS_AND_BLOCK,
    }
}
