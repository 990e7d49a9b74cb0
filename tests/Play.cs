using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game the way the example does (a fresh engine and a fresh process's statics) and
/// plays it with the example's typed commands.
/// </summary>
public static class Play
{
    public static readonly StringBuilder Log = new StringBuilder();
    public static string SaveDir;

    static Play()
    {
        Host.Output = line => { lock (Log) Log.AppendLine(line); };
    }

    /// <summary>A fresh engine; keepSave starts again on the last save, like a second launch.</summary>
    public static void Reset(bool keepSave = false)
    {
        if (!keepSave || SaveDir == null)
            SaveDir = Path.Combine(Path.GetTempPath(), "candles-test-" + Guid.NewGuid().ToString("N"));
        Host.Reset(SaveDir);
        ResetStatics(typeof(global::Main).Assembly);
        Log.Clear();
    }

    /// <summary>Starts the game on a fresh (or the last) save and runs it to the title.</summary>
    public static void Start(bool keepSave = false, float wait = 6f)
    {
        Reset(keepSave);
        new GameObject("Main").AddComponent<global::Main>();
        Host.Run(wait);
    }

    public static void Do(params string[] lines)
    {
        foreach (var line in lines) Program.Run(line);
    }

    public static string Screen => Host.Screen();

    public static bool Shows(string name) => Host.Find(name) != null;

    /// <summary>No exception or error was logged.</summary>
    public static void Clean()
    {
        string log = Log.ToString();
        Assert.DoesNotContain("exception:", log);
        Assert.DoesNotContain("error:", log);
    }

    // A new process starts with the static fields at their initial values: those are taken once,
    // and collections are emptied again.
    static Dictionary<FieldInfo, object> _initial;

    static void ResetStatics(Assembly asm)
    {
        if (_initial == null)
        {
            _initial = new Dictionary<FieldInfo, object>();
            foreach (var type in asm.GetTypes())
            {
                if (type.ContainsGenericParameters) continue;
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsLiteral) _initial[f] = f.GetValue(null);
            }
        }
        foreach (var pair in _initial)
        {
            if (pair.Value is IDictionary dict) dict.Clear();
            else if (pair.Value is IList list && !(pair.Value is Array)) list.Clear();
            if (!pair.Key.IsInitOnly) pair.Key.SetValue(null, pair.Value);
        }
    }
}
