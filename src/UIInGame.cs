/*
 * Drives the in-game HUD: each frame it pushes the current score, combo multiplier, stored
 * currency and resume countdown into its counters, and it spawns short-lived popups into
 * poppingContainer when the kayak's scorers report events. Show runs OnGameStarted, which clears
 * old popups, finds the required Scorer and the optional pickup, pickup-in-row, nearby-obstacle
 * and air scorers on the kayak controller, and subscribes to their events. Reward lists from those
 * events go through PopReward, which turns each score, combo or currency entry into a
 * RectTransform. That popup is then placed at a world position or at a UI reference. The scorer
 * field links the subscription step to the per-frame combo update.
 */
using System.Collections.Generic;
using Common;
using UI;
using UnityEngine;
using UnityEngine.UI;


public class UIInGame : UIMenuBase {
	[SerializeField] UIIncrementableCounter scoreValue;
	[SerializeField] UIIncrementableCounter comboValue;
	[SerializeField] UIIncrementableCounter currencyValue;
	[SerializeField] UIIncrementableGauge comboGauge;
	[SerializeField] Text resumeCountdown;
	[SerializeField] RectTransform poppingContainer;
	[SerializeField] GameObject poppingComboPrefab, poppingTokenPrefab;
	[SerializeField] UIPoppingText poppingScorePrefab;
	[SerializeField] GameObject nearbyTextPrefab, nearbySkipPrefab;
	[SerializeField] UIPoppingText pickupInRowPrefab;
	/// <summary>
	/// Distance in world units from the kayak toward a hit obstacle at which the skip text is
	/// placed; see GetNearbyPopWorlPosition.
	/// </summary>
	[SerializeField] float nearbyTextDist;
	[SerializeField] Transform airRotationPrefab;
	/// <summary>
	/// Looked up by exact rotation value in OnRotationAir; a rotation with no entry only logs a
	/// warning.
	/// </summary>
	[SerializeField] List<AirRotationImage> airRotationsImage;
	[SerializeField] RectTransform maxComboScoreRef;
	[SerializeField] GameObject maxComboPrefab;
	[SerializeField] GameObject prefabsCont;
	[SerializeField] Animator currencyAnimator, comboAnimator;



	/// <summary>
	/// Pairs a sprite with a rotation value reported by AirScorer; matching is by equality, not by
	/// range.
	/// </summary>
	[System.Serializable]
	public class AirRotationImage {
		public Sprite sprite;
		public int rotation;
	}

	/// <summary>
	/// Set in OnGameStarted and null until the first Show, which is why UpdateCombo checks it.
	/// </summary>
	Scorer scorer;

	void Awake() {
		// Objects instantiated from an inactive source start inactive, which is why the popup
		// paths call SetActive(true) on what they spawn.
		prefabsCont.SetActive(false);
	}

	void OnGameStarted() {

		// clear popping container
		foreach (RectTransform child in poppingContainer) {
			// Destroy is deferred to the end of the frame, so removing children while iterating
			// the Transform doesn't disturb the loop.
			Destroy(child.gameObject);
		}

		// set events
		metaGameController.CoreGame.onGameEnded.AddListener(OnGameEnded);
		// The Scorer is required: it is used without a null check, while every scorer looked up
		// below is optional.
		scorer = metaGameController.CoreGame.KayakController.GetComponent<Scorer>();
		scorer.onMaxMulScore.AddListener(OnMaxMulScore);
		scorer.onScore.AddListener(OnScore);
		scorer.onResetCombo.AddListener(OnResetCombo);

		PickupScorer pickupScorer = metaGameController.CoreGame.KayakController.GetComponent<PickupScorer>();
		if (pickupScorer != null) {
			pickupScorer.onPickup.AddListener(OnPickup);
		}

		PickupInRowScorer pickupInRowScorer = metaGameController.CoreGame.KayakController.GetComponent<PickupInRowScorer>();
		if (pickupInRowScorer != null) {
			pickupInRowScorer.onScore.AddListener(OnPickupInRow);
		}

		NearbyObstacleScorer nearbyObstacleScorer = metaGameController.CoreGame.KayakController.GetComponentInChildren<NearbyObstacleScorer>();
		if (nearbyObstacleScorer != null) {
			nearbyObstacleScorer.onScore.AddListener(OnScoreNearby);
			nearbyObstacleScorer.onHitObstacle.AddListener(OnHit);
		}

		AirScorer airScorer = metaGameController.CoreGame.KayakController.GetComponent<AirScorer>();
		if (airScorer != null) {
			airScorer.onRotation.AddListener(OnRotationAir);
			airScorer.onScore.AddListener(OnScoreAir);
		}

		// The score counter restarts at zero for the new run; Update then feeds it the live total.
		scoreValue.Init(0);
	}

