using Common;
using UnityEngine;
using UnityEngine.UI;

namespace UI {

	/// <summary>
	/// Shows a text for lifetime seconds (unscaled), then goes back to its pool (or is destroyed).
	/// </summary>
	public class UIPoppingText : MonoBehaviour {
		[SerializeField] Text text;
		[SerializeField] float lifetime = 1f;

		float timeLeft;

		void OnEnable() {
			timeLeft = lifetime;
		}

		public void Setup(string value) {
			text.text = value;
			timeLeft = lifetime;
		}

		void Update() {
			timeLeft -= Time.unscaledDeltaTime;
			if (timeLeft <= 0f) {
				PoolsManager.ReleaseObject(gameObject);
			}
		}
	}
}
