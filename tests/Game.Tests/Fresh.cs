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
        Directory.CreateDirectory(home);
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

    private static readonly Assembly game = typeof(GameProgress).Assembly;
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
