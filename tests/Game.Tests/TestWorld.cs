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
