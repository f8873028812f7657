// Entry of the servers' stand-in: `Server [port] [data file]`; without an argument the port comes
// from GAME_SERVER_PORT, else 5080, and the data from ServerData.json beside the program.
using System;
using System.Threading;

namespace StandInServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string arg = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
            int port = string.IsNullOrEmpty(arg) ? 5080 : int.Parse(arg);
            GameServer server = GameServer.Start(port, args.Length > 1 ? args[1] : null);
            Console.WriteLine("server stand-in on http://127.0.0.1:" + port + "/");
            var quit = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => quit.Set();
            quit.WaitOne();
            server.Stop();
        }
    }
}
