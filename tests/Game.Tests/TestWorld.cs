using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Ixberex;
using StandInServer;
using UnityEngine;

namespace Game.Tests
{
    // A fresh world for each test, as a new launch of the game: the engine's scene, time and
    // PlayerPrefs, and the game's singletons and loaded data.
    public static class TestWorld
    {
        static readonly Lazy<GameServer> s_Server = new Lazy<GameServer>(() => GameServer.Start(FreePort()));

        // The servers' stand-in, shared by the tests, with every request of the game pointed at it.
        public static void Server()
        {
            EngineLoop.ServerUrl = "http://127.0.0.1:" + s_Server.Value.port;
        }

        // A server of its own, from the server data with `edit` applied, with every request pointed at it.
        public static GameServer Server(Func<string, string> edit)
        {
            string path = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(path, edit(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ServerData.json"))));
            GameServer server = GameServer.Start(FreePort(), path);
            EngineLoop.ServerUrl = "http://127.0.0.1:" + server.port;
            return server;
        }

        // Runs frames until the event is sent (with args that match, when given).
        public static bool Sent<T>(T id, Func<object[], bool> match = null) where T : IConvertible
        {
            bool sent = false;
            EventSystem.S.Register(id, (key, args) => sent |= match == null || match(args));
            return EngineLoop.RunUntil(() => sent, 10f);
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static void Reset()
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            EngineLoop.Reset(dir);
            foreach (Type type in typeof(EventSystem).Assembly.GetTypes())
            {
                for (Type b = type.BaseType; b != null; b = b.BaseType)
                {
                    if (!b.IsGenericType || b.ContainsGenericParameters || b.Assembly != type.Assembly)
                    {
                        continue;
                    }
                    foreach (FieldInfo f in b.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsInitOnly && !f.IsLiteral && !f.FieldType.IsValueType)
                        {
                            f.SetValue(null, null);
                        }
                    }
                }
            }
        }
    }
}
