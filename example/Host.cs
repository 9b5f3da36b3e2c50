// The engine's part of running the scene: frames at 60 a second of game time, and typed input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
    public const int Fps = 60;

    /// <summary>Loads the scene over the PlayerPrefs file; the first frame runs every Start.</summary>
    public static void Launch(string prefsPath, int? seed = null)
    {
        EngineHost.Reset(prefsPath, seed);
        Scene.Build();
        EngineHost.Step(1f / Fps);
    }

    public static void Wait(float seconds) { EngineHost.Run(seconds, Fps); }

    /// <summary>Ends the run as a device would: pause, then PlayerPrefs are written.</summary>
    public static void Quit() { EngineHost.Quit(); }

    /// <summary>Clicks the first button of that name that is active, enabled and reachable.</summary>
    public static bool Click(string name)
    {
        EventSystem events = UnityEngine.Object.FindObjectOfType<EventSystem>();
        Button button = EngineHost.AllObjects.Where(g => g.name == name && g.activeInHierarchy)
            .Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b != null && b.enabled && Reachable(b.transform));
        if (button == null || events == null || !events.enabled) return false;
        button.onClick.Invoke();
        return true;
    }

    /// <summary>A button takes clicks when its canvas is on and no canvas group above it is set non-interactable.</summary>
    static bool Reachable(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            CanvasGroup g = t.GetComponent<CanvasGroup>();
            if (g != null && !g.interactable) return false;
            Canvas c = t.GetComponent<Canvas>();
            if (c != null) return c.enabled;
        }
        return true;
    }

    public static void Tap()
    {
        Input.PressMouseButton();
        EngineHost.Step(1f / Fps);
    }

    public static bool Key(string name)
    {
        if (!Enum.TryParse(name, true, out KeyCode key)) return false;
        Input.PressKey(key);
        EngineHost.Step(1f / Fps);
        return true;
    }

    /// <summary>The texts the enabled canvases show, "name: text", skipping faded-out texts and groups.</summary>
    public static List<string> Show()
    {
        return EngineHost.AllObjects.Where(g => g.activeInHierarchy)
            .Select(g => g.GetComponent<Text>()).Where(t => t != null && t.enabled && t.color.a > 0f && t.text != "" && Visible(t.transform))
            .Select(t => t.name + ": " + t.text).ToList();
    }

    static bool Visible(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            CanvasGroup g = t.GetComponent<CanvasGroup>();
            if (g != null && g.alpha <= 0f) return false;
            Canvas c = t.GetComponent<Canvas>();
            if (c != null) return c.enabled;
        }
        return false;
    }

    /// <summary>One typed command: wait SECONDS, click NAME, tap, key NAME or show.</summary>
    public static void Execute(string line)
    {
        string[] p = line.Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
        if (p.Length == 0 || p[0].StartsWith("#")) return;
        string arg = p.Length > 1 ? p[1].Trim() : "";
        switch (p[0])
        {
            case "wait":
                if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float s)) Wait(s);
                else EngineHost.Output("[host] wait needs seconds");
                break;
            case "click":
                if (!Click(arg)) EngineHost.Output("[host] no clickable button " + arg);
                break;
            case "tap":
                Tap();
                break;
            case "key":
                if (!Key(arg)) EngineHost.Output("[host] unknown key " + arg);
                break;
            case "show":
                foreach (string text in Show()) EngineHost.Output(text);
                break;
            default:
                EngineHost.Output("[host] unknown command " + p[0] + " (wait, click, tap, key, show)");
                break;
        }
    }
}
