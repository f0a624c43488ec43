using UnityEngine;
using UnityEngine.UI;

namespace UI {

	/// <summary>
	/// A fill that animates towards a ratio at a level. A level change restarts the fill from 0.
	/// </summary>
	public class UIIncrementableGauge : MonoBehaviour {
		[SerializeField] Image fill;
		[SerializeField] Text levelText;
		[SerializeField] float speed = 2f;

		float current;
		float target;
		int level;

		public void SetTargetValue(float ratio, int level) {
			if (level != this.level) {
				SetLevel(level);
			}
			target = ratio;
		}

		public void QuickResetToLevel(int level) {
			SetLevel(level);
			target = 0f;
		}

		void SetLevel(int level) {
			this.level = level;
			current = 0f;
			fill.fillAmount = 0f;
			levelText.text = "x" + level;
		}

		void Update() {
			current = Mathf.MoveTowards(current, target, speed * Time.unscaledDeltaTime);
			fill.fillAmount = current;
		}
	}
}
