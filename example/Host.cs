/*
 * Turns a script of text lines into calls on Engine and Input against a built KayakScene, one
 * action per line. Run splits each line into tokens and dispatches on the first one. Find resolves
 * object names, slash paths and wildcards under the scene root for the actions that name objects.
 * Screen renders the active menus as indented text, and it is the only action whose result is not
 * empty. Unknown actions throw, and so do missing tokens, through list indexing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

// Plays the engine's part for a built scene: runs host actions, one a line, and returns what they show.
public class Host
{
    /// <summary>
    /// The built scene: Find searches under its Root, and Screen reads its UI.
    /// </summary>
    public readonly KayakScene Scene;

    public Host(KayakScene scene)
    {
        Scene = scene;
    }

    // Runs one line: frames, key, mouse, touch, send, contact, gui, screen. Returns the text to print (may be empty).
    public string Run(string line)
    {
        line = line.Trim();
        // Blank lines and lines starting with "#" are skipped and print nothing.
        if (line.Length == 0 || line.StartsWith("#"))
        {
            return "";
        }
        // A quoted token yields its inner text without the quotes, and any other run of non-space
        // characters is kept as is. For example, gui "Play game" gives ["gui", "Play game"]. A
        // quoted token cannot itself contain a quote.
        List<string> args = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToList();
        switch (args[0])
        {
            case "frames":
                Engine.Frames(int.Parse(args[1]));
                return "";
            case "key":
                // For example, "key down Space" presses Space, and any word other than "down"
                // releases it. The key name ignores case.
                Input.SetKey(Enum.Parse<KeyCode>(args[2], true), args[1] == "down");
                return "";
            case "mouse":
                // Coordinates are parsed with the invariant culture, so "1.5" reads the same under
                // any locale. Button 0 is held only when the second token is "down".
                Input.SetMousePosition(new Vector3(float.Parse(args[2], CultureInfo.InvariantCulture), float.Parse(args[3], CultureInfo.InvariantCulture), 0));
                Input.SetMouseButton(0, args[1] == "down");
                return "";
            case "touch":
                Input.SetTouch(Enum.Parse<TouchPhase>(args[1], true), new Vector2(float.Parse(args[2], CultureInfo.InvariantCulture), float.Parse(args[3], CultureInfo.InvariantCulture)));
                return "";
            case "send":
                // The optional fourth token is typed by ParseArg. Without it, the message is sent
                // with a null argument.
                Find(args[1]).SendMessage(args[2], args.Count > 3 ? ParseArg(args[3]) : null);
                return "";
            case "contact":
                // A fourth token of "trigger" selects a trigger contact, and any other word
                // selects a collision. The phase name ignores case.
                Engine.Contact(Find(args[1]), Find(args[2]), args[3] == "trigger", Enum.Parse<ContactPhase>(args[4], true));
                return "";
            case "gui":
                // Anything other than "gui type X" is a click. Its label is everything after "gui"
                // in the raw line, so unquoted labels of several words work too.
                if (args.Count > 2 && args[1] == "type")
                {
                    Engine.GuiType(args[2]);
                }
                else
                {
                    Engine.GuiClick(line.Substring(3).Trim().Trim('"'));
                }
                // One frame follows each gui action so that its effect is in place before the next
                // line runs.
                Engine.Frame();
                return "";
            case "screen":
                return Screen();
        }
        throw new ArgumentException("unknown host action: " + line);
    }

    // An object by name or path ("A/B", "*" for any text, e.g. "2_*/TileZone"), "#N" after it for the Nth match: active
    // ones first (Engine.Find), else any live object of the scene, spawned ones included.
    public GameObject Find(string nameOrPath)
    {
        // A trailing "#N" picks the Nth match. For example, "Rock#2" gives skip 1 and searches for
        // "Rock".
        Match nth = Regex.Match(nameOrPath, "^(.+)#([0-9]+)$");
        int skip = nth.Success ? int.Parse(nth.Groups[2].Value) - 1 : 0;
        nameOrPath = nth.Success ? nth.Groups[1].Value : nameOrPath;
        // The name must end a path segment, so "TileZone" matches "Scene/Straight/TileZone" but
        // not "MyTileZone". "*" becomes ".*", which can span "/".
        var pattern = new Regex("(^|/)" + Regex.Escape(nameOrPath).Replace("\\*", ".*") + "$");
        // Engine.Find is tried only when no match is skipped. The fallback scans inactive
        // descendants too, with active objects first and hierarchy order kept otherwise.
        GameObject found = (skip == 0 ? Engine.Find(nameOrPath) : null) ?? Scene.Root.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject)
            .OrderBy(go => !go.activeInHierarchy).Where(go => pattern.IsMatch(Path(go.transform))).Skip(skip).FirstOrDefault();
        if (found == null)
        {
            throw new ArgumentException("no object " + nameOrPath);
        }
        return found;
    }

    static string Path(Transform t)
    {
        // Builds the full path from the top of the hierarchy, so paths seen by Find start with the
        // root's name.
        return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }

    static object ParseArg(string arg)
    {
        // The order matters: "3" becomes an int before float is tried, and "3.5" becomes a float.
        // Text that is none of these stays a string.
        if (int.TryParse(arg, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) return i;
        if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) return f;
        if (bool.TryParse(arg, out bool b)) return b;
        return arg;
    }

    // The active menus and what they show: texts, switches, images, buttons; the debug panel's lines while it is shown.
    public string Screen()
    {
        var text = new StringBuilder();
        // Without includeInactive, inactive menus and inactive children are left out.
        foreach (UIMenuBase menu in Scene.UI.GetComponentsInChildren<UIMenuBase>())
        {
            text.AppendLine("[" + menu.name + "]");
            foreach (Component c in menu.GetComponentsInChildren<Component>())
            {
                // A Text shows its text, a Toggle shows on or off, an Image shows its sprite's
                // name (Images without a sprite are skipped), and a Button shows "button". Empty
                // results print nothing.
                string shown = c is Text label ? label.text : c is Toggle toggle ? (toggle.isOn ? "on" : "off")
                    : c is Image image && image.sprite != null ? image.sprite.name : c is Button ? "button" : null;
                if (!string.IsNullOrEmpty(shown))
                {
                    text.AppendLine("  " + c.name + ": " + shown);
                }
            }
            // The debug menu also lists the lines Engine drew for its GUI.
            if (menu == Scene.UI.debug)
            {
                foreach (string drawn in Engine.GuiDrawn)
                {
                    text.AppendLine("  " + drawn);
                }
            }
        }
        return text.ToString();
    }
}
