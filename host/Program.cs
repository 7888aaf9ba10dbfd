// The start: plays the part of the Unity player. It builds the Init scene (the code goes on to Home
// by itself) and turns typed commands, one a line, into the player's touches.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HostOptions
{
    public bool Release;                 // InitController.isRelease
    public bool Test;                    // InitController.isTest
    public string SaveDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CannonRings");
    public string RemoteConfigFile;      // served by the Remote Config stand-in
}

public class HostWorld
{
    public Scenes Scenes { get; private set; }

    // Builds a fresh world and runs it until the game has reached Home (or gives up after 15 s).
    public void Start(HostOptions options)
    {
        Environment.SetEnvironmentVariable("REMOTE_CONFIG_FILE", options.RemoteConfigFile);
        Engine.Reset(options.SaveDir);
        // The store's own price list, as its console would hold it.
        UnityEngine.Purchasing.UnityPurchasing.StorePrices["com.example.game.pk100"] = "$1.99";
        Scenes = new Scenes(options);
        Engine.LoadScene("Init");
        for (float t = 0; t < 15 && Engine.ActiveScene != "Home"; t += 0.02f) Engine.Step();
        Engine.Step();
    }

    public bool Execute(string line)
    {
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        string arg = words.Length > 1 ? words[1] : null;
        switch (words[0])
        {
            case "click":
                var button = Topmost<Button>(arg);
                if (button == null) Engine.Print("no button " + arg);
                // As Unity's event system does, an exception in a click is logged and play goes on.
                else if (button.interactable)
                    try { EventSystem.current.currentSelectedGameObject = button.gameObject; button.onClick.Invoke(); } catch (Exception e) { Debug.LogException(e); }
                Engine.Step();
                break;
            case "hold":
                Input.SetMouseButton(0, true);
                Engine.Run(Number(arg));
                Input.SetMouseButton(0, false);
                Engine.Step();
                break;
            case "wait":
                Engine.Run(Number(arg));
                break;
            case "key":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                Engine.Step();
                break;
            case "slide":
                var slider = Topmost<Slider>(arg);
                if (slider == null) Engine.Print("no slider " + arg);
                else slider.value = Number(words[2]);
                Engine.Step();
                break;
            case "toggle":
                var toggle = Topmost<Toggle>(arg);
                if (toggle == null) Engine.Print("no toggle " + arg);
                else toggle.isOn = !toggle.isOn;
                Engine.Step();
                break;
            case "swipe":
                Swipe(Number(arg));
                break;
            case "pause":
                Engine.Pause(true);
                Engine.Step();
                break;
            case "resume":
                Engine.Pause(false);
                Engine.Step();
                break;
            case "show":
                foreach (var row in Screen()) Engine.Print(row);
                break;
            case "quit":
                Application.Quit();
                return false;
            default:
                Engine.Print("unknown command " + words[0]);
                break;
        }
        return !Engine.QuitRequested;
    }

    // A finger dragging the open scroll view by dx over a few frames, then letting go.
    void Swipe(float dx)
    {
        var scroll = Topmost<ScrollRect>(null);
        if (scroll == null) { Engine.Print("no scroll view"); return; }
        var data = new PointerEventData(EventSystem.current);
        Scenes.dragTargets.TryGetValue(scroll, out var shop);
        scroll.OnBeginDrag(data);
        if (shop) shop.StartDrag();
        for (int i = 0; i < 5; i++)
        {
            data.delta = new Vector2(dx / 5, 0);
            scroll.OnDrag(data);
            Engine.Step();
        }
        scroll.OnEndDrag(data);
        if (shop) shop.EndDrag();
        Engine.Step();
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    // The active component of that name (or path ending) drawn last, i.e. on top; none when it is
    // covered by an open popup window drawn after it.
    public static T Topmost<T>(string name) where T : Component
    {
        var drawn = Drawn().ToList();
        int i = drawn.FindLastIndex(t => t.GetComponent<T>() != null && (name == null || Path(t).EndsWith("/" + name)));
        if (i < 0 || drawn.Skip(i + 1).Any(t => Covers(t, drawn[i]))) return null;
        return drawn[i].GetComponent<T>();
    }

    // A popup (PopupUI or SettingUI) is open while its Window is drawn; it takes the touches meant
    // for what lies under it, but not those for its own controls.
    static bool Covers(Transform window, Transform control)
    {
        var popup = window.parent;
        if (window.name != "Window" || popup == null || (popup.GetComponent<PopupUI>() == null && popup.GetComponent<SettingUI>() == null)) return false;
        for (var t = control; t != null; t = t.parent)
            if (t == popup) return false;
        return true;
    }

    // The screen: every active Text with its text and every active Button, in drawing order.
    public static List<string> Screen()
    {
        var rows = new List<string> { "--- screen ---" };
        foreach (var t in Drawn())
        {
            var text = t.GetComponent<Text>();
            if (text != null && text.enabled) rows.Add(t.name + ": " + text.text);
            var button = t.GetComponent<Button>();
            if (button != null) rows.Add("[" + t.name + "]" + (button.interactable ? "" : " (disabled)"));
        }
        return rows;
    }

    static IEnumerable<Transform> Drawn()
    {
        // The popups' overlay canvas (UISupport) is drawn over the scene's.
        var roots = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null)
            .OrderBy(t => t.GetComponent<UISupport>() != null ? 1 : 0);
        foreach (var root in roots)
            foreach (var t in Walk(root.transform))
                yield return t;
    }

    static IEnumerable<Transform> Walk(Transform t)
    {
        // What is inactive or at zero scale is not drawn, nor are its children.
        if (!t.gameObject.activeSelf || t.localScale.x == 0 || t.localScale.y == 0) yield break;
        yield return t;
        for (int i = 0; i < t.childCount; i++)
            foreach (var c in Walk(t.GetChild(i)))
                yield return c;
    }

    static string Path(Transform t)
    {
        return t.parent == null ? "/" + t.name : Path(t.parent) + "/" + t.name;
    }
}

public static class Program
{
    public static int Main(string[] args)
    {
        var options = new HostOptions();
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--release": options.Release = true; break;
                case "--test": options.Test = true; break;
                case "--save": options.SaveDir = args[++i]; break;
                case "--remote": options.RemoteConfigFile = Path.GetFullPath(args[++i]); break;
                // The ad network's answer to every rewarded video: none available, or closed before the end.
                case "--video" when i + 1 < args.Length && (args[i + 1] == "none" || args[i + 1] == "skip"):
                    IronSource.VideoAvailable = args[++i] != "none";
                    IronSource.VideoSkipped = args[i] == "skip";
                    break;
                default:
                    Console.Error.WriteLine("usage: Host [--release] [--test] [--save DIR] [--remote FILE] [--video none|skip]");
                    return 2;
            }
        }
        var world = new HostWorld();
        world.Start(options);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            if (!world.Execute(line)) break;
        }
        return 0;
    }
}
