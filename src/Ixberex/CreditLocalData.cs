using System;
using System.Collections.Generic;
using SydaTia.Game;

namespace Ixberex
{
    /// <summary>
    /// The player's credit account as kept on the device: profile, points (strPt, in hundredths
    /// of a yuan at ratio 100), cash and the records behind tasks, achievements, sign-in and the
    /// withdraw conditions.
    /// </summary>
    public class CreditLocalData : DataClassHandler<CreditLocalData>
    {
        public string userId = "";
        public string wechatId = "";
        public string inviteCode = "";
        public string nickname = "";
        public string headImgurl = "";
        public string jdPhoneNum = "";
        public bool isNewUser;

        public string strPt = "0";
        public double cash;
        public bool dailyShared;

        public CreditWithdrawData withdrawData = new CreditWithdrawData();
        public CreditActivityDrawData activityDrawData = new CreditActivityDrawData();
        public CreditAdRewardData creditAdRewardData = new CreditAdRewardData();
        public CreditInviteActivityData inviteActivityData = new CreditInviteActivityData();
        public CreditTaskData taskData = new CreditTaskData();
        public CreditAchievementData achievementData = new CreditAchievementData();
        public CreditSignData signData = new CreditSignData();

        protected override void OnDataLoaded()
        {
            activityDrawData.SetDirtyRecorder(this);
            creditAdRewardData.SetDirtyRecorder(this);
            taskData.SetDirtyRecorder(this);
            achievementData.SetDirtyRecorder(this);
            signData.SetDirtyRecorder(this);
            withdrawData.SetDirtyRecorder(this);
            withdrawData.InitAll();
        }

        public BigInteger GetPts()
        {
            return new BigInteger(strPt);
        }

        public double GetCoins()
        {
            return double.Parse(strPt);
        }

        /// <summary>
        /// The points in yuan at today's exchange ratio.
        /// </summary>
        public double GetMoney()
        {
            return GetCoins() / withdrawData.todayRatio;
        }

        public void SetPtCount(int count)
        {
            UpdatePt(count.ToString());
        }

        public void AddPtCount(BigInteger count)
        {
            UpdatePt((GetPts() + count).ToString());
        }

        /// <summary>
        /// Gains count toward today's coins (the fake-draw condition).
        /// </summary>
        private void UpdatePt(string pt)
        {
            double delta = double.Parse(pt) - GetCoins();
            if (delta > 0)
            {
                activityDrawData.dailyGetCoin += delta;
            }
            strPt = pt;
            SetDataDirty();
            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditPtUpdate);
        }

        public void SetCashCount(double count)
        {
            cash = count;
            SetDataDirty();
        }

        public void AddCashDelta(double delta)
        {
            SetCashCount(cash + delta);
        }

        public void UpdateNetData(CreditHttpPortData.UserData data)
        {
            userId = data.id;
            wechatId = data.wechat_id;
            inviteCode = data.invite_code;
            nickname = data.nickname;
            headImgurl = data.head_img_url;
            cash = data.cash;
            SetPtCount(data.coin);
        }

        public void SetJdPhoneNum(string phoneNum)
        {
            jdPhoneNum = phoneNum ?? "";
            SetDataDirty();
        }

        public void SetNewUser(bool newUser)
        {
            isNewUser = newUser;
            SetDataDirty();
        }

        public void ResetDailyParams()
        {
            dailyShared = false;
            taskData.ResetDailyValue();
            SetDataDirty();
        }

