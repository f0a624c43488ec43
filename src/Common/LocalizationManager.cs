/*
 * Picks a locale from the list and serves texts by key. The locale is resolved lazily from the
 * device language on first use, or set through SetLanguage, which raises OnLangChanged only when
 * the locale really changes. Listeners such as LocalizedText then read their texts again through
 * GetText.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Common
{
    public class LocalizationManager : MonoBehaviour
    {
        public LocalesList localesList;
        public UnityEvent OnLangChanged = new UnityEvent();

        LocaleDef currentLocale;

        // Nothing set yet: the device language, else the first locale.
        public LocaleDef CurrentLocale
        {
            get
            {
                // The locale stays null while the list is empty, so the lookup runs again on every
                // read.
                if (currentLocale == null)
                {
                    currentLocale = FindLocale(Application.systemLanguage);
                }
                return currentLocale;
            }
        }

        // The locale of lang; an unknown or unlisted language gives the device language, else the first locale.
        public void SetLanguage(SystemLanguage lang)
        {
            LocaleDef locale = FindLocale(lang);
            // An unchanged locale raises no event, so choosing the current language again redraws
            // nothing.
            if (locale != currentLocale)
            {
                currentLocale = locale;
                OnLangChanged.Invoke();
            }
        }

        LocaleDef FindLocale(SystemLanguage lang)
        {
            // Requires localesList to be assigned. Each step keeps the first match in list order.
            List<LocaleDef> locales = localesList.locales;
            LocaleDef locale = locales.Find(l => l.language == lang);
            if (locale == null)
            {
                locale = locales.Find(l => l.language == Application.systemLanguage);
            }
            if (locale == null && locales.Count > 0)
            {
                locale = locales[0];
            }
            return locale;
        }

        public string GetText(string key)
        {
            LocaleDef locale = CurrentLocale;
            if (locale != null)
            {
                // This is a linear search. If keys repeat, the first entry wins.
                LocalizedEntry entry = locale.entries.Find(e => e.key == key);
                if (entry != null)
                {
                    return entry.value;
                }
            }
            // When the key is missing or there is no locale, the key itself is shown.
            return key;
        }

        public void DrawDebug()
        {
            GUILayout.BeginHorizontal();
            foreach (LocaleDef locale in localesList.locales)
            {
                if (GUILayout.Button(locale.languageCode))
                {
                    SetLanguage(locale.language);
                }
            }
            GUILayout.EndHorizontal();
        }
    }
}
