using VelneDor.Common;

namespace VelneDor.Platforms.iOS
{
    /// <summary>
    /// Immutable value holder, so a reward's type and amount cannot change after an event is
    /// raised.
    /// </summary>
    public class RewardItemClient : IRewardItemClient
    {
        private readonly string mRewardType;
        private readonly int mAdmount;

        public RewardItemClient(string rewardType, int adMount)
        {
            mRewardType = rewardType;
            mAdmount = adMount;
        }

        public string GetRewardType()
        {
            return mRewardType;
        }

        public int GetAmount()
        {
            return mAdmount;
        }
    }
}
