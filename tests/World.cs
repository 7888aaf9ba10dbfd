// Test helper: a fresh world per test through the host's scenes, as the player would start it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class World
{
    static readonly string[] engineNamespaces = { "UnityEngine", "UnityEngine.UI", "UnityEngine.Events", "UnityEngine.EventSystems", "UnityEngine.U2D" };
    static Dictionary<FieldInfo, object> statics;

    public readonly HostWorld Host = new HostWorld();
    public readonly string SaveDir;

    World(string saveDir) { SaveDir = saveDir; }

    // The game's and the stand-ins' static state, as it was before any world ran; the engine's own
    // state is renewed by Engine.Reset.
    static void ResetStatics()
    {
        if (statics == null)
        {
            statics = new Dictionary<FieldInfo, object>();
            foreach (var type in typeof(GameController).Assembly.GetTypes().Concat(typeof(Engine).Assembly.GetTypes()))
            {
                if (type.ContainsGenericParameters || engineNamespaces.Contains(type.Namespace)) continue;
                foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsLiteral && !f.IsInitOnly) statics[f] = f.GetValue(null);
            }
        }
        foreach (var (f, value) in statics)
            f.SetValue(null, value is ICollection && !(value is Array) ? Activator.CreateInstance(value.GetType()) : value);
    }

    public static World Start(bool release = false, string remote = null, string saveDir = null)
    {
        ResetStatics();
        var world = new World(saveDir ?? Directory.CreateTempSubdirectory("rings").FullName);
        Engine.Echo = false;
        world.Host.Start(new HostOptions { Release = release, SaveDir = world.SaveDir, RemoteConfigFile = remote });
        Assert.Equal("Home", Engine.ActiveScene);
        return world;
    }

    public World Do(params string[] commands)
    {
        foreach (var c in commands) Host.Execute(c);
        return this;
    }

    public string Output => string.Join("\n", Engine.Output);

    public List<string> Screen => HostWorld.Screen();

    public bool Shows(string row) => Screen.Contains(row);
}
