/*
 * Swaps which colliders are live: anything entering this object's sphere trigger switches on the
 * listed colliders and switches the sphere off. Pool release reverses that, so a reused instance
 * starts armed again.
 */
using UnityEngine;
using Common;

[RequireComponent(typeof(SphereCollider))]
public class ColliderEnabler : MonoBehaviour, PooledObjectListener {

    [SerializeField]
    Collider[]
    collidersToEnable = null;
    
    SphereCollider selfCollider;

    // Use this for initialization
    public void Awake () {
        ComponentsUtils.GetRequiredComponent(this, ref selfCollider);
    }

    public void OnRelease()
    {
        // Runs when the pool releases the object, as the exact reverse of OnTriggerEnter.
        for (int i = 0; i < collidersToEnable.Length; ++i)
        {
            var collider = collidersToEnable[i];
            collider.enabled = false;
        }

        if (selfCollider != null)
        {
            selfCollider.enabled = true;
        }
    }

    public void OnReset()
    {
    }

    private void OnTriggerEnter(Collider other)
    {
        for (int i = 0; i < collidersToEnable.Length; ++i)
        {
            var collider = collidersToEnable[i];
            collider.enabled = true;
        }
        selfCollider.enabled = false;
    }
}
