using UnityEngine;

public class TileEntry : MonoBehaviour
{

    private void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position + new Vector3(0, 0, 0), "TileEntry.png");
    }
}
