using System;
using System.Collections.Generic;
using IXBERO.Core;

public class OngoingRewardManager : Singleton<OngoingRewardManager>
{
    public List<IOngoingReward> rewards = new List<IOngoingReward>();

    public IOngoingReward FindActiveReward(Predicate<IOngoingReward> match)
    {
        return rewards.Find(reward => reward.IsActive && match(reward));
    }
}
