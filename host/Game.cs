// Stand-in for the Unity player around the game: starts it at its first scene, feeds the player's touches and
// keys to the engine, lets game time pass and prints what the screen shows (the UI panels and their widgets).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public static class Game
{
    // The build order the game's scene indices imply (UIManager.loadLevel, Application.LoadLevelAsync(int)).
    static readonly string[] SceneNames = { "FirstLoading", "MainUI", "Loading", "OperationScence", "CTRoom", "BattleFieldHospital", "ElevatorScence", "Ambulance" };

    const int SettleFrames = 10;   // frames run after an action so that its result shows
    const int DragFrames = 10;     // frames a drag takes to move from one point to the other
    const float FingerGap = 20f;   // pixels from the point to each finger where a spread starts and a pinch ends
    const float FingerMove = 200f; // pixels each finger moves in a spread or a pinch

    // Starts the game afresh at scene 0; dataDir (if any) holds the saved game.
    public static void Start(string dataDir)
    {
        if (!string.IsNullOrEmpty(dataDir))
            Environment.SetEnvironmentVariable("SURGERY_DATA_PATH", Path.GetFullPath(dataDir));
        Driver.Reset();
        Driver.SceneNames = SceneNames;
        Application.LoadLevelAsync(0);
        for (int i = 0; i < 10 && Application.loadedLevelName != SceneNames[0]; i++)
            Driver.Step();
        Driver.Step();
    }

    // Performs one action line and returns what it printed.
    public static string Do(string action)
    {
        StringBuilder output = new StringBuilder();
        string[] words = action.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        switch (words[0])
        {
            case "tap":
                if (words.Length != 2) { output.AppendLine("usage: tap PATH"); break; }
                Tap(words[1], output);
                break;
            case "drag":
                float time = 0f;
                if ((words.Length != 3 && words.Length != 4) || (words.Length == 4 && (!float.TryParse(words[3], NumberStyles.Float, CultureInfo.InvariantCulture, out time) || time <= 0)))
                {
                    output.AppendLine("usage: drag PATH PATH [SECONDS]");
                    break;
                }
                Drag(words[1], words[2], words.Length == 4 ? Math.Max(1, (int)Math.Round(time * 30f)) : DragFrames, output);
                break;
            case "spread":
            case "pinch":
                if (words.Length != 2) { output.AppendLine("usage: " + words[0] + " PATH"); break; }
                TwoFingers(words[1], words[0] == "spread", output);
                break;
            case "back":
                Driver.KeyUp(KeyCode.Escape);
                Driver.Step(1 + SettleFrames);
                break;
            case "wait":
                float seconds;
                if (words.Length != 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0)
                {
                    output.AppendLine("usage: wait SECONDS");
                    break;
                }
                Driver.Run(seconds);
                break;
            case "show":
                Show(output);
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                output.AppendLine("unknown action: " + words[0] + " (tap PATH, drag PATH PATH [SECONDS], spread PATH, pinch PATH, back, wait SECONDS, show, quit)");
                break;
        }
        return output.ToString();
    }

    // ---- finding objects ----

    static IEnumerable<Transform> SelfAndDescendants(Transform t)
    {
        yield return t;
        for (int i = 0; i < t.childCount; i++)
            foreach (Transform d in SelfAndDescendants(t.GetChild(i)))
                yield return d;
    }

    static IEnumerable<Transform> AllTransforms()
    {
        foreach (GameObject root in new List<GameObject>(Driver.Roots))
            foreach (Transform t in SelfAndDescendants(root.transform))
                yield return t;
    }

    // The object at PATH: a path of names from a root object, or from any object of the first name; active ones first.
    static GameObject FindObject(string path)
    {
        string[] parts = path.Split(new[] { '/' }, 2);
        GameObject inactive = null;
        foreach (Transform start in AllTransforms())
        {
            if (start.gameObject.name != parts[0]) continue;
            Transform found = parts.Length == 1 ? start : start.Find(parts[1]);
            if (found == null) continue;
            if (found.gameObject.active) return found.gameObject;
            if (inactive == null) inactive = found.gameObject;
        }
        return inactive;
    }

    static string PathOf(Transform t)
    {
        string path = t.gameObject.name;
        for (Transform p = t.parent; p != null; p = p.parent)
            path = p.gameObject.name + "/" + path;
        return path;
    }

    // ---- touches ----

    // The enabled camera on an active object that shows this layer, the one with the highest depth.
    static Camera CameraFor(GameObject go)
    {
        Camera best = null;
        foreach (Transform t in AllTransforms())
        {
            Camera cam = t.GetComponent<Camera>();
            if (cam == null || !cam.enabled || !t.gameObject.active) continue;
            if ((cam.cullingMask & (1 << go.layer)) == 0) continue;
            if (best == null || cam.depth > best.depth) best = cam;
        }
        return best;
    }

    // The world point a touch on the object aims at: its box collider's centre, else its position.
    static Vector3 PointOf(GameObject go)
    {
        BoxCollider box = go.GetComponent<BoxCollider>();
        return box != null ? go.transform.TransformPoint(box.center) : go.transform.position;
    }

    // The screen point X,Y as given, or that of the object through its camera, or null (and a line saying why).
    static Vector2? ScreenPointOf(string path, StringBuilder output, out Camera cam)
    {
        cam = null;
        string[] xy = path.Split(',');
        float x, y;
        if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
            && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
            return new Vector2(x, y);
        GameObject go = FindObject(path);
        if (go == null)
        {
            output.AppendLine("no object " + path);
            return null;
        }
        if (!go.active)
        {
            output.AppendLine(path + " is not active");
            return null;
        }
        cam = CameraFor(go);
        if (cam == null)
        {
            output.AppendLine("no camera shows " + path);
            return null;
        }
        Vector3 p = cam.WorldToScreenPoint(PointOf(go));
        if (p.z < (cam.orthographic ? cam.nearClipPlane : 0f) || p.x < 0 || p.x > Screen.width || p.y < 0 || p.y > Screen.height)
        {
            output.AppendLine(path + " is off screen");
            return null;
        }
        return new Vector2(p.x, p.y);
    }

    static void Tap(string path, StringBuilder output)
    {
        Camera cam;
        Vector2? point = ScreenPointOf(path, output, out cam);
        if (point == null) return;
        Driver.Touch(point.Value, TouchPhase.Began, Vector2.zero);
        Driver.Step();
        Driver.Touch(point.Value, TouchPhase.Ended, Vector2.zero);
        Driver.Step(1 + SettleFrames);
    }

    static void Drag(string fromPath, string toPath, int frames, StringBuilder output)
    {
        Camera cam;
        Vector2? from = ScreenPointOf(fromPath, output, out cam);
        if (from == null) return;
        Vector2? to = ScreenPointOf(toPath, output, out cam);
        if (to == null) return;
        Vector2 step = (to.Value - from.Value) * (1f / frames);
        Driver.Touch(from.Value, TouchPhase.Began, Vector2.zero);
        Driver.Step();
        for (int i = 1; i <= frames; i++)
        {
            Driver.Touch(from.Value + step * i, TouchPhase.Moved, step);
            Driver.Step();
        }
        Driver.Touch(to.Value, TouchPhase.Ended, Vector2.zero);
        Driver.Step(1 + SettleFrames);
    }

    // Two fingers on either side of the point, side by side, move apart (a spread) or together (a pinch).
    static void TwoFingers(string path, bool apart, StringBuilder output)
    {
        Camera cam;
        Vector2? point = ScreenPointOf(path, output, out cam);
        if (point == null) return;
        float step = FingerMove / DragFrames * (apart ? 1f : -1f);
        float gap = apart ? FingerGap : FingerGap + FingerMove;
        for (int i = 0; i <= DragFrames; i++)
        {
            TouchPhase phase = i == 0 ? TouchPhase.Began : i == DragFrames ? TouchPhase.Ended : TouchPhase.Moved;
            Vector2 delta = i == 0 ? Vector2.zero : new Vector2(step, 0f);
            float d = gap + step * i;
            Driver.Touch(point.Value - new Vector2(d, 0f), phase, Vector2.zero - delta);
            Driver.Touch(point.Value + new Vector2(d, 0f), phase, delta);
            Driver.Step();
        }
        Driver.Step(SettleFrames);
    }

    // ---- the screen ----

    static bool Shown(Behaviour b)
    {
        return b != null && b.enabled && b.gameObject.active;
    }

    static void Show(StringBuilder output)
    {
        output.AppendLine("scene " + Application.loadedLevelName);
        List<UIPanel> panels = new List<UIPanel>();
        foreach (Transform t in AllTransforms())
        {
            UIPanel panel = t.GetComponent<UIPanel>();
            if (Shown(panel)) panels.Add(panel);
        }
        // Lowest depth first, as NGUI draws them; equal depths in tree order.
        List<UIPanel> ordered = new List<UIPanel>(panels);
        ordered.Sort((a, b) => a.depth != b.depth ? a.depth.CompareTo(b.depth) : panels.IndexOf(a).CompareTo(panels.IndexOf(b)));
        foreach (UIPanel panel in ordered)
        {
            output.AppendLine("panel " + PathOf(panel.transform) + " (depth " + panel.depth + ")");
            ShowWidgets(panel.transform, true, output);
        }
    }

    // The active objects under a panel (down to the next panel) that draw something or take a tap.
    static void ShowWidgets(Transform t, bool isPanelRoot, StringBuilder output)
    {
        if (!t.gameObject.active) return;
        if (!isPanelRoot && t.GetComponent<UIPanel>() != null) return;

        StringBuilder line = new StringBuilder();
        UIWidget widget = t.GetComponent<UIWidget>();
        if (Shown(widget))
        {
            UILabel label = widget as UILabel;
            UISprite sprite = widget as UISprite;
            if (label != null) line.Append(" \"" + label.text.Replace("\r", "").Replace("\n", "\\n") + "\"");
            if (sprite != null)
            {
                line.Append(" sprite=" + sprite.spriteName);
                if (sprite.fillAmount < 1f) line.Append(" fill=" + sprite.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
            }
        }
        UISlider slider = t.GetComponent<UISlider>();
        if (Shown(slider)) line.Append(" slider=" + slider.value.ToString("0.00", CultureInfo.InvariantCulture));
        Collider col = t.GetComponent<Collider>();
        bool tappable = col != null && col.enabled;
        if (Shown(widget) || Shown(slider) || tappable)
            output.AppendLine("  " + (tappable ? "* " : "  ") + PathOf(t) + line);

        for (int i = 0; i < t.childCount; i++)
            ShowWidgets(t.GetChild(i), false, output);
    }
}
