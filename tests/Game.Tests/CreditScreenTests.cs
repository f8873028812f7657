using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using CreditHttpPortData;
using HedgehogTeam.EasyTouch;
using Ixberex;
using SydaTia.Game;
using StandInServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class CreditScreenTests : IDisposable
    {
        /// <summary>
        /// Collects everything written to the console during a test; Toasted searches it for
        /// "FloatMessage: " followed by a message.
        /// </summary>
        readonly StringWriter m_Out = new StringWriter();
        /// <summary>
        /// Field initialisers run before the constructor swaps the writer, so this holds the
        /// previous Console.Out for Dispose to restore.
        /// </summary>
        readonly TextWriter m_OldOut = Console.Out;

        // A fresh launch up to the credit layer's panels; Init (the server part) is left to the test.
        public CreditScreenTests()
        {
            TestWorld.Reset();
            TestWorld.Server();
            Console.SetOut(m_Out);
            new GameObject("UIRoot").AddComponent<UIRoot>();
            TDTableLoader.Load(CreditMgr.S.CombineMetaData(new TDTableMetaData[0]));
            CreditMgr.S.OnTableLoaded();
            CreditMgr.S.InitInfo();
            CreditMgr.S.RegisterPanels();
            GameStart.RegisterPanels();
        }

        public void Dispose()
        {
            Console.SetOut(m_OldOut);
        }

        // A new user registered, with the remote config and the withdraw options fetched.
        static void Launch()
        {
            CreditMgr.S.Init();
            // The withdraw-info announcement is checked at once, while the remote mission list is
            // polled for up to ten seconds.
            Assert.True(TestWorld.Sent(CreditEventID.OnCreditWithdrawInfoFetched));
            Assert.True(EngineLoop.RunUntil(() => CreditRemoteConfMgr.S.missionIdHandler.remoteData.missionList.Count > 0, 10f));
        }

        static void BindWechat()
        {
            CreditMgr.S.DoBindWechat();
            Assert.True(EngineLoop.RunUntil(() => CreditLocalData.data.wechatId != "", 10f));
        }

        /// <summary>
        /// Returns whatever FindPanel gives for the id after opening, which later assertions rely
        /// on being null once a panel has closed.
        /// </summary>
        static AbstractPanel Open<T>(T id, params object[] args) where T : IConvertible
        {
            UIMgr.S.OpenPanel(id, args);
            return UIMgr.S.FindPanel(id);
        }

        /// <summary>
        /// Reads a component from the child at a slash-separated path below the given component's
        /// transform, the way Transform.Find resolves it.
        /// </summary>
        static T Get<T>(Component panel, string path)
        {
            return panel.transform.Find(path).GetComponent<T>();
        }

        static string Text(Component panel, string path)
        {
            return Get<Text>(panel, path).text;
        }

        /// <summary>
        /// Invokes onClick directly, which bypasses the button's interactable flag, so tests assert
        /// interactable separately.
        /// </summary>
        static void Click(Component panel, string path)
        {
            Get<Button>(panel, path).onClick.Invoke();
        }

        /// <summary>
        /// Reads a private instance field by reflection; the withdraw test casts the result to its
        /// list or dictionary type and changes it in place.
        /// </summary>
        static object Field(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>
        /// Matches anywhere in the whole captured output, so an earlier toast with the same text
        /// also counts.
        /// </summary>
        bool Toasted(string msg)
        {
            return m_Out.ToString().Contains("FloatMessage: " + msg);
        }

        [Fact]
        public void InitRegistersAGuestSharesSubmitsStagedMissionsAndSchedulesNotifications()
        {
            Launch();
            CreditLocalData data = CreditLocalData.data;
            Assert.NotEmpty(data.userId);

            BigInteger pts = data.GetPts();
            CreditMgr.S.DoShare();
            // Exactly one share is recorded, aimed at the WeChat session target and carrying the
            // user's invite code; sharing also raises the points.
            string share = Assert.Single(WeShareMgr.S.shares);
            Assert.StartsWith("WeChat/Session", share);
            Assert.Contains(data.inviteCode, share);
            Assert.True(data.GetPts() > pts);

            // The reward event names the plain task key, while the verified submission carries the
            // staged mission id derived from that key.
            string staged = CreditUtils.GetStagedMissionId("big_level_redpack_daily");
            EventSystem.S.Send(CreditEventID.OnCreditTaskRewardGet, "big_level_redpack_daily");
            Assert.True(TestWorld.Sent(CreditEventID.OnCreditMissionVerified, a => ((Mission_Submit.SubData)a[0]).record.mission_id == staged));

            // The later registration replaces the earlier one: after 9 and 20, then 12, only a
            // single notification remains, at 12:00.
            CreditMgr.S.RegisterNotifications(9, 20);
            CreditMgr.S.RegisterNotifications(12);
            Assert.Single(NotificationMgr.S.scheduled);
            Assert.StartsWith("12:00", NotificationMgr.S.scheduled[0]);
        }

        [Fact]
        public void PropertyPanelLocksCloseForADoubleAndPaysItThroughTheAd()
        {
            CreditRemoteConfMgr.S.Init();
            AdsMgr.S.Init(new SDKConfig(), new DspAdsConfig { appid = "app" });
            CreditLocalData.data.SetPtCount(1500);
            AbstractPanel panel = Open(CreditUI.GetPropertyPanel, PropertyType.Coin, "300", 2);
            Assert.Equal(string.Format(TDCreditLanguageTable.Get("GetProperty_Coin"), new BigInteger("300").BigToShortString()), Text(panel, "m_TxtMainValue"));
            Assert.Equal(new BigInteger("1500").BigToShortString(), Text(panel, "m_TxtFormula"));
            Assert.False(Get<Button>(panel, "m_BtnClose").interactable);
            // The close countdown starts at 3 and ticks each second: 1.05 s lands just past the
            // first tick, and two more seconds end it, showing X and unlocking the button.
            Assert.Equal("3", Text(panel, "m_TxtClose"));
            EngineLoop.RunSeconds(1.05f);
            Assert.Equal("2", Text(panel, "m_TxtClose"));
            EngineLoop.RunSeconds(2f);
            Assert.Equal("X", Text(panel, "m_TxtClose"));
            Assert.True(Get<Button>(panel, "m_BtnClose").interactable);

            // The double button plays the ad, and the points go from 1500 to 1800, 300 more,
            // before the panel closes.
            Click(panel, "m_BtnDouble");
            Assert.True(EngineLoop.RunUntil(() => CreditLocalData.data.strPt == "1800", 5f));
            Assert.Null(UIMgr.S.FindPanel(CreditUI.GetPropertyPanel));

            // TV pieces double through the piece holder.
            Click(Open(CreditUI.GetPropertyPanel, PropertyType.TvPiece, "3", 2), "m_BtnDouble");
            Assert.True(EngineLoop.RunUntil(() => CreditJackpotData.data.m_TotalPhoneChip == 3, 5f));

            // The banner view follows this opening's type: a game token not yet taken keeps the
            // main view even on the remote's fake-view count.
            Assert.True(EngineLoop.RunUntil(() => CreditRemoteConfMgr.S.coinCtrHandler.ctrUpDuration > 0, 10f));
            GetPropertyPanel.count = CreditRemoteConfMgr.S.coinCtrHandler.ctrUpStart;
            Open(CreditUI.GetPropertyPanel, PropertyType.GameToken, "100");
            Assert.True(AdsMgr.S.GetHandler("MainMixView").isShowing);
            Assert.False(AdsMgr.S.GetHandler("FakeMixView").isShowing);

            // The guide variant builds its line from fixed text around the short form of 500
            // rather than from the language table.
            AbstractPanel guide = Open(CreditUI.GuidePropertyPanel, "coin_icon", "500");
            Assert.Equal("获得" + new BigInteger("500").BigToShortString() + "金币!", Text(guide, "m_TxtMainValue"));
        }

        [Fact]
        public void RealNameRewardNeedsWechatAndVerificationAndIsTakenOnce()
        {
            Launch();
            AbstractPanel get = Open(UIID.RealNameGetRewardPanel);
            Click(get, "m_ConfirmBtn");
            AbstractPanel form = UIMgr.S.FindPanel(EngineUI.RealNameCommitPanel);
            Get<InputField>(form, "m_NameInput").text = "张三";
            Get<InputField>(form, "m_IdInput").text = "110101199002301234";
            Click(form, "m_ConfirmBtn");
            // The first ID number is rejected with the format toast and leaves the state None; the
            // second is accepted and closes the form.
            Assert.True(Toasted("身份证号格式不正确"));
            Assert.Equal(RealNameHelper.RealNameAgeType.None, RealNameMgr.S.GetRealNameState);
            Get<InputField>(form, "m_IdInput").text = "110101199001011234";
            Click(form, "m_ConfirmBtn");
            Assert.Null(UIMgr.S.FindPanel(EngineUI.RealNameCommitPanel));
            get = Open(UIID.RealNameGetRewardPanel);
            Assert.True(Get<Button>(get, "m_GetRewardBtn").gameObject.activeSelf);
            Click(get, "m_GetRewardBtn");
            AbstractPanel commit = UIMgr.S.FindPanel(EngineUI.RealNameRewardCommitPanel);

            // With the state set back to None and no wechat id yet, the wechat toast appears
            // first, so binding is checked before verification.
            RealNameMgr.S.SetRealNameState(RealNameHelper.RealNameAgeType.None);
            Click(commit, "m_GetRewardBtn");
            Assert.True(Toasted("您还没有绑定微信"));
            Click(commit, "m_WechatBindBtn");
            Assert.True(EngineLoop.RunUntil(() => CreditLocalData.data.wechatId != "", 10f));
            Click(commit, "m_GetRewardBtn");
            Assert.True(Toasted("您还没有实名认证"));

            RealNameMgr.S.SetRealNameState(RealNameHelper.RealNameAgeType.Adult);
            bool rewarded = false;
            EventSystem.S.Register(EngineEventID.OnRealNameRewardGet, (k, a) => rewarded = true);
            Click(commit, "m_GetRewardBtn");
            Assert.True(rewarded);
            Assert.True(TestWorld.Sent(CreditEventID.OnCreditWithdrawProgressed, a => (string)a[0] == "real_name_mission"));
            // A freshly opened commit panel still refuses a second claim, so the claimed flag is
            // kept outside the panel.
            Click(Open(EngineUI.RealNameRewardCommitPanel), "m_GetRewardBtn");
            Assert.True(Toasted("您已经领取过实名认证奖励"));
        }

        [Fact]
        public void JdWithdrawChecksPhoneWechatPointsAndConditions()
        {
            Launch();
            AbstractPanel panel = Open(CreditUI.CreditNewWithdrawPanel);
            foreach (string phone in new[] { "13x", "1380013800" })
            {
                Get<InputField>(panel, "m_PhoneInputField").text = phone;
                Click(panel, "m_PhoneRegisterBtn");
            }
            // Splitting on a message gives one more piece than its occurrences, so 3 pieces minus
            // 1 counts 2 toasts: both bad numbers were rejected.
            Assert.Equal(2, m_Out.ToString().Split("手机号格式不正确").Length - 1);
            Get<InputField>(panel, "m_PhoneInputField").text = "13800138000";
            Click(panel, "m_PhoneRegisterBtn");
            Assert.True(EngineLoop.RunUntil(() => panel.transform.Find("m_DownLoadBtn").gameObject.activeSelf, 10f));

            Click(panel, "m_BtnWithdraw");
            Assert.True(Toasted("绑定微信后才可提现哦"));
            BindWechat();
            CreditWithdrawItem[] items = panel.GetComponentsInChildren<CreditWithdrawItem>().Where(i => i.missionId != null).ToArray();
            // Turning an item's toggle on selects it as the panel's option; items without a
            // mission id were left out when collecting.
            Func<Func<CreditWithdrawItem, bool>, CreditWithdrawItem> select = match =>
            {
                CreditWithdrawItem item = items.First(match);
                item.GetComponent<Toggle>().isOn = true;
                return item;
            };

            select(i => i.needPt > 0 && i.needPt > CreditLocalData.data.GetCoins());
            Click(panel, "m_BtnWithdraw");
            Assert.True(Toasted("还不够提现金额哦"));

            // Runs before the next selection, whose filter needs an option the current coins can
            // pay and that has no withdraw condition.
            CreditServerMgr.S.MissionSubmit("big_first_bonus", 30);
            Assert.True(TestWorld.Sent(CreditEventID.OnCreditMissionVerified));
            CreditWithdrawItem small = select(i => i.cash <= 1 && i.needPt <= CreditLocalData.data.GetCoins() && WithdrawConditionHandler.WithdrawConditionHandlerSelector(i.missionId) == null);
            Click(panel, "m_BtnWithdraw");
            Assert.True(TestWorld.Sent(CreditEventID.OnCreditWithdrawProgressed, a => (string)a[0] == small.missionId));

            // Points are raised so far that only the watch-ad condition can block this withdrawal.
            CreditLocalData.data.SetPtCount(100000);
            select(i => i.missionId == TDConditionTable.GetWatchAdCondition().GetMissionId(0));
            Click(panel, "m_BtnWithdraw");
            Assert.True(Toasted("提现条件未完成"));
        }

        [Fact]
        public void WithdrawPanelShowsConditionsBindsWechatWithdrawsSmallIngotsAndHidesTheTip()
        {
            // The served config is edited so the invite count needed is 0 instead of 3.
            GameServer server = TestWorld.Server(d => d.Replace("\"inviteCountNeed\": 3", "\"inviteCountNeed\": 0"));
            Launch();
            AbstractPanel panel = Open(CreditUI.CreditWithdrawPanel);
            // Nothing here fetches RichOX withdraw tasks, so one task and the 元宝 are put in place
            // after the panel opened, and the strategy fetch is announced.
            ((List<RichOXMgr.WithdrawTask>)Field(RichOXMgr.S, "m_WithdrawTasks")).Add(new RichOXMgr.WithdrawTask { id = "ingot_1", need = 10000, money = 1 });
            ((Dictionary<string, double>)Field(RichOXMgr.S, "m_Assets"))["元宝"] = 15000;
            EventSystem.S.Send(OXEventID.OnNormalStrategyFetched);
            CreditWithdrawItem fission = Get<Transform>(panel, "m_FissionItemRoot").GetComponentInChildren<CreditWithdrawItem>();
            fission.GetComponent<Toggle>().isOn = true;
            // The condition and progress texts show withdrawNeed scaled by 100; a need of 0.3, for
            // example, would read 30.
            Assert.Equal(string.Format("红包券达到{0}", fission.data.withdrawNeed * 100d), Text(panel, "m_ConditionText"));
            Assert.Equal(string.Format("0/{0}", fission.data.withdrawNeed * 100d), Text(panel, "m_ProgressText"));
            Click(panel, "m_WithdrawBtn");
            Assert.True(Toasted("提现条件未达成"));

            Get<Transform>(panel, "m_RoxItemRoot").GetComponentInChildren<Toggle>().isOn = true;
            Assert.Equal("元宝达到10000", Text(panel, "m_ConditionText"));
            // The first withdraw click with no wechat id starts binding instead of withdrawing.
            // The second spends 10000 of the 15000 元宝, leaving 5000.
            Click(panel, "m_WithdrawBtn");
            Assert.True(EngineLoop.RunUntil(() => CreditLocalData.data.wechatId != "", 10f));
            Click(panel, "m_WithdrawBtn");
            Assert.Equal("5000", Text(panel, "m_RoxAssetText"));

            Assert.Equal(1f, Get<CanvasGroup>(panel, "m_ItemTipGroup").alpha);
            // A touch with no pointer target hides the item tip, taking the group's alpha from 1
            // to 0.
            EngineLoop.pointerTarget = null;
            InputMgr.S.Touch(new Gesture());
            Assert.Equal(0f, Get<CanvasGroup>(panel, "m_ItemTipGroup").alpha);

            // A red-packet option goes through the confirm step, and the server takes its coins.
            CreditServerMgr.S.MissionSubmit("big_first_bonus", 30);
            Assert.True(TestWorld.Sent(CreditEventID.OnCreditMissionVerified));
            Open(CreditUI.CreditWithdrawPanel);
            // A toggle raises no event when set to the value it already holds, so another option
            // is turned on first and the fission option after, making its selection fire.
            Get<Transform>(panel, "m_FissionItemRoot").GetChild(1).GetComponent<Toggle>().isOn = true;
            fission.GetComponent<Toggle>().isOn = true;
            Click(panel, "m_WithdrawBtn");
            AbstractPanel commit = UIMgr.S.FindPanel(CreditUI.CreditWithdrawCommitPanel);
            Assert.Equal(fission.data.withdrawMoney + "元", Text(commit, "m_MoneyText"));
            Click(commit, "m_ConfirmBtn");
            Assert.True(TestWorld.Sent(CreditEventID.OnCreditWithdrawProgressed, a => (string)a[0] == fission.data.withdrawId));
            Assert.Equal("0", CreditLocalData.data.strPt);
            server.Stop();
        }

        [Fact]
        public void AchievementListAndMixAdDisplay()
        {
            // Searches every root rather than only the panel, so rows left anywhere else would
            // also be counted.
            CreditAchieveItemBase[] Rows() => EngineLoop.Roots.SelectMany(r => r.GetComponentsInChildren<CreditAchieveItemBase>()).ToArray();
            AbstractPanel list = Open(UIID.CreditAchievementPanel);
            Assert.Equal(CreditLocalData.data.achievementData.GetAchieveMap().Count, Rows().Length);
            Assert.Equal(Rows().Length, list.GetComponentsInChildren<CreditAchieveItemBase>().Length);
            list.CloseSelfPanel();
            // The empty check after one frame shows that closing destroys the rows rather than
            // hiding them.
            EngineLoop.RunFrame();
            Assert.Empty(Rows());
            // A second opening shows the rows again.
            list = Open(UIID.CreditAchievementPanel);
            Assert.Equal(CreditLocalData.data.achievementData.GetAchieveMap().Count, list.GetComponentsInChildren<CreditAchieveItemBase>().Length);

            bool closed = false;
            // The cast to Action lets the lambda pass as an object argument. The close
            // announcement then runs it and closes the panel.
            AbstractPanel mix = Open(UIID.CreditMixAdDisplayPanel, "MainMixView", (Action)(() => closed = true));
            EventSystem.S.Send(SDKEventID.OnFullMixViewClosed);
            Assert.True(closed);
            Assert.Null(UIMgr.S.FindPanel(UIID.CreditMixAdDisplayPanel));
        }

        [Fact]
        public void RowsShowTheirConditionsAndButtons()
        {
            AdsMgr.S.Init(new SDKConfig(), new DspAdsConfig { appid = "app" });
            // Each row is instantiated from the resource prefab named after its component type,
            // outside any panel.
            T Row<T>() where T : Component => UnityEngine.Object.Instantiate(Resources.Load<GameObject>(typeof(T).Name)).GetComponent<T>();
            CreditWithdrawItem item = Row<CreditWithdrawItem>();
            string fake = TDConditionTable.GetFakeDrawCondition().GetMissionId(0);
            item.UpdateItem(0, new CreditWithdrawItemData { missionId = fake });
            // A placeholder's overlay and hidden badge go when the row shows a normal entry.
            item.UpdateItem(0, new CreditWithdrawItemData { missionId = TDConditionTable.GetWatchAdCondition().GetMissionId(0), cash = 1, needPt = 100, limit = 1 });
            Assert.False(Get<Image>(item, "m_FakeImage").enabled);
            Assert.True(Get<Image>(item, "m_ImgNew").enabled && Get<Image>(item, "m_ImgNew").gameObject.activeSelf);
            CreditWithdrawConditionItemBase condition = Row<CreditWithdrawConditionItemBase>();
            condition.RefreshItem(item);
            Assert.Equal("去观看", Text(condition, "m_FinishText"));
            // Compared to three decimals: 161/255 ≈ 0.631 is the green channel of the finish image
            // for an unfinished watch-ad row.
            Assert.Equal(161 / 255f, Get<Image>(condition, "m_FinishImage").color.g, 3);
            Assert.False(condition.MissionComplete());
            // After the click, the finish text turns into one ending in " s" within five seconds.
            Click(condition, "m_FinishButton");
            Assert.True(EngineLoop.RunUntil(() => Text(condition, "m_FinishText").EndsWith(" s"), 5f));

            // A fake-draw row after today's withdrawal shows its own rule and no count.
            CreditLocalData.data.activityDrawData.dailyFakeDrawed = true;
            item.UpdateItem(0, new CreditWithdrawItemData { missionId = fake });
            condition.RefreshItem(item);
            Assert.Equal(string.Format(TDConditionTable.GetFakeDrawCondition().title, CreditLocalData.data.activityDrawData.GetFakeDrawTarget()), Text(condition, "m_DrawRuleText"));
            Assert.Equal("", Text(condition, "m_DrawProgressCountText"));

            AbstractPanel panel = Open(UIID.CreditAchievementPanel);
            CreditMoreChanceItemBase chance = Row<CreditMoreChanceItemBase>();
            // The first task with limitType 0 is used; later assertions also read taskId + 1, so
            // the next task must exist.
            int taskId = TDCreditJPTaskTable.dataList.First(t => t.limitType == 0).id;
            chance.InitData(taskId, panel);
            Assert.Equal(CreditJackpotData.data.GetCreditJPTaskDatas()[taskId].m_title, Text(chance, "m_TitleTxt"));
            Assert.Equal("领取", Text(chance, "m_ButtonTxt"));
            Assert.False(Get<Button>(chance, "m_GetBtn").interactable);
            // A claimed task's row moves on to the next task; the claimed one keeps its id.
            EventSystem.S.Send(CreditEventID.OnJackPotActDone, CreditJackpotData.data.GetCreditJPTaskDatas()[taskId].portId);
            Assert.Equal(taskId, CreditJackpotData.data.GetCreditJPTaskDatas()[taskId].m_Taskid);
            Assert.Equal(CreditJackpotData.data.GetCreditJPTaskDatas()[taskId + 1].m_title, Text(chance, "m_TitleTxt"));

            CreditActPrizeItemBase prize = Row<CreditActPrizeItemBase>();
            CreditJackpotData.data.m_TotalPhoneChip = 9;
            prize.InitItem(1);
            Assert.Equal(string.Format(TDCreditPrizeTable.GetData(1).title, 9f), Text(prize, "m_Label"));
            Assert.False(Get<Button>(prize, "m_RequestButton").interactable);
            CreditJackpotData.data.m_TotalPhoneChip = 12;
            // The value-change event lets the row refresh from 9 to 12 chips before the click; the
            // request leaves 2, so it spends 10.
            EventSystem.S.Send(CreditEventID.OnActValueChanged);
            Click(prize, "m_RequestButton");
            Assert.Equal(2, CreditJackpotData.data.m_TotalPhoneChip);
            CreditActPrizeItemBase coins = Row<CreditActPrizeItemBase>();
            CreditJackpotData.data.m_TotalCoinsChip = 12;
            coins.InitItem(2);
            // Prize 2 spends from the coins chips the same way: 12 become 2.
            Click(coins, "m_RequestButton");
            Assert.Equal(2, CreditJackpotData.data.m_TotalCoinsChip);
        }
    }
}
