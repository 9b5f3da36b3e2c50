using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the game through the start's own scene, over a PlayerPrefs file of its own.</summary>
public abstract class SceneTest : IDisposable
{
    protected readonly string prefs = Path.GetTempFileName();
    protected readonly List<string> output = new List<string>();

    protected SceneTest()
    {
        File.Delete(prefs);
        EngineHost.Output = output.Add;
        Store.AnswerPaid(false);
    }

    public void Dispose()
    {
        Assert.True(EngineHost.Errors == 0, string.Join("\n", output.Where(l => l.StartsWith("[exception]"))));
        File.Delete(prefs);
    }

    /// <summary>Launches and waits out the 3 s start-up, so the menu takes clicks.</summary>
    protected void Launch(int seed = 1, bool menu = true)
    {
        Host.Launch(prefs, seed);
        if (menu) Host.Wait(3.5f);
    }

    /// <summary>A second launch over the same PlayerPrefs, after the first one quit.</summary>
    protected void Relaunch(int seed = 1)
    {
        Host.Quit();
        Launch(seed);
    }

    /// <summary>Runs frames until the condition holds; false if it never did within the time.</summary>
    protected static bool Until(Func<bool> condition, float seconds)
    {
        for (int i = 0; i < seconds * Host.Fps; i++)
        {
            if (condition()) return true;
            EngineHost.Step(1f / Host.Fps);
        }
        return condition();
    }

    protected void Click(string name) { Assert.True(Host.Click(name), name + " is not clickable"); }

    protected string Shown(string name)
    {
        return Host.Show().Where(l => l.StartsWith(name + ": ")).Select(l => l.Substring(name.Length + 2)).FirstOrDefault();
    }

    protected static T Field<T>(object target, string name)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (f != null) return (T)f.GetValue(target);
        }
        throw new MissingFieldException(name);
    }

    protected static GameObject Find(string name) { return EngineHost.AllObjects.First(g => g.name == name); }

    /// <summary>Obstacles pass through the player (or hit it again): for jobs that are not about them.</summary>
    protected static void Harmless_Obstacles(bool harmless = true)
    {
        Physics.IgnoreLayerCollision(Scene.PlayerLayer, Scene.ObstacleLayer, harmless);
    }
}
