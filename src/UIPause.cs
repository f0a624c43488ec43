/*
 * Pause panel whose buttons resume, quit, restart or open settings, each reported as an
 * interaction.
 */
using UnityEngine;

public class UIPause : UIMenuBase {
	[SerializeField] UISettings settings;

	public void Resume() {
		metaGameController.CoreGame.ResumeWithCountdown();
		OnInteraction("resume");
	}

	public void Quit() {
		metaGameController.QuitGame();
		OnInteraction("quit");
	}

	public void ShowSettings() {
		settings.Show();
		OnInteraction("settings");
	}

	public void Restart() {
		metaGameController.Restart(false, false);
		OnInteraction("restart");
	}

	public override bool OnBack() {
		// Back resumes instead of hiding; the panel itself is hidden by UIRootController's resume
		// handler.
		Resume();
		return true;
	}

}
