using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the stand-in afresh: an empty scene, PlayerPrefs and app data in a temp folder,
/// English UI culture, and the log collected.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    protected readonly List<string> Log = new List<string>();

    protected GameTest()
    {
        CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        Restart();
    }

    /// <summary>A new launch: the scene and memory are gone, the app data stays.</summary>
    protected void Restart()
    {
        UnityHost.Reset(DataPath);
        Application.logMessageReceived += (message, stack, type) => Log.Add(message);
    }

    /// <summary>One Example stdin line (tap, drag, swipe2, ...), as a player types it.</summary>
    protected static void Play(FormattableString line)
    {
        Program.Run(FormattableString.Invariant(line));
    }

    protected bool Logged(string text)
    {
        return Log.Any(line => line.Contains(text));
    }

    public void Dispose()
    {
        UnityHost.Reset(DataPath);
        Directory.Delete(DataPath, true);
    }
}
