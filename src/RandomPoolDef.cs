/*
 * Asset holding a weighted pool of spawnables for RandomPoolUtils to draw from.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomPoolDef : ScriptableObject
{
    public List<SpawnablePoolElement> spawnablePool = new List<SpawnablePoolElement>();
}
