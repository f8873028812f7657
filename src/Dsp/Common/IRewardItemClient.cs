/*
 * Getters for a reward's type name and its integer amount.
 */
namespace Dsp.Common
{
    public interface IRewardItemClient
    {
        string GetRewardType();
        int GetAmount();
    }
}
