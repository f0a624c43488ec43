/*
 * Section asset: a difficulty level and the ordered tiles it lays out, each possibly mirrored.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelSection : ScriptableObject
{
    public int difficulty;
    public List<TileSectionDef> tiles = new List<TileSectionDef>();
}
