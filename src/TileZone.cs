/*
 * Reports entry into a tile: when a collider belonging to a TileHandler enters this trigger, the
 * TileInstance above this zone is passed to that handler.
 */
using UnityEngine;

public class TileZone : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        var tileHandler = other.GetComponentInParent<TileHandler>();
        // Colliders with no TileHandler above them are ignored, and so are zones that sit under no
        // TileInstance.
        if (tileHandler)
        {
            TileInstance tileInstance = GetComponentInParent<TileInstance>();
            if (tileInstance != null)
            {
                tileHandler.OnEnterTile(tileInstance);
            }
        }
    }
}
