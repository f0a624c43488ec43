/*
 * Tracks the furthest tile entered and records section-start tiles as checkpoints. It pays each
 * new tile's length as score through the sibling Scorer, then announces the tile.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class TileHandler : MonoBehaviour
{
    [Serializable]
    public class TileEnterEvent : UnityEvent<TileInstance> { }

    public TileEnterEvent onEnterTileEvent = new TileEnterEvent();

    public TileInstance CurrentTile { get; private set; }

    public int LastCheckPointIndex { get; private set; }

    public void Reset()
    {
        CurrentTile = null;
        LastCheckPointIndex = 0;
    }

    public void OnEnterTile(TileInstance tile)
    {
        // Entering an equal or lower index does nothing, so no tile scores twice until Reset.
        if (CurrentTile != null && tile.Index <= CurrentTile.Index)
        {
            return;
        }

        CurrentTile = tile;

        if (tile.GetComponent<SectionStart>() != null)
        {
            LastCheckPointIndex = tile.Index;
        }

        if (tile.TileBase.scoreLenght > 0)
        {
            var rewards = new CoreGameTUList();
            // Example: a length of 12.6 scores 13, before the multiplier is applied.
            rewards.content.Add(new CoreGameTU(CoreGameTUType.SCORE, Mathf.RoundToInt(tile.TileBase.scoreLenght)));
            GetComponent<Scorer>().Score(rewards);
        }

        onEnterTileEvent.Invoke(tile);
    }
}
