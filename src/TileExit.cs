/*
 * Shows a tile's exit point in the editor using the TileExit.png gizmo icon.
 */
using UnityEngine;

public class TileExit : MonoBehaviour
{

    private void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "TileExit.png");
    }
}
