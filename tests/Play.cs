using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: a fresh save folder, the program's own start, and typed lines as in a run.
/// </summary>
public abstract class Play : IDisposable
{
    protected readonly string saveFolder = Path.Combine(Path.GetTempPath(), "taxi-tests-" + Guid.NewGuid().ToString("N"));

    /// <summary>The game's log (Unity's console) while the test runs.</summary>
    protected readonly StringWriter log = new StringWriter();
    readonly TextWriter stderr = Console.Error;

    protected Play()
    {
        Console.SetError(log);
        EngineHost.PersistentDataPath = saveFolder;
        StoreBilling.AnswerPaidForTests(false);
        ResetStatics();
        Player.Start();
    }

    static readonly Dictionary<FieldInfo, object> firstValues = new Dictionary<FieldInfo, object>();

    /// <summary>Notes the game's static fields at their first values, before any test changes them.</summary>
    static Play()
    {
        foreach (Type type in typeof(GameManager).Assembly.GetTypes())
        {
            if (type.IsGenericTypeDefinition)
            {
                continue;
            }
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!field.IsLiteral && !field.IsInitOnly)
                {
                    firstValues[field] = Copy(field.GetValue(null));
                }
            }
        }
    }

    /// <summary>A new process starts with the game's static fields at their first values.</summary>
    protected static void ResetStatics()
    {
        foreach (KeyValuePair<FieldInfo, object> first in firstValues)
        {
            first.Key.SetValue(null, Copy(first.Value));
        }
    }

    static object Copy(object value)
    {
        return value is Array array ? array.Clone() : value;
    }

    protected static GameManager.GameState State
    {
        get { return GameManager.Instance.GetCurrentGameState(); }
    }

    protected static int Cash
    {
        get { return PlayerData.Instance.playerStats.currentCash; }
    }

    protected static T Get<T>(string name) where T : Component
    {
        return Player.Find(name).GetComponent<T>();
    }

    protected static string Label(string name)
    {
        return Get<UnityEngine.UI.Text>(name).text;
    }

    protected static bool Shown(string name)
    {
        return EngineHost.SceneObjects.Any(go => go.name == name && go.activeInHierarchy);
    }

    /// <summary>Runs the lines in order and returns what the last one printed.</summary>
    protected string Do(params string[] lines)
    {
        string output = string.Empty;
        foreach (string line in lines)
        {
            output = Player.Do(line);
            Assert.DoesNotContain("error:", output);
            Assert.DoesNotContain("Exception:", log.ToString());
        }
        return output;
    }

    public void Dispose()
    {
        StoreBilling.AnswerPaidForTests(false);
        EngineHost.Reset();
        Console.SetError(stderr);
        Directory.Delete(saveFolder, true);
    }
}
