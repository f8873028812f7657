/*
 * Holds an error code and message given at construction and returns them unchanged; BannerClient
 * builds one from its native failure callback's arguments.
 */
using VelneDor.Common;

namespace VelneDor.Platforms.iOS
{
    public class AdErrorClient : IAdErrorClient
    {
        private readonly int mErrorCode;
        private readonly string mErrorMessage;

        public AdErrorClient(int errorCode, string errorMessage)
        {
            mErrorCode = errorCode;
            mErrorMessage = errorMessage;

        }

        public int GetCode()
        {
            return mErrorCode;
        }

        public string GetMessage()
        {
            return mErrorMessage;
        }
    }
}
