/*
 * Pairs a tile's base layout with a text description.
 */
using UnityEngine;

public class TileDef : MonoBehaviour
{
    public TileBase tileBase;
    public string description;
}
