/*
 * Runs the credit, remote-config and account features against a local game server from
 * TestWorld.Server. Console output is captured so that toasts, logged as "FloatMessage: …" lines,
 * can be counted. Each test gets a reset world and a running server, and Dispose puts the console
 * back. Helpers register a new user, read and close the message pop-up, and wait for or count log
 * text. EngineLoop.RunUntil runs frames until its condition holds or the seconds given run out,
 * and reports whether the condition held.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Ixberex;
using SydaTia.Game;
using StandInServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class NetworkTests : IDisposable
    {
        /// <summary>
        /// Collects everything written to the console during one test; Count and WaitForLog search
        /// it.
        /// </summary>
        readonly StringWriter m_Out = new StringWriter();
        /// <summary>
        /// Read while the field is initialized, before the constructor redirects the console, so it
        /// keeps the writer to restore.
        /// </summary>
        readonly TextWriter m_OldOut = Console.Out;

        public NetworkTests()
        {
            TestWorld.Reset();
            TestWorld.Server();
            // The redirect comes after the server starts, so m_Out only holds output from the test
            // itself.
            Console.SetOut(m_Out);
        }

        public void Dispose()
        {
            Console.SetOut(m_OldOut);
        }

        [Fact]
        public void RemoteConfigFillsFloatBxAndRankingKeepsItsLastReply()
        {
            bool bx = false, ranking = false;
            TSingleton<EventSystem>.S.Register(CreditEventID.OnBxRemoteFetched, (key, args) => bx = true);
            TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditRemoteConfFetched_Ranking, (key, args) => ranking = true);
            TSingleton<CreditRemoteConfMgr>.S.Init();
            // Init fetches both configs, and the test waits up to 10 seconds for both events.
            Assert.True(EngineLoop.RunUntil(() => bx && ranking, 10f));

            FloatBXRcHandler.Data data = TSingleton<CreditRemoteConfMgr>.S.floatBxRcHandler.remoteData;
            Assert.Contains(CustomExtensions.GetSDKChannel(), data.channelList);
            Assert.Equal(0.5f, data.GetOrchardOpen());
            // The remote writes a dot on every locale.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            // Under de-DE, where the decimal separator is a comma, the value still reads as 0.5.
            Assert.Equal(0.5f, data.GetOrchardOpen());

            // A handler that has not fetched answers from the cached reply.
            var rows = new CreditRCRankingParamHandler().GetRankDatas();
            Assert.Equal(3, rows.Count);
            Assert.Equal("小鱼", rows[0].name);
        }

        [Fact]
        public void VivoSwitchFollowsTheRemoteValueButStaysOffOnceOff()
        {
            // A second server whose reply has the vivo switch rewritten from "true" to "false";
            // the finally block stops it.
            GameServer off = TestWorld.Server(data => data
                .Replace("\"vivo_rewardtointer_switch\": \"true\"", "\"vivo_rewardtointer_switch\": \"false\""));
            try
            {
                // Off from the remote turns it off; on from the remote does not turn it back on.
                CreditRemoteConfMgr mgr = TSingleton<CreditRemoteConfMgr>.S;
                mgr.Init();
                // The switch is on before any reply arrives, and the "false" reply turns it off
                // within 10 seconds.
                Assert.True(mgr.vivoRewardToInterHandler.tointer);
                Assert.True(EngineLoop.RunUntil(() => !mgr.vivoRewardToInterHandler.tointer, 10f));

                TestWorld.Server();
                mgr.Init();
                // Against the plain server the reply says "true", yet the switch stays off for the
                // full second waited.
                Assert.False(EngineLoop.RunUntil(() => mgr.vivoRewardToInterHandler.tointer, 1f));
            }
            finally
            {
                off.Stop();
            }
        }

        // A fresh device registers: a guest, or the WeChat user of an authorization code.
        static void NewUser(string wechatCode = null)
        {
            // Tables load with the credit metadata and no game tables. The credit manager then
            // takes the tables and registers its panels, and the server and task managers start,
            // all before the user-info request.
            TDTableLoader.Load(CreditMgr.S.CombineMetaData(new TDTableMetaData[0]));
            CreditMgr.S.OnTableLoaded();
            CreditMgr.S.RegisterPanels();
            TSingleton<CreditServerMgr>.S.Init();
            TSingleton<CreditTaskMgr>.S.Init();
            TSingleton<CreditServerMgr>.S.InitUserInfo(wechatCode);
            // Checked right after InitUserInfo returns, with no frames run in between.
            Assert.True(TestWorld.Sent(CreditEventID.OnCreditUserInfoFetched));
        }

        // Waits for the message pop-up, closes it and gives its text.
        static string Popup()
        {
            Assert.True(EngineLoop.RunUntil(() => UIMgr.S.FindPanel(CreditUI.CreditCommonPopPanel) != null, 10f));
            AbstractPanel pop = UIMgr.S.FindPanel(CreditUI.CreditCommonPopPanel);
            // The message text is read after the close click, from the panel reference kept here.
            pop.transform.Find("m_CloseBtn").GetComponent<Button>().onClick.Invoke();
            return pop.transform.Find("m_MessageText").GetComponent<Text>().text;
        }

        bool WaitForLog(string text, int count = 1)
        {
            // The count argument lets a caller wait until a line has appeared several times.
            return EngineLoop.RunUntil(() => Count(text) >= count, 10f);
        }

        int Count(string text)
        {
            string log = m_Out.ToString();
            int n = 0;
            // Each search restarts one character past the last match, so overlapping hits count
            // too. For example, "aa" in "aaa" counts 2.
            for (int i = log.IndexOf(text); i >= 0; i = log.IndexOf(text, i + 1))
            {
                n++;
            }
            return n;
        }


        [Fact]
        public void RegistrationFillsTheUserAndAFailedWechatOneFallsBackToAGuest()
        {
            // A fresh code each run, so the first sign-in with it is its only valid use.
            string code = "code-" + Guid.NewGuid().ToString("N");
            NewUser(code);
            string wechatUser = CreditLocalData.data.userId;
            Assert.False(string.IsNullOrEmpty(wechatUser));

            // An authorization code serves one sign-in: the second device gets a toast and a guest account.
            TestWorld.Reset();
            NewUser(code);
            // The failed WeChat binding shows its toast exactly once, and registration goes on as
            // a guest with a different id.
            Assert.Equal(1, Count("FloatMessage: 微信绑定失败"));
            Assert.NotEqual(wechatUser, CreditLocalData.data.userId);
            Assert.False(string.IsNullOrEmpty(CreditLocalData.data.userId));
        }

        [Fact]
        public void MissionSubmitSetsThePointsAndWithdrawSpendsThem()
        {
            NewUser("code-" + Guid.NewGuid().ToString("N"));
            object[] verified = null, progressed = null, error = null;
            TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditMissionVerified, (key, args) => verified = args);
            TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditWithdrawProgressed, (key, args) => progressed = args);
            TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditWithdrawError, (key, args) => error = args);
            // The 999 set here is not added to. The server's current_coin of 30 replaces it, so
            // strPt becomes "30".
            CreditLocalData.data.SetPtCount(999);

            TSingleton<CreditServerMgr>.S.MissionSubmit("big_first_bonus", showDouble: true);
            Assert.True(EngineLoop.RunUntil(() => verified != null, 10f));
            Assert.Equal(30, ((CreditHttpPortData.Mission_Submit.SubData)verified[0]).current_coin);
            // The second argument carries back the showDouble flag passed to MissionSubmit.
            Assert.True((bool)verified[1]);
            Assert.Equal("30", CreditLocalData.data.strPt);

            // This withdrawal spends all 30 points, bringing strPt to "0", and records the option
            // id in withdrawData.
            TSingleton<CreditServerMgr>.S.WithdrawRequest_WXPay("withdraw_0_3", "", "");
            Assert.True(EngineLoop.RunUntil(() => progressed != null, 10f));
            Assert.Equal("withdraw_0_3", progressed[0]);
            Assert.Contains("withdraw_0_3", CreditLocalData.data.withdrawData.lstRecords);
            Assert.Equal("0", CreditLocalData.data.strPt);

            // The option allows one withdrawal.
            TSingleton<CreditServerMgr>.S.WithdrawRequest_WXPay("withdraw_0_3", "", "");
            Assert.True(EngineLoop.RunUntil(() => error != null, 10f));
            // The error text arrives URL-encoded and is unescaped before the comparison.
            Assert.Equal("该档位提现次数已用完", Uri.UnescapeDataString((string)error[0]));

            // A verified daily task is claimed, and its reward pops up.
            TSingleton<CreditServerMgr>.S.MissionSubmit("daily_daka");
            Assert.True(EngineLoop.RunUntil(() => UIMgr.S.FindPanel(CreditUI.GetPropertyPanel) != null, 10f));
            // The daily map is keyed by the table id looked up for "daily_daka".
            Assert.True(CreditLocalData.data.taskData.GetDailyMap()[TDCreditTaskTable.GetTaskConf("daily_daka").id].rewarded);
        }

        [Fact]
        public void ServerErrorsShowWhatTheirCodeCallsFor()
        {
            // No code is given, so the user registers as a guest.
            NewUser();
            CreditServerMgr mgr = TSingleton<CreditServerMgr>.S;

            mgr.MissionSubmit("daily_daka");
            // The second submit of the same daily task hits the daily limit. It gives both a toast
            // and the limit pop-up.
            mgr.MissionSubmit("daily_daka");
            Assert.True(WaitForLog("FloatMessage: 当日红包超出次数限制"));
            Assert.Equal("当前奖励超出每日领取次数上限", Popup());

            // -306..-301 open the message pop-up (-303: no WeChat bound).
            mgr.WithdrawRequest_WXPay("withdraw_1", "", "");
            // The guest has no WeChat bound, so the withdrawal fails with the -303 pop-up.
            Assert.Equal("请先绑定微信", Popup());

            // Other codes are only logged.
            mgr.MissionSubmitMultiple("daily_daka", "no-such-record");
            // The "-205 - " line is the log entry for this code. No pop-up opens, and the only
            // toast so far is still the daily-limit one.
            Assert.True(WaitForLog("-205 - "));
            Assert.Null(UIMgr.S.FindPanel(CreditUI.CreditCommonPopPanel));
            Assert.Equal(1, Count("FloatMessage:"));

            // Reporting 0.9 as the app version makes user info open the outdated-version pop-up.
            // The variable is cleared right after.
            Environment.SetEnvironmentVariable("GAME_APP_VERSION", "0.9");
            mgr.GetUserInfo();
            Assert.StartsWith("当前版本过旧", Popup());
            Environment.SetEnvironmentVariable("GAME_APP_VERSION", null);

            bool cancelled = false;
            mgr.RequestUserCancel(() => cancelled = true);
            Assert.True(EngineLoop.RunUntil(() => cancelled, 10f));
            mgr.GetUserInfo();
            // After the account is cancelled, user info opens a pop-up that ends with the user id
            // on its own line.
            Assert.EndsWith("\nID:" + CreditLocalData.data.userId, Popup());

            // No server at all, then the server-fault and other statuses.
            EngineLoop.ServerUrl = "http://127.0.0.1:" + TestWorld.FreePort();
            mgr.GetUserInfo();
            Assert.True(WaitForLog("FloatMessage: 服务器拒绝访问，请联系客服"));
            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditServerError, 502);
            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditServerError, 404);
            // Sent directly, 502 shows the server-error toast and 404 the response-failed toast,
            // each once.
            Assert.Equal(1, Count("FloatMessage: 服务器异常，请联系客服"));
            Assert.Equal(1, Count("FloatMessage: 服务器响应失败，请检查网络后重试"));
        }

        [Fact]
        public void MissionFailuresShowTheirPopups()
        {
            NewUser();
            CreditServerMgr mgr = TSingleton<CreditServerMgr>.S;
            bool signed = false;
            TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditDoSign, (key, args) => signed = true);

            mgr.MissionSubmit("big_level_redpack", 100000);
            // An amount of 100000 is over the limit and opens the over-limit pop-up.
            Assert.Equal("超出限额", Popup());

            mgr.MissionSubmit("sign_1");
            mgr.MissionSubmit("sign_1");
            Assert.Equal("今天已经签过到啦,请勿重复签到", Popup());
            // Signing in twice shows the already-signed pop-up, and the sign event has fired by
            // then.
            Assert.True(signed);

            // Daily limits: listed ids and id patterns pop up; "act_chancedaily" and unknown ids do not.
            var popped = new List<string>();
            foreach (string id in new[] { "daily_daka", "golden_egg", "daily_egg", "luck_card", "act_chancedaily", "act_chancevideo" })
            {
                TSingleton<CreditTaskMgr>.S.HandleMissionFailed((int)CreditResponseDataCode.CODE_MISSION_DAILY_COUNT, id);
                // Popup closes each pop-up before the next id, so this check only sees the current
                // id's pop-up.
                if (UIMgr.S.FindPanel(CreditUI.CreditCommonPopPanel) != null)
                {
                    Assert.Equal("当前奖励超出每日领取次数上限", Popup());
                    popped.Add(id);
                }
            }
            // Four of the six ids open the pop-up.
            Assert.Equal(4, popped.Count);
            Assert.Equal(10, CreditJackpotData.data.m_ADTask.current);
        }
    }
}
