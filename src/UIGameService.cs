/*
 * Provides buttons for the social service: open leaderboards or achievements, sign out, or close.
 * Each button logs its interaction, and the sign-out and close buttons also hide the menu.
 */
using UnityEngine;

public class UIGameService : UIMenuBase {

	public void ShowLeaderboard() {
		metaGameController.Social.ShowLeaderboard(LeaderboardAppId.DEFAULT);
		OnInteraction("leaderboard");
	}

	public void ShowAllLeaderboards() {
		metaGameController.Social.ShowAllLeaderboards();
		OnInteraction("all_leaderboards");
	}

	public void ShowAchievements() {
		metaGameController.Social.ShowAchievements();
		OnInteraction("achievements");
	}

	public void Logout() {
		metaGameController.Social.Logout();
		OnInteraction("logout");
		Hide();
	}

	public void Close() {
		OnInteraction("close");
		Hide();
	}
}
