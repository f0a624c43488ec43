/*
 * The accept button claims the beta gift, logs the interaction and closes the popup.
 */
using UnityEngine;

public class UIBetaPopup : UIMenuBase {

	public void Accept() {
		metaGameController.AcceptBetaGift();
		OnInteraction("accept");
		Hide();
	}
}
