using UnityEngine;

public class TileExit : MonoBehaviour
{

    private void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position + new Vector3(0, 0, 0), "TileExit.png");
    }
}
