// Stand-in for Unity's UnityEngine.UI (not the engine): Text, Image, Button, Toggle, ToggleGroup as plain components.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        [SerializeField] string m_Text = "";
        public string text { get { return m_Text; } set { m_Text = value; } }
    }

    public class Image : MonoBehaviour
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    /// <summary>
    /// This stub has no onClick event; Unity's Button exposes one.
    /// </summary>
    public class Button : MonoBehaviour { }

    public class Toggle : MonoBehaviour
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] ToggleGroup m_Group;
        [SerializeField] bool m_IsOn;

        public bool isOn { get { return m_IsOn; } set { Set(value, true); } }
        public ToggleGroup group { get { return m_Group; } set { SetToggleGroup(value, true); } }

        internal void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            // A group that may not be left empty keeps its last toggle on.
            if (m_Group != null && m_Group.isActiveAndEnabled && isActiveAndEnabled
                && (m_IsOn || !m_Group.AnyTogglesOn()))
            {
                m_IsOn = true;
                m_Group.NotifyToggleOn(this, sendCallback);
            }
            if (sendCallback && m_IsOn == value) onValueChanged.Invoke(m_IsOn);
        }

        void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
        {
            if (m_Group != null) m_Group.toggles.Remove(this);
            if (setMemberValue) m_Group = newGroup;
            if (newGroup != null && isActiveAndEnabled)
            {
                if (!newGroup.toggles.Contains(this)) newGroup.toggles.Add(this);
                if (m_IsOn) newGroup.NotifyToggleOn(this, true);
            }
        }

        void OnEnable() { SetToggleGroup(m_Group, false); }
        void OnDisable() { SetToggleGroup(null, false); }
    }

    /// <summary>
    /// There is no allowSwitchOff here, so every group acts like Unity's default, where the last
    /// toggle that is on cannot be turned off.
    /// </summary>
    public class ToggleGroup : MonoBehaviour
    {
        [NonSerialized] internal List<Toggle> toggles = new List<Toggle>();

        public bool AnyTogglesOn() { return toggles.Exists(t => t.isOn); }

        internal void NotifyToggleOn(Toggle toggle, bool sendCallback)
        {
            foreach (Toggle t in toggles.ToArray())
            {
                if (t == toggle) continue;
                t.Set(false, sendCallback);
            }
        }
    }
}

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        // A UI RectTransform's position is its center in screen pixels; its size is sizeDelta scaled by lossyScale.
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            Vector3 center = rect.position, scale = rect.lossyScale;
            float w = Mathf.Abs(rect.sizeDelta.x * scale.x), h = Mathf.Abs(rect.sizeDelta.y * scale.y);
            // The rectangle is centred on the position whatever the pivot, and no camera is used.
            // Unity checks the real corners, so a pivot that is not centred gives a different
            // answer there.
            return new Rect(center.x - w / 2, center.y - h / 2, w, h).Contains(screenPoint);
        }
    }
}
