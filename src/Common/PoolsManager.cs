/*
 * Reuses prefab instances instead of creating them anew. InstantiatePrefab takes the most recently
 * freed instance of that prefab, or creates one and records it. ReleaseObject calls the listeners,
 * deactivates the instance and parks it under a hidden root. Objects that were never created here
 * are destroyed on release instead. The dictionaries are static, so the pools are shared by every
 * caller.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// OnRelease runs just before an instance is deactivated and pooled. OnReset runs only when a
    /// freed instance is handed out again, never on first creation.
    /// </summary>
    public interface PooledObjectListener
    {
        void OnRelease();
        void OnReset();
    }

    public static class PoolsManager
    {
        // Free instances per prefab, and every pooled instance with its prefab and the component handed out.
        static readonly Dictionary<Object, List<Component>> freeInstances = new Dictionary<Object, List<Component>>();
        static readonly Dictionary<GameObject, KeyValuePair<Object, Component>> pooledInstances = new Dictionary<GameObject, KeyValuePair<Object, Component>>();
        /// <summary>
        /// Parent of the free instances. It is inactive, so they stay inactive in the hierarchy.
        /// </summary>
        static Transform root;

        static Transform Root
        {
            get
            {
                // Unity's null check recreates the root if it was destroyed.
                if (root == null)
                {
                    GameObject rootObject = new GameObject("Pools");
                    rootObject.SetActive(false);
                    root = rootObject.transform;
                }
                return root;
            }
        }

        public static T InstantiatePrefab<T>(T prefab, Transform parent) where T : Component
        {
            // Uses the prefab's own local pose and returns the instance inactive.
            return InstantiatePrefab(prefab, parent, prefab.transform.localPosition, prefab.transform.localRotation, false);
        }

        public static T InstantiatePrefab<T>(T prefab, Transform parent, Vector3 localPosition, Quaternion localRotation) where T : Component
        {
            return InstantiatePrefab(prefab, parent, localPosition, localRotation, false);
        }

        public static T InstantiatePrefab<T>(T prefab, Transform parent, Vector3 localPosition, Quaternion localRotation, bool active) where T : Component
        {
            List<Component> free;
            // The list of free instances for a prefab is created on first use.
            if (!freeInstances.TryGetValue(prefab, out free))
            {
                free = new List<Component>();
                freeInstances[prefab] = free;
            }
            // Drops free instances that were destroyed while pooled, so a dead object is never
            // handed out.
            free.RemoveAll(c => c == null);

            T instance;
            if (free.Count > 0)
            {
                // Takes from the end of the list, so the last instance released is reused first.
                instance = (T)free[free.Count - 1];
                free.RemoveAt(free.Count - 1);
                // Passing false keeps local values rather than world ones, so the pose set below
                // is relative to the new parent.
                instance.transform.SetParent(parent, false);
                instance.transform.localPosition = localPosition;
                instance.transform.localRotation = localRotation;
                // A fresh instance has the prefab's scale; a reused one may have been scaled (Pickup shrinks itself).
                instance.transform.localScale = prefab.transform.localScale;
                // The object is activated before the OnReset calls, so listeners run on an object
                // that may already be active.
                instance.gameObject.SetActive(active);
                foreach (PooledObjectListener listener in instance.GetComponentsInChildren<PooledObjectListener>(true))
                {
                    listener.OnReset();
                }
            }
            else
            {
                // Created under the inactive root so that nothing runs before it is placed.
                instance = Object.Instantiate(prefab, Root);
                instance.gameObject.SetActive(active);
                instance.transform.localPosition = localPosition;
                instance.transform.localRotation = localRotation;
                // Reparenting with false keeps the local pose that was just set under the root.
                instance.transform.SetParent(parent, false);
                // Only instances recorded here are returned to the pool on release. This record
                // keeps the prefab as the pool key and the component to hand out.
                pooledInstances[instance.gameObject] = new KeyValuePair<Object, Component>(prefab, instance);
            }
            return instance;
        }

        public static void ReleaseObject(GameObject obj)
        {
            KeyValuePair<Object, Component> entry;
            if (!pooledInstances.TryGetValue(obj, out entry))
            {
                // Objects not created by the pool are simply destroyed.
                Object.Destroy(obj);
                return;
            }

            foreach (PooledObjectListener listener in obj.GetComponentsInChildren<PooledObjectListener>(true))
            {
                listener.OnRelease();
            }
            obj.SetActive(false);
            obj.transform.SetParent(Root, false);
            // The stored component goes back into the free list of its own prefab.
            freeInstances[entry.Key].Add(entry.Value);
        }

        // Releases every pooled instance below transform (not itself), deepest first.
        public static void ReleaseAllPooledChildren(this Transform transform)
        {
            // The list is in parent-before-child order, so walking it backwards releases children
            // before their parents. Each pooled child is therefore moved to the root separately
            // and does not stay nested inside a pooled parent.
            Transform[] all = transform.GetComponentsInChildren<Transform>(true);
            for (int i = all.Length - 1; i >= 0; i--)
            {
                if (all[i] != transform && pooledInstances.ContainsKey(all[i].gameObject))
                {
                    ReleaseObject(all[i].gameObject);
                }
            }
        }
    }
}
