/*
 * Meta-game settings asset: the starting and gift inventories, conversions from run counters
 * (CoreGameTU) to stored counters (PlayerStoredTU) at the end of a game or in real time, a revive
 * cost, and two game counts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CoreToMetaConversion
{
    /// <summary>
    /// Each conversion pairs a run counter type and count with a stored counter type and count.
    /// </summary>
    public CoreGameTU from;
    public PlayerStoredTU to;
}

public class MetaDef : ScriptableObject
{
    public PlayerStoredTUList initialInventory = new PlayerStoredTUList();
    public PlayerStoredTUList betaGifts = new PlayerStoredTUList();
    public List<CoreToMetaConversion> endGameConversion = new List<CoreToMetaConversion>();
    public List<CoreToMetaConversion> realTimeConversions = new List<CoreToMetaConversion>();
    public PlayerStoredTU reviveCost = new PlayerStoredTU();
    public int firstAskRateGamesCount;
    public int laterAskRateGamesCount;
}
