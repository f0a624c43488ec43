/*
 * Main menu that shows the best score and coins from stored player data, picks the platform's
 * game-service icon, and forwards button presses to the meta-game controller, logging each one as
 * an interaction. Start fills the counters once and then refreshes them whenever player data
 * changes. Show resets them to zero and refreshes them again.
 */
using Common;
using UI;
using UnityEngine;
using UnityEngine.UI;


public class UIMainMenuController : UIMenuBase {

	[SerializeField] UIHelp help;
	[SerializeField] UISettings settings;
	[SerializeField] UIGameService gameService;
	[SerializeField] UIIncrementableCounter bestScoreValue;
	[SerializeField] UIIncrementableCounter coinsValue;
	[SerializeField] Image gpgIcon;
	[SerializeField] Image gamecenterIcon;
	[SerializeField] Button rateButton;

	void Start() {
		// Called directly because the listener added next fires only on later changes.
		OnPlayerDataUpdated();	
		metaGameController.onPlayerDataUpdated.AddListener(OnPlayerDataUpdated);

		metaGameController.Social.OnAuthChanged.AddListener(UpdateSocial);
		UpdateSocial();
	}


	public void Go() {
		OnInteraction("play");
		metaGameController.Go();
	}


	public override void Show() {
		base.Show();

		// The counters restart at zero before the stored values are set as their targets.
		bestScoreValue.Init(0);
		coinsValue.Init(0);

		OnPlayerDataUpdated();

		rateButton.gameObject.SetActive(metaGameController.RateNeeded());
	}

	void OnPlayerDataUpdated() {
		if (metaGameController.PlayerData != null) {
			UpdateBestScore();
			UpdateCoins();
		}
	}

	void UpdateBestScore() {
		bestScoreValue.SetTargetValue(metaGameController.PlayerData.inventory.GetCount(PlayerStoredTUType.BEST_SCORE_DEFAULT));
	}

	void UpdateCoins() {
		coinsValue.SetTargetValue(metaGameController.PlayerData.inventory.GetCount(PlayerStoredTUType.CURRENCY));

	}

	void UpdateSocial() {
		// The icon depends only on the platform: Android gets gpgIcon, and every other platform
		// gets gamecenterIcon.
		if (Application.platform == RuntimePlatform.Android) {
			gpgIcon.gameObject.SetActive(true);
			gamecenterIcon.gameObject.SetActive(false);

		} else {
			gpgIcon.gameObject.SetActive(false);
			gamecenterIcon.gameObject.SetActive(true);
		}
	}

	public void ShowHelp() {
		help.Show();
		OnInteraction("help");
	}

	public void ShowSettings() {
		settings.Show();
		OnInteraction("settings");
	}

	public void ShowGameService() {
		if (metaGameController.Social.IsAuthenticated) {
			gameService.Show();
		} else {
			// When not signed in, authentication runs first. The panel opens only on success and
			// only if this menu is still active, and the interaction is logged at once either way.
			metaGameController.Social.Authenticate(success => {
				if (success) {
					if (gameObject.activeSelf) {
						gameService.Show();
					}
				}
			});
		}
		OnInteraction("gameservice");
	}

	public void Rate() {
		metaGameController.OpenRateUrl();
		OnInteraction("rate");
	}
}
