using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test as a fresh launch: a clean engine, an empty data folder, the game's statics at
/// their initial values, the example's scenes registered, and the server setting pointed at
/// stubs/server (or unset: no network).
/// </summary>
static class Fresh
{
    public static string ServerDir
    {
        get
        {
            DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(d.FullName, "stubs", "server"))) d = d.Parent;
            return Path.Combine(d.FullName, "stubs", "server");
        }
    }

    /// <summary>The game's statics as their initializers set them, read before any test runs the game.</summary>
    static Dictionary<FieldInfo, object> initial;

    public static string LevelFile => Path.Combine(ServerDir, "18", "items", "LevelInfo50LVLS", "LevelInfo50LVLS.xml");

    public static Host Start(bool server = true)
    {
        string dir = Path.Combine(Path.GetTempPath(), "range-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
        Environment.SetEnvironmentVariable("GAME_SERVER_BASE", server ? "file:" + ServerDir : null);
        return Launch();
    }

    /// <summary>A new launch of the game on the same data folder (what a restart keeps).</summary>
    public static Host Launch()
    {
        initial ??= typeof(LevelManagerScript).Assembly.GetTypes()
            .Where(t => !t.Name.StartsWith("<") && !t.ContainsGenericParameters)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));
        foreach (KeyValuePair<FieldInfo, object> f in initial)
            f.Key.SetValue(null, f.Value is Array a ? a.Clone() : f.Value);
        Engine.Reset(1);
        Engine.Output = null;
        Scenes.Register();
        return new Host(null);
    }

    /// <summary>Runs frames until the condition holds, at most the given seconds.</summary>
    public static void Until(Func<bool> done, float seconds = 10f)
    {
        for (int i = 0; i < seconds * 60 && !done(); i++) Engine.Step();
    }

    /// <summary>The way a player reaches the range: first start, the prompt's Download, the
    /// download from stubs/server, then scene 2.</summary>
    public static Host Range()
    {
        Host host = Start();
        Engine.LoadScene(0);
        Until(() => Application.loadedLevel == 1);
        host.Tap("DownloadButton");
        Until(() => Application.loadedLevel == 2);
        return host;
    }

    public static T Get<T>(string name) where T : class => Host.Find(name).GetComponent<T>();
}
