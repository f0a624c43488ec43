/*
 * Keeps the game language and the saved player data in step. Awake applies the saved language, and
 * whenever the language changes afterwards, the new locale's language is stored and the player
 * data saved.
 */
using UnityEngine;
using Common;

public class KayakLocalizationManager : MonoBehaviour
{
    [SerializeField]
    private MetaGameController metaGameController;
    [SerializeField]
    private LocalizationManager localizationManager;

    void Awake()
    {
        localizationManager.SetLanguage(metaGameController.PlayerData.forcedLanguage);
        localizationManager.OnLangChanged.AddListener(OnLangChanged);
    }

    private void OnLangChanged()
    {
        metaGameController.PlayerData.forcedLanguage = localizationManager.CurrentLocale.language;
        metaGameController.SavePlayerData();
    }
}
