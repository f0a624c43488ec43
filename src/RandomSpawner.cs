/*
 * Places a random number of prefabs drawn from a weighted pool inside a box around this spawner,
 * each with a random offset, yaw and scale. Spawners inside each new object then run with the same
 * random source. The pool comes from a pool asset when one is set, otherwise from the local list.
 * The settings come from a scriptable asset when set, otherwise from the inline definition. Every
 * draw comes from the given System.Random, so the same seed replays the same layout as long as
 * draws happen in the same order.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomSpawner : IRandomSpawner
{
    [SerializeField]
    public List<SpawnablePoolElement> spawnablePool;

    [SerializeField]
    public RandomPoolDef spawnablePoolDef;

    [SerializeField]
    public RandomSpawnerScriptableDef scriptableDef;

    [SerializeField]
    public RandomSpawnerDef spawnerDef;

    /// <summary>
    /// The scriptable asset wins over the inline settings, so spawnerDef is ignored while
    /// scriptableDef is set. The angle fix in Start therefore writes into that asset's definition
    /// object.
    /// </summary>
    private RandomSpawnerDef Def { get { return scriptableDef != null ? scriptableDef.def : spawnerDef; } }

    // Start is called before the first frame update
    public void Start()
    {
        if (!Def.AreAnglesValid())
        {
            Debug.LogError("Random spawner angles are invalid, setting all to 0.", this);
            Def.angleMin = 0;
            Def.angleMax = 0;
        }
    }

    public void InitWithOneSpawnable(RandomSpawnable spawnable)
    {
        // Replaces any earlier local list with a single entry of weight 1, so every draw returns
        // this spawnable. This only applies while spawnablePoolDef is null, because a pool asset
        // takes priority in SpawnRandom.
        spawnablePool = new List<SpawnablePoolElement>();
        var element = new SpawnablePoolElement();
        element.element = spawnable;
        element.weight = 1;
        spawnablePool.Add(element);
    }

    public void InitWithExistingPool(RandomPoolDef poolDef)
    {
        // Clearing the local list leaves the asset as the only pool source.
        spawnablePool = null;
        spawnablePoolDef = poolDef;
    }

    private void SetComplexCollidersEnabled(Transform obj, bool enabled)
    {
        MeshColliderDisabler colliderDisabler = obj.GetComponent<MeshColliderDisabler>();
        if (colliderDisabler == null)
        {
            colliderDisabler = obj.gameObject.AddComponent<MeshColliderDisabler>();
        }
        colliderDisabler.SetMeshCollidersEnabled(enabled);
    }

    public override void SpawnRandom(System.Random random, Transform parent)
    {
        List<SpawnablePoolElement> pool = spawnablePoolDef != null ? spawnablePoolDef.spawnablePool : spawnablePool;
        RandomSpawnerDef def = Def;

        // Random.Next excludes its upper bound, hence the +1: a min of 1 and a max of 3 give 1, 2
        // or 3 spawns.
        int numSpawned = random.Next(def.spawnCountMin, def.spawnCountMax + 1);
        for (int i = 0; i < numSpawned; i++)
        {
            // A null draw skips this slot, so fewer objects than numSpawned may appear.
            var prefab = RandomPoolUtils.DrawElementFromPool(random, pool);
            if (prefab != null)
            {
                // The object is created inactive and is only activated after its transform and
                // nested spawns are set.
                var newSpawned = Common.PoolsManager.InstantiatePrefab(prefab, parent.transform, new Vector3(), new Quaternion(), false);

                var offset = Vector3.zero;
                // Each offset is uniform in [-size/2, size/2). With size.x 4, a draw of 0.75 gives
                // 3 - 2 = 1.
                offset.x += (float)(random.NextDouble()) * def.size.x - def.size.x * 0.5f;
                offset.z += (float)(random.NextDouble()) * def.size.z - def.size.z * 0.5f;
                // The box is oriented by this spawner's local rotation, and the result is applied
                // as a local position under parent, in the same space as this spawner's local
                // position.
                offset = transform.localRotation * offset;
                newSpawned.transform.localPosition = transform.localPosition + offset;

                if (def.alignToGround)
                {
                    // Ground alignment works in world space after the local placement, and only
                    // changes the height.
                    newSpawned.transform.position = AlignToGround(newSpawned.transform.position, def);
                }

                // Yaw is interpolated linearly between the limits: with min -30, max 30 and a draw
                // of 0.5, the yaw is 0 degrees.
                float angle = def.angleMin + (def.angleMax - def.angleMin) * (float)(random.NextDouble());
                newSpawned.transform.localRotation = transform.localRotation;
                newSpawned.transform.Rotate(Vector3.up, angle);

                // Each axis is drawn independently between scaleMin and scaleMax, so proportions
                // are not kept. With min (1,1,1), max (2,2,2) and draws 0.5, 0 and 1, the scale is
                // (1.5,1,2).
                var scale = def.scaleMax - def.scaleMin;
                scale.Scale(new Vector3((float)random.NextDouble(), (float)random.NextDouble(), (float)random.NextDouble()));
                scale += def.scaleMin;
                // Check inversed scaling
                if (!def.mirrorWithTile)
                {
                    // Check if parent is mirrored
                    if (parent.transform.lossyScale.x <= 0)
                    {
                        // A parent with zero or negative world x scale is mirrored. Flipping x
                        // here cancels the mirror for this object, while mirrorWithTile leaves the
                        // object mirrored along with its tile.
                        scale.x *= -1;
                    }
                }
                newSpawned.transform.localScale = scale;

                // Nested spawners place their content under the new object, drawing from the same
                // random source after this spawner's draws.
                RecursiveSpawn(random, newSpawned, newSpawned.transform);

                newSpawned.gameObject.SetActive(true);
            }
        }
    }

    public void RecursiveSpawn(System.Random random, RandomSpawnable newSpawned, Transform spawnParent)
    {
        // Passing true includes inactive objects, which is needed because newSpawned is still
        // inactive at this point.
        var spawners = newSpawned.GetComponentsInChildren<IRandomSpawner>(true);
        foreach (var spawner in spawners)
        {
            spawner.SpawnRandom(random, spawnParent);
        }
    }

    private Vector3 AlignToGround(Vector3 position, RandomSpawnerDef def)
    {
        // Casts at most 10 units straight down against the Ground and WaterGround layers. On a
        // miss, the position is returned unchanged.
        int groundMask = (1 << LayerMask.NameToLayer("Ground")) | (1 << LayerMask.NameToLayer("WaterGround"));
        RaycastHit hit = new RaycastHit();
        if (Physics.Raycast(position, Vector3.down, out hit, 10, groundMask))
        {
            position.y = hit.point.y + def.alignToGroundDeltaY; // Offset above ground for commodity
        }
        return position;
    }

    private void OnDrawGizmosSelected()
    {
        // Draws the spawn box in this spawner's world frame, showing the area that offsets are
        // drawn from.
        Gizmos.matrix = Matrix4x4.TRS(transform.position, transform.rotation, transform.lossyScale);
        Gizmos.DrawWireCube(Vector3.zero, Def.size);
    }
}