	void Update() {
		// Does nothing until Setup has run and a run has a player state; scorer may still be null,
		// so UpdateCombo checks it separately.
		if (metaGameController != null && metaGameController.CoreGame.PlayerState != null) {
			UpdateScore();
			UpdateCombo();
			UpdateCurrency();
			UpdateResumeCountdown();
		}
	}

	public override void Show() {
		base.Show();
		// Runs on every Show, after the base has activated the object and pushed it on the popup
		// stack.
		OnGameStarted();
		animator.SetBool("GameOver", false);
	}

	void OnGameEnded(PlayerGameState state) {
		animator.SetBool("GameOver", true);
	}

	public void PauseClicked() {
		if (metaGameController != null) {

			// Paused and not yet counting down: start the resume countdown. In every other case,
			// including a click during the countdown, the game is paused again.
			if (metaGameController.CoreGame.IsPaused() && !metaGameController.CoreGame.IsResuming()) {
				OnInteraction("resume");
				metaGameController.CoreGame.ResumeWithCountdown();
			} else {
				OnInteraction("pause");
				metaGameController.CoreGame.Pause();
			}
		}
	}

	void UpdateResumeCountdown() {
		if (metaGameController.CoreGame.resumeCountdown > 0f) {
			resumeCountdown.gameObject.SetActive(true);
			// Shows whole seconds rounded up: 2.3 displays "3" and 0.2 displays "1". The label
			// hides once the countdown reaches zero.
			resumeCountdown.text = Mathf.CeilToInt(metaGameController.CoreGame.resumeCountdown).ToString();
		} else {
			resumeCountdown.gameObject.SetActive(false);
			resumeCountdown.text = string.Empty;
		}
	}

	void UpdateScore() {
		// Score comes from the current run's inventory, whereas UpdateCurrency reads the stored
		// player inventory.
		int score = metaGameController.CoreGame.PlayerState.inventory.GetCount(CoreGameTUType.SCORE);
		scoreValue.SetTargetValue(score);
	}

	void UpdateCurrency() {
		int currency = metaGameController.PlayerData.inventory.GetCount(PlayerStoredTUType.CURRENCY);
		currencyValue.SetTargetValue(currency);
	}

	void UpdateCombo() {
		if (scorer != null) {
			comboValue.SetTargetValue(scorer.CurrentMultiplier.multiplier);
			// The gauge gets the scorer's combo ratio together with the current multiplier as its
			// level.
			comboGauge.SetTargetValue(scorer.GetComboRatio(), scorer.CurrentMultiplier.multiplier);
		}
	}

	void OnScore(CoreGameTUList rewards) {
		// anims
		foreach (CoreGameTU reward in rewards.content) {
			if (reward.type == CoreGameTUType.CURRENCY) {
				currencyAnimator.SetTrigger("Inc");
			} else if (reward.type == CoreGameTUType.COMBO) {
				comboAnimator.SetTrigger("UnitInc");
			}
		}
	}

	void OnResetCombo() {
		comboAnimator.SetTrigger("Reset");
		// The combo counter drops to zero, and the gauge snaps to the level the scorer reports
		// after the reset.
		comboValue.Init(0);
		comboGauge.QuickResetToLevel(scorer.CurrentMultiplier.multiplier);
	}

	void OnCurrencyReward() {
	}

	void OnPickup(Pickup pickup, PickupScorer scorer, CoreGameTUList rewards) {
		PopRewardsWorldRef(rewards, scorer.target.position);
	}

	private void OnPickupInRow(PickupInRowScorer scorer, CoreGameTUList rewards, int rowCount) {
		PopRewardsWorldRef(rewards, scorer.transform.position);
		UIPoppingText text = Instantiate(pickupInRowPrefab);
		text.transform.SetParent(poppingContainer, false);
		// For a rowCount of 3 the text reads "3 in a row !".
		text.Setup("" + rowCount + " in a row !");
		UIUtils.AlignToWorldPosition(scorer.transform.position, text.GetComponent<RectTransform>());
	}

	private Vector3 GetNearbyPopWorlPosition(NearbyObstacleScorer scorer, Obstacle obstacle) {
		// Offsets from the kayak toward the obstacle by nearbyTextDist. If both positions
		// coincide, Normalize yields a zero vector and the text sits on the kayak.
		Vector3 dir = obstacle.transform.position - scorer.transform.position;
		dir.Normalize();
		Vector3 pos = scorer.transform.position + dir * nearbyTextDist;
		return pos;
	}

	void OnScoreNearby(NearbyObstacleScorer scorer, Obstacle obstacle, CoreGameTUList rewards, Vector3 worldPosition) {
		PopRewardsWorldRef(rewards, worldPosition);
		PopTextPrefab(nearbyTextPrefab, worldPosition);
	}

	/// <summary>
	/// Ignores the event's world position and rewards, and places the skip text along the
	/// kayak-obstacle direction instead.
	/// </summary>
	void OnHit(NearbyObstacleScorer scorer, Obstacle obstacle, CoreGameTUList rewards, Vector3 wp) {
		Vector3 pos = GetNearbyPopWorlPosition(scorer, obstacle);
		PopTextPrefab(nearbySkipPrefab, pos);
	}

