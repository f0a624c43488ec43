/*
 * Turns reward lists into inventory gains for one player and runs a combo meter that climbs a
 * ladder of multiplier steps. Setup must come before any scoring, because CanScore and Give need
 * the player state. Score passes each unit through Give and sends combo units to FillCombo. A full
 * meter at the top step pays the max-combo rewards and raises both events.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class Scorer : MonoBehaviour
{
    [Serializable]
    public class ScoreEvent : UnityEvent<CoreGameTUList> { }

    [Serializable]
    public class MaxMulScoreEvent : UnityEvent<Scorer, CoreGameTUList> { }

    [SerializeField]
    RewardsDef rewardsDef;
    public RewardsDef RewardsDef => rewardsDef;

    public ScoreEvent onScore = new ScoreEvent();
    public MaxMulScoreEvent onMaxMulScore = new MaxMulScoreEvent();
    public UnityEvent onResetCombo = new UnityEvent();

    public int CumulMaxCombos { get; private set; }

    /// <summary>
    /// Throws when multiplierSteps is empty, since stepIndex starts at 0.
    /// </summary>
    public MultiplierStep CurrentMultiplier => rewardsDef.multiplierSteps[stepIndex];

    PlayerGameState state;
    int stepIndex;
    int comboCount;

    public void Setup(PlayerGameState state)
    {
        this.state = state;
        ResetCombo(false);
    }

    public bool CanScore()
    {
        return enabled && state != null && state.alive;
    }

    public CoreGameTUList GetRewards(string id)
    {
        // With duplicate ids the first entry wins, and the entry's own list is returned, not a
        // copy.
        var entry = rewardsDef.rewards.Find(r => r.id == id);
        if (entry == null)
        {
            Debug.LogError("Unknown rewards id " + id);
            return new CoreGameTUList();
        }
        return entry.rewards;
    }

    public CoreGameTUList Score(string id)
    {
        return Score(GetRewards(id));
    }

    public CoreGameTUList Score(CoreGameTUList rewards)
    {
        if (!CanScore())
        {
            // Returns null rather than an empty list, so callers must check.
            return null;
        }

        var given = new CoreGameTUList();
        foreach (var tu in rewards.content)
        {
            given.content.Add(Give(tu));

            if (tu.type == CoreGameTUType.COMBO)
            {
                // Combo units also reach the inventory through Give before they fill the meter.
                FillCombo(tu.count);
            }
        }

        onScore.Invoke(given);
        return given;
    }

    // adds one reward to the inventory (score multiplied) and returns what was added
    CoreGameTU Give(CoreGameTU tu)
    {
        // Example: 10 score at multiplier 3 adds 30, while any other type keeps its count.
        int count = tu.type == CoreGameTUType.SCORE ? tu.count * CurrentMultiplier.multiplier : tu.count;
        state.inventory.Add(tu.type, count);
        return new CoreGameTU(tu.type, count);
    }

    void FillCombo(int count)
    {
        comboCount += count;
        // Loops so that one gain can climb several steps. Example: with costs 5, 8 and 20, a meter
        // at 3 that gains 12 holds 15, drops to 10 at step 1, then to 2 at step 2, and stops
        // there.
        while (comboCount >= CurrentMultiplier.nextCost.count)
        {
            if (stepIndex < rewardsDef.multiplierSteps.Count - 1)
            {
                comboCount -= CurrentMultiplier.nextCost.count;
                stepIndex++;
            }
            else
            {
                // At the top step the rest of the meter is dropped, and the break pays the bonus
                // at most once per FillCombo call.
                comboCount = 0;
                CumulMaxCombos++;

                var maxRewards = new CoreGameTUList();
                foreach (var tu in GetRewards(rewardsDef.maxComboRewardsId).content)
                {
                    maxRewards.content.Add(Give(tu));
                }
                onMaxMulScore.Invoke(this, maxRewards);
                // the bonus counts like any reward (real-time conversions)
                onScore.Invoke(maxRewards);
                break;
            }
        }
    }

    public float GetComboRatio()
    {
        int cost = CurrentMultiplier.nextCost.count;
        // A zero cost gives 0 instead of dividing by zero.
        return cost == 0 ? 0 : comboCount / (float)cost;
    }

    public void ResetCombo(bool notify)
    {
        stepIndex = 0;
        comboCount = 0;
        if (notify)
        {
            onResetCombo.Invoke();
        }
    }
}
