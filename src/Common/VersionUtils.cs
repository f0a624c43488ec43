/*
 * Reads the app version and platform. For version "1.2" on Android, the long name is "v1.2
 * (Android)", because the enum prints its own name.
 */
using UnityEngine;

namespace Common
{
    public static class VersionUtils
    {
        public static VersionData GetVersionData()
        {
            return new VersionData { version = Application.version, platform = Application.platform };
        }
    }

    public class VersionData
    {
        public string version;
        public RuntimePlatform platform;

        public string GetVersionLongName()
        {
            return "v" + version + " (" + platform + ")";
        }
    }
}
