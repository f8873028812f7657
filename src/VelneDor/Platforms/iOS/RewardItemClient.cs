/*
 * Holds a reward type and amount read elsewhere from native code, so the values can be read later
 * without another native call.
 */
using VelneDor.Common;

namespace VelneDor.Platforms.iOS
{
    public class RewardItemClient : IRewardItemClient
    {
        private readonly string mRewardType;
        private readonly int mAmount;

        public RewardItemClient(string rewardType, int amount)
        {
            mRewardType = rewardType;
            mAmount = amount;
        }

        public string GetRewardType()
        {
            return mRewardType;
        }

        public int GetAmount()
        {
            return mAmount;
        }
    }
}
