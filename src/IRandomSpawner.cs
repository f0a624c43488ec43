/*
 * Base for tile content spawners, given the tile's seeded random and the parent to spawn under.
 */
using System;
using UnityEngine;

public abstract class IRandomSpawner : MonoBehaviour
{
    public abstract void SpawnRandom(System.Random rand, Transform parent);
}
