/*
 * Asset wrapping a RandomSpawnerDef, so that spawner settings can be kept in an asset.
 */
using System;
using UnityEngine;

public class RandomSpawnerScriptableDef : ScriptableObject
{
    public RandomSpawnerDef def;
}

[Serializable]
public class RandomSpawnerDef
{
    [Tooltip("Random rotation around Y, in degrees")]
    public float angleMin;
    public float angleMax;
    /// <summary>
    /// Both bounds default to 1, so exactly one object is spawned unless they are changed.
    /// </summary>
    public int spawnCountMin = 1;
    public int spawnCountMax = 1;
    [Tooltip("Area (X, Z) where the spawned objects are placed")]
    public Vector3 size;
    public bool alignToGround;
    public float alignToGroundDeltaY;
    public Vector3 scaleMin = Vector3.one;
    public Vector3 scaleMax = Vector3.one;
    [Tooltip("Keep the tile mirror on the spawned objects (else their scale is flipped back)")]
    public bool mirrorWithTile;

    public bool AreAnglesValid()
    {
        // This only checks the order of the bounds; equal bounds count as valid and give a fixed
        // angle.
        return angleMin <= angleMax;
    }
}
