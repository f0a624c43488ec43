/*
 * Describes a track tile: its entry, exit and zone child markers, its turn angle and the length
 * used for scoring.
 */
using UnityEngine;
using Common;

public class TileBase : MonoBehaviour
{
    public TileEntry entry;
    public TileExit exit;
    public TileZone zone;
    [Tooltip("Angle in degree")]
    public int rotation;
    [Tooltip("Lenght used to compute the score given by this tile")]
    public float scoreLenght;

    void OnValidate()
    {
        ComponentsUtils.GetRequiredComponentInChildren<TileEntry>(this, ref entry);
        ComponentsUtils.GetRequiredComponentInChildren<TileExit>(this, ref exit);
        ComponentsUtils.GetRequiredComponentInChildren<TileZone>(this, ref zone);
    }
}
