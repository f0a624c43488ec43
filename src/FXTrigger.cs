/*
 * Plays the assigned effect prefab under the configured parent, falling back to this object's
 * transform when none is set.
 */
using UnityEngine;

public class FXTrigger : MonoBehaviour
{
    [SerializeField]
    private FX fxPrefab;

    [SerializeField]
    private Transform parent;

    public void Trigger()
    {
        Transform instanceParent = this.parent != null ? this.parent : transform;
        fxPrefab.PlayInstance(instanceParent);
    }
}