        /// <summary>
        /// The first share of a day adds the ShareBonus constant to the points.
        /// </summary>
        public void DoShareBonus()
        {
            if (dailyShared)
            {
                return;
            }
            dailyShared = true;
            AddPtCount(TDCreditConstTable.GetInt("ShareBonus"));
        }
    }

    /// <summary>
    /// Progress of the activity withdraw conditions: active days since activeStartTime (Unix
    /// seconds) and today's fake-draw state and coins gained.
    /// </summary>
    public class CreditActivityDrawData : DataDirtyHandler
    {
        public string activeStartTime = "";
        public int activeDayCountNew;
        public int levelAdCount;
        public bool dailyFakeDrawed;
        public double dailyGetCoin;

        /// <summary>
        /// Runs once on each new day: that day counts as an active day.
        /// </summary>
        public void ResetDailyValue()
        {
            dailyFakeDrawed = false;
            dailyGetCoin = 0;
            levelAdCount = 0;
            if (string.IsNullOrEmpty(activeStartTime))
            {
                activeStartTime = CustomExtensions.GetTimeStampUniSec();
            }
            activeDayCountNew++;
            SetDataDirty();
        }

        public void ResetData()
        {
            activeStartTime = "";
            activeDayCountNew = 0;
            SetDataDirty();
        }

        public int GetTarget(string missionId)
        {
            TDConditionTable active = TDConditionTable.GetActiveCondition();
            return active.GetTarget(active.GetIndexByMissionId(missionId));
        }

        public int GetConditionValueNow()
        {
            return activeDayCountNew;
        }

        public int GetFakeDrawTarget()
        {
            return TDConditionTable.GetFakeDrawCondition().GetTarget(0);
        }
    }

    /// <summary>
    /// The watch-ad withdraw condition: ads watched today against the target, one ad per cooldown.
    /// </summary>
    public class CreditAdRewardData : DataDirtyHandler
    {
        public int dailyAdCount;
        public long lastWatchTime;

        /// <summary>
        /// Ads still to watch today.
        /// </summary>
        public int drawCount
        {
            get { return Math.Max(0, GetTarget() - dailyAdCount); }
        }

        public void ResetDailyValue()
        {
            dailyAdCount = 0;
            SetDataDirty();
        }

        public int GetTarget()
        {
            return TDConditionTable.GetWatchAdCondition().GetTarget(0);
        }

        /// <summary>
        /// The cooldown between two ads, in seconds.
        /// </summary>
        public int GetConditionValue()
        {
            return TDConditionTable.GetWatchAdCondition().conditionValue;
        }

        public DateTime GetLastWatchedTime()
        {
            return DateTimeOffset.FromUnixTimeSeconds(lastWatchTime).LocalDateTime;
        }

        public bool IsCanWatchAd()
        {
            return (DateTime.Now - GetLastWatchedTime()).TotalSeconds >= GetConditionValue();
        }

        /// <summary>
        /// Records a watched ad (Unix seconds).
        /// </summary>
        public void SetLastWatchAdTimeStamp(long timeStamp)
        {
            lastWatchTime = timeStamp;
            dailyAdCount++;
            SetDataDirty();
        }
    }

    /// <summary>
    /// Nothing in this version reads an invite record of its own; the jackpot keeps the valid count.
    /// </summary>
    public class CreditInviteActivityData
    {
        public void ResetDailyValue()
        {
        }

        public void UpdateRecord(CreditHttpPortData.Get_Invitation_Record.DataReceive record)
        {
        }
    }

    /// <summary>
    /// A task or achievement: the bonus the server offers for it and whether it was claimed.
    /// </summary>
    public class CreditAchieveRecorder : DataDirtyHandler
    {
        public string id;
        public int pt;
        public bool rewarded;

        public void UpdatePt(int bonus)
        {
            pt = bonus;
            SetDataDirty();
        }

        public void GetReward()
        {
            rewarded = true;
            SetDataDirty();
        }
    }

    /// <summary>
    /// Fills a recorder map with an entry for every table id and attaches the dirty recorder.
    /// </summary>
    public class CreditRecorderMap : DataDirtyHandler
    {
        protected Dictionary<string, CreditAchieveRecorder> Fill(Dictionary<string, CreditAchieveRecorder> map, IEnumerable<TDCreditIdRow> rows)
        {
            foreach (TDCreditIdRow row in rows)
            {
                if (!map.ContainsKey(row.id))
                {
                    map.Add(row.id, new CreditAchieveRecorder { id = row.id });
                }
                map[row.id].SetDirtyRecorder(m_Recorder);
            }
            return map;
        }
    }

    public class CreditTaskData : CreditRecorderMap
    {
        public bool isAttender;
        public int attenderNum;
        public string attendDay = "";
        public Dictionary<string, CreditAchieveRecorder> dailyMap = new Dictionary<string, CreditAchieveRecorder>();

        public Dictionary<string, CreditAchieveRecorder> GetDailyMap()
        {
            return Fill(dailyMap, TDCreditTaskTable.dataList);
        }

        public bool AttendOverDay()
        {
            return attendDay != DateTime.Now.ToString("yyyyMMdd");
        }

        public void ResetAttend()
        {
            isAttender = false;
            attenderNum = 0;
            SetDataDirty();
        }

        /// <summary>
        /// Daily tasks can be claimed again.
        /// </summary>
        public void ResetDailyValue()
        {
            foreach (CreditAchieveRecorder recorder in dailyMap.Values)
            {
                recorder.rewarded = false;
            }
        }
    }

    public class CreditAchievementData : CreditRecorderMap
    {
        public Dictionary<string, CreditAchieveRecorder> achieveMap = new Dictionary<string, CreditAchieveRecorder>();

        public Dictionary<string, CreditAchieveRecorder> GetAchieveMap()
        {
            return Fill(achieveMap, TDCreditAchievementTable.dataList);
        }

        public CreditAchieveRecorder GetAchieveRecorder(string id)
        {
            return GetAchieveMap()[id];
        }

        /// <summary>
        /// Achievements the server has records of are claimed.
        /// </summary>
        public void UpdateNetData(List<CreditHttpPortData.Mission_Query.Record> records)
        {
            foreach (CreditHttpPortData.Mission_Query.Record record in records)
            {
                TDCreditAchievement conf = TDCreditAchievementTable.GetAchievementConf(record.mission_id);
                if (conf != null)
                {
                    GetAchieveRecorder(conf.id).GetReward();
                }
            }
        }
    }

    public class CreditSignData : DataDirtyHandler
    {
        public string lastSignDay = "";

        public void DoSign()
        {
            lastSignDay = DateTime.Now.ToString("yyyyMMdd");
            SetDataDirty();
        }
    }

    /// <summary>
    /// A withdraw option: its cash, the points it costs and the server mission behind it.
    /// </summary>
    public class CreditWithdrawItemData : DataDirtyHandler
    {
        public double cash;
        public int needPt;
        public string text;
        public string desc;
        public string missionId;
        public int limit;
        public string withdrawChannel;
        public bool needPhone;
        public bool close;
    }

    /// <summary>
    /// Holds nothing of its own: the local credit info is CreditLocalData.
    /// </summary>
    public class CreditLocalInfoMgr
    {
    }
}
