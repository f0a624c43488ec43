/*
 * Fills a Text component with the localized text for its key and refreshes it whenever the
 * language changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Common
{
    // Shows the current locale's text for its key, and follows language changes.
    [RequireComponent(typeof(Text))]
    public class LocalizedText : MonoBehaviour
    {
        [SerializeField] string key;

        public void ChangeKey(string newKey)
        {
            key = newKey;
            Refresh();
        }

        void OnEnable()
        {
            // The text subscribes only while enabled and fills itself at once, so it is correct
            // even if the language changed while it was disabled.
            LocalizationManager manager = UniqueInstance<LocalizationManager>.Instance;
            if (manager != null)
            {
                manager.OnLangChanged.AddListener(Refresh);
            }
            Refresh();
        }

        void OnDisable()
        {
            // Removing the listener prevents a second subscription the next time the text is
            // enabled.
            LocalizationManager manager = UniqueInstance<LocalizationManager>.Instance;
            if (manager != null)
            {
                manager.OnLangChanged.RemoveListener(Refresh);
            }
        }

        void Refresh()
        {
            LocalizationManager manager = UniqueInstance<LocalizationManager>.Instance;
            // An empty key gives an empty text. Without a manager, the raw key is shown.
            GetComponent<Text>().text = string.IsNullOrEmpty(key) ? string.Empty : manager != null ? manager.GetText(key) : key;
        }
    }
}
