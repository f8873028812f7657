/*
 * Reward event arguments plus a RewardItem that asks its platform client for the reward type and
 * amount on every call instead of caching them.
 */
using System;
using Dsp.Common;

namespace Dsp.Api
{
    /**
     * 激励信息
     */
    public class RewardedEventArgs : EventArgs
    {
        public RewardItem RewardItem { get; set; }
    }

    public class RewardItem
    {
        readonly private IRewardItemClient mClient;

        public RewardItem(IRewardItemClient client)
        {
            mClient = client;
        }

        public string GetRewardType()
        {
            return mClient.GetRewardType();
        }

        public int GetAmount() {
            return mClient.GetAmount();
        }
    }
}
