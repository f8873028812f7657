using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Ixberex;
using SydaTia.Game;
using StandInServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class NetworkTests : IDisposable
    {
        static readonly Lazy<GameServer> s_Server = new Lazy<GameServer>(() => GameServer.Start(FreePort()));
        readonly StringWriter m_Out = new StringWriter();
        readonly TextWriter m_OldOut = Console.Out;

        public NetworkTests()
        {
            TestWorld.Reset();
            EngineLoop.ServerUrl = "http://127.0.0.1:" + s_Server.Value.port;
            Console.SetOut(m_Out);
        }

        public void Dispose()
        {
            Console.SetOut(m_OldOut);
        }

        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        static bool WaitFor<T>(T id) where T : IConvertible
        {
            bool sent = false;
            TSingleton<EventSystem>.S.Register(id, (key, args) => sent = true);
            return EngineLoop.RunUntil(() => sent, 10f);
        }

        [Fact]
        public void RemoteConfigFillsFloatBxAndRankingKeepsItsLastReply()
        {
            bool bx = false, ranking = false;
            TSingleton<EventSystem>.S.Register(CreditEventID.OnBxRemoteFetched, (key, args) => bx = true);
            TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditRemoteConfFetched_Ranking, (key, args) => ranking = true);
            TSingleton<CreditRemoteConfMgr>.S.Init();
            Assert.True(EngineLoop.RunUntil(() => bx && ranking, 10f));

            FloatBXRcHandler.Data data = TSingleton<CreditRemoteConfMgr>.S.floatBxRcHandler.remoteData;
            Assert.Contains(CustomExtensions.GetSDKChannel(), data.channelList);
            Assert.Equal(0.5f, data.GetOrchardOpen());

            // A handler that has not fetched (the server gone) answers from the cached reply.
            EngineLoop.ServerUrl = "http://127.0.0.1:" + FreePort();
            var rows = new CreditRCRankingParamHandler().GetRankDatas();
            Assert.Equal(3, rows.Count);
            Assert.Equal("小鱼", rows[0].name);
        }

        [Fact]
        public void VivoSwitchFollowsTheRemoteValueButStaysOffOnceOff()
        {
            string path = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(path, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ServerData.json"))
                .Replace("\"vivo_rewardtointer_switch\": \"true\"", "\"vivo_rewardtointer_switch\": \"false\""));
            GameServer off = GameServer.Start(FreePort(), path);
            try
            {
                // Off from the remote turns it off; on from the remote does not turn it back on.
                EngineLoop.ServerUrl = "http://127.0.0.1:" + off.port;
                CreditRemoteConfMgr mgr = TSingleton<CreditRemoteConfMgr>.S;
                mgr.Init();
                Assert.True(mgr.vivoRewardToInterHandler.tointer);
                Assert.True(EngineLoop.RunUntil(() => !mgr.vivoRewardToInterHandler.tointer, 10f));

                EngineLoop.ServerUrl = "http://127.0.0.1:" + s_Server.Value.port;
                mgr.Init();
                EngineLoop.RunUntil(() => false, 1f);
                Assert.False(mgr.vivoRewardToInterHandler.tointer);
            }
            finally
            {
                off.Stop();
            }
        }
    }
}
