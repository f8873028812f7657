using System;
using System.IO;
using System.Text;
using Ixberex;
using SydaTia.Game;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ProbePanel : AbstractPanel
    {
        public int inits;
        public int opens;
        public int events;

        protected override void OnUIInit()
        {
            inits++;
        }

        protected override void OnPanelOpen(params object[] args)
        {
            opens++;
            RegisterEvent(EventID.OnAddLevel, (key, param) => events++);
        }
    }

    public class ProbeData : DataClassHandler<ProbeData>
    {
        public int coins;
    }

    public class FrameworkTests
    {
        static void Reset()
        {
            TestWorld.Reset();
        }

        [Fact]
        public void LanguageTableLoadsAndFindsRowsById()
        {
            Reset();
            // Columns are matched by name: order and unknown columns do not matter.
            TDCreditLanguageZhTable.Parse(Encoding.UTF8.GetBytes("Value\tNote\tId\r\nv1\tx\tk1\r\nv2\t\tk2\r\n"));
            Assert.Equal(2, TDCreditLanguageZhTable.count);
            Assert.Equal("v2", TDCreditLanguageZhTable.GetData("k2").value);
            Assert.Null(TDCreditLanguageZhTable.GetData("v1"));

            TDTableLoader.Load(new[] { TDCreditLanguageTable.GetLanguageMetaData() });
            Assert.Contains("AB12", TDCreditLanguageTable.GetFormat("InviteTitle", "AB12"));
            Assert.Null(TDCreditLanguageTable.Get("NoSuchKey"));
        }

        [Fact]
        public void KeyQSendsLevelFinishAdShow()
        {
            Reset();
            int got = 0;
            TSingleton<EventSystem>.S.Register(EventID.OnLevelFinishAdShow, (key, args) => got = key);
            new GameObject("ActiveTest").AddComponent<ActiveTest>();
            EngineLoop.RunFrame();
            EngineLoop.PressKey(KeyCode.Q);
            EngineLoop.RunFrame();
            Assert.Equal((int)EventID.OnLevelFinishAdShow, got);
        }

        [Fact]
        public void PanelInitsOnceAndDropsItsEventsOnClose()
        {
            Reset();
            new GameObject("UIRoot").AddComponent<UIRoot>();
            UIDataTable.AddPanelData(UIID.CubeModeTipsPanel, null, "ProbePanel");
            UIMgr.S.OpenPanel(UIID.CubeModeTipsPanel, 1);
            UIMgr.S.OpenPanel(UIID.CubeModeTipsPanel);
            ProbePanel panel = (ProbePanel)UIMgr.S.FindPanel(UIID.CubeModeTipsPanel);
            Assert.Equal(UIID.CubeModeTipsPanel, UIMgr.S.FindTopPanel<UIID>());
            EventSystem.S.Send(EventID.OnAddLevel);
            panel.CloseSelfPanel();
            EventSystem.S.Send(EventID.OnAddLevel);
            UIMgr.S.OpenPanel(UIID.CubeModeTipsPanel);
            Assert.Equal(new[] { 1, 3, 1 }, new[] { panel.inits, panel.opens, panel.events });
            Assert.Same(panel, UIMgr.S.FindPanel(UIID.CubeModeTipsPanel));

            // An id without a registered panel is logged and ignored.
            UIMgr.S.OpenPanel(UIID.BonusGamePanel, "x");
            Assert.Null(UIMgr.S.FindPanel(UIID.BonusGamePanel));
        }

        [Fact]
        public void TimerTicksCountUntilCancelledInsideTick()
        {
            Reset();
            int id = 0, last = 0;
            id = Timer.S.Post2Really(n => { last = n; if (n == 3) Timer.S.Cancel(id); }, 1f, -1);
            EngineLoop.RunSeconds(10f);
            Assert.True(id > 0);
            Assert.Equal(3, last);
        }

        [Fact]
        public void DataIsReadFromAndSavedToPlayerPrefsAsJson()
        {
            Reset();
            PlayerPrefs.SetString("DataClass_ProbeData", "{\"coins\":7}");
            Assert.Equal(7, ProbeData.data.coins);
            ProbeData.data.coins = 9;
            ProbeData.Save();
            Assert.Contains("\"coins\":9", PlayerPrefs.GetString("DataClass_ProbeData", ""));
        }
    }
}
