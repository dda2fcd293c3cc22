/*
 * Takes an ad network's answer to a rewarded ad, credits what it grants and then answers the
 * caller's callback.
 */
namespace Ads
{
    public interface IRewardHandler
    {
        void HandleReward(RewardCallback callback, bool success, string currency, int amount);
    }
}
