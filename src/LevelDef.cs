/*
 * Level asset: leaderboard choice, the revive tile and how many times it repeats, difficulty zones
 * chosen by section index, and every section. Pool elements pair a value with a weight for random
 * draws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeaderboardAppId
{
    DEFAULT,
    CREDITS
}

public class LevelDef : ScriptableObject
{
    public LeaderboardAppId leaderboardId;

    [Tooltip("Tile used in place of the section tiles before the revive point")]
    public TileDef reviveTile;
    public int reviveTileCount;

    public List<DifficultyZone> difficultyZones = new List<DifficultyZone>();
    public List<LevelSection> allSections = new List<LevelSection>();
}

[Serializable]
public class DifficultyZone
{
    [Tooltip("The zone applies from this section index on (until a zone with a higher index)")]
    public int minSectionIndex;
    public LevelSection forcedSection;
    public List<DifficultyPoolElement> difficultiesPool = new List<DifficultyPoolElement>();
    /// <summary>
    /// The default of 1 leaves the zone's speed unchanged.
    /// </summary>
    public float gameSpeed = 1;
}

[Serializable]
public class TileSectionDef
{
    public TileDef tile;
    public bool mirrored;
}

[Serializable]
public class PoolElement<T>
{
    public T element;
    /// <summary>
    /// Weights are relative. RandomPoolUtils picks an element with probability weight divided by
    /// total, so weights 1 and 3 give 25% and 75%.
    /// </summary>
    public float weight = 1;
}

[Serializable]
public class DifficultyPoolElement : PoolElement<int> { }

[Serializable]
public class RiverSectionPoolElement : PoolElement<LevelSection> { }

[Serializable]
public class SpawnablePoolElement : PoolElement<RandomSpawnable> { }
