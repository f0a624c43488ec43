/*
 * Places a water current prefab into a tile at this spawner's own local position and rotation,
 * scaled to the configured size. It then pushes the configured speed into every WaterCurrentZone
 * in the instance and into the first WaterAnim and FoamParticles found under it. Nothing spawns
 * while no prefab is set, either in the inspector or through InitWithCurrent.
 */
using System;
using UnityEngine;
using Common;

public class CurrentSpawner : IRandomSpawner {

    [SerializeField]
    Vector3 size;

    [SerializeField] public float
    speed;

    [SerializeField]
    WaterCurrent prefab = null;

    public void InitWithCurrent(WaterCurrent currentPrefab)
    {
        prefab = currentPrefab;
    }

    public override void SpawnRandom(System.Random random, Transform parent)
    {
        if (prefab != null)
        {
            var currentInstance = GameObject.Instantiate(prefab, parent, false);
            // Local values are copied, so the instance sits relative to the given parent the way
            // this spawner sits relative to its own parent.
            currentInstance.transform.localPosition = transform.localPosition;
            currentInstance.transform.localScale = this.size;
            currentInstance.transform.localRotation = transform.localRotation;

            //setup speed
            foreach(var currentZoneTmp in currentInstance.GetComponentsInChildren<WaterCurrentZone>())
            {
                currentZoneTmp.Setup(this.speed);
            }
            var waterAnimTmp = currentInstance.GetComponentInChildren<WaterAnim>();
            if(waterAnimTmp)
            {
                waterAnimTmp.Setup(this.speed);
            }
            var foamParticlesTmp = currentInstance.GetComponentInChildren<FoamParticles>();
            if(foamParticlesTmp)
            {
                foamParticlesTmp.Setup(this.speed);
            }
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireCube(transform.position, size);

        WaterCurrentZone.DrawCurrentGizmos(transform, Vector3.zero, speed);
    }
}
