/*
 * Keeps credit-mission state in a singleton and reacts to event system events that Init registers.
 * Mission records from the server are cached by id. Once the mission-info and coin-damp events
 * together have arrived twice, the bonuses are applied to sign-in values, achievement and
 * daily-task progress, and jackpot task descriptions. Verified submissions become reward popups or
 * local reward claims, and server failure codes become local state changes plus hint popups. A
 * validator set through RegisterValidator gets first say on submitted missions; while none is set,
 * those checks are skipped.
 */
using System.Collections.Generic;
using UnityEngine;
using SydaTia.Game;

namespace Ixberex
{
    public class CreditTaskMgr : TSingleton<CreditTaskMgr>
    {
        /// <summary>
        /// Null until RegisterValidator is called, so callers must handle a missing validator.
        /// </summary>
        public CreditGameParamValidator gameParamValidator => m_Validator;

        public void Init()
        {
            // The handlers below receive nothing until these registrations run, so fetch results
            // sent before Init are not seen.
            TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditMissionInfoFetched, OnCreditMissionInfoFetched);
            TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditRemoteConfFetched_CoinDamp, OnCreditRemoteConfFetched_CoinDamp);
            TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditMissionVerified, OnCreditMissionVerified);
            TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditRequestTimeout, OnCreditTimeout);
        }

        [System.Obsolete]
        public void CheckAttended()
        {
            if (CreditLocalData.data.taskData.isAttender &&
                CreditLocalData.data.taskData.AttendOverDay())
            {
                // The value is at least 1440 times a random factor, e.g. attenderNum 5000 and
                // factor 12 gives max(5000, 17280) = 17280, so the popup gets 518400 and about
                // 17280 × 0.55.
                int value = Mathf.Max(CreditLocalData.data.taskData.attenderNum, 1440 * RandomHelper.Range(10, 20));
                TMonoSingleton<UIMgr>.S.OpenTopPanel(CreditUI.CreditJackpotPopPanel, null, value * 30, value * RandomHelper.Range(0.5f, 0.6f));
                // The reset comes after the popup, so the same attendance period does not open the
                // popup again.
                CreditLocalData.data.taskData.ResetAttend();
            }
        }

        private void OnCreditMissionInfoFetched(int key, params object[] args)
        {
            // Only the latest mission-info arguments are kept; UpdateMissionInfo reads them from
            // this field instead of taking a parameter.
            m_ArgsMissionInfo = args;
            CacheAllMissionInfo();
            // The counter is shared with the coin-damp handler and never reset. The first event of
            // either kind leaves it at 1 and does nothing; the second runs the update, and every
            // later event runs it again.
            ++m_FetchCount;
            if (m_FetchCount >= 2)
            {
                UpdateMissionInfo();
            }
        }

        private void CacheAllMissionInfo()
        {
            if (m_ArgsMissionInfo != null && m_ArgsMissionInfo.Length > 0)
            {
                // Expects args[0] to be a mission-info DataReceive; any other type throws
                // InvalidCastException.
                CreditHttpPortData.Get_Mission_Info.DataReceive data = (CreditHttpPortData.Get_Mission_Info.DataReceive)m_ArgsMissionInfo[0];
                for (int i = 0; i < data.data.Count; ++i)
                {
                    // The first record seen for an id is kept, so later fetches never replace a
                    // cached entry.
                    if (!m_DictServerMissions.ContainsKey(data.data[i].id))
                    {
                        m_DictServerMissions.Add(data.data[i].id, data.data[i]);
                    }
                }
            }
        }

        public CreditHttpPortData.Get_Mission_Info.SubDataItem GetServerMissionInfo(string key)
        {
            // Unknown ids give null, so callers must null-check.
            if (m_DictServerMissions.ContainsKey(key))
            {
                return m_DictServerMissions[key];
            }
            return null;
        }

        private void OnCreditRemoteConfFetched_CoinDamp(int key, params object[] args)
        {
            // If this event arrives before any mission info, the update it may trigger returns
            // early because m_ArgsMissionInfo is still null, and the next mission-info event
            // (count 3) does the work.
            ++m_FetchCount;
            if (m_FetchCount >= 2)
            {
                UpdateMissionInfo();
            }
        }
        
        private void OnCreditTimeout(int key, params object[] args)
        {
            // The timeout popup ("network request timed out, please retry") is shown only when the
            // event carries at least one argument.
            if (args != null && args.Length> 0) 
            {
                  TMonoSingleton<UIMgr>.S.OpenTopPanel(CreditUI.CreditCommonPopPanel, null, "网络请求超时，请重试");
            }
        }

        private void OnCreditTaskTrigger(int key, params object[] args) 
        {
            if (m_ArgsMissionInfo != null && args.Length > 0) 
            { 
                var trigger_type = args[0].ToString().GetStringEnum<CreditTaskType>();
                if (trigger_type == CreditTaskType.CheckMaxLvlUp )
                {
                    if (m_Validator != null && m_Validator.IsLevelReportEvt(5))
                    {
                        TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("unlock_new_lvl_5", null);
                    }
                }
            }
        }

        public void RegisterValidator(CreditGameParamValidator validator)
        {
            // A later call replaces the earlier validator.
            m_Validator = validator;
        }

        // 获取签到时服务器返回的值
        public int GetSignServerValue(string key) 
        {
            // -1 marks ids that UpdateMissionInfo has not filled in yet, including every id before
            // the second fetch event.
            if (!m_DictSignValues.ContainsKey(key)) 
            {
                return -1;
            }
            return m_DictSignValues[key];
        }
        
        /// <summary>
        /// Each server record is routed by limit_type; records with any value other than "global"
        /// or "daily" are ignored.
        /// </summary>
        private void UpdateMissionInfo()
        {
            if (m_ArgsMissionInfo != null && m_ArgsMissionInfo.Length > 0)
            {
                CreditHttpPortData.Get_Mission_Info.DataReceive data = (CreditHttpPortData.Get_Mission_Info.DataReceive)m_ArgsMissionInfo[0];
                for (int i = 0; i < data.data.Count; ++i)
                {
                    switch (data.data[i].limit_type)
                    {
                        case "global":
                            {
                                // Sign-in ids are checked first. If the id is a sign-in config but
                                // already stored, the else-if chain continues and also tries the
                                // achievement and jackpot tables.
                                if (TDCreditSignTable.GetConfByServerId(data.data[i].id) != null && !m_DictSignValues.ContainsKey(data.data[i].id))
                                {
                                    m_DictSignValues.Add(data.data[i].id, (int)data.data[i].bonus);
                                }
                                else if (TDCreditAchievementTable.GetAchievementConf(data.data[i].id) != null)
                                {
                                    TDCreditAchievement nTask = TDCreditAchievementTable.GetAchievementConf(data.data[i].id);
                                    // The server bonus becomes the achievement's current progress
                                    // through its recorder.
                                    CreditLocalData.data.achievementData.GetAchieveRecorder(nTask.id).UpdatePt((int)data.data[i].bonus);
                                }
                                else 
                                {
                                    // Jackpot tasks are only reached when the id matched neither a
                                    // new sign-in entry nor an achievement.
                                    TDCreditJPTask jpTask = TDCreditJPTaskTable.GetJPTaskConf(data.data[i].id);
                                    if (jpTask != null)
                                    {
                                        CreditJackpotData.data.GetCreditJPTaskDatas()[jpTask.id].UpdateDes(data.data[i].name);
                                    }
                                }
                                break;
                            }
                        case "daily":
                            {
                                string originMissionId = data.data[i].id;
                                // Every task config is scanned, because several staged server ids
                                // can map back to one origin mission id; each match gets the same
                                // bonus.
                                for (int j= 0;j< TDCreditTaskTable.dataList.Count; ++j) 
                                {
                                    string serverID = TDCreditTaskTable.dataList[j].serverId;
                                    if (CreditUtils.GetStagedMissionId(serverID) == originMissionId) 
                                    {
                                        TDCreditTask creditTask = TDCreditTaskTable.GetTaskConf(serverID);
                                        if (creditTask != null)
                                        {
                                            CreditLocalData.data.taskData.GetDailyMap()[creditTask.id].UpdatePt((int)data.data[i].bonus);
                                        }
                                    }
                                }
                                // Unlike the global branch, the jackpot lookup runs whether or not
                                // a daily task matched.
                                TDCreditJPTask jpTask = TDCreditJPTaskTable.GetJPTaskConf(data.data[i].id);
                                if (jpTask != null)
                                {
                                    CreditJackpotData.data.GetCreditJPTaskDatas()[jpTask.id].UpdateDes(data.data[i].name);
                                }
                                break;
                            }
                        default:
                            break;
                    }
                }
            }
        }

        private void OnCreditMissionVerified(int key, params object[] args)
        {
            // args[0] must be a Mission_Submit SubData; a null payload is dropped silently.
            if (args != null && args.Length > 0)
            {
                CreditHttpPortData.Mission_Submit.SubData data = (CreditHttpPortData.Mission_Submit.SubData)args[0];
                if (data == null) return;
                if (data.record.mission_id == "big_first_bonus") // 游戏内置的toast奖励，首发现金
                {
                    TMonoSingleton<UIMgr>.S.OpenPanel(UIID.BonusPanel_Toast, null, RewardEnum.coin, data.coin_delta);
                }
                else if (data.record.mission_id == "big_level_redpack" || data.record.mission_id == "big_random_redpack")
                {
                    bool canDouble = false;
                    // The double flag is optional; senders that pass one argument get a
                    // non-doubling panel.
                    if (args.Length > 1)
                    {
                        canDouble = (bool)args[1];
                    }
                    TMonoSingleton<UIMgr>.S.OpenTopPanel(UIID.GetBonusPanel, null, RewardEnum.coin, data.coin_delta, data.record.mission_id, data.record.id, canDouble);
                }
                else
                {
                    // Every other mission id goes to the configured task and achievement tables.
                    CheckConfTaskCompletion(data);
                }
            }
        }

        private void CheckConfTaskCompletion(CreditHttpPortData.Mission_Submit.SubData data) 
        {
            // 优先判断是否为参数任务，如果是则不走老逻辑
            if (m_Validator != null && m_Validator.HandleGameItemMission(data))
                return;

            // The staged submission id is reduced to its origin id before lookup. Daily task
            // configs are tried before achievements, and an id matching neither has no effect.
            string originMissionId = CreditUtils.GetOriginMissionId(data.record.mission_id);
            TDCreditTask TaskData = TDCreditTaskTable.GetTaskConf(originMissionId);
            // The panel gets a multiplier of 2 when the task's canDouble is positive, otherwise 1.
            if (TaskData != null)
            {
                // 获得任务奖励
                CreditLocalData.data.taskData.GetDailyMap()[TaskData.id].GetReward();
                // 弹出获得货币飞到余额里的ui界面
                UIMgr.S.OpenTopPanel(CreditUI.GetPropertyPanel, null, PropertyType.Coin, data.record.bonus, TaskData.canDouble > 0 ? 2 : 1, data.record.mission_id, data.record.id);
            }
            else
            {
                TDCreditAchievement AchievementData = TDCreditAchievementTable.GetAchievementConf(originMissionId);
                if (AchievementData != null)
                {
                    // 获得任务奖励，成就不需要触发领取，完成后领取即可
                    CreditLocalData.data.achievementData.GetAchieveRecorder(AchievementData.id).GetReward();
                    // 弹出获得货币飞到余额里的ui界面
                    TMonoSingleton<UIMgr>.S.OpenTopPanel(CreditUI.GetPropertyPanel, null, PropertyType.Coin, data.record.bonus);
                }
            }
        }

        // 处理任务失败的情况（超过最高限额等）
        public void HandleMissionFailed(int code, string missionId) 
        {
            // Codes outside the three handled values match no case and cause no action.
            var enumCode = (CreditResponseDataCode)code;
            switch (enumCode) 
            {
                case CreditResponseDataCode.CODE_MISSION_BONUS_MAX:
                    {
                        TMonoSingleton<UIMgr>.S.OpenTopPanel(CreditUI.CreditCommonPopPanel, null, "超出限额"); break;
                    }
                case CreditResponseDataCode.CODE_MISSION_DAILY_COUNT:
                    {
                        HandleDailyMissionFailed(missionId); break;
                    }
                case CreditResponseDataCode.CODE_MISSION_GLOBAL_COUNT:
                    {
                        HandleGlobalMissionFailed(missionId); break;
                    }
            }
        }
        
        /// <summary>
        /// Any id containing "sign_" counts as a sign-in, even when the server reports a
        /// global-count failure, so the sign is recorded locally to match the server.
        /// </summary>
        private void HandleGlobalMissionFailed(string missionId) 
        {
            // 签到
            if (missionId.Contains("sign_"))
            {
                // 领取签到 + 弹窗
                CreditLocalData.data.signData.DoSign();
                // 刷新列表，主要是不可签到界面改变，修复每日不能刷新获得新打卡的问题
                TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditDoSign);
                // The event goes out before the popup so listening sign-in views refresh behind
                // it.
                TMonoSingleton<UIMgr>.S.OpenTopPanel(CreditUI.CreditCommonPopPanel, null, "今天已经签过到啦,请勿重复签到");
            }
            else
            {
                // Non-sign ids are used as achievement ids directly, without the origin-id
                // conversion that the daily path applies.
                TDCreditAchievement taskData = TDCreditAchievementTable.GetAchievementConf(missionId);
                if (taskData != null)
                {
                    CreditLocalData.data.achievementData.GetAchieveRecorder(taskData.id).GetReward();
                    TMonoSingleton<UIMgr>.S.OpenTopPanel(CreditUI.CreditCommonPopPanel, null, "这个任务奖励已经领取过啦");
                }
            }
        }
        
        /// <summary>
        /// Decides in two stages whether to show the daily-limit hint: exact ids first, then
        /// substring rules for ids that no exact case matched.
        /// </summary>
        private void HandleDailyMissionFailed(string missionId) 
        {
            bool needToastHint = false;
            switch (missionId)
            {
                case "daily_daka":
                    {
                        needToastHint = true;
                        break;
                    }
                case "daily_watchtv":
                    {
                        needToastHint = true;
                        break;
                    }
                case "luck":
                    {
                        needToastHint = true;
                        break;
                    }
                case "daily_popcoin":
                    {
                        needToastHint = true;
                        break;
                    }
                case "big_random_redpack":
                case "big_level_redpack":
                case "egg":
                    needToastHint = true;
                    break;
                default:
                    break;
            }
            // The substring rules run in order and only the first match applies. For example,
            // "daily_egg" fails the egg rule because it contains "daily", contains neither "luck"
            // nor "act_", and so falls through to the daily task table.
            if (!needToastHint)
            {
                // 包含"egg"且不包含"daily"的, 都是砸金蛋获得的其他名字
                if (missionId.Contains( "egg")&& !missionId.Contains("daily"))
                {
                    needToastHint = true;
                }
                // 包含"luck" , 都是抽卡获得的其他名字
                else if (missionId.Contains("luck"))
                {
                    needToastHint = true;
                }
                else if (missionId.Contains("act_"))
                {
                    // Every "act_" id except act_chancedaily shows the hint.
                    if (!missionId.Equals("act_chancedaily"))
                    {
                        needToastHint = true;
                    }
                    // 看视频的任务特殊
                    if (missionId.Equals("act_chancevideo")) 
                    {
                        // The video task's progress is set to 10 and marked dirty, so the local
                        // jackpot data matches the server's exhausted daily count.
                        CreditJackpotData.data.m_ADTask.current = 10;
                        CreditJackpotData.data.SetDataDirty();
                    }
                }
                else 
                {
                    // 判断是否是每日类型任务
                    TDCreditTask taskData = TDCreditTaskTable.GetTaskConf(CreditUtils.GetOriginMissionId(missionId));
                    // Only ids that resolve to a daily task config claim the reward and show the
                    // hint; unknown ids do nothing.
                    if (taskData != null) 
                    {
                        CreditLocalData.data.taskData.GetDailyMap()[taskData.id].GetReward();
                        needToastHint = true;
                    }
                }
            }
            if (needToastHint) 
            {
                TMonoSingleton<UIMgr>.S.OpenTopPanel(CreditUI.CreditCommonPopPanel, null, "当前奖励超出每日领取次数上限");
            }
        }
        
        /// <summary>
        /// Sign-in bonus values by server id, filled only by UpdateMissionInfo and never cleared,
        /// so the first value per id remains.
        /// </summary>
        private Dictionary<string, int> m_DictSignValues = new Dictionary<string, int>();

        /// <summary>
        /// 为了支持模块之间动态的去配置关卡，不和GameParam静态配置耦合
        /// </summary>
        private Dictionary<string, CreditHttpPortData.Get_Mission_Info.SubDataItem> m_DictServerMissions = new Dictionary<string, CreditHttpPortData.Get_Mission_Info.SubDataItem>();
        /// <summary>
        /// Optional. Checked for null before each use.
        /// </summary>
        private CreditGameParamValidator m_Validator;
        /// <summary>
        /// Raw arguments of the most recent mission-info event, read by both CacheAllMissionInfo
        /// and UpdateMissionInfo.
        /// </summary>
        private object[] m_ArgsMissionInfo;
        /// <summary>
        /// Counts fetch events of both kinds together; the second one triggers the first mission
        /// update.
        /// </summary>
        private int m_FetchCount;
    }
}