	void PopTextPrefab(GameObject prefab, Vector3 worldPosition) {
		GameObject text = Instantiate(prefab);
		text.transform.SetParent(poppingContainer, false);
		// The clone is switched on explicitly. An aligner, when present, receives the world
		// position to follow.
		text.SetActive(true);
		UIAlignToWorldPosition aligner = text.GetComponent<UIAlignToWorldPosition>();
		if (aligner) {
			aligner.targetPosition = worldPosition;
		}

	}

	void OnRotationAir(AirScorer scorer, AirScorer.ScoreByRotation scored, CoreGameTUList rewards) {
		// The first entry whose rotation equals the reported one wins; later duplicates are never
		// reached.
		AirRotationImage airImage = null;
		for (int i = 0; i < airRotationsImage.Count; i++) {
			AirRotationImage rangeImage = airRotationsImage[i];
			if (rangeImage.rotation == scored.rotation) {
				airImage = rangeImage;
				break;
			}
		}

		if (airImage == null) {
			Debug.LogWarningFormat("No ui image defined for air rotation {0}", scored.rotation);
			return;
		}

		var clone = PoolsManager.InstantiatePrefab<Transform>(airRotationPrefab, poppingContainer, default(Vector3), default(Quaternion), false);
		// Also searches inactive children, because the clone is only activated after its sprite is
		// set.
		Image image = clone.GetComponentInChildren<Image>(true);
		image.sprite = airImage.sprite;
		clone.gameObject.SetActive(true);
	}

	void OnScoreAir(AirScorer scorer, AirScorer.ScoreByRotation scored, CoreGameTUList rewards) {
		PopRewardsWorldRef(rewards, scorer.transform.position);

	}

	void OnMaxMulScore(Scorer scorer, CoreGameTUList rewards) {

		// Rewards pop at the fixed max-combo reference instead of at a world position.
		PopRewardsUiRef(rewards, maxComboScoreRef);

		GameObject perfectText = Instantiate(maxComboPrefab);
		perfectText.transform.SetParent(poppingContainer, false);
		comboGauge.QuickResetToLevel(scorer.CurrentMultiplier.multiplier);
	}

	void PopRewardsWorldRef(CoreGameTUList rewards, Vector3 worldPosition) {
		foreach (CoreGameTU reward in rewards.content) {
			RectTransform rectTransform = PopReward(reward);
			// PopReward returns null for any type other than score, combo and currency, and such
			// entries are skipped.
			if (rectTransform != null) {
				UIUtils.AlignToWorldPosition(worldPosition, rectTransform);
				rectTransform.gameObject.SetActive(true);
			}
		}
	}

	void PopRewardsUiRef(CoreGameTUList rewards, RectTransform uiRef) {
		foreach (CoreGameTU reward in rewards.content) {
			RectTransform rectTransform = PopReward(reward);
			if (rectTransform != null) {
				// Copies the reference's localPosition as-is into the popup, which sits under
				// poppingContainer.
				rectTransform.localPosition = uiRef.localPosition;
				rectTransform.gameObject.SetActive(true);
			}
		}
	}

	RectTransform PopReward(CoreGameTU reward) {
		// Maps each reward type to its popup; for example, a SCORE reward with count 150 becomes a
		// "+150" text.
		if (reward.type == CoreGameTUType.SCORE) {
			return PopScore(reward.count);
		} else if (reward.type == CoreGameTUType.COMBO) {
			return PopCombo(reward.count);
		} else if (reward.type == CoreGameTUType.CURRENCY) {
			return PopToken(reward.count);
		}

		return null;
	}

	RectTransform PopScore(int score) {
		UIPoppingText text = PoolsManager.InstantiatePrefab<UIPoppingText>(poppingScorePrefab, poppingContainer, default(Vector3), default(Quaternion), false);
		text.Setup("+" + score.ToString());
		return text.GetComponent<RectTransform>();
	}

	RectTransform PopCombo(int count) {

		RectTransform popCombo = PoolsManager.InstantiatePrefab<RectTransform>(poppingComboPrefab.GetComponent<RectTransform>(), poppingContainer, default(Vector3), default(Quaternion), false);

		return popCombo;
	}

	RectTransform PopToken(int count) {
		GameObject wrap = Instantiate(poppingTokenPrefab);
		wrap.transform.SetParent(poppingContainer, false);
		RectTransform rectTransform = wrap.GetComponent<RectTransform>();
		return rectTransform;
	}

	/// <summary>
	/// Back/Escape toggles pause like the pause button and always reports the press as handled, so
	/// the root's search stops here.
	/// </summary>
	public override bool OnBack() {
		PauseClicked();
		return true;
	}

}
