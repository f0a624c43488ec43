using System;
using System.Collections.Generic;
using UnityEngine;

public class RewardsDef : ScriptableObject
{
    public List<RewardsEntry> rewards = new List<RewardsEntry>();

    // combo gauge steps: filling nextCost moves to the next step, at the last step it gives the max combo rewards
    public List<MultiplierStep> multiplierSteps = new List<MultiplierStep>();

    public string maxComboRewardsId;
}

[Serializable]
public class RewardsEntry
{
    public string id;
    public CoreGameTUList rewards;
}

[Serializable]
public class MultiplierStep
{
    public CoreGameTU nextCost;
    public int multiplier;
}
