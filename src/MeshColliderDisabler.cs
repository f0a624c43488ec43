/*
 * Switches all mesh colliders under this object, inactive ones included, on or off. Releasing the
 * object to the pool turns them back on.
 */
using Common;
using UnityEngine;

public class MeshColliderDisabler : MonoBehaviour, PooledObjectListener
{
    public void OnRelease()
    {
        //restore at pool removal
        SetMeshCollidersEnabled(true);
    }

    public void OnReset()
    {
    }

    public void SetMeshCollidersEnabled(bool enabled)
    {
        foreach (var meshCollider in GetComponentsInChildren<MeshCollider>(true))
        {
            meshCollider.enabled = enabled;
        }
    }
}
