using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The host's part of play: registers the two scenes, loads the menu scene and turns each typed
/// line into a tap, key, wait, trigger, collision, move, tilt or wheel drag, or prints what the
/// screen shows.
/// </summary>
public static class Player
{
    public const string Commands =
        "tap <object> <method> [arg] | key escape | wait <seconds> | trigger <a> <b> | collide <a> <b> | " +
        "move <object> <x> <y> <z> | type <object> <text> | tilt <x> | wheel <degrees> | show [object]";

    /// <summary>Registers the scenes and prefabs and loads the menu scene, as the player starts.</summary>
    public static void Start()
    {
        EngineHost.Reset();
        EngineHost.RegisterScene("Plugins", MenuScene.Build);
        EngineHost.RegisterScene("Gameplay", GameplayScene.Build);
        GameplayScene.RegisterPrefabs();
        EngineHost.LoadScene("Plugins");
        EngineHost.Run(2f);
    }

    /// <summary>Runs one typed line and returns what it printed.</summary>
    public static string Do(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return string.Empty;
        }
        try
        {
            switch (words[0])
            {
                case "tap":
                    return Tap(Find(words[1]), words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null);
                case "key" when words[1] == "escape":
                    EngineHost.PressKey(KeyCode.Escape);
                    EngineHost.Frame();
                    return string.Empty;
                case "wait":
                    EngineHost.Run(Number(words[1]));
                    return string.Empty;
                case "trigger":
                    EngineHost.TriggerEnter(Find(words[1]), Find(words[2]));
                    EngineHost.Frame();
                    return string.Empty;
                case "collide":
                    EngineHost.Collide(Find(words[1]), Find(words[2]));
                    EngineHost.Frame();
                    return string.Empty;
                case "move":
                    Find(words[1]).transform.position = new Vector3(Number(words[2]), Number(words[3]), Number(words[4]));
                    EngineHost.Frame();
                    return string.Empty;
                case "type":
                    InputField field = Find(words[1]).GetComponent<InputField>();
                    field.text = string.Join(" ", words.Skip(2));
                    field.onEndEdit.Invoke(field.text);
                    EngineHost.Frame();
                    return string.Empty;
                case "tilt":
                    EngineHost.Acceleration = new Vector3(Number(words[1]), 0f, 0f);
                    return string.Empty;
                case "wheel":
                    RCC_UISteeringWheelController wheel = Object.FindObjectOfType<RCC_UISteeringWheelController>();
                    wheel.steeringWheelAngle = Number(words[1]);
                    wheel.steeringWheelPressed = wheel.steeringWheelAngle != 0f;
                    return string.Empty;
                case "show" when words.Length > 1:
                    return words[1] + (Find(words[1]).activeInHierarchy ? ": on\n" : ": off\n");
                case "show":
                    return Screen();
                default:
                    return "unknown command; commands: " + Commands + "\n";
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is ArgumentException || e is FormatException || e is MissingMethodException)
        {
            return "error: " + e.Message + "\n";
        }
    }

    /// <summary>The live object with this name (or path ending), an active one first.</summary>
    public static GameObject Find(string name)
    {
        GameObject found = EngineHost.SceneObjects
            .Where(go => ("/" + Path(go)).EndsWith("/" + name))
            .OrderBy(go => go.activeInHierarchy ? 0 : 1)
            .FirstOrDefault();
        if (found == null)
        {
            throw new ArgumentException("no object named " + name);
        }
        return found;
    }

    static string Path(GameObject go)
    {
        return go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
    }

    static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    /// <summary>Calls the public method of a script on an active object, as a button bound to it would.</summary>
    static string Tap(GameObject go, string method, string arg)
    {
        if (!go.activeInHierarchy)
        {
            return "error: " + go.name + " is not on screen\n";
        }
        foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
        {
            MethodInfo m = script.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
            if (m != null && script.enabled)
            {
                object[] args = arg == null ? new object[0] : new[] { Convert(arg, m.GetParameters()[0].ParameterType) };
                try
                {
                    m.Invoke(script, args);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogError(e.InnerException);
                }
                EngineHost.Frame();
                return string.Empty;
            }
        }
        throw new MissingMethodException("no " + method + " on " + go.name);
    }

    static object Convert(string arg, Type type)
    {
        if (type.IsEnum)
        {
            return Enum.Parse(type, arg);
        }
        if (type == typeof(string))
        {
            return arg;
        }
        return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
    }

    /// <summary>False under a hidden canvas: a turned-off Canvas or a see-through CanvasGroup.</summary>
    static bool Shown(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            if ((t.GetComponent<Canvas>() && !t.GetComponent<Canvas>().enabled) || (t.GetComponent<CanvasGroup>() && t.GetComponent<CanvasGroup>().alpha == 0f))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>The game state, cash and XP, then every shown text with its object's name.</summary>
    public static string Screen()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat("state {0}  cash {1}  xp {2}\n", GameManager.Instance.GetCurrentGameState(),
            PlayerData.Instance.playerStats.currentCash, PlayerData.Instance.playerStats.currentXP);
        foreach (GameObject go in EngineHost.SceneObjects.Where(g => g.activeInHierarchy && Shown(g.transform)))
        {
            string text = go.GetComponent<Text>() ? go.GetComponent<Text>().text
                : go.GetComponent<UILabel>() ? go.GetComponent<UILabel>().text
                : go.GetComponent<TextMesh>() ? go.GetComponent<TextMesh>().text : null;
            if (!string.IsNullOrEmpty(text))
            {
                sb.AppendFormat("  {0}: {1}\n", go.name, text.Replace("\n", " "));
            }
        }
        return sb.ToString();
    }
}
