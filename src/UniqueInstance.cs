using UnityEngine;

// The one live T of the scene.
public static class UniqueInstance<T> where T : Object
{
    static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Object.FindObjectOfType<T>();
            }
            return instance;
        }
    }
}
