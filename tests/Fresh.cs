using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test as a fresh run of the program: no objects, tweens or prefs left from another
/// test, the game's static fields at their first values, and the scene loaded anew.
/// </summary>
public static class Fresh
{
    private static Dictionary<FieldInfo, object> firstValues;

    public static Host Start(bool keepPrefs = false)
    {
        Environment.SetEnvironmentVariable("GAME_PREFS", Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId + ".prefs"));
        IEnumerable<FieldInfo> fields = typeof(Host).Assembly.GetTypes()
            .Where(t => !t.ContainsGenericParameters && !(t.Namespace ?? "").StartsWith("UnityEngine") && !(t.Namespace ?? "").StartsWith("DG"))
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            .Where(f => !f.IsLiteral && !f.IsInitOnly);
        if (firstValues == null)
        {
            firstValues = fields.ToDictionary(f => f, f => f.GetValue(null));
        }
        Engine.Reset();
        if (!keepPrefs)
        {
            PlayerPrefs.DeleteAll();
        }
        foreach (var field in firstValues)
        {
            field.Key.SetValue(null, field.Value);
        }
        return Host.Start();
    }

    /// <summary>Quits the running game and starts it again with the saved progress.</summary>
    public static Host Restart(Host host)
    {
        host.Run("quit");
        return Start(true);
    }

    public static bool Shown(string name)
    {
        return Find<RectTransform>(name).gameObject.activeInHierarchy;
    }

    /// <summary>The text of the shown TextMeshPro object of that name.</summary>
    public static string Text(string name)
    {
        return Engine.Components<TextMeshProUGUI>().First(t => t.gameObject.name == name && t.gameObject.activeInHierarchy).text;
    }

    public static T Find<T>(string name) where T : Component
    {
        return Engine.Components<T>().First(c => c.gameObject.name == name);
    }
}
