/*
 * Finds required components, keeping fields that are already assigned and logging an error for any
 * that cannot be found. Unity's null check is used, so a destroyed component counts as missing.
 */
using UnityEngine;

namespace Common
{
    public static class ComponentsUtils
    {
        // Keeps a field already set (serialized), else looks the component up on the same object.
        public static void GetRequiredComponent<T>(this Component component, ref T field)
        {
            if (!IsSet(field))
            {
                field = component.GetRequiredComponent<T>();
            }
        }

        public static void GetRequiredComponentInChildren<T>(this Component component, ref T field)
        {
            if (!IsSet(field))
            {
                // Passing true lets the search reach inactive children as well.
                field = component.GetComponentInChildren<T>(true);
                LogIfMissing(component, field);
            }
        }

        public static T GetRequiredComponent<T>(this Component component)
        {
            T result = component.GetComponent<T>();
            LogIfMissing(component, result);
            return result;
        }

        /// <summary>
        /// For Unity objects the overloaded != treats destroyed objects as null, so they count as
        /// unset. Any other type counts as set when it is not null.
        /// </summary>
        static bool IsSet<T>(T field)
        {
            Object obj = field as Object;
            return obj != null || (!(field is Object) && field != null);
        }

        static void LogIfMissing<T>(Component component, T field)
        {
            if (!IsSet(field))
            {
                Debug.LogError("Missing required component " + typeof(T).Name + " on " + component.name);
            }
        }
    }
}
