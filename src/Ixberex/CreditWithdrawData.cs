/*
 * Keeps the credit withdraw state: the withdraw options, the mission id of each past withdrawal,
 * and the detailed records from the server. InitAll builds the options from TDCreditWithdrawTable
 * only when none exist yet; otherwise it hands the inherited m_Recorder to the existing ones.
 * UpdateNetData replaces options and records with a server reply, and AddRecord appends one local
 * withdrawal. Both then run CheckLimitItems to close options that have reached their limit. Each
 * change marks the data dirty through the recorder that every item shares.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using System;

//积分商店大数据内部信息
namespace Ixberex
{
    public class CreditWithdrawData : DataDirtyHandler
    {
        public bool hasWithdraw;
        public List<CreditWithdrawItemData> lstItems;

        /// <summary>
        /// Points needed per unit of cash. It stays at 100 until UpdateNetData sets it.
        /// </summary>
        public int todayRatio = 100;

        /// <summary>
        /// One mission id per withdrawal, so a repeated id means that mission was withdrawn more
        /// than once.
        /// </summary>
        public List<string> lstRecords = new List<string>();

        public string withdrawChannel;

        public bool needPhone;

        private List<CreditHttpPortData.Get_Withdraw_Info.WithdrawRecord> m_DetailRecords = new List<CreditHttpPortData.Get_Withdraw_Info.WithdrawRecord>();

        public void InitAll()
        {
            // An existing list keeps its values as they are and only gets the recorder back, so
            // table values never overwrite it.
            if (lstItems == null)
            {
                lstItems = new List<CreditWithdrawItemData>();
                for (int i = 0; i < SydaTia.Game.TDCreditWithdrawTable.dataList.Count; i++)
                {
                    SydaTia.Game.TDCreditWithdraw data = SydaTia.Game.TDCreditWithdrawTable.dataList[i];

                    CreditWithdrawItemData itemData = new CreditWithdrawItemData();
                    itemData.SetDirtyRecorder(m_Recorder);
                    // double.Parse throws on text that is not a number; the table writes cash with
                    // a dot on every locale.
                    itemData.cash = double.Parse(data.cash, System.Globalization.CultureInfo.InvariantCulture);
                    itemData.needPt = data.needPt;
                    itemData.SetDataDirty();

                    lstItems.Add(itemData);
                }
            }
            else
            {
                lstItems.ForEach(p =>
                {
                    p.SetDirtyRecorder(m_Recorder);
                });
            }

            SetDataDirty();
        }

        public void UpdateNetData(int ratio, CreditHttpPortData.Get_Withdraw_Info.SubData data)
        {
            todayRatio = ratio;

            // The server list fully replaces the options, including any built from the table.
            lstItems.Clear();

            withdrawChannel = data.withdraw_channel;
            needPhone = data.withdraw_offer_phone;

            for (int i = 0; i < data.missions.Count; i++)
            {
                CreditWithdrawItemData itemData = new CreditWithdrawItemData();
                itemData.SetDirtyRecorder(m_Recorder);
                itemData.cash = data.missions[i].amount;
                itemData.text = data.missions[i].text;
                itemData.desc = data.missions[i].description;
                // The cast truncates. With ratio 100 and amount 0.555 the product is 55.5, so
                // needPt is 55.
                itemData.needPt = (int)(ratio * data.missions[i].amount);
                itemData.missionId = data.missions[i].id;
                itemData.limit = data.missions[i].limit;

                itemData.withdrawChannel = data.withdraw_channel;
                itemData.needPhone = data.withdraw_offer_phone;

                // Each new option starts open so that CheckLimitItems evaluates it.
                itemData.close = false;

                itemData.SetDataDirty();

                lstItems.Add(itemData);
            }

            lstRecords.Clear();
            m_DetailRecords.Clear();
            for (int i = 0; i < data.records.Count; i++)
            {
                m_DetailRecords.Add(data.records[i]);
                lstRecords.Add(data.records[i].mission_id);
                SetDataDirty();
            }

            // Limits are checked before the event is sent, so listeners already see the close
            // flags.
            CheckLimitItems();

            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditWithdrawInfoFetched);

            SetDataDirty();
        }

        public void CheckLimitItems()
        {
            if (lstItems == null) return;

            for (int i = 0; i < lstItems.Count; i++)
            {
                // Closed options are skipped, so a later call can close an option but never
                // reopens one.
                if (!lstItems[i].close)
                {
                    int withdrawCount = 0;
                    for (int j = 0; j < lstRecords.Count; j++)
                    {
                        if (lstRecords[j] == lstItems[i].missionId)
                        {
                            withdrawCount++;
                        }
                    }

                    // A limit of 0 or less means unlimited. With limit 2 and records [a, a], the
                    // count for mission a is 2, so that option closes.
                    lstItems[i].close = lstItems[i].limit > 0 && withdrawCount >= lstItems[i].limit;
                    lstItems[i].SetDataDirty();
                }
            }
        }

        public void AddRecord(string missionId)
        {
            // Only the id list grows; totals from m_DetailRecords stay the same until the next
            // UpdateNetData.
            lstRecords.Add(missionId);

            CheckLimitItems();

            SetDataDirty();
        }

        public List<CreditHttpPortData.Get_Withdraw_Info.WithdrawRecord> GetDetailRecords()
        {
            return m_DetailRecords;
        }

        /// <summary>
        /// Adds up the amounts of records with status 100 only. Any other status is skipped, and an
        /// empty list gives 0.
        /// </summary>
        public double GetTotalRecordsVal()
        {
            double val = 0;
            for (int i = 0; i < m_DetailRecords.Count; i++)
            {
                if (m_DetailRecords[i].status == 100)
                {
                    val += m_DetailRecords[i].amount;
                }
            }

            return val;
        }

        /// <summary>
        /// An amount of exactly 10 does not count; it must be above 10.
        /// </summary>
        public bool HasBigValueRecords()
        {
            for (int i = 0; i < m_DetailRecords.Count; i++)
            {
                if (m_DetailRecords[i].status == 100 &&
                    m_DetailRecords[i].amount > 10)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Counts lstRecords, so withdrawals added by AddRecord are included even though
        /// m_DetailRecords does not have them yet.
        /// </summary>
        public int GetMissionWithDrawCount(string missionID)
        {
            int missionWithdrawCount = 0;
            for (int i = 0; i < lstRecords.Count; i++)
            {
                if (lstRecords[i].Equals(missionID))
                {
                    missionWithdrawCount++;
                }
            }

            return missionWithdrawCount;
        }
    }
}
