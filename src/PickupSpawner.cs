/*
 * Spawns a pickup through the generic spawner and keeps its collider's enabled state matching
 * pickupEnabled, both at spawn and every frame afterward.
 */
using Common;
using UnityEngine;

public class PickupSpawner : GenericPrefabSpawner<Pickup>{

    public bool pickupEnabled;

    protected override void OnSpawned()
    {
        if (instance != null)
        {
            instance.SetActive(pickupEnabled);
        }
    }

    void Update()
    {
        if(instance != null && instance.IsActive()!=pickupEnabled)
        {
            instance.SetActive(pickupEnabled);
        }
    }

}
