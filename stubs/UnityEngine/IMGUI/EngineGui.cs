// The stand-in's host side for the immediate GUI and services (not Unity API): clicks, what the last OnGUI pass drew, resets.
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static partial class Engine
    {
        static string guiClick;
        static string guiTyped;
        static List<string> guiDrawing = new List<string>();
        static List<string> guiDrawn = new List<string>();

        // The labels, boxes, buttons, toggles and text fields drawn in the last OnGUI pass, e.g. "Button: NEW (N)".
        public static IReadOnlyList<string> GuiDrawn { get { return guiDrawn; } }

        // The next OnGUI pass's first Button/Toggle with this label answers clicked (a Toggle flips); then the click is gone.
        public static void GuiClick(string label) { guiClick = label; }

        // The next OnGUI pass's first TextField answers this text, as if the host typed it there.
        public static void GuiType(string text) { guiTyped = text; }

        internal static string GuiTypedOr(string text)
        {
            string typed = guiTyped ?? text;
            guiTyped = null;
            return typed;
        }

        internal static void GuiDraw(string kind, string text) { guiDrawing.Add(kind + ": " + text); }

        internal static bool GuiClicked(string label)
        {
            if (guiClick == null || guiClick != label) return false;
            guiClick = null;
            return true;
        }

        static partial void BeginGuiPass() { guiDrawing = new List<string>(); }

        static partial void EndGuiPass()
        {
            guiDrawn = guiDrawing;
            guiDrawing = new List<string>();
            guiClick = null;
            guiTyped = null;
        }

        static partial void ResetServices()
        {
            guiClick = null;
            guiTyped = null;
            guiDrawing = new List<string>();
            guiDrawn = new List<string>();
            GUI.skin = new GUISkin();
            Social.Active = new Local();
        }
    }
}
