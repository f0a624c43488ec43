using UnityEngine;

namespace Common
{
    public static class RatingManager
    {
        // Opens the store page of the game: the store app on Android, the web page elsewhere.
        public static void TryOpenRating()
        {
            string id = Application.identifier;
            if (Application.platform == RuntimePlatform.Android)
            {
                Application.OpenURL("market://details?id=" + id);
            }
            else
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=" + id);
            }
        }
    }
}
