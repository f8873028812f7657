/*
 * The contract for starting the ad SDK with app and publisher settings.
 */
namespace Dsp.Common
{
    public interface IMobClient
    {
        void Init(string appId, string token, string pubName, string domain);
    }
}
