/*
 * Read-only view of one native ad's display fields; every getter delegates to the
 * INativeAdDataClient given to the constructor and returns its value unchanged.
 */
using Dsp.Common;

namespace Dsp.Api
{
    public class NativeAdData
    {
        private INativeAdDataClient mClient;
        /// <summary>
        /// The client is stored without a null check, so a null client fails only when a getter is
        /// first called.
        /// </summary>
        public NativeAdData(INativeAdDataClient client)
        {
            mClient = client;
        }

        public string GetTitle()
        {
            return mClient.GetTitle();
        }

        /*
         * 描述
         */
        public string GetDesc()
        {
            return mClient.GetDesc();
        }

        public string GetCallToAction()
        {
            return mClient.GetCallToAction();
        }

        /*
         * 图标Url
         */
        public string GetIconUrl()
        {
            return mClient.GetIconUrl();
        }

        /*
         * 图片Url
         */
        public string GetImageUrl()
        {
            return mClient.GetImageUrl();
        }

        /// <summary>
        /// Rating is a double taken directly from the client, with no range enforced here.
        /// </summary>
        public double GetRating()
        {
            return mClient.GetRating();
        }

        public string GetAdvertiser()
        {
            return mClient.GetAdvertiser();
        }
    }
}
