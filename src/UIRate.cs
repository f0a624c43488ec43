/*
 * Rating prompt that notifies the controller when opened and, after either Rate or Later, hides
 * itself and then runs the callback given to ShowWithCallback.
 */
using UnityEngine;


public class UIRate : UIMenuBase {
	public delegate void PostActioCallback();

	/// <summary>
	/// Kept after use, so a later plain Show reuses the last callback; when it is null, nothing
	/// runs.
	/// </summary>
	PostActioCallback callback;

	public override void Show() {
		base.Show();
		metaGameController.OnAskRatePopupOpened();
	}

	public void ShowWithCallback(PostActioCallback callback) {
		this.callback = callback;
		Show();
	}

	public void Rate() {
		metaGameController.OpenRateUrl();
		OnInteraction("rate");
		HideWithCallback();
	}

	public void Later() {
		OnInteraction("rate_later");
		HideWithCallback();
	}

	void HideWithCallback() {
		Hide();
		if (callback != null) {
			callback();
		}
	}

	public override void Hide() {
		base.Hide();
	}
}
