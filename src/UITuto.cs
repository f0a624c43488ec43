/*
 * Tutorial overlay that subscribes to the meta game controller's tutorial events and turns each
 * step action into UI changes: an inline message, a popup, left and right tap hints and an image.
 * ListenToController must run before events can reach it. A tutorial start hides every element,
 * then shows the menu only while the tutorial is enabled, and a tutorial end hides the menu.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UITuto : UIMenuBase
{

	public LocalizedText messageText;

	public GameObject messagePopup;
	public LocalizedText messagePopupText;

	public GameObject tapLeft;
	public GameObject tapRight;

	public Image image;

	TutoController listenToController;
	public void ListenToController()
	{
		// Subscribes only when the tutorial object differs from the one already tracked, so
		// repeated calls add no duplicate listeners.
		if (metaGameController.Tuto != listenToController)
		{
			listenToController = metaGameController.Tuto;
			listenToController.onTutoStart.AddListener(OnTutoStart);
			listenToController.onTutoEnd.AddListener(OnTutoEnd);
			listenToController.onTutoAction.AddListener(OnTutoAction);
		}
	}

	void OnTutoStart()
	{
		messageText.gameObject.SetActive(false);
		messagePopup.SetActive(false);
		tapLeft.SetActive(false);
		tapRight.SetActive(false);
		image.gameObject.SetActive(false);
		ShowIfNeeded();
	}

	void OnTutoEnd()
	{
		Hide();
	}

	public void ShowIfNeeded()
	{
		if (metaGameController.Tuto.enabled)
		{
			Show();
		}
	}

	/// <summary>
	/// Refuses with a warning while the tutorial is disabled, so direct calls are guarded as well
	/// as those from ShowIfNeeded.
	/// </summary>
	public override void Show()
	{
		if (metaGameController.Tuto.enabled)
		{
			base.Show();
		}
		else
		{
			Debug.LogWarning("Trying to show UITuto whereas tuto is not started");
		}
	}

	void OnTutoAction(TutoStepAction action)
	{
		switch(action.type)
		{
			case TutoActionType.SHOW_MESSAGE: // string param
				ShowMessage(action.param);
				break;
			case TutoActionType.SHOW_MESSAGE_POPUP:
				ShowMessagePopup(action.param);
				break;
			case TutoActionType.HIDE_MESSAGE:
				HideMessage();
				break;
			case TutoActionType.SHOW_TAP_LEFT:
				tapLeft.SetActive(true);
				break;
			case TutoActionType.SHOW_TAP_RIGHT:
				tapRight.SetActive(true);
				break;
			case TutoActionType.HIDE_TAP:
				tapLeft.SetActive(false);
				tapRight.SetActive(false);
				break;
			// These actions need no change to this overlay and fall through to nothing.
			case TutoActionType.PAUSE_GAME:
			case TutoActionType.RESUME_GAME:
			case TutoActionType.INPUT_BLOCK_ALL:
			case TutoActionType.INPUT_BLOCK_LEFT:
			case TutoActionType.INPUT_BLOCK_RIGHT:
			case TutoActionType.INPUT_ALLOW_ALL:
				break;
			case TutoActionType.SHOW_IMAGE:
				// The image comes from objectParam; anything that is not a Sprite, including null,
				// logs an error and leaves the image unchanged.
				var sprite = action.objectParam as Sprite;
				if (sprite != null)
				{
					image.gameObject.SetActive(true);
					image.sprite = sprite;
				}
				else
				{
					Debug.LogError("Faield to show tutorial image");
				}
				break;
			case TutoActionType.HIDE_IMAGE:
				image.gameObject.SetActive(false);
				break;
		}
	}
	
	void ShowMessage(string message)
	{
		messageText.ChangeKey(message);
		messageText.gameObject.SetActive(true);
	}

	void ShowMessagePopup(string message)
	{
		messagePopupText.ChangeKey(message);
		messagePopup.SetActive(true);
		// Fires the inherited animator's ShowPopup trigger once the popup object is active.
		animator.SetTrigger("ShowPopup");
	}

	void HideMessage()
	{
		// Hides and clears the key of both the inline message and the popup in one step.
		messageText.ChangeKey(string.Empty);
		messageText.gameObject.SetActive(false);
		messagePopupText.ChangeKey(string.Empty);
		messagePopup.SetActive(false);
	}
}
