using Common;
using UnityEngine;

namespace UI {

	/// <summary>
	/// Keeps its element over targetPosition every frame.
	/// </summary>
	public class UIAlignToWorldPosition : MonoBehaviour {
		public Vector3 targetPosition;

		void Update() {
			UIUtils.AlignToWorldPosition(targetPosition, (RectTransform)transform);
		}
	}
}
