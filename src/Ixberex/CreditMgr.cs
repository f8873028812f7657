/*
 * Sets up and runs the game's credit layer. InitInfo creates the local managers and the WeChat
 * share SDK. Init resets daily data, starts the server, task, remote-config and other singletons,
 * registers event handlers and then asks the server for user info. When the user-info event
 * arrives, OnUserInfoFetched requests missions and withdraw data and sets the share text that
 * DoShare sends, which OnFetchedWechatUrlConfig can replace with remote text. RegisterPanels,
 * CombineMetaData and OnTableLoaded plug credit panels and data tables into the host game's UI and
 * table loading, and the Unity focus and quit messages save local credit data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using LitJson;
using UnityEngine;
using Ixberex;
using ThinkingAnalytics;
using SydaTia.Game;
using UnityEngine.SceneManagement;

namespace Ixberex
{
    public class CreditMgr : TMonoSingleton<CreditMgr>
    {
        /// <summary>
        /// Both managers are created only in InitInfo and stay null until it has run.
        /// </summary>
        private CreditLocalInfoMgr m_LocalInfo;
        private CreditJPInfoMgr m_JpInfo;

        public override void OnSingletonInit()
        {
        }

        /// <summary>
        /// 现金池系统：本地数据初始化
        /// </summary>
        public void InitInfo()
        {
            //初始化本地信息管理器
            m_LocalInfo = new CreditLocalInfoMgr();

            //初始化JP任务管理器
            m_JpInfo = new CreditJPInfoMgr();

            TSingleton <WeShareMgr>.S.Init();// McsSDK微信登录初始化
        }
        
        /// <summary>
        /// The order inside matters. Daily resets happen before any credit singleton starts, and
        /// remote config starts before the other manager that follows it. Event handlers are
        /// registered before InitUserInfo, so the user-info and share-config events raised by that
        /// request find their listeners. wechatId and inviterCode may be null and are passed to
        /// InitUserInfo unchanged.
        /// </summary>
        public void Init(string wechatId = null, string inviterCode = null)
        {
            //以获取并确认时间戳的日期作为“新的一天”
            if (CustomExtensions.CheckIsNewDay("Creditest_StartDate") > 0)
            {
                // This check returns an int and only a positive result counts as a new day; zero
                // or a negative value leaves the daily params as they are.
                DataClassHandler<CreditLocalData>.data.ResetDailyParams();
                //每日重置一次，下次再进游戏才弹出红包
                TongDialogPanel.ResetShow();
            }

            // A second day check with its own key and helper resets the draw, ad-reward and invite
            // daily values and zeroes two PlayerPrefs counters.
            if (GameExtensions.CheckIsNewDay("lastday_8888"))
            {
                Log.i("新的一天");
                DataClassHandler<CreditLocalData>.data.activityDrawData.ResetDailyValue();
                DataClassHandler<CreditLocalData>.data.creditAdRewardData.ResetDailyValue();
                DataClassHandler<CreditLocalData>.data.inviteActivityData.ResetDailyValue();
                PlayerPrefs.SetInt("gdt_life_time", 0);
                PlayerPrefs.SetInt("gdt_app_start_count", 0);
            }

            TSingleton<CreditServerMgr>.S.Init();
            TSingleton<CreditTaskMgr>.S.Init();
            
            //远程配置初始化较早，因为服务器事件的注册高于Request回调的先后
            TSingleton<CreditRemoteConfMgr>.S.Init();
            
            TSingleton<CreditTongMgr>.S.Init();
            
            Log.i("CreditMgr inited");

            // These registrations come before InitUserInfo below, so OnUserInfoFetched is already
            // subscribed when the fetch result is raised.
            TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditTaskRewardGet, OnCreditTaskRewardGet);
            TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditUserInfoFetched, OnUserInfoFetched);
            TSingleton<EventSystem>.S.Register(CreditEventID.OnWechatShareFetch, OnFetchedWechatUrlConfig);

            //工具: 方法2: 通过用户id获取用户信息，作为启动接口以获取用户信息
            TSingleton<CreditServerMgr>.S.InitUserInfo(wechatId, inviterCode);

            // Sent last, after the task manager was initialised above, so the sign check reaches
            // an already set-up task system.
            TSingleton <EventSystem>.S.Send(CreditEventID.OnCreditTaskTrigger, CreditTaskType.CheckSign);
        }
        
        /// <summary>
        /// Clears the draw activity when its window is no longer valid. The stored start timestamp
        /// and the server timestamp are both converted to DateTime. If the server time is earlier
        /// than the start, or more whole days than activeDayCountNew have passed, ResetData is
        /// called. An empty start string means no activity, so nothing happens.
        /// </summary>
        private void CheckActiveState()
        {
            string activeTimeString = DataClassHandler<CreditLocalData>.data.activityDrawData.activeStartTime;
            if (!string.IsNullOrEmpty(activeTimeString))
            {
                DateTime startActiveTime = CustomExtensions.GetTimeFromTimestamp(DataClassHandler<CreditLocalData>.data.activityDrawData.activeStartTime);
                DateTime nowTime = CustomExtensions.GetTimeFromTimestamp(TSingleton<CreditServerMgr>.S.ServerTimestamp);
                int activeDayCount = DataClassHandler<CreditLocalData>.data.activityDrawData.activeDayCountNew;
                if (nowTime < startActiveTime)
                {
                    DataClassHandler<CreditLocalData>.data.activityDrawData.ResetData();
                    return;
                }
                // TimeSpan.Days counts whole days only. With activeDayCountNew = 7, a gap of 7
                // days 23 hours gives 7 and keeps the activity, while 8 days gives 8 > 7 and
                // resets it.
                if ((nowTime - startActiveTime).Days > activeDayCount)
                {
                    DataClassHandler<CreditLocalData>.data.activityDrawData.ResetData();
                    return;
                }
                Log.i("active is ready");
            }
        }

        /// <summary>
        /// Runs when the server reports that user info has been fetched. It chains the next
        /// requests (missions, withdraw infos), sets the share text, may check the activity window,
        /// passes the user id to RichOX, and requests a mob id if one is missing.
        /// </summary>
        private void OnUserInfoFetched(int key, params object[] args)
        {
            TSingleton<CreditServerMgr>.S.GetMissionInfo();

            TSingleton<CreditServerMgr>.S.GetWithdrawInfos();
            // If the remote share config has not arrived yet, local language-table text with the
            // invite code and the configured share link is used. Otherwise the remote text is
            // applied again, so the description is formatted with the invite code as it stands
            // after this fetch.
            if (!m_HasSetRemoteSlogan)
            {
                TMonoSingleton<CreditMgr>.S.SetShareSlogan(
                    TDCreditLanguageTable.GetFormat("InviteTitle", DataClassHandler<CreditLocalData>.data.inviteCode),
                    TDCreditLanguageTable.GetFormat("InviteDesc", DataClassHandler<CreditLocalData>.data.inviteCode),
                    CreditHttpConfig.shareLink);
            }
            else
            {
                string title = TSingleton<CreditRemoteConfMgr>.S.creditRcWeChatShareHandler.shareTitle;
                string desc =  TSingleton<CreditRemoteConfMgr>.S.creditRcWeChatShareHandler.shareDesc;
                string link = TSingleton<CreditRemoteConfMgr>.S.creditRcWeChatShareHandler.shareLink;
                
                TMonoSingleton<CreditMgr>.S.SetShareSlogan(
                    title,
                    string.Format(desc,  DataClassHandler<CreditLocalData>.data.inviteCode),
                    link);
            }
            
            // CheckActiveState runs only when this day check on the shared key reports a new day
            // at this point.
            if (GameExtensions.CheckIsNewDay("lastday_8888"))
            {
                CheckActiveState();
            }
            
            TSingleton<RichOXMgr>.S.SetUserId(DataClassHandler<CreditLocalData>.data.userId);

            // A mob id is requested only when none is held yet and a user id exists. The user id
            // is sent under the "uid" key with the "share" tag.
            if(string.IsNullOrEmpty(TMonoSingleton<MobSDKInstance>.S.mobId))
            {
                if(!string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
                {
                    Hashtable hashtable = new Hashtable();
                    hashtable.Add("uid", DataClassHandler<CreditLocalData>.data.userId);
                    TMonoSingleton<MobSDKInstance>.S.FetchMobId(hashtable, "share");
                }
            }
        }

        /// <summary>
        /// Set once the remote WeChat share config has arrived; after that, OnUserInfoFetched uses
        /// the remote text instead of the local text.
        /// </summary>
        private bool m_HasSetRemoteSlogan = false;
        
        /// <summary>
        /// Applies the remote share title, description and link as soon as they arrive. The
        /// description is a format string whose placeholder is filled with the current invite code.
        /// </summary>
        private void OnFetchedWechatUrlConfig(int key, params object[] args)
        {
            m_HasSetRemoteSlogan = true;
            string title = TSingleton<CreditRemoteConfMgr>.S.creditRcWeChatShareHandler.shareTitle;
            string desc =  TSingleton<CreditRemoteConfMgr>.S.creditRcWeChatShareHandler.shareDesc;
            string link = TSingleton<CreditRemoteConfMgr>.S.creditRcWeChatShareHandler.shareLink;
            
            TMonoSingleton<CreditMgr>.S.SetShareSlogan(
                title,
                string.Format(desc, DataClassHandler<CreditLocalData>.data.inviteCode),
                link);
        }

        /// <summary>
        /// Registration depends on the AB mode flag set just before each group. Only the empty NoAB
        /// group runs with the mode off. Every panel after SetABMode(true) is registered with it
        /// on, and the mode is left on when the method returns.
        /// </summary>
        public void RegisterPanels()
        {
            UIDataTable.SetABMode(false);
            RegisterCreditsPanel_NoAB();

            UIDataTable.SetABMode(true);
            RegisterCreditsPanel_Common();
            RegisterCreditsPanel_Extra();

            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditLoginPanel, null, "CreditLoginPanel/CreditLoginPanel");
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditInviteRecordPanel, null,
                "CreditInviteDrawActivityPanel/CreditInviteRecordPanel");
            UIDataTable.AddPanelData<CreditUI>(CreditUI.WithDrawRecordPanel, null,
                "CreditWithdrawPanel/CreditWithdrawRecordPanel");

            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditFakeDrawTipPanel, null,
                "CreditFakeDrawTipPanel/CreditFakeDrawTipPanel");
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditFakeDrawFinishPanel, null,
                "CreditFakeDrawFinishPanel/CreditFakeDrawFinishPanel");
            
            //托关联面板
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditTongInfoPanel,null,"Tong/CreditTongInfoPanel");
            //托交互面板
            UIDataTable.AddPanelData<CreditUI>(CreditUI.TongDialogPanel,null,"Tong/TongDialogPanel");
            //多倍红包
            UIDataTable.AddPanelData<CreditUI>(CreditUI.MultiRewardPanel,null,"GamePanels/MultiRewardPanel/MultiRewardPanel");
            //存钱罐
            UIDataTable.AddPanelData<CreditUI>(CreditUI.SavePotPanel,null,"GamePanels/SavePotPanel/SavePotPanel");
        }

        /// <summary>
        /// Returns a new array with the host game's tables first and the 13 credit tables after
        /// them; origin itself is not modified.
        /// </summary>
        public TDTableMetaData[] CombineMetaData(TDTableMetaData[] origin)
        {
            TDTableMetaData[] credit =
            {
                TDCreditAchievementTable.metaData,
                TDCreditConstTable.metaData,
                TDCreditWheelTable.metaData,
                TDCreditWithdrawTable.metaData,
                TDCreditTaskTable.metaData,
                TDCreditSignTable.metaData,
                TDCreditJackpotItemTable.metaData,
                TDCreditDrawRuleTable.metaData,
                TDCreditJPTaskTable.metaData,
                TDCreditPrizeTable.metaData,
                TDCreditLanguageTable.GetLanguageMetaData(),
                TDCreditNotificatorTable.metaData,
                TDConditionTable.metaData,
            };

            // For example, 5 origin entries plus the 13 credit entries give 18 slots. The origin
            // entries fill indexes 0–4 and the credit entries fill 5–17.
            TDTableMetaData[] combined = new TDTableMetaData[origin.Length + credit.Length];
            origin.CopyTo(combined, 0);
            credit.CopyTo(combined, origin.Length);

            return combined;
        }

        /// <summary>
        /// Builds lookup data from the loaded table rows, so it must run after the tables listed in
        /// CombineMetaData have been loaded.
        /// </summary>
        public void OnTableLoaded()
        {
            TDCreditConstTable.InitConst();
            TDCreditAchievementTable.InitAchievementServerDict();
            TDCreditTaskTable.InitTaskServerDict();
            TDCreditSignTable.InitServerDict();
            TDCreditJPTaskTable.InitJPTaskServerDict();
            TDCreditJackpotItemTable.InitServerDict();
        }

        public void ShowEntryUI()
        {
            TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.CreditTopEntryPanel);
        }

        /// <summary>
        /// Text and link used by DoShare. They stay empty until SetShareSlogan is first called from
        /// one of the event handlers above.
        /// </summary>
        private string m_ShareTitle = "";
        private string m_ShareDesc = "";
        private string m_ShareUrl = "";

        public void SetShareSlogan(string title, string desc, string url)
        {
            this.m_ShareTitle = title;
            this.m_ShareDesc = desc;
            this.m_ShareUrl = url;
        }

        /// <summary>
        /// Shares whatever slogan was last set, which may still be empty strings. The share bonus
        /// is applied right after the share call, without waiting for any result.
        /// </summary>
        public void DoShare()
        {
            //url，标题，描述
            TSingleton <WeShareMgr>.S.ShareWebPage(ShareType.WeChat,SharePlace.Session, m_ShareUrl, m_ShareTitle, m_ShareDesc, WeShareMgr.S.GetResIdFromName("app_icon"));//Mcssdk分享
            //微信分享获得的奖励
            DataClassHandler<CreditLocalData>.data.DoShareBonus();
        }

        /// <summary>
        /// 本地添加积分
        /// 当服务器未连接时，代替服务器计算
        /// </summary>
        /// <param name="count"></param>
        public void AddCreditsToken(BigInteger count)
        {
            DataClassHandler<CreditLocalData>.data.AddPtCount(count);
        }

        ///接收任务本地完成事件
        private void OnCreditTaskRewardGet(int key, params object[] args)
        {
            // An event with no arguments carries no task id, so nothing is submitted.
            if (args == null || args.Length == 0)
            {
                return;
            }

            string taskId = args[0].ToString();

            // Daily task ids are converted to their staged mission id before submission. Ids that
            // also contain "act_" are exempt, so an id like "act_daily_x" is submitted unchanged.
            if (taskId.Contains("daily") && !taskId.Contains("act_"))
            {
                taskId = CreditUtils.GetStagedMissionId(taskId);
            }
            
            // The reward is not granted here; only the server is asked to record the mission.
            TSingleton<CreditServerMgr>.S.MissionSubmit(taskId, 0, 0);
        }

        #region 面板注册

        private void RegisterCreditsPanel_NoAB()
        {
        }

        private void RegisterCreditsPanel_Common()
        {
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditDrawPanel, null, "CreditPanels_Common/CreditDrawPanel/CreditDrawPanel");
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditBreakEggPanel, null, "CreditPanels_Common/CreditBreakEggPanel/CreditBreakEggPanel");
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditServerConnectPanel, null, "CreditPanels_Common/CreditServerConnectPanel/CreditServerConnectPanel");
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditInvitationPanel, null, "CreditPanels_Common/CreditInvitationPanel/CreditInvitationPanel");
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditGetInvitationPanel, null,
                "CreditPanels_Common/CreditGetInvitationPanel/CreditGetInvitationPanel");
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditPopPrizePanel, null,
                "CreditPanels_Common/CreditPopPrizePanel/CreditPopPrizePanel");
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditCommonPopPanel, null,
                "CreditPanels_Common/CreditCommonPopPanel/CreditCommonPopPanel");
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditJackpotPanel, null,
                "CreditPanels_Common/CreditJackpotPanel/CreditJackpotPanel");
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditJackpotPopPanel, null,
                "CreditPanels_Common/CreditJackpotPopPanel/CreditJackpotPopPanel");
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditPrizeAddressPanel, null,
                "CreditPanels_Common/CreditPrizeAddressPanel/CreditPrizeAddressPanel");

            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditNewWithdrawPanel, null,
                "CreditPanels_Common/CreditWithdrawPanel/CreditAdWithdrawPanel");
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditWithdrawPanel, null,
                "CreditPanels_Common/CreditWithdrawPanel/CreditWithdrawPanel");
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditWithdrawConfirmPanel, null,
                "CreditPanels_Common/CreditWithdrawConfirmPanel/CreditWithdrawConfirmPanel");

            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditPopRecordPanel, null,
                "CreditPanels_Common/CreditPopRecordPanel/CreditPopRecordPanel");
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditWithdrawCommitPanel, null,
                "CreditPanels_Common/CreditWithdrawConfirmPanel/CreditWithdrawCommitPanel");
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditTaskPanel, null,
                "CreditPanels_Common/CreditTaskPanel/CreditTaskPanel");
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditSignPanel, null,
                "CreditPanels_Common/CreditTaskPanel/CreditSignPanel");

            //隐私条约面板
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditPrivacyPanel, null,
                "CreditPanels_Common/CreditPrivacyPanel/CreditPrivacyPanel");
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditLogoutPanel, null,
                "CreditPanels_Common/CreditLogoutPanel/CreditLogoutPanel");
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditRankPanel, null,
                "CreditPanels_Common/CreditRankPanel/CreditRankPanel");

            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditCodeRewardPopPanel, null,
                "CreditPanels_Common/CreditCodeRewardPopPanel/CreditCodeRewardPopPanel");

            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditSubscribePanel, null,
          "CreditPanel_Extra/CreditSubScribePanel/CreditSubScribePanel");
            
            UIDataTable.AddPanelData<CreditUI>(CreditUI.CreditJDDownLoadPanel,null,
                "CreditPanel_Extra/CreditJDDownLoadPanel/CreditJDDownLoadPanel");
        }

        private void RegisterCreditsPanel_Extra()
        {
            UIDataTable.AddPanelData<CreditUI>(CreditUI.NewInfoPanel, null,
                "CreditPanel_Extra/CreditMyInfoPanel/NewInfoPanel");
            UIDataTable.AddPanelData<CreditUI>(CreditUI.GetPropertyPanel, null,
                "CreditPanel_Extra/CreditGetPropertyPanel/GetPropertyPanel");
            UIDataTable.AddPanelData<CreditUI>(CreditUI.GuidePropertyPanel, null,
                "CreditPanel_Extra/CreditGetPropertyPanel/GuidePropertyPanel");
        }

        #endregion


        #region 游戏生命周期对信用体系的影响

        /// <summary>
        /// Saves on both gaining and losing focus, because the focus flag is ignored.
        /// </summary>
        private void OnApplicationFocus(bool focusStatus)
        {
            DataClassHandler<CreditLocalData>.Save();
        }

        private void OnApplicationQuit()
        {
            DataClassHandler<CreditLocalData>.Save();
        }

        /// <summary>
        /// tmpCode is the token from the WeChat login callback. Binding is requested only when a
        /// server user id already exists; otherwise the token is dropped.
        /// </summary>
        private void OnWechatLoginSuccess(string tmpCode)
        {
            Log.e(">>>>>>" + tmpCode);
            if (!string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
            {
                TSingleton<CreditServerMgr>.S.BindUserWechat(CreditHttpConfig.wxAppid, tmpCode);
            }
        }

        private void OnWechatLoginFailed(string info)
        {
        }

        private void OnWechatLoginCancel(string info)
        {
        }

        /// <summary>
        /// Starts a WeChat login only when no WeChat id is stored yet, so an already bound account
        /// triggers nothing.
        /// </summary>
        public void DoBindWechat()
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.wechatId))
            {
                Debug.Log("--- wechat click ");
                TSingleton <WeShareMgr>.S.Login(LoginType.Wechat, (int code, string token) => {
	                // Only code 1 leads to binding; every other code returned by the login is
	                // ignored here.
	                if (code == 1) 
	                {
		                OnWechatLoginSuccess(token);
	                } 
                });
            }
        }

        #endregion

        #region 通知

        /// <summary>
        /// Replaces all scheduled notifications with one per given hour. A null array returns
        /// before anything is cleared, while an empty array clears everything and schedules none.
        /// Each hour draws its own random entry, so two hours can get the same text.
        /// </summary>
        public void RegisterNotifications(params int[] hours)
        {
            if (hours == null)
            {
                return;
            }

            // Clearing first means repeated calls do not stack notifications from earlier calls.
            TMonoSingleton<NotificationMgr>.S.CleanNotification();
            for (int i = 0; i < hours.Length; i++)
            {
                SendRandomNotification(hours[i]);
            }
        }

        /// <summary>
        /// Looks up the title and message keys of a random table row in the language table and
        /// schedules them for the given hour.
        /// </summary>
        private void SendRandomNotification(int hour)
        {
            // Any exception is caught and logged, so one failing hour does not stop the loop in
            // RegisterNotifications from scheduling the rest.
            try
            {
                var item = TDCreditNotificatorTable.GetRandomData();

                if (item != null)
                {
                    TMonoSingleton<NotificationMgr>.S.SendNotification(
                        TDCreditLanguageTable.Get(item.title),
                        TDCreditLanguageTable.Get(item.msg), hour, true);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
        }

        #endregion
    }
}
