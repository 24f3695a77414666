using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

using Idreamsky;

// The tests share the engine's static state: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts with empty PlayerPrefs and gets the settings it changed back afterwards; what the game
/// and the stand-ins print is in log. A test starts the game itself, after changing settings.
/// </summary>
public abstract class GameTest : IDisposable {
    private static readonly FieldInfo[] settings = new[] { typeof(FBConfig), typeof(CMConfig), typeof(GoogleIAB), typeof(CMIdreamskyAndroid) }
        .SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.Static)).ToArray();

    private readonly object[] savedSettings;
    private readonly TextWriter standardOutput = Console.Out;
    protected readonly StringWriter log = new StringWriter();

    protected GameTest() {
        RuntimeHelpers.RunClassConstructor(typeof(FBConfig).TypeHandle);
        savedSettings = Array.ConvertAll(settings, f => f.GetValue(null));
        PlayerPrefs.DeleteAll();
        Console.SetOut(log);
    }

    public void Dispose() {
        for (int i = 0; i < settings.Length; i++) {
            settings[i].SetValue(null, savedSettings[i]);
        }
        Console.SetOut(standardOutput);
    }

    protected static FBLevelDirector director {
        get { return FBLevelDirector.instance; }
    }

    protected static void Play(params string[] commands) {
        foreach (string command in commands) {
            Host.Run(command);
        }
    }

    protected int Count(string text) {
        return log.ToString().Split(text).Length - 1;
    }
}
