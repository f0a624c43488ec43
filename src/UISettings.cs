/*
 * Settings panel. Show syncs the sound toggles from player data, rebuilds one language toggle per
 * locale in a toggle group and refreshes the credits best score. The other handlers save the audio
 * choices, cycle the language, or open help, rating, credits and the conditions URL.
 */
using System.Collections.Generic;
using Common;
using UI;
using UnityEngine;
using UnityEngine.UI;


public class UISettings : UIMenuBase {
	public LocalizationManager localizationManager;
	public AudioManager audioManager;
	[SerializeField] UIHelp help;

	[Space]
	public Toggle sfxToggle;
	public Toggle musicToggle;

	[Space]
	public ToggleGroup langPanel;
	public Toggle langPrefab;

	[Space]
	public Image langIcon;
	public List<Sprite> langSprites;

	[Space]
	public GameObject creditNoScoreCont;
	public GameObject creditScoreCont;
	public UIIncrementableCounter creditsScoreCounter;

	[Space]
	public Text versionTxt;

	[Space]
	public string conditions;


	public void Start() {
		UpdateCreditsScore();
		var version = VersionUtils.GetVersionData();
		versionTxt.text = version.GetVersionLongName();
	}


	public override void Show() {
		base.Show();

		sfxToggle.isOn = metaGameController.PlayerData.sfxEnabled;
		musicToggle.isOn = metaGameController.PlayerData.musicEnabled;

		// The clones of the last opening go, so the list shows the current locale.
		foreach (Toggle old in langPanel.GetComponentsInChildren<Toggle>()) {
			if (old != langPrefab) {
				Destroy(old.gameObject);
			}
		}
		foreach (LocaleDef locale in localizationManager.localesList.locales) {
			// Each clone joins langPanel's group and is checked only for the current locale; the
			// lambda below captures this iteration's locale.
			Toggle toggle = Instantiate(langPrefab);
			toggle.transform.SetParent(langPanel.transform, false);
			toggle.gameObject.SetActive(true);
			toggle.isOn = localizationManager.CurrentLocale == locale;
			toggle.group = langPanel;

			LocalizedText localizedText = toggle.GetComponentInChildren<LocalizedText>();
			if (localizedText != null) {
				// For a language code "fr" the key becomes "lang_fr".
				localizedText.ChangeKey(string.Format("lang_{0}", locale.languageCode));
			}

			toggle.onValueChanged.AddListener((bool selected) => {
				// Reacts only to selection, so the toggle that the group switches off doesn't
				// change the language.
				if (selected) {
					localizationManager.SetLanguage(locale.language);
				}
			});
		}
		// The template is hidden after cloning so it doesn't appear as an extra entry.
		langPrefab.gameObject.SetActive(false);

		UpdateCreditsScore();
	}

	void UpdateCreditsScore() {
		int score = metaGameController.PlayerData.inventory.GetCount(PlayerStoredTUType.BEST_SCORE_CREDITS);
		creditsScoreCounter.SetTargetValue(score); 
		// A score of 0 shows the no-score container and a positive score shows the score
		// container; a negative value hides both.
		creditNoScoreCont.SetActive(score == 0);
		creditScoreCont.SetActive(score > 0);
	}



	void SetLangIcon() {
		foreach (Sprite langSprite in langSprites) {
			// Matches a sprite's asset name against the language code; with no match the icon is
			// cleared.
			if (langSprite.name == localizationManager.CurrentLocale.languageCode) {
				langIcon.sprite = langSprite;
				return;
			}
		}
		langIcon.sprite = null;

	}

	public void ToggleLang() {
		// Steps to the next locale and wraps around: with three locales, index 2 becomes 3 and
		// then resets to 0. A current locale missing from the list gives -1, which also lands on
		// 0.
		int currentIndex = localizationManager.localesList.locales.IndexOf(localizationManager.CurrentLocale);
		currentIndex++;
		if (currentIndex >= localizationManager.localesList.locales.Count) {
			currentIndex = 0; 
		}
		localizationManager.SetLanguage(localizationManager.localesList.locales[currentIndex].language);
		SetLangIcon();
	}

	public void ToggleSFX(bool value) {
		// Player data is saved on each change, before the setting is applied to the audio manager.
		metaGameController.PlayerData.sfxEnabled = value;
		metaGameController.SavePlayerData();
		audioManager.SetSFXEnabled(value);
		OnInteraction("toggle_sfx");
	}

	public void ToggleMusic(bool value) {
		metaGameController.PlayerData.musicEnabled = value;
		metaGameController.SavePlayerData();
		audioManager.SetMusicEnabled(value);
		OnInteraction("toggle_music");
	}

	public void Rate() {
		metaGameController.OpenRateUrl();
		OnInteraction("rate");
	}

	public void ShowHelp() {
		help.Show();
		OnInteraction("help");
	}

	public void Credits() {
		metaGameController.StartCredits();
		OnInteraction("credits");
	}

	public void ShowConditions() {
		Application.OpenURL(conditions);
		OnInteraction("conditions");
	}
}
