/*
 * Tests the credit layer's local data: the withdraw options built from the TD tables, their
 * repricing and record bookkeeping from the server's withdraw info, and the ad, coin and
 * active-day counters that feed withdraw conditions. Start resets the world, loads only the
 * withdraw and condition tables, and returns the shared withdraw data. Info builds a server reply
 * with two missions, m1 and m2, plus whatever records are passed.
 */
using System.Collections.Generic;
using System.Globalization;
using CreditHttpPortData;
using Ixberex;
using SydaTia.Game;
using Xunit;

namespace Game.Tests
{
    public class CreditDataTests
    {
        static CreditWithdrawData Start()
        {
            TestWorld.Reset();
            TDTableLoader.Load(new[] { TDCreditWithdrawTable.metaData, TDConditionTable.metaData });
            return CreditLocalData.data.withdrawData;
        }

        static Get_Withdraw_Info.SubData Info(params Get_Withdraw_Info.WithdrawRecord[] records)
        {
            // m1 has a limit of 2 and m2 a limit of 0; the third test shows m1's option closing at
            // its limit while the other stays open.
            return new Get_Withdraw_Info.SubData
            {
                withdraw_channel = "wechat",
                missions = new List<Get_Withdraw_Info.MissionsItem>
                {
                    new Get_Withdraw_Info.MissionsItem { id = "m1", amount = 0.3, limit = 2 },
                    new Get_Withdraw_Info.MissionsItem { id = "m2", amount = 5, limit = 0 },
                },
                records = new List<Get_Withdraw_Info.WithdrawRecord>(records),
            };
        }

        [Fact]
        public void InitAllBuildsTheOptionsFromTheWithdrawTable()
        {
            // The table writes cash with a dot on every locale.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            CreditWithdrawData data = Start();
            // Start sends no server data, so there is exactly one option per table row.
            Assert.Equal(TDCreditWithdrawTable.dataList.Count, data.lstItems.Count);
            Assert.Equal(0.3, data.lstItems[0].cash);
            Assert.Equal(30, data.lstItems[0].needPt);
        }

        [Fact]
        public void ServerInfoPricesTheOptionsRebuildsRecordsAndAnnounces()
        {
            CreditWithdrawData data = Start();
            bool fetched = false;
            TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditWithdrawInfoFetched, (k, a) => fetched = true);

            // The first argument scales each mission amount into points: 0.3 × 200 = 60 and 5 ×
            // 200 = 1000, the needPt values checked below.
            data.UpdateNetData(200, Info(
                new Get_Withdraw_Info.WithdrawRecord { mission_id = "m2", status = 100, amount = 20 },
                new Get_Withdraw_Info.WithdrawRecord { mission_id = "m2", status = 1, amount = 50 }));

            Assert.True(fetched);
            Assert.Equal(new[] { 60, 1000 }, data.lstItems.ConvertAll(p => p.needPt));
            Assert.Equal(2, data.GetMissionWithDrawCount("m2"));
            // Only the status-100 record counts toward the total, 20 rather than 70, yet both
            // records count toward m2's withdraw count of 2.
            Assert.Equal(20, data.GetTotalRecordsVal());
            Assert.True(data.HasBigValueRecords());

            // A new reply replaces the records instead of adding to them: with only the status-1
            // record left, the total drops from 20 to 0.
            data.UpdateNetData(100, Info(new Get_Withdraw_Info.WithdrawRecord { mission_id = "m2", status = 1, amount = 50 }));
            Assert.Equal(0, data.GetTotalRecordsVal());
            Assert.False(data.HasBigValueRecords());
        }

        [Fact]
        public void AnOptionClosesWhenItsRecordsReachItsLimit()
        {
            CreditWithdrawData data = Start();
            data.UpdateNetData(100, Info(
                new Get_Withdraw_Info.WithdrawRecord { mission_id = "m1", status = 100, amount = 0.3 },
                new Get_Withdraw_Info.WithdrawRecord { mission_id = "m2", status = 100, amount = 5 }));
            // m1 has one record from the reply against its limit of 2, so it stays open until
            // AddRecord brings it to 2; m2 also reaches two records but stays open.
            Assert.False(data.lstItems[0].close);

            data.AddRecord("m1");
            data.AddRecord("m2");
            Assert.True(data.lstItems[0].close);
            Assert.False(data.lstItems[1].close);
        }

        [Fact]
        public void WithdrawConditionsFollowAdsCoinsAndActiveDays()
        {
            Start();
            CreditLocalData local = CreditLocalData.data;

            CreditAdRewardData ad = local.creditAdRewardData;
            Assert.True(ad.IsCanWatchAd());
            ad.SetLastWatchAdTimeStamp(GameExtensions.GetTimeStamp());
            Assert.False(ad.IsCanWatchAd());
            // Backdating the last watch by exactly the condition value allows watching again, so
            // the wait ends inclusively at its boundary.
            ad.SetLastWatchAdTimeStamp(GameExtensions.GetTimeStamp() - ad.GetConditionValue());
            Assert.True(ad.IsCanWatchAd());
            // Each SetLastWatchAdTimeStamp call counted as a watch: two calls give a daily count
            // of 2, and drawCount reads GetTarget() minus 2.
            Assert.Equal(2, ad.dailyAdCount);
            Assert.Equal(ad.GetTarget() - 2, ad.drawCount);

            int updates = 0;
            TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditPtUpdate, (k, a) => updates++);
            // Each set and add sends one OnCreditPtUpdate, three in all. The daily coin tally
            // counts only increases: 0 to 300 adds 300, the add adds 250, and the drop to 100 adds
            // nothing, giving 550.
            local.SetPtCount(300);
            local.AddPtCount(new BigInteger("250"));
            local.SetPtCount(100);
            Assert.Equal("100", local.strPt);
            Assert.Equal(3, updates);
            Assert.Equal(550, local.activityDrawData.dailyGetCoin);
            Assert.Equal(5, local.activityDrawData.GetFakeDrawTarget());

            CreditActivityDrawData active = local.activityDrawData;
            Assert.Equal(7, active.GetTarget("withdraw_20"));
            // Each reset counts one active day, even twice in a row, sets a start time and clears
            // the daily coin tally.
            active.ResetDailyValue();
            active.ResetDailyValue();
            Assert.Equal(2, active.activeDayCountNew);
            Assert.False(string.IsNullOrEmpty(active.activeStartTime));
            Assert.Equal(0, active.dailyGetCoin);
        }
    }
}
