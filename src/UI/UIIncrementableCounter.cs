using UnityEngine;
using UnityEngine.UI;

namespace UI {

	/// <summary>
	/// Shows an int that counts towards its target, reaching it within about duration (unscaled time).
	/// </summary>
	public class UIIncrementableCounter : MonoBehaviour {
		[SerializeField] Text text;
		[SerializeField] float duration = 0.5f;

		float current;
		int target;
		float speed;
		int shown;

		public void Init(int value) {
			current = target = value;
			Write(value);
		}

		public void SetTargetValue(int value) {
			if (value != target) {
				target = value;
				speed = Mathf.Abs(target - current) / duration;
			}
		}

		void Update() {
			if (current == target) {
				return;
			}
			current = Mathf.MoveTowards(current, target, speed * Time.unscaledDeltaTime);
			int value = Mathf.RoundToInt(current);
			if (value != shown) {
				Write(value);
			}
		}

		void Write(int value) {
			shown = value;
			text.text = value.ToString();
		}
	}
}
