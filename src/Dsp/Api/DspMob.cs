using Dsp.Platforms;

namespace Dsp.Api
{
    /// <summary>
    /// Starts the SDK through the platform's client; ads load only after this.
    /// </summary>
    public static class DspMob
    {
        public static void Init(string appId, string token, string pubName, string domain)
        {
            ClientFactory.BuildMobClient().Init(appId, token, pubName, domain);
        }
    }
}
