/*
 * Holds the run-time state of one placed tile: its index, base, definition, section and game
 * speed. It also links to the tiles before and after, forming a doubly linked chain. Setup fills
 * every field except Next, which SetNext assigns later, so Next stays null until then. Rotation
 * gives the base angle, negated when the tile is mirrored.
 */
using UnityEngine;
using System;

public class TileInstance : MonoBehaviour
{
    public int Index { get; private set; }
    public TileBase TileBase { get; private set; }
    public TileDef TileDef { get; private set; }
    public TileInstance Next { get; private set; }
    public TileInstance Previous { get; private set; }
    public int SectionIndex { get; private set; }
    public LevelSection Section { get; private set; }
    public float GameSpeed { get; private set; }
    public Transform SpawnedContent { get; private set; }
    public bool Mirrored { get; private set; }
    public System.Random ContentRandom { get; private set; }

    public float Rotation
    {
        get
        {

            if (TileBase != null)
            {
                // A base rotated 30 degrees reports -30 when mirrored.
                return Mirrored ? -TileBase.rotation : TileBase.rotation;
            }
            Debug.LogError("Tile instance has no tile base");
            // Falls back to 0 after logging when Setup has not run or was given a null base.
            return 0f;
        }
    }

    private void Start()
    {
    }

    public void Setup(TileBase tileBase,
                        TileDef def,
                        System.Random contentRandom,
                        Transform spawnedContent,
                        int tileIndex,
                        TileInstance prev,
                        bool mirror,
                        LevelSection section,
                        int sectionIndex,
                        float gameSpeed)
    {
        TileDef = def;
        SpawnedContent = spawnedContent;
        ContentRandom = contentRandom;
        Index = tileIndex;
        Previous = prev;
        Mirrored = mirror;
        Section = section;
        SectionIndex = sectionIndex;
        GameSpeed = gameSpeed;
        TileBase = tileBase;
    }

    public void SetNext(TileInstance next)
    {
        Next = next;
    }
}
