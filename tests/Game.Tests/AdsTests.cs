using System;
using System.Collections.Generic;
using System.IO;
using Ixberex;
using RichOX.Api;
using StandInServer;
using SydaTia.Game;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class AdsTests
    {
        /// <summary>
        /// An empty app id makes the rewarded ad fail to load, as the first test's FailedToLoad
        /// assertion shows; any other id lets it load.
        /// </summary>
        static AdsMgr InitAds(string appId = "app")
        {
            AdsMgr.S.Init(new SDKConfig(), new DspAdsConfig { appid = appId });
            return AdsMgr.S;
        }

        /// <summary>
        /// The list collects every event the handler raises after this call, in order; the
        /// subscription is not removed afterwards.
        /// </summary>
        static List<AdEvent> Watch(AdHandler handler)
        {
            var seen = new List<AdEvent>();
            handler.onAdEvent += (h, e) => seen.Add(e);
            return seen;
        }

        [Fact]
        public void RewardedVideoShowsOnceRewardsAndIsRebuiltUnloaded()
        {
            TestWorld.Reset();
            List<AdEvent> failed = Watch(InitAds("").GetHandler("Reward0"));
            // Nullable so that Assert.False and Assert.True below also fail when PlayAd never runs
            // its callback.
            bool? finished = null;
            "ActDaily".PlayAd(ok => finished = ok, "Reward0", "MainReward");
            Assert.False(finished);
            Assert.Equal(new[] { AdEvent.FailedToLoad }, failed);

            // The second pass uses a fresh world and a real app id: Init has already loaded the
            // ad, so the handler is ready before the show.
            TestWorld.Reset();
            AdHandler handler = InitAds().GetHandler("Reward0");
            List<AdEvent> seen = Watch(handler);
            Assert.True(handler.isAdReady);
            "ActDaily".PlayAd(ok => finished = ok, "Reward0", "MainReward");
            Assert.True(finished);
            // The SDK reports opened and closed twice per show; each is passed on once.
            Assert.Equal(new[] { AdEvent.Opened, AdEvent.Closed, AdEvent.Rewarded }, seen);
            // The handler that was shown is no longer ready, while a readiness check by placement
            // id still reports true.
            Assert.False(handler.isAdReady);
            Assert.True(CustomExtensions.IsAdReady("Reward0"));
        }

        [Fact]
        public void InterstitialRewardsOnCloseAndFullMixViewAnnouncesItsClose()
        {
            TestWorld.Reset();
            AdsMgr ads = InitAds();
            int rewards = 0, mixClosed = 0;
            List<AdEvent> seen = Watch(ads.GetHandler("Inter0"));
            Assert.True(ads.ShowAd("Inter0", "InterFace", () => rewards++));
            Assert.Equal(new[] { AdEvent.Opened, AdEvent.Closed, AdEvent.Rewarded }, seen);
            // This second show through AdHelper passes no reward callback, so rewards stays at 1
            // while the same handler records its second Opened.
            AdHelper.S.ShowInterAD("InterFace", "Inter0");
            Assert.Equal(1, rewards);
            Assert.Equal(2, seen.FindAll(e => e == AdEvent.Opened).Count);

            // Registered before the show so the close announcement is counted: the full-screen mix
            // view pays its callback once and sends OnFullMixViewClosed once.
            EventSystem.S.Register(SDKEventID.OnFullMixViewClosed, (key, args) => mixClosed++);
            AdHelper.S.ShowMixFullScreen("FullscreenMixViewReward", () => rewards++);
            Assert.Equal(2, rewards);
            Assert.Equal(1, mixClosed);
        }

        [Fact]
        public void BannerHideDropsItAndTheNextRequestBuildsANewOne()
        {
            TestWorld.Reset();
            AdsMgr ads = InitAds();
            AdHandler banner = ads.GetHandler("MainMixView");
            AdMixViewView view = new GameObject("view").AddComponent<AdMixViewView>();
            view.BindAdInterface("MainMixView");
            // The two numbers reach the handler's ad interface as its custom grid, (0, 120),
            // checked just below.
            view.ShowAd(0, 120, VelneDor.Api.AdPosition.Top);
            Assert.True(banner.isShowing);
            Assert.Equal(new Vector2Int(0, 120), banner.adInterface.adCustomGrid);
            // Hiding drops the shown banner: the old handler is neither showing nor ready, yet the
            // manager reports the placement ready again.
            view.HideAd();
            Assert.False(banner.isShowing);
            Assert.False(banner.isAdReady);
            Assert.True(ads.IsAdReady("MainMixView"));
        }

        [Fact]
        public void RangersSendsOnlyOnTheToutiaoAndBytedanceChannels()
        {
            TestWorld.Reset();
            DataAnalysisMgr.S.AddAdapter((IDataAnalysisAdapter)AbstractSDKAdapter.Create(new SDKConfig(), new RangersSdkConfig { appId = "1" }));
            RangersAndroidClient.sentEvents.Clear();
            // The channel comes from the GAME_CHANNEL environment variable and changes between
            // sends; finally clears it so no later test inherits a channel.
            try
            {
                Environment.SetEnvironmentVariable("GAME_CHANNEL", "huawei");
                DataAnalysisMgr.S.CustomEvent("level", "3");
                Environment.SetEnvironmentVariable("GAME_CHANNEL", "toutiao");
                DataAnalysisMgr.S.CustomEvent("level");
                Environment.SetEnvironmentVariable("GAME_CHANNEL", "bytedance");
                DataAnalysisMgr.S.CustomEvent("level", "3");
            }
            finally
            {
                Environment.SetEnvironmentVariable("GAME_CHANNEL", null);
            }
            // Only the toutiao and bytedance sends arrive, so the huawei one was dropped. An event
            // without a label carries the string "null" under the key "null", and a labelled one
            // carries its label under "label".
            Assert.Equal(2, RangersAndroidClient.sentEvents.Count);
            Assert.Equal("null", RangersAndroidClient.sentEvents[0].Value["null"]);
            Assert.Equal("3", RangersAndroidClient.sentEvents[1].Value["label"]);
        }

        // The BXN activity after the remote data (listing `channel`) and the user info.
        static FloatBXMgr OpenFloatBX(string channel)
        {
            FloatBXMgr.S.Init();
            // The remote data lists only the given channel. The activity opens only when that
            // matches the app's own channel, so tests pass CustomExtensions.GetSDKChannel() to get
            // it open.
            TSingleton<CreditRemoteConfMgr>.S.floatBxRcHandler = new FloatBXRcHandler { remoteData = new FloatBXRcHandler.Data { channelList = { channel } } };
            // Remote-fetched is sent before user info; the first test shows that user info alone
            // leaves the activity closed.
            EventSystem.S.Send((int)CreditEventID.OnBxRemoteFetched);
            EventSystem.S.Send(CreditEventID.OnCreditUserInfoFetched);
            return FloatBXMgr.S;
        }

        static List<string> WatchShownScenes()
        {
            var shown = new List<string>();
            // Each shown scene is recorded by its id string; this handler is not removed, unlike
            // in the OX sign test, which unsubscribes in finally.
            RichOXManager.Instance.OnEvent += (s, e) => shown.Add(e.RichOXEvent.GetValue());
            return shown;
        }

        [Fact]
        public void FloatBXOpensAfterRemoteDataAndUserInfoOnlyForAListedChannel()
        {
            TestWorld.Reset();
            FloatBXMgr.S.Init();
            EventSystem.S.Send(CreditEventID.OnCreditUserInfoFetched);
            Assert.False(FloatBXMgr.S.open);
            Assert.False(OpenFloatBX("huawei").open);
            // Called on an activity that did not open, with nothing asserted after it, so it only
            // has to complete without throwing.
            FloatBXMgr.S.SendClickWater();
            TestWorld.Reset();
            Assert.True(OpenFloatBX(CustomExtensions.GetSDKChannel()).open);
        }

        [Fact]
        public void CclDialogShowsOncePerDayKeyFromTenYuan()
        {
            TestWorld.Reset();
            List<string> shown = WatchShownScenes();
            FloatBXMgr bx = OpenFloatBX(CustomExtensions.GetSDKChannel());
            // 999 and 1000 probe the point count the dialog needs. Across the four checks up to
            // the Single assertion the scene is shown exactly once, and a further ResetDailyData
            // lets the next check at 1000 show it a second time.
            CreditLocalData.data.SetPtCount(1000);
            bx.CheckDialogSceneShow();
            bx.ResetDailyData();
            CreditLocalData.data.SetPtCount(999);
            bx.CheckDialogSceneShow();
            CreditLocalData.data.SetPtCount(1000);
            bx.CheckDialogSceneShow();
            bx.CheckDialogSceneShow();
            Assert.Single(shown.FindAll(id => id == FloatBXNAdHandler.cclDialogSceneId));
            bx.ResetDailyData();
            bx.CheckDialogSceneShow();
            Assert.Equal(2, shown.FindAll(id => id == FloatBXNAdHandler.cclDialogSceneId).Count);
        }

        [Fact]
        public void OrchardWaterValuesAndTheFirstWaterPop()
        {
            TestWorld.Reset();
            // A UI root and the registered panels are needed because the first water click opens
            // the orchard guide panel.
            new GameObject("UIRoot").AddComponent<UIRoot>();
            GameStart.RegisterPanels();
            FloatBXMgr bx;
            try
            {
                // The app version is set only while the activity opens; finally clears it for
                // later tests.
                Environment.SetEnvironmentVariable("GAME_APP_VERSION", "1.0.4");
                bx = OpenFloatBX(CustomExtensions.GetSDKChannel());
            }
            finally
            {
                Environment.SetEnvironmentVariable("GAME_APP_VERSION", null);
            }
            Assert.False(bx.FruitOpen());
            bx.LoadOrchardFloatAd(-100, 300);
            Assert.True(bx.FruitOpen());
            Assert.Equal(0f, bx.GetNowWaterValue());
            Assert.Equal(FloatScene.interActiveMax, bx.GetAllWaterValue());
            bx.SendClickWater();
            Assert.Equal(1f, bx.GetNowWaterValue());
            AbstractPanel pop = UIMgr.S.FindPanel(UIID.OrchardGuidePanel);
            pop.transform.Find("m_Btn").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.Null(UIMgr.S.FindPanel(UIID.OrchardGuidePanel));
            // A second click still counts water but does not reopen the guide, so the pop appears
            // only on the first water.
            bx.SendClickWater();
            Assert.Null(UIMgr.S.FindPanel(UIID.OrchardGuidePanel));
            Assert.False(bx.FruitDailyFinish());
        }

        [Fact]
        public void CreditSignFetchesWhileBelowFinishedAndShowsTheDialogAtStatus1()
        {
            TestWorld.Reset();
            List<string> shown = WatchShownScenes();
            FloatBXMgr bx = OpenFloatBX(CustomExtensions.GetSDKChannel());
            CreditSignMgr sign = CreditSignMgr.S;
            sign.AddSignRedpackCount(1);
            Assert.Equal(-1, sign.GetSignState());
            bx.LoadSignScene(-100, 300);
            sign.AddSignRedpackCount(1);
            Assert.Equal(0, sign.GetSignState());
            // Both adds of 1 count toward the target, including the one made before LoadSignScene,
            // so the remaining need is missionTarget minus 2.
            Assert.Equal(FloatScene.missionTarget - 2, sign.GetSignNeedCount());
            sign.AddSignRedpackCount(FloatScene.missionTarget);
            sign.AddSignRedpackCount(1);
            // Going past the target moves the state to 1 and shows the sign dialog scene exactly
            // once.
            Assert.Equal(1, sign.GetSignState());
            Assert.Single(shown.FindAll(id => id == FloatBXNAdHandler.signDialogSceneId));
        }

        [Fact]
        public void OXSignFetchesWhileBelowFinishedAndShowsTheDialogAtStatus1()
        {
            TestWorld.Reset();
            var shown = new List<string>();
            EventHandler<RichOXEventArgs> onEvent = (s, e) => shown.Add(e.RichOXEvent.GetValue());
            RichOXManager.Instance.OnEvent += onEvent;
            try
            {
                RichOXMgr ox = RichOXMgr.S;
                OXSignMgr.S.Init(ox.GetSceneHandler(OXSceneKey.sign_float), ox.GetSceneHandler(OXSceneKey.sign_dialog), ox.GetSceneHandler(OXSceneKey.sign_native));
                OXSignMgr.S.AddSignRedpackCount(1);
                // Until a user id is set, the need count reads -1; after SetUserId the earlier add
                // still counts, as the next check, missionTarget minus 2, shows.
                Assert.Equal(-1, OXSignMgr.S.GetSignNeedCount());
                ox.SetUserId("u1");
                OXSignMgr.S.AddSignRedpackCount(1);
                Assert.Equal(FloatScene.missionTarget - 2, OXSignMgr.S.GetSignNeedCount());
                OXSignMgr.S.AddSignRedpackCount(FloatScene.missionTarget);
                // Adding more than is left gives 0 rather than a negative count.
                Assert.Equal(0, OXSignMgr.S.GetSignNeedCount());
                OXSignMgr.S.AddSignRedpackCount(1);
            }
            finally
            {
                RichOXManager.Instance.OnEvent -= onEvent;
            }
            Assert.Equal(new[] { "40045" }, shown.FindAll(id => id == "40045"));
        }
    
        [Fact]
        public void SplashIsRequestedAfterAFetchedAndAfterAFailedRemoteValue()
        {
            TestWorld.Reset();
            int splashes = 0;
            InitAds().GetHandler("splash").onAdEvent += (h, e) => splashes += e == AdEvent.Opened ? 1 : 0;
            foreach (string key in new[] { "splash_wc_key", "no_splash_key" })
            {
                // The server's data is rewritten so the remote value is served under the expected
                // key on the first pass and under another key on the second, which makes that
                // fetch fail; either way the splash must open.
                GameServer server = TestWorld.Server(data => data.Replace("\"splash_wc_key\"", "\"" + key + "\""));
                try
                {
                    // Taking the count before Init makes each pass wait for exactly one new Opened
                    // event, for up to ten seconds.
                    int before = splashes;
                    new SplashWCHandler().Init();
                    Assert.True(EngineLoop.RunUntil(() => splashes == before + 1, 10f));
                }
                finally
                {
                    server.Stop();
                }
            }
        }

        [Fact]
        public void XiaomanIconIsFetchedOnceWrittenAndAnnounced()
        {
            TestWorld.Reset();
            GameServer server = TestWorld.Server(data => data);
            try
            {
                int icons = 0;
                EventSystem.S.Register(EventID.OnXiaomanIconFetched, (k, a) => icons++);
                CreditLocalData.data.userId = "u1";
                TSingleton<CreditRemoteConfMgr>.S.xiaomanHandler = new CreditXiaomanHandler { open = true };
                XiaomanMgr.S.Init();
                EventSystem.S.Send(EventID.OnXiaomanFetched);
                EventSystem.S.Send(CreditEventID.OnCreditUserInfoFetched);
                // The icon is fetched only after both events; the fetch runs asynchronously, so
                // the loop is pumped until the announcement arrives.
                Assert.True(EngineLoop.RunUntil(() => icons == 1, 10f));
                Assert.True(EngineLoop.RunUntil(() => server.xiaomanReports.ContainsKey("show"), 5f));
                // Checked again after the second wait, so a late duplicate announcement would
                // still fail the test.
                Assert.Equal(1, icons);
                Assert.True(File.ReadAllBytes(XiaomanMgr.iconResPath).Length > 0);
                Assert.Equal(1, server.xiaomanReports["show"]);
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
