/*
 * A help menu whose only action logs a close and hides it.
 */
using UnityEngine;

public class UIHelp : UIMenuBase {

	public void Close() {
		OnInteraction("close");
		Hide();
	}
}
