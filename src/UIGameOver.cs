using UI;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Shown before MetaGameController applies the run to the save, so it refreshes again on the next
/// player data update, and asks for a rating once per game over after that update.
/// </summary>
public class UIGameOver : UIMenuBase {
	[SerializeField] UIIncrementableCounter scoreValue, bestScoreValue, coinsEarnedValue;
	[SerializeField] GameObject revivePanel;
	[SerializeField] Text reviveCostText;
	[SerializeField] UIRate rate;

	bool rateCheckPending;

	public override void Setup(UIRootController rootController, MetaGameController metaGame) {
		base.Setup(rootController, metaGame);
		metaGame.onPlayerDataUpdated.AddListener(OnPlayerDataUpdated);
	}

	public override void Show() {
		base.Show();
		scoreValue.Init(0);
		bestScoreValue.Init(0);
		coinsEarnedValue.Init(0);
		rateCheckPending = true;
		Refresh();
	}

	void OnPlayerDataUpdated() {
		if (!gameObject.activeSelf) {
			return;
		}
		Refresh();
		if (rateCheckPending) {
			rateCheckPending = false;
			if (metaGameController.ShoulsAskRate()) {
				rate.Show();
			}
		}
	}

	void Refresh() {
		PlayerGameState state = metaGameController.CoreGame.PlayerState;
		scoreValue.SetTargetValue(state.inventory.GetCount(CoreGameTUType.SCORE));
		bestScoreValue.SetTargetValue(metaGameController.PlayerData.inventory.GetCount(metaGameController.GetBestScoreType()));

		int coins = 0;
		foreach (PlayerStoredTU tu in metaGameController.GetMetaRewardFromState(state).content) {
			if (tu.type == PlayerStoredTUType.CURRENCY) {
				coins += tu.count;
			}
		}
		coinsEarnedValue.SetTargetValue(coins);

		revivePanel.SetActive(metaGameController.CanRevive());
		reviveCostText.text = metaGameController.GetReviveCost().count.ToString();
	}

	/// <summary>
	/// A granted revive restarts the game, whose start hides every menu.
	/// </summary>
	public void Revive() {
		if (metaGameController.TryRevive()) {
			OnInteraction("revive");
		} else {
			Refresh();
		}
	}

	public void Restart() {
		metaGameController.Restart();
		OnInteraction("restart");
	}

	public void Quit() {
		metaGameController.QuitGame();
		OnInteraction("quit");
	}
}
