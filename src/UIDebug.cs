using UnityEngine;

public class UIDebug : UIMenuBase {

	public void ToggleClicked() {
		if (gameObject.activeSelf) {
			Hide();
		} else {
			Show();
		}
		OnInteraction("toggle");
	}

	/// <summary>
	/// Runs only while the object is active, that is while the panel is shown.
	/// </summary>
	void OnGUI() {
		metaGameController.DrawDebug();
	}
}
