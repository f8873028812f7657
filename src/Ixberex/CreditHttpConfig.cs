namespace Ixberex
{
    /// <summary>
    /// Addresses and ids of the credit backend and the remote config. The hosts are the game's own;
    /// every request is sent to the base URL setting of the engine, keeping path and query.
    /// </summary>
    public static class CreditHttpConfig
    {
        public static string serverUrl = "https://credit.service.example";
        public static string remoteConfUrl = "https://conf.service.example";
        public static string remoteConfAppName = "cubematch";
        public static string wxAppid = "YOUR_WECHAT_APP_ID";
        public static string shareLink = "https://share.service.example/invite";
    }
}
