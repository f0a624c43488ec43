/*
 * Base for every menu. Setup injects the root and meta-game controllers. Show and Hide toggle the
 * object, fire onShow/onHide with the object's name and keep the root's popup stack in step.
 * OnBack answers the Escape handling in UIRootController. Setup must come before Show or Hide,
 * since both use rootController.
 */
using UnityEngine;
using UnityEngine.Events;


public class UIMenuBase : MonoBehaviour {

	[System.Serializable] public class UIMenuEvent : UnityEvent<string> { }
	/// <summary>
	/// The arguments are the menu's object name and the interaction id.
	/// </summary>
	[System.Serializable] public class UIMenuInteractionEvent : UnityEvent<string,string> { }

	[SerializeField] protected Animator animator;
	[SerializeField] protected bool hideOnBack;

	[System.NonSerialized] public UIMenuEvent onShow = new UIMenuEvent();
	[System.NonSerialized] public UIMenuEvent onHide = new UIMenuEvent();
	[System.NonSerialized] public UIMenuInteractionEvent onInteraction = new UIMenuInteractionEvent();

	protected MetaGameController metaGameController;
	protected UIRootController rootController;

	public virtual void Setup(UIRootController rootController, MetaGameController metaGame) {
		this.rootController = rootController;
		metaGameController = metaGame;
	}

	public virtual void Show() {
		gameObject.SetActive(true);
		if (animator) {
			animator.SetTrigger("Show");
		}
		onShow.Invoke(name);
		rootController.PushPopup(this);
	}

	public virtual void Hide() {
		gameObject.SetActive(false);
		onHide.Invoke(name);
		rootController.PopPopup(this);
	}

	protected void OnInteraction(string interactionId) {
		onInteraction.Invoke(name, interactionId);
	}

	/// <summary>
	/// Returning true tells the caller that the back press was consumed; with hideOnBack off, the
	/// press passes to the next menu down.
	/// </summary>
	public virtual bool OnBack() {
		if (hideOnBack) {
			Hide();
			return true;
		}
		return false;
	}
}
