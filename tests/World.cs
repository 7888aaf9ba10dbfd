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
                    if (!f.IsLiteral) statics[f] = f.IsInitOnly ? Copy(f.GetValue(null)) : f.GetValue(null);
            }
        }
        foreach (var (f, value) in statics)
        {
            var current = f.GetValue(null);
            if (f.IsInitOnly && current is IList list) { list.Clear(); foreach (var v in (IList)value) list.Add(v); }
            else if (f.IsInitOnly && current is IDictionary dict) { dict.Clear(); foreach (DictionaryEntry e in (IDictionary)value) dict[e.Key] = e.Value; }
            else if (!f.IsInitOnly) f.SetValue(null, Fresh(value));
        }
    }

    static object Copy(object value)
    {
        if (value is IDictionary dict) return new Hashtable(dict);
        if (value is IList list && !(value is Array)) return new ArrayList(list);
        return value;
    }

    // A new object in the state its class starts with, for the stand-ins' service objects and lists.
    static object Fresh(object value)
    {
        if (value == null || value is string || value is Delegate || value is Array || value is UnityEngine.Object || value.GetType().IsValueType) return value;
        try { return Activator.CreateInstance(value.GetType(), true); } catch (MissingMethodException) { return value; }
    }

    public static World Start(bool release = false, string remote = null, string saveDir = null, bool test = false)
    {
        ResetStatics();
        var world = new World(saveDir ?? Directory.CreateTempSubdirectory("rings").FullName);
        Engine.Echo = false;
        world.Host.Start(new HostOptions { Release = release, Test = test, SaveDir = world.SaveDir, RemoteConfigFile = remote });
        Assert.Equal("Home", Engine.ActiveScene);
        return world;
    }

    // A Remote Config file holding the JSON given, for the Firebase stand-in to serve.
    public static string Remote(string json)
    {
        var file = Path.Combine(Directory.CreateTempSubdirectory("remote").FullName, "remote.json");
        File.WriteAllText(file, json);
        return file;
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
