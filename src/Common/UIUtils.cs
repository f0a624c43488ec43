/*
 * Screen-space helpers for the UI: a hit test against the active buttons and the placement of a UI
 * element over a world point.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Common
{
    public static class UIUtils
    {
        public static bool IsInputOverUIButton(Vector2 screenPos)
        {
            // Every Button in the scene is scanned on each call. Only active and enabled buttons
            // block input.
            foreach (Button button in Object.FindObjectsOfType<Button>())
            {
                if (button.isActiveAndEnabled && RectTransformUtility.RectangleContainsScreenPoint(button.GetComponent<RectTransform>(), screenPos))
                {
                    return true;
                }
            }
            return false;
        }

        public static void AlignToWorldPosition(Vector3 world, RectTransform rectTransform)
        {
            Camera camera = Camera.main;
            if (camera != null)
            {
                // WorldToScreenPoint also returns the depth in z. Without a main camera the
                // element is left where it is.
                rectTransform.position = camera.WorldToScreenPoint(world);
            }
        }
    }
}
