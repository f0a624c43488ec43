using UnityEngine;

namespace Common
{
    // Spawns its prefab (pooled) at its own place in the tile content.
    public abstract class GenericPrefabSpawner<T> : IRandomSpawner where T : Component
    {
        [SerializeField] protected T prefab;
        protected T instance;

        public override void SpawnRandom(System.Random random, Transform parent)
        {
            instance = PoolsManager.InstantiatePrefab(prefab, parent, transform.localPosition, transform.localRotation, true);
            OnSpawned();
        }

        protected virtual void OnSpawned()
        {
        }
    }
}
