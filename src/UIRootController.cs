/*
 * Owns every menu beneath it. Awake finds all of them, inactive ones included, gives each this
 * root and the meta-game controller, hides them all and opens the main menu. It then switches
 * screens on game start, exit, pause, resume and end. Menus add themselves to popupStack in Show
 * and leave it in Hide, and Update walks that stack from the newest entry to route Escape.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Common;


public class UIRootController : MonoBehaviour {

	public MetaGameController metaGameController;

	[Space]
	public UIMainMenuController mainMenu;
	public UIInGame ingame;
	public UIPause pause;
	public UIGameOver gameOver;
	public UITuto tuto;
	public UIBetaPopup betaPopup;

	[Space]
	[SerializeField] Animator currencyAnimator;

	[Space]
	public UIDebug debug;

	public UIMenuBase[] AllSubMenus { get; private set; }
	List<UIMenuBase> popupStack = new List<UIMenuBase>();

	void Awake() {
		// Must run before HideAll, since each menu's Hide calls rootController.PopPopup.
		InitSubMenus();


		HideAll();
		mainMenu.Show();

		metaGameController.onGameExited.AddListener(onGameExited);
		metaGameController.CoreGame.onGameStarted.AddListener(OnGameStarted);
		metaGameController.CoreGame.onGamePaused.AddListener (OnGamePaused);
		metaGameController.CoreGame.onGameResumed.AddListener(OnGameResumed);
		metaGameController.CoreGame.onGameEnded.AddListener(OnCoreGameEnded);

		ShowDebug(false);

		if (metaGameController.ShouldGiveBetaGift()) {
			betaPopup.Show();
		}
	}

	void InitSubMenus() {
		AllSubMenus = GetComponentsInChildren<UIMenuBase>(true);
		foreach (UIMenuBase menu in AllSubMenus) {
			menu.Setup(this, metaGameController);
		}
	}

	void OnGameStarted() {
		HideAll();
		ingame.Show();
		tuto.ListenToController();
		currencyAnimator.SetBool("InGame", true);
	}

	void onGameExited() {
		HideAll();
		mainMenu.Show();

		currencyAnimator.SetBool("InGame", false);
	}

	void OnGamePaused() {
		pause.Show();
	}

	void OnGameResumed() {
		pause.Hide();
	}

	public void OnCoreGameEnded(PlayerGameState playerState) {
		gameOver.Show();
		currencyAnimator.SetBool("InGame", false);
	}

	void HideAll() {
		foreach (UIMenuBase menu in AllSubMenus) {
			menu.Hide();
		}

	}

	#region Debug 

	public void ToggleDebug() {
		debug.ToggleClicked();
	}


	public void ShowDebug(bool state) {
	}

	#endregion

	#region Popup Stack 

	public void PushPopup(UIMenuBase popup) {
		popupStack.Add(popup);
	}

	public void PopPopup(UIMenuBase popup) {
		// Removes every occurrence, so a menu shown twice still leaves the stack after a single
		// Hide.
		popupStack.RemoveAll(p => p == popup);
	}

	#endregion

	public void Update() {
		if (Input.GetKeyUp(KeyCode.Escape)) {
			// copy to handle case when OnBack removes menu from the popup stack
			List<UIMenuBase> popups = new List<UIMenuBase>(popupStack); 

			// Newest popup first; the first OnBack that returns true ends the search, so older
			// menus see the press only when every newer one declines it.
			for (int i = popups.Count - 1; i >= 0; i--) {
				UIMenuBase popup = popups[i];
				if (popup.OnBack()) {
					break;
				}
			}
		}
	}
}
