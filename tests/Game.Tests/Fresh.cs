using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh engine, the game's static state as at start, and HOME in a folder of
/// the test's own, so save files, settings and statistics never mix.
/// </summary>
public abstract class Fresh : IDisposable
{
    protected readonly string home = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected Fresh()
    {
        Directory.CreateDirectory(Path.Combine(home, ".local", "share"));
        Environment.SetEnvironmentVariable("HOME", home);
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
        Restart();
    }

    /// <summary>
    /// What a new start of the program finds: no objects, and every static of the game as its
    /// initializers left it (taken once, before the first test runs). Files in HOME stay.
    /// </summary>
    protected static void Restart()
    {
        Engine.Reset();
        UnityEngine.Debug.Messages.Clear();
        UnityEngine.Debug.LogToConsole = false;
        if (initial == null)
            initial = Statics().ToDictionary(f => f, f => Copy(f.GetValue(null)));
        foreach (KeyValuePair<FieldInfo, object> field in initial)
            field.Key.SetValue(null, Copy(field.Value));
        Type manager = typeof(EventManager).GetNestedType("EventTypeManager`1", BindingFlags.NonPublic);
        foreach (Type evt in game.GetTypes().Where(t => typeof(EventManager.Event).IsAssignableFrom(t) && t.IsValueType))
            manager.MakeGenericType(evt).GetField("onEvent").SetValue(null, null);
    }

    private static readonly Assembly game = typeof(LevelCycle).Assembly;
    private static Dictionary<FieldInfo, object> initial;

    private static IEnumerable<FieldInfo> Statics()
    {
        foreach (Type type in game.GetTypes().Where(t => !t.ContainsGenericParameters))
        {
            RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral && !f.IsInitOnly) yield return f;
        }
    }

    /** A fresh copy of a collection, so what a test adds never reaches the next one. */
    private static object Copy(object value)
    {
        if (value is Array) return ((Array)value).Clone();
        if (!(value is IEnumerable) || value is string) return value;
        object copy = Activator.CreateInstance(value.GetType());
        if (value is IDictionary)
            foreach (DictionaryEntry e in (IDictionary)value) ((IDictionary)copy).Add(e.Key, e.Value);
        else
            foreach (object item in (IEnumerable)value) ((IList)copy).Add(item);
        return copy;
    }

    public void Dispose()
    {
        Engine.Reset();
        try { Directory.Delete(home, true); } catch (IOException) { }
    }
}

/// <summary>
/// A test that plays through the example host's scenes, as the program itself joins them.
/// </summary>
public abstract class HostTest : Fresh
{
    protected HostTest()
    {
        Scenes.StatisticsUrl = "http://127.0.0.1:1/statsreceive";
        Scenes.DataUrl = "http://127.0.0.1:1/PrefabData.dat";
        Scenes.RegisterAll();
    }

    /// <summary>Loads the first scene and waits in the main menu.</summary>
    protected static void StartToMainMenu()
    {
        Program.ToMainMenu();
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    /// <summary>Launches the level and waits until its session runs; the first level as passed, without its tutorial.</summary>
    protected static void EnterLevel(string name)
    {
        if (name == "Level01") Level(name).LevelCompletionState = LevelParameters.LevelCompletionStates.Passed;
        LevelCycle.Instance.CurrentLevel = Level(name);
        LevelCycle.Instance.LaunchLevel();
        Program.RunUntil(() => Application.loadedLevelName == Level(name).levelFile, 10);
        Engine.Frame();
        Assert.True(LevelCycle.Instance.ActiveLevelSession.SessionActive);
    }

    /// <summary>Puts a copy of the prefab into the slot, as a build does.</summary>
    protected static Satellite Place(Satellite prefab, string slot)
    {
        GameObject built = (GameObject)UnityEngine.Object.Instantiate(prefab.gameObject);
        built.name = prefab.name;
        GameObject.Find("Environment/Orbits/" + slot).GetComponent<SatelliteSlot>().SetSatellite(built);
        return built.GetComponent<Satellite>();
    }

    /// <summary>A copy of the prefab at the position, with no path.</summary>
    protected static T Spawn<T>(GameObject prefab, Vector3 position) where T : Component
    {
        return ((GameObject)UnityEngine.Object.Instantiate(prefab, position, Quaternion.identity)).GetComponent<T>();
    }

    protected static void Run(float seconds)
    {
        Program.RunUntil(() => false, seconds);
    }

    protected static LevelSession Session
    {
        get { return LevelCycle.Instance.ActiveLevelSession; }
    }

    protected static LevelParameters Level(string name)
    {
        return LevelCycle.Instance.FindLevelByName(name);
    }

    /// <summary>No script threw and no check failed.</summary>
    protected static void AssertNoErrors()
    {
        Assert.DoesNotContain(UnityEngine.Debug.Messages, m => m.StartsWith("[error]"));
    }
}
