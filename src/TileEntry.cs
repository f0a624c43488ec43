/*
 * Shows a tile's entry point in the editor using the TileEntry.png gizmo icon.
 */
using UnityEngine;

public class TileEntry : MonoBehaviour
{

    private void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "TileEntry.png");
    }
}
