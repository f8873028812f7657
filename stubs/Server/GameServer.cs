// Stand-in for the game's servers: the credit backend, the remote config (key-value store), the JD
// user service and the Xiaoman icon service, over plain HTTP on 127.0.0.1. Everything is kept in
// memory for the life of the process; the remote-config values and the backend's settings come
// from ServerData.json beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace StandInServer
{
    public class GameServer
    {
        private readonly HttpListener m_Listener = new HttpListener();
        private readonly JsonObject m_Data;
        private readonly CreditBackend m_Credit;
        private readonly HashSet<string> m_JdClicked = new HashSet<string>();
        private readonly object m_Lock = new object();

        public static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public int port { get; private set; }
        // Show / click reports the Xiaoman service has received, by kind.
        public readonly Dictionary<string, int> xiaomanReports = new Dictionary<string, int>();

        public GameServer(int port, string dataPath = null)
        {
            this.port = port;
            dataPath = dataPath ?? Path.Combine(AppContext.BaseDirectory, "ServerData.json");
            m_Data = JsonNode.Parse(File.ReadAllText(dataPath)).AsObject();
            m_Credit = new CreditBackend(m_Data["credit"].AsObject());
            m_Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public static GameServer Start(int port, string dataPath = null)
        {
            var server = new GameServer(port, dataPath);
            server.m_Listener.Start();
            Task.Run(server.Loop);
            return server;
        }

        public void Stop()
        {
            m_Listener.Close();
        }

        private async Task Loop()
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = await m_Listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Serve(ctx);
            }
        }

        // Async all through, so that many requests at once do not hold pool threads.
        private async Task Serve(HttpListenerContext ctx)
        {
            int status = 200;
            string type = "application/json; charset=utf-8";
            byte[] bytes;
            try
            {
                string body;
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                {
                    body = await reader.ReadToEndAsync();
                }
                string path = ctx.Request.Url.AbsolutePath;
                var query = System.Web.HttpUtility.ParseQueryString(ctx.Request.Url.Query);
                string baseUrl = "http://" + ctx.Request.Url.Authority;
                object reply;
                lock (m_Lock)
                {
                    reply = Route(path, query, body, baseUrl, ref status);
                }
                if (reply is byte[] raw)
                {
                    bytes = raw;
                    type = "image/gif";
                }
                else
                {
                    bytes = Encoding.UTF8.GetBytes(reply as string ?? "");
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                status = 500;
                bytes = Encoding.UTF8.GetBytes("{\"error\":\"" + e.GetType().Name + "\"}");
            }
            try
            {
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = type;
                ctx.Response.ContentLength64 = bytes.Length;
                await ctx.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (Exception)
            {
                // the client has gone
            }
        }

        private object Route(string path, System.Collections.Specialized.NameValueCollection query, string body, string baseUrl, ref int status)
        {
            string[] parts = path.Trim('/').Split('/');
            if (parts.Length == 2 && parts[0] == "credit")
            {
                JsonObject args = string.IsNullOrWhiteSpace(body) ? new JsonObject() : JsonNode.Parse(body).AsObject();
                string reply = m_Credit.Handle(parts[1], args);
                if (reply == null)
                {
                    status = 404;
                }
                return reply;
            }
            if (parts.Length == 5 && parts[0] == "v1" && parts[1] == "kv")
            {
                return RemoteValue(parts[3], parts[4]);
            }
            if (path == "/v1/jd/userquery/" || path == "/v1/jd/click/")
            {
                return JdReply(path.Contains("click"), query["p"], query["b"], baseUrl);
            }
            switch (path)
            {
                case "/placeEnter":
                    return XiaomanPlace(query["appKey"], query["placeId"], query["consumerId"], baseUrl);
                case "/xiaoman/icon.gif":
                    return s_Icon;
                case "/xiaoman/show":
                case "/xiaoman/click":
                    string kind = path.Substring(9);
                    xiaomanReports.TryGetValue(kind, out int n);
                    xiaomanReports[kind] = n + 1;
                    return "{\"code\":\"0\"}";
            }
            status = 404;
            return "{\"error\":\"not found\"}";
        }

        // A channel without the key falls back to "all"; a key found nowhere answers success false.
        private string RemoteValue(string channel, string key)
        {
            JsonObject kv = m_Data["kv"].AsObject();
            JsonNode value = kv[channel]?[key] ?? kv["all"]?[key];
            if (value == null)
            {
                return "{\"success\":false,\"data\":null}";
            }
            string v = value is JsonValue jv && jv.TryGetValue(out string s) ? s : value.ToJsonString(Json);
            return new JsonObject { ["success"] = true, ["data"] = new JsonObject { ["v"] = v } }.ToJsonString(Json);
        }

        // A phone hash is a new JD user until its first click is reported.
        private string JdReply(bool click, string phone, string app, string baseUrl)
        {
            if (string.IsNullOrEmpty(phone) || string.IsNullOrEmpty(app))
            {
                return "{\"code\":400,\"msg\":\"missing p or b\"}";
            }
            if (click)
            {
                m_JdClicked.Add(phone);
                return "{\"code\":200,\"msg\":\"ok\"}";
            }
            return new JsonObject
            {
                ["code"] = 200,
                ["msg"] = "ok",
                ["data"] = new JsonObject
                {
                    ["is_new_user"] = m_JdClicked.Contains(phone) ? 0 : 1,
                    ["landing_url"] = baseUrl + "/v1/jd/landing?p=" + phone + "&b=" + Uri.EscapeDataString(app)
                }
            }.ToJsonString(Json);
        }

        private string XiaomanPlace(string appKey, string placeId, string consumerId, string baseUrl)
        {
            if (string.IsNullOrEmpty(appKey) || string.IsNullOrEmpty(placeId) || string.IsNullOrEmpty(consumerId))
            {
                return "{\"code\":\"1\",\"desc\":\"appKey, placeId and consumerId are required\"}";
            }
            string q = "?placeId=" + Uri.EscapeDataString(placeId) + "&consumerId=" + Uri.EscapeDataString(consumerId) + "&t=@rt@";
            return new JsonObject
            {
                ["code"] = "0",
                ["desc"] = "ok",
                ["data"] = new JsonObject
                {
                    ["requestUrl"] = baseUrl + "/placeEnter?appKey=" + Uri.EscapeDataString(appKey) + "&placeId=" + Uri.EscapeDataString(placeId),
                    ["materialPath"] = baseUrl + "/xiaoman/icon.gif",
                    ["showUrl"] = baseUrl + "/xiaoman/show" + q,
                    ["clickUrl"] = baseUrl + "/xiaoman/click" + q
                }
            }.ToJsonString(Json);
        }

        // A 1x1 GIF.
        private static readonly byte[] s_Icon = Convert.FromBase64String("R0lGODlhAQABAIAAAP///wAAACH5BAEAAAAALAAAAAABAAEAAAICRAEAOw==");
    }
}
