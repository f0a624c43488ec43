/*
 * Reads and writes objects as JSON files under the persistent data folder.
 */
using System.IO;
using UnityEngine;

// JSON files under Application.persistentDataPath.
public static class PersitantDataUtils
{
    public static bool LoadData<T>(string path, out T data)
    {
        string fullPath = Path.Combine(Application.persistentDataPath, path);
        if (!File.Exists(fullPath))
        {
            // A missing file gives the default value and false, so callers can fall back to
            // initial data.
            data = default(T);
            return false;
        }
        data = JsonUtility.FromJson<T>(File.ReadAllText(fullPath));
        return true;
    }

    public static void SaveData<T>(string path, T data)
    {
        string fullPath = Path.Combine(Application.persistentDataPath, path);
        // Parent folders are created first, so paths with subfolders can be saved.
        Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
        File.WriteAllText(fullPath, JsonUtility.ToJson(data));
    }
}
