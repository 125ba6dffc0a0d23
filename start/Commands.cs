// The start's typed commands, one per line: tap OBJECT[/CHILD], type OBJECT TEXT, touch X Y,
// release, key NAME, wait S, screen, pause, resume, quit.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Commands
{
    /// <summary>Runs one command; false once the input asks to quit.</summary>
    public static bool Run(string line)
    {
        var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return true;
        switch (words[0])
        {
            case "tap": Tap(words[1]); Engine.RunFrames(1); break;
            case "type": Type(words[1], string.Join(" ", words.Skip(2))); Engine.RunFrames(1); break;
            case "touch": Input.HostTouch(Float(words[1]), Float(words[2])); Engine.RunFrames(1); break;
            case "release": Input.HostRelease(); Engine.RunFrames(1); break;
            case "key": Input.HostPressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); Engine.RunFrames(1); break;
            case "wait": Engine.Run(Float(words[1])); break;
            case "screen": Console.Write(Screen()); break;
            case "pause": Engine.Broadcast("OnApplicationPause", true); Engine.Broadcast("OnApplicationFocus", false); Engine.RunFrames(1); break;
            case "resume": Engine.Broadcast("OnApplicationPause", false); Engine.Broadcast("OnApplicationFocus", true); Engine.RunFrames(1); break;
            case "quit": return false;
            default: Console.WriteLine("Unknown command: " + words[0]); break;
        }
        return true;
    }

    private static float Float(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>Taps the active object: its button's click, as a finger on it would.</summary>
    public static void Tap(string objectName)
    {
        var go = Shown(objectName);
        if (go == null) return;
        foreach (var handler in go.GetComponents<IPointerClickHandler>())
        {
            try { handler.OnPointerClick(new PointerEventData { position = go.transform.position }); }
            catch (Exception ex) { Debug.LogException(ex); }
        }
    }

    /// <summary>Types the text into the active object's input field, as the phone's keyboard would.</summary>
    public static void Type(string objectName, string text)
    {
        var go = Shown(objectName);
        if (go == null) return;
        var field = go.GetComponent<InputField>();
        if (field == null) Console.WriteLine("No input field on " + objectName);
        else field.text = text;
    }

    /// <summary>Of the active objects with that name, a visible one first, as a person picks what is shown.</summary>
    private static GameObject Shown(string objectName)
    {
        var named = Object.FindObjectsOfType<Transform>().Where(t => Named(t, objectName)).Select(t => t.gameObject).ToList();
        var go = named.FirstOrDefault(Visible) ?? named.FirstOrDefault();
        if (go == null) Console.WriteLine("No active object named " + objectName);
        return go;
    }

    /// <summary>The object's name, or the end of its path with its parents' names, as "Level2/ChestMap(Clone)".</summary>
    private static bool Named(Transform t, string path)
    {
        foreach (var name in path.Split('/').Reverse())
        {
            if (t == null || t.name != name) return false;
            t = t.parent;
        }
        return true;
    }

    private static bool Visible(GameObject go)
    {
        return go.GetComponentsInParent<CanvasGroup>().All(g => g.alpha > 0.01f);
    }

    /// <summary>What a person would see: each visible object with its text, its sprite and whether it is a button.</summary>
    public static string Screen()
    {
        var sb = new StringBuilder("--- screen ---\n");
        foreach (var root in Engine.SceneRoots().Where(r => r.activeSelf)) Print(root, 0, sb);
        return sb.ToString();
    }

    private static void Print(GameObject go, int depth, StringBuilder sb)
    {
        if (!go.activeSelf) return;
        var group = go.GetComponent<CanvasGroup>();
        if (group != null && group.alpha <= 0.01f) return;
        var parts = new StringBuilder();
        var text = go.GetComponent<Text>();
        if (text != null && text.enabled && text.text != "" && text.color.a > 0.01f) parts.Append(" \"" + text.text.Replace("\n", " ") + "\"");
        var image = go.GetComponent<Image>();
        if (image != null && image.enabled && image.activeSprite != null && image.color.a > 0.01f) parts.Append(" [" + image.activeSprite.name + "]" + (image.type == Image.Type.Filled ? " filled " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) : ""));
        var sprite = go.GetComponent<SpriteRenderer>();
        if (sprite != null && sprite.enabled && sprite.sprite != null) parts.Append(" [" + sprite.sprite.name + "] at " + (Vector2)go.transform.position);
        var button = go.GetComponent<Button>();
        if (button != null) parts.Append(button.IsInteractable() ? " (button)" : " (button, off)");
        var children = new StringBuilder();
        foreach (Transform child in go.transform) Print(child.gameObject, depth + 1, children);
        if (parts.Length == 0 && children.Length == 0) return;
        sb.Append(new string(' ', depth * 2)).Append(go.name).Append(parts).Append('\n').Append(children);
    }
}
