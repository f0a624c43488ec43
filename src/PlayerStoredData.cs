/*
 * Saved player data: a list of typed counts with get, set, add and pay operations, plus settings
 * flags. The fields are public and serializable so that JsonUtility can save them. Every change to
 * a count goes through SetCount, which adds an entry only when that type has none yet.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public enum PlayerStoredTUType
{
    CURRENCY,
    BEST_SCORE_DEFAULT,
    BEST_SCORE_CREDITS,
    STAT_CUMUL_GAMES,
    STAT_CUMUL_SCORE,
    STAT_CUMUL_CURRENCY,
    STAT_CUMUL_TIME,
    STAT_CUMUL_AIR_ROTATION,
    STAT_CUMUL_NEAR,
    STAT_CUMUL_COMBO_MAX
}

[Serializable]
public class PlayerStoredTU
{
    public PlayerStoredTUType type;
    public int count;

    public PlayerStoredTU()
    {
    }

    public PlayerStoredTU(PlayerStoredTUType type, int count)
    {
        this.type = type;
        this.count = count;
    }
}

[Serializable]
public class PlayerStoredTUList
{
    public List<PlayerStoredTU> content = new List<PlayerStoredTU>();
}

[Serializable]
public class PlayerStoredInventory
{
    public List<PlayerStoredTU> content = new List<PlayerStoredTU>();

    public int GetCount(PlayerStoredTUType type)
    {
        // The first entry of that type is used. A missing type reads as 0.
        var tu = content.Find(t => t.type == type);
        return tu != null ? tu.count : 0;
    }

    public void SetCount(PlayerStoredTUType type, int count)
    {
        var tu = content.Find(t => t.type == type);
        if (tu == null)
        {
            // An entry is added only on the first set, so through these methods each type keeps a
            // single entry.
            content.Add(new PlayerStoredTU(type, count));
        }
        else
        {
            tu.count = count;
        }
    }

    public void AddReward(PlayerStoredTUType type, int count)
    {
        // A negative count subtracts; nothing stops the result from going below zero.
        SetCount(type, GetCount(type) + count);
    }

    public void AddRewards(PlayerStoredTUList rewards)
    {
        foreach (var tu in rewards.content)
        {
            AddReward(tu.type, tu.count);
        }
    }

    public bool HasCost(PlayerStoredTU cost)
    {
        // With 5 currency, a cost of 3 passes and a cost of 6 fails.
        return GetCount(cost.type) >= cost.count;
    }

    public bool PayCost(PlayerStoredTU cost)
    {
        if (!HasCost(cost))
        {
            return false;
        }
        // The cost is paid by adding its negative, and only after the check, so a failed payment
        // changes nothing.
        AddReward(cost.type, -cost.count);
        return true;
    }
}

[Serializable]
public class PlayerStoredData
{
    public PlayerStoredInventory inventory = new PlayerStoredInventory();
    public bool wasBetaTester;
    public bool betaTestGiftGiven;
    public bool tutoDone;
    public SystemLanguage forcedLanguage = SystemLanguage.Unknown;
    public bool sfxEnabled = true;
    public bool musicEnabled = true;
    public int lastAskRateGameCount;
}
