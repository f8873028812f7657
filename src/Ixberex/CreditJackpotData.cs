using System;
using System.Collections.Generic;
using SydaTia.Game;

namespace Ixberex
{
    /// <summary>
    /// The jackpot: tasks that earn prize chips (one per TDCreditJPTask row), the two prizes the
    /// chips buy and the chip totals.
    /// </summary>
    public class CreditJackpotData : DataClassHandler<CreditJackpotData>
    {
        public List<CreditJPTaskData> taskList = new List<CreditJPTaskData>();
        public List<CreditJPPrizeData> prizeList = new List<CreditJPPrizeData>();
        public int m_TotalPhoneChip;
        public int m_TotalCoinsChip;
        public string lastDay = "";

        private Dictionary<int, CreditJPTaskData> m_TaskMap = new Dictionary<int, CreditJPTaskData>();
        private Dictionary<int, CreditJPPrizeData> m_PrizeMap = new Dictionary<int, CreditJPPrizeData>();

        /// <summary>
        /// The ad task (limitType 1); its chances start again each day.
        /// </summary>
        public CreditJPTaskData m_ADTask
        {
            get
            {
                foreach (CreditJPTaskData task in GetCreditJPTaskDatas().Values)
                {
                    if (task.MConf.limitType == 1)
                    {
                        return task;
                    }
                }
                return null;
            }
        }

        public Dictionary<int, CreditJPTaskData> GetCreditJPTaskDatas()
        {
            foreach (TDCreditJPTask conf in TDCreditJPTaskTable.dataList)
            {
                if (!m_TaskMap.ContainsKey(conf.id))
                {
                    CreditJPTaskData task = taskList.Find(p => p.id == conf.id);
                    if (task == null)
                    {
                        task = new CreditJPTaskData { id = conf.id, m_Taskid = conf.id, portId = conf.serverId, m_title = conf.title, m_Des = conf.des };
                        taskList.Add(task);
                    }
                    task.Init(conf);
                    m_TaskMap.Add(conf.id, task);
                }
            }
            // The ad task's chances start again each day; saved with the next change.
            string today = DateTime.Now.ToString("yyyyMMdd");
            if (lastDay != today)
            {
                lastDay = today;
                foreach (CreditJPTaskData task in m_TaskMap.Values)
                {
                    if (task.MConf.limitType == 1)
                    {
                        task.current = 0;
                    }
                }
            }
            return m_TaskMap;
        }

        public Dictionary<int, CreditJPPrizeData> GetCreditJPPrizeDatas()
        {
            foreach (TDCreditPrize conf in TDCreditPrizeTable.dataList)
            {
                if (!m_PrizeMap.ContainsKey(conf.id))
                {
                    CreditJPPrizeData prize = prizeList.Find(p => p.id == conf.id);
                    if (prize == null)
                    {
                        prize = new CreditJPPrizeData { id = conf.id, portId = conf.serverId };
                        prizeList.Add(prize);
                    }
                    m_PrizeMap.Add(conf.id, prize);
                }
            }
            return m_PrizeMap;
        }

        /// <summary>
        /// Invite tasks follow the count of valid invitees.
        /// </summary>
        public void UpdateInviteData(CreditHttpPortData.Get_Invitation_Record.DataReceive record)
        {
            foreach (CreditJPTaskData task in GetCreditJPTaskDatas().Values)
            {
                if (task.MConf.limitType != 1)
                {
                    task.current = record.data.valid;
                }
            }
            SetDataDirty();
            TSingleton<EventSystem>.S.Send(CreditEventID.OnActValueChanged);
        }

        public void AddChips(int prizeId, int count)
        {
            if (prizeId == 1)
            {
                m_TotalPhoneChip += count;
            }
            else if (prizeId == 2)
            {
                m_TotalCoinsChip += count;
            }
            SetDataDirty();
            TSingleton<EventSystem>.S.Send(CreditEventID.OnActValueChanged);
        }
    }

    /// <summary>
    /// A jackpot task. Its reward is asked of the server as the mission portId; once verified,
    /// CreditJPInfoMgr announces OnJackPotActDone(portId) and the task's row calls GetReward.
    /// </summary>
    public class CreditJPTaskData
    {
        public int id;
        public int m_Taskid;
        public string portId;
        public string m_title;
        public string m_Des;
        public int current;
        public bool rewarded;
        public CreditJPAdHandler handler = new CreditJPAdHandler();

        private TDCreditJPTask m_Conf;

        public TDCreditJPTask MConf
        {
            get { return m_Conf; }
        }

        public bool completed
        {
            get { return m_Conf != null && current >= m_Conf.target; }
        }

        public bool hasChance
        {
            get { return m_Conf != null && current < m_Conf.target; }
        }

        public void Init(TDCreditJPTask conf)
        {
            m_Conf = conf;
        }

        public void UpdateDes(string des)
        {
            m_Des = des;
        }

        public void RequestReward()
        {
            bool canRequest = m_Conf.limitType == 1 ? hasChance && handler.m_CanContiune : completed && !rewarded;
            if (!canRequest)
            {
                return;
            }
            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditTaskRewardGet, portId);
        }

        /// <summary>
        /// The ad task uses up a chance and starts its cooldown; other tasks are done.
        /// </summary>
        public void GetReward()
        {
            if (m_Conf.limitType == 1)
            {
                current++;
                handler.lastTime = GameExtensions.GetTimeStamp();
            }
            else
            {
                rewarded = true;
            }
            CreditJackpotData.data.AddChips(m_Conf.prizeId, m_Conf.chipCount);
        }
    }

    /// <summary>
    /// The ad task's cooldown (the JPAdCoolDown constant, in seconds) since its last reward.
    /// </summary>
    public class CreditJPAdHandler
    {
        public long lastTime;

        private long remainSeconds
        {
            get { return lastTime + TDCreditConstTable.GetInt("JPAdCoolDown") - GameExtensions.GetTimeStamp(); }
        }

        public bool m_CanContiune
        {
            get { return remainSeconds <= 0; }
        }

        public string GetRemainTimeStr()
        {
            return TimeSpan.FromSeconds(Math.Max(0, remainSeconds)).ToString(@"mm\:ss");
        }
    }

    /// <summary>
    /// A prize bought with ten chips of its kind (1 phone, 2 coin), taken by the caller on
    /// request.
    /// </summary>
    public class CreditJPPrizeData
    {
        public int id;
        public string portId;

        public bool RequestAward(int chipCount)
        {
            if (chipCount < 10)
            {
                return false;
            }
            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditTaskRewardGet, portId);
            return true;
        }

        public void GetReward()
        {
            CreditJackpotData.data.AddChips(id, 0);
        }
    }

    /// <summary>
    /// Turns a verified jackpot task or prize mission into OnJackPotActDone with its id.
    /// </summary>
    public class CreditJPInfoMgr
    {
        public CreditJPInfoMgr()
        {
            TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditMissionVerified, OnMissionVerified);
        }

        private void OnMissionVerified(int key, params object[] args)
        {
            CreditHttpPortData.Mission_Submit.SubData data = args[0] as CreditHttpPortData.Mission_Submit.SubData;
            if (data == null || data.record == null)
            {
                return;
            }
            string missionId = data.record.mission_id;
            if (TDCreditJPTaskTable.GetJPTaskConf(missionId) != null || TDCreditPrizeTable.dataList.Exists(p => p.serverId == missionId))
            {
                TSingleton<EventSystem>.S.Send(CreditEventID.OnJackPotActDone, missionId);
            }
        }
    }
}
