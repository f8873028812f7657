/*
 * Drives the game's panels and its cube and classic modes end to end through the engine loop. Each
 * test starts from a reset world with a UI root, a camera tagged MainCamera, the game panels
 * registered and a balance of "1234" points. The helpers find an open panel by UIID, fetch a
 * component under a named child, click a button and run two frames, and ask the cube board whether
 * a cell holds a cube. The asserts read displayed texts, the shared CubeModeData, and the progress
 * manager's score and board.
 */
using System;
using System.Linq;
using Ixberex;
using SydaTia.Game;
using UnityEngine;
using PointerEventData = UnityEngine.EventSystems.PointerEventData;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class GameTests
    {
        /// <summary>
        /// Cube mode data fetched once per test. Tests set hammer and history counts through it and
        /// read back the level, the counts and the kept play.
        /// </summary>
        private readonly CubeModeData m_Data;

        public GameTests()
        {
            TestWorld.Reset();
            new GameObject("UIRoot").AddComponent<UIRoot>();
            new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            GameStart.RegisterPanels();
            CreditLocalData.data.strPt = "1234";
            m_Data = GameDataMgr.S.GetCubeModeData();
        }

        /// <summary>
        /// The tests treat a null result as a closed panel.
        /// </summary>
        private static AbstractPanel Panel(UIID id)
        {
            return UIMgr.S.FindPanel(id);
        }

        private static T Get<T>(UIID id, string path)
        {
            // The path is a child name under the panel's transform, such as "m_ScoreText".
            return Panel(id).transform.Find(path).GetComponent<T>();
        }

        private static void Click(UIID id, string button)
        {
            Get<Button>(id, button).onClick.Invoke();
            // Every click is followed by two frames, so the asserts also see work the handler
            // leaves to later frames.
            EngineLoop.RunFrames(2);
        }

        private static bool Filled(int row, int col)
        {
            CubeGameProgressMgr board = CubeGameProgressMgr.S;
            // The call needs out parameters. Passing row and col only overwrites the locals after
            // the position has already been computed from them.
            return board.CheckGridFilledByPosition(board.GetCellPosition(row, col), out row, out col);
        }

        [Fact]
        public void MainScreenShowsYuanAndStartsBothModes()
        {
            UIMgr.S.OpenPanel(UIID.MainGamePanel);
            // Points are shown in yuan at 100 points per yuan. 1234 shows as "12.34元", and 500
            // below shows as "5元" with no trailing zeros.
            Assert.Equal("12.34元", Get<Text>(UIID.MainGamePanel, "m_BonusValueText").text);
            CreditLocalData.data.strPt = "500";
            // Changing strPt alone is followed by this event, which is how the panel's text gets
            // refreshed here.
            EventSystem.S.Send(CreditEventID.OnCreditPtUpdate);
            Assert.Equal("5元", Get<Text>(UIID.MainGamePanel, "m_BonusValueText").text);

            Click(UIID.MainGamePanel, "m_CubeModeBtn");
            // Starting a mode closes the main panel and opens that mode's panel. Going home closes
            // the mode panel again.
            Assert.Null(Panel(UIID.MainGamePanel));
            Assert.NotNull(Panel(UIID.CubeModeGamePanel));
            GameWorldMgr.S.OnEnterHome();
            Assert.Null(Panel(UIID.CubeModeGamePanel));
            Click(UIID.MainGamePanel, "m_ClassicModeBtn");
            Assert.NotNull(Panel(UIID.ClassicModeGamePanel));
            Assert.False(ClassicModeMgr.S.IsLevelComplete);
        }

        [Fact]
        public void CubeHudChangeToolAndScorePopup()
        {
            m_Data.hammerCount = 2;
            m_Data.historyScore = 50;
            GameWorldMgr.S.PlayCubeMode();
            UIID hud = UIID.CubeModeGamePanel;
            // The HUD starts at score 0 and level 1. It shows the 2 hammers and the history of 50
            // set above, no changes, and the "12.34元" balance.
            Assert.Equal(new[] { "0", "lv:1", "x2", "x0", "历史最高：50", "12.34元" }, new[] { "m_ScoreText", "m_LevelText",
                "m_HammerCountText", "m_ChangeText", "m_HistoryScoreText", "m_MoneyText" }.Select(p => Get<Text>(hud, p).text));

            // At zero nothing is spent, and the tool panel offers three changes for an ad.
            int[] items = (int[])CubeGameProgressMgr.S.CubeItems.Clone();
            // With no changes left, the click spends nothing and the items stay as they were. The
            // tips panel used next must be open by now for its button to be found.
            Click(hud, "m_ChangeBtn");
            Assert.Equal(items, CubeGameProgressMgr.S.CubeItems);
            // Ads are set up only at this point. The next test shows that an ad button grants
            // nothing before this call.
            TSingleton<AdsMgr>.S.Init(new SDKConfig(), new DspAdsConfig());
            Click(UIID.CubeModeTipsPanel, "m_AdBtn");
            Assert.Equal("x3", Get<Text>(hud, "m_ChangeText").text);
            Click(hud, "m_ChangeBtn");
            // The ad grants three changes. Using one drops the count from 3 to 2 and replaces
            // every one of the three cube items.
            Assert.Equal("x2", Get<Text>(hud, "m_ChangeText").text);
            Assert.All(Enumerable.Range(0, 3), i => Assert.NotEqual(items[i], CubeGameProgressMgr.S.CubeItems[i]));

            // Smashing around (0, 1) clears 3 + 2 cubes of the first level's board.
            CubeGameProgressMgr.S.OnUsingHammer(0, 1);
            EngineLoop.RunFrame();
            // Five cleared cubes give 50 points, so each cube counts 10 here.
            Assert.Equal("50", Get<Text>(hud, "m_ScoreText").text);
            // Single demands exactly one active popup and throws if there are none or several.
            ScoreItem popup = Panel(hud).GetComponentsInChildren<ScoreItem>().Single(p => p.gameObject.activeSelf);
            Assert.Equal("+50", popup.transform.Find("m_ScoreText").GetComponent<Text>().text);
            // The popup hides within one second, and it ends at the score text's position.
            EngineLoop.RunSeconds(1);
            Assert.False(popup.gameObject.activeSelf);
            Assert.Equal(Get<Text>(hud, "m_ScoreText").transform.position, popup.transform.position);

            // The level finishes when its board holds no cube; the HUD then shows the next one.
            CubeGameProgressMgr.S.OnUsingHammer(0, 5);
            CubeGameProgressMgr.S.OnUsingHammer(1, 3);
            // The finish panel is still closed after the first two of these three smashes; it
            // opens only after the smash at (1, 7).
            Assert.Null(Panel(UIID.CubeModeGameFinishPanel));
            CubeGameProgressMgr.S.OnUsingHammer(1, 7);
            // Continue moves the HUD on to level 2.
            Click(UIID.CubeModeGameFinishPanel, "m_ContinueBtn");
            Assert.Equal("lv:2", Get<Text>(hud, "m_LevelText").text);
        }

        [Fact]
        public void PauseAndOverPanels()
        {
            GameWorldMgr.S.PlayCubeMode();
            UIID pause = UIID.CubeModePausePanel;
            UIMgr.S.OpenPanel(pause);
            // m_SoundOnBtn is the button shown while sound is on. Clicking it turns off both sound
            // and music and shows m_SoundOffBtn in its place. That button then turns both back on.
            Click(pause, "m_SoundOnBtn");
            Assert.False(AudioMgr.S.isSoundEnable || AudioMgr.S.isMusicEnable);
            Assert.True(Get<Button>(pause, "m_SoundOffBtn").gameObject.activeSelf);
            Assert.False(Get<Button>(pause, "m_SoundOnBtn").gameObject.activeSelf);
            Click(pause, "m_SoundOffBtn");
            Assert.True(AudioMgr.S.isSoundEnable && AudioMgr.S.isMusicEnable);

            CubeGameProgressMgr.S.OnUsingHammer(0, 1);
            // Resume only closes the panel, so the 50 points from the smash stay.
            Click(pause, "m_ResumeBtn");
            Assert.Null(Panel(pause));
            Assert.Equal(50, CubeGameProgressMgr.S.Score);
            UIMgr.S.OpenPanel(pause);
            // Restart sets the score back to 0 and puts the smashed cube at (0, 1) back.
            Click(pause, "m_RestartBtn");
            Assert.Null(Panel(pause));
            Assert.Equal(0, CubeGameProgressMgr.S.Score);
            Assert.True(Filled(0, 1));

            // Home keeps the play, and the cube mode resumes it.
            CubeGameProgressMgr.S.OnUsingHammer(0, 1);
            UIMgr.S.OpenPanel(pause);
            // Home swaps the cube panel for the main panel. Playing cube mode again brings back
            // the score of 50.
            Click(pause, "m_HomeBtn");
            Assert.Null(Panel(UIID.CubeModeGamePanel));
            Assert.NotNull(Panel(UIID.MainGamePanel));
            GameWorldMgr.S.PlayCubeMode();
            Assert.Equal(50, CubeGameProgressMgr.S.Score);

            // Over: restart clears the kept play first.
            GameWorldMgr.S.OnEnterHome();
            UIMgr.S.OpenPanel(UIID.CubeModeOverPanel);
            // Unlike home, the over panel's restart leaves no kept play (lastPlayCells is null)
            // and a score of 0.
            Click(UIID.CubeModeOverPanel, "m_RestartBtn");
            Assert.Null(Panel(UIID.CubeModeOverPanel));
            Assert.Null(m_Data.lastPlayCells);
            Assert.Equal(0, CubeGameProgressMgr.S.Score);
        }

        [Fact]
        public void ReviveFinishBombAndToolPanels()
        {
            GameWorldMgr.S.PlayCubeMode();
            // No ad shown: nothing granted and the panel stays.
            UIMgr.S.OpenPanel(UIID.CubeModeToolPanel, 0);
            Click(UIID.CubeModeToolPanel, "m_AdBtn");
            Assert.Equal(0, m_Data.hammerCount);
            Assert.NotNull(Panel(UIID.CubeModeToolPanel));
            TSingleton<AdsMgr>.S.Init(new SDKConfig(), new DspAdsConfig());

            CubeGameProgressMgr.S.OnUsingHammer(0, 1);
            UIID revive = UIID.CubeModeRevivePanel;
            UIMgr.S.OpenPanel(revive);
            Assert.Equal("50", Get<Text>(revive, "m_ScoreValueText").text);
            // The countdown starts at 9 and reads 0 after 9.5 seconds, without going below it.
            Assert.Equal("9", Get<Text>(revive, "m_CountDownText").text);
            EngineLoop.RunSeconds(9.5f);
            Assert.Equal("0", Get<Text>(revive, "m_CountDownText").text);
            Assert.True(Filled(1, 4));
            // Cell (1, 4) holds a cube before the revive and is empty afterwards.
            Click(revive, "m_ReviveBtn");
            Assert.Null(Panel(revive));
            Assert.False(Filled(1, 4));
            UIMgr.S.OpenPanel(revive);
            // Skipping ends the run: revive closes and the over panel opens.
            Click(revive, "m_SkipBtn");
            Assert.Null(Panel(revive));
            Assert.NotNull(Panel(UIID.CubeModeOverPanel));

            UIMgr.S.OpenPanel(UIID.CubeModeGameFinishPanel);
            // The finish text quotes the 50 points scored in this run.
            Assert.Equal("本次挑战获得50分，超越了20%的用户", Get<Text>(UIID.CubeModeGameFinishPanel, "m_DescribeText").text);
            // Continue raises the level from 1 to 2 and sets the score back to 0.
            Click(UIID.CubeModeGameFinishPanel, "m_ContinueBtn");
            Assert.Null(Panel(UIID.CubeModeGameFinishPanel));
            Assert.Equal(2, m_Data.level);
            Assert.Equal(0, CubeGameProgressMgr.S.Score);

            Assert.True(Filled(1, 2));
            // The bomb panel takes its target as a single number built from
            // CubeGameProgressMgr.Size; once the ad plays, the cube at (1, 2) is gone.
            UIMgr.S.OpenPanel(UIID.CubeModeBombPanel, 2 * CubeGameProgressMgr.Size + 2);
            Click(UIID.CubeModeBombPanel, "m_AdBtn");
            Assert.False(Filled(1, 2));
            Assert.Null(Panel(UIID.CubeModeBombPanel));

            UIMgr.S.OpenPanel(UIID.CubeModeToolPanel, 0);
            Click(UIID.CubeModeToolPanel, "m_AdBtn");
            UIMgr.S.OpenPanel(UIID.CubeModeToolPanel, 1);
            Click(UIID.CubeModeToolPanel, "m_AdBtn");
            // With ads now set up, offer 0 adds one hammer (0 to 1) and offer 1 adds three changes
            // (0 to 3). This matches the "x3" the HUD test sees.
            Assert.Equal(new[] { 1, 3 }, new[] { m_Data.hammerCount, m_Data.changeCount });
        }

        [Fact]
        public void HammerToolSmashesOrOpensToolPanel()
        {
            GameWorldMgr.S.PlayCubeMode();
            HammerTool hammer = Panel(UIID.CubeModeGamePanel).GetComponentInChildren<HammerTool>();
            Image img = hammer.transform.Find("m_HammerImg").GetComponent<Image>();
            // The hammer hangs 200 above the pointer; cell (0, 1) lies at (120, 0).
            var overCell = new PointerEventData(null) { position = new Vector2(120, -200) };
            // With no hammers, pressing over a cell opens the tool panel instead of smashing.
            hammer.OnPointerDown(overCell);
            EngineLoop.RunFrame();
            Assert.NotNull(Panel(UIID.CubeModeToolPanel));

            m_Data.hammerCount = 1;
            // A press far from the board followed by a release hides the hammer image and moves
            // its rect back to the origin.
            hammer.OnPointerDown(new PointerEventData(null) { position = new Vector2(2000, 0) });
            hammer.OnPointerUp(null);
            Assert.False(img.enabled);
            Assert.Equal(Vector3.zero, hammer.transform.Find("m_HammerRect").localPosition);

            hammer.OnPointerDown(overCell);
            // The smash lands between 0.3 and 0.5 seconds after release. The cell is still filled
            // at 0.3 and empty at 0.5, and the hammer count drops from 1 to 0.
            hammer.OnPointerUp(overCell);
            EngineLoop.RunSeconds(0.3f);
            Assert.True(Filled(0, 1));
            EngineLoop.RunSeconds(0.2f);
            Assert.False(Filled(0, 1));
            Assert.Equal(0, m_Data.hammerCount);
            Assert.Equal("x0", Get<Text>(UIID.CubeModeGamePanel, "m_HammerCountText").text);
        }

        [Fact]
        public void AutoClearDrawsItsGroupAndHintsUntilClosed()
        {
            var handler = new CreditAutoClearHandler();
            // The test supplies the handler, so it controls the channel list and openRate that the
            // manager reads when OnAutoRemoteFetched is sent.
            TSingleton<CreditRemoteConfMgr>.S.autoClearRemoteHandler = handler;
            handler.remoteData.channel.Add("other");
            handler.remoteData.openRate = 100;
            AutoClearMgr.S.Init();
            EventSystem.S.Send(EventID.OnAutoRemoteFetched);
            // The list holds only "other", so the device's channel is not in it. Auto clear stays
            // off and nothing is saved; -1 is the default for a missing key.
            Assert.False(AutoClearMgr.S.autoOpen);
            Assert.Equal(-1, PlayerPrefs.GetInt("auto_clear_save", -1));
            // The channel is the one the SDK reports.
            Environment.SetEnvironmentVariable("GAME_CHANNEL", "huawei");
            handler.remoteData.channel.Add("huawei");
            handler.remoteData.openRate = 0;
            // Now the reported channel is listed, so a group is drawn and saved. An openRate of 0
            // gives group 0.
            EventSystem.S.Send(EventID.OnAutoRemoteFetched);
            // Clearing the variable keeps the "huawei" channel out of later tests, which share the
            // process environment.
            Environment.SetEnvironmentVariable("GAME_CHANNEL", null);
            Assert.Equal(0, PlayerPrefs.GetInt("auto_clear_save", -1));

            // A saved group is kept on the next start.
            PlayerPrefs.SetInt("auto_clear_save", 1);
            AutoClearMgr.S.Init();
            Assert.True(AutoClearMgr.S.autoOpen);

            AutoClearMgr.S.AutoClose();
            GameWorldMgr.S.PlayClassicMode();
            Transform hand = Panel(UIID.ClassicModeGamePanel).transform.Find("m_AutoHand");
            // After 1.7 seconds of classic play the hint hand shows, and the grid count has fallen
            // from 12 to 9.
            EngineLoop.RunSeconds(1.7f);
            Assert.True(hand.gameObject.activeSelf);
            Assert.Equal(3, 12 - ClassicModeMgr.S.Grid.count);
            GameWorldMgr.S.OnEnterHome();
            // Going home hides the hand. Three more seconds at home leave the count at 9, so no
            // cell is cleared away from classic play.
            Assert.False(hand.gameObject.activeSelf);
            EngineLoop.RunSeconds(3);
            Assert.Equal(9, ClassicModeMgr.S.Grid.count);
        }
    }
}
