using UnityEngine;
using System;

public class RandomSpawnerGroup : MonoBehaviour
{
    private GameObject spawnedContent;

    public void RespawnAll()
    {
        var random = new System.Random();

        if (spawnedContent != null)
        {
            // Inactive, the old content's spawners stay out of the search below until Destroy takes it.
            spawnedContent.SetActive(false);
            if (Application.isPlaying)
                Destroy(spawnedContent);
            else
                DestroyImmediate(spawnedContent);

            spawnedContent = null;
        }

        spawnedContent = new GameObject("Spawned");
        spawnedContent.transform.SetParent(transform, false);
#if UNITY_EDITOR
        if (!Application.isPlaying)
            spawnedContent.hideFlags = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild;
#endif
        var spawners = GetComponentsInChildren<IRandomSpawner>();
        foreach (var spawner in spawners)
        {
            spawner.SpawnRandom(random, spawnedContent.transform);
        }
    }
}
