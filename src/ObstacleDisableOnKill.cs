/*
 * Turns off the obstacle's collider when the obstacle kills the kayak and remembers doing so. When
 * the pooled object is reset for reuse, that collider is turned back on.
 */
using UnityEngine;
using Common;

public class ObstacleDisableOnKill : MonoBehaviour, PooledObjectListener {

    Collider collider;

    bool disabled = false;

	// Use this for initialization
	void Awake () {
        ComponentsUtils.GetRequiredComponent(this, ref collider);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    internal void OnKill()
    {
        if(collider != null)
        {
            collider.enabled = false;
            disabled = true;
        }
    }

    public void OnRelease()
    {
        
    }

    public void OnReset()
    {
        if(this.disabled)
        {
            if (collider != null)
            {
                collider.enabled = true;
            }
        }
    }
}
