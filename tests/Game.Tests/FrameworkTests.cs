/*
 * Covers three framework paths. Tab-separated language tables are parsed and looked up by id. The
 * ActiveTest component sends an event when Q is pressed. Credit data written at quit is read back
 * after a restart that reuses the same data directory. Each test resets the world itself.
 */
using System;
using System.IO;
using System.Text;
using Ixberex;
using SydaTia.Game;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class FrameworkTests
    {
        [Fact]
        public void LanguageTableLoadsAndFindsRowsById()
        {
            TestWorld.Reset();
            // Columns are matched by name: order and unknown columns do not matter.
            TDCreditLanguageZhTable.Parse(Encoding.UTF8.GetBytes("Value\tNote\tId\r\nv1\tx\tk1\r\nv2\t\tk2\r\n"));
            Assert.Equal(2, TDCreditLanguageZhTable.count);
            Assert.Equal("v2", TDCreditLanguageZhTable.GetData("k2").value);
            // Rows are keyed by the Id column, so the value "v1" matches no row and the lookup
            // gives null.
            Assert.Null(TDCreditLanguageZhTable.GetData("v1"));

            TDTableLoader.Load(new[] { TDCreditLanguageTable.GetLanguageMetaData() });
            // GetFormat puts its argument into the row's text, so "AB12" appears in the result.
            Assert.Contains("AB12", TDCreditLanguageTable.GetFormat("InviteTitle", "AB12"));
            Assert.Null(TDCreditLanguageTable.Get("NoSuchKey"));
        }

        [Fact]
        public void KeyQSendsLevelFinishAdShow()
        {
            TestWorld.Reset();
            int got = 0;
            TSingleton<EventSystem>.S.Register(EventID.OnLevelFinishAdShow, (key, args) => got = key);
            new GameObject("ActiveTest").AddComponent<ActiveTest>();
            EngineLoop.RunFrame();
            EngineLoop.PressKey(KeyCode.Q);
            EngineLoop.RunFrame();
            Assert.Equal((int)EventID.OnLevelFinishAdShow, got);
        }

        [Fact]
        public void CreditDataIsSavedOnQuitAndReadAtTheNextStart()
        {
            TestWorld.Reset();
            // The data path is read before the reset so that the restart can point at the same
            // directory.
            string dir = Application.persistentDataPath;
            Assert.NotNull(CreditMgr.S);
            CreditLocalData.data.strPt = "9";
            // Quitting saves the data, and the reset then drops the in-memory copy. The restart
            // can therefore only get "9" back from what was saved.
            EngineLoop.Broadcast("OnApplicationQuit");
            TestWorld.Reset();
            EngineLoop.Reset(dir);
            Assert.Equal("9", CreditLocalData.data.strPt);
        }
    }
}
