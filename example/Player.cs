/*
 * Drives the built scenes from typed lines. Start resets the engine host, registers the menu and
 * gameplay builders and the gameplay prefabs, and loads the menu. Do then turns each line into one
 * input on the host, usually followed by a frame, or into a printed report. Taps pass through
 * Bound, which checks the Buttons table, and then Tap, which invokes the named public method on
 * the object's first enabled script that has it. Find resolves every object argument by name or
 * path ending, preferring active objects, and Screen lists the game state and every visible text.
 */
using System;
using System.Collections.Generic;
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
    /// <summary>
    /// Printed after any command that Do does not recognise.
    /// </summary>
    public const string Commands =
        "tap <object> <method> [arg] | key escape | wait <seconds> | trigger <a> <b> | collide <a> <b> | " +
        "move <object> <x> <y> <z> | type <object> <text> | tilt <x> | wheel <degrees> | show [object]";

    /// <summary>
    /// What a tap reaches: each object's handlers that a button of its screen is bound to (README's
    /// tables show the same list). "Method a-b" is a row of buttons passing the numbers a to b;
    /// "Method value" a button passing that value.
    /// </summary>
    public static readonly Dictionary<string, string> Buttons = new Dictionary<string, string>
    {
        ["MainMenu"] = "onClickCareerButton, onClickFreeRideButton, onClickMissionsButton, onClickGarageButton, onClickSettingsButton, onClickFreeCashButton, onClickInAppButton, onClickStatsButton, onClickLicenseButton, onClickDailyRewardsButton, OnPressBackButton",
        ["UnlockModes"] = "onClickUnlockMode, onClickCancel, onClickWatchVideo",
        ["Garage"] = "NextVehicle, PreviousVehicle, BuyVehicle, Play, Back, OnClickColourButton, OnClickWheelRimButton, OnClickChangeColour 0-4, OnClickChangeRim 0-5, OnClickRepair, onClickFreeCashButton, onClickInAppButton, Shop, FreeCoins",
        ["Settings"] = "ToggleSound, OnClickManualTransmission, OnClickAutomaticTransmission, OnClickKMPH, OnClickMPH, ChangeControlToSteer, ChangeControlToTilt, ChangeControlToTouch, HideMenu",
        ["License"] = "OnClickChangeAvatar 0-4, OnClickUpgradeLicense, OnClickBuyUpgardeToPro, OnClickBuyUpgardeToMaster, OnClickDontBuyLicenseUpgrade, OnClickOpenCamera, OnClickTakePhoto, HideMenu",
        ["Stats"] = "HideMenu",
        ["Missions"] = "OnClickMission 0-5, Back",
        ["FreeCash"] = "twitterReward, facebookReward, reviewReward, videoReward, Back",
        ["Store"] = "OnClickBuyCash, OnClickSpecialOffers, OnClickFreeRewards, OnClickBuyCashPackage1, OnClickBuyCashPackage2, OnClickBuyCashPackage3, OnClickBuyCashPackage4, OnClickBuyCashPackage5, OnClickSpecialPackage1, OnClickSpecialPackage2, OnClickSpecialPackage3, OnClickSpecialPackage4, OnClickSpecialPackage5, OnClickFreeCashPackage1, OnClickFreeCashPackage2, OnClickFreeCashPackage3, OnClickFreeCashPackage4, Back",
        ["DailyRewards"] = "Back",
        ["OutOfCoins(Clone)"] = "No, GetMore, OnClickWatchVideo",
        ["Confirm(Clone)"] = "YesClicked, NoClicked",
        ["PurchaseNotice(Clone)"] = "OnClickCross",
        ["NewEpisode(Clone)"] = "LevelUnlockedOk",
        ["RateUs"] = "onClickStar1, onClickStar2, onClickStar3, onClickStar4, onClickStar5, NeverClicked, SkipClicked, ReviewClicked, LaterClicked",
        ["UnlockLevel"] = "bttnUnlockClicked, btnCloseClicked, OnClickWatchVideo",
        ["UnlockAll"] = "YesBtnClicked, NoBtn",
        ["NewCarNotice"] = "OnClickCross",
        ["ShareDialog"] = "OnClickOK, OnClickClose, postTweet",
        ["HUD"] = "onClickAccelerateButton, onReleaseAccelerateButton, onClickBreakButton, onReleaseBreakButton, onClickLeftButon, onReleaseLeftButton, onClickRightButton, onReleaseRightButton, onPressTurnLeft true, onReleaseTurnLeft, onPressTurnRight true, onReleaseTurnRight, onClickGear, onClickEngine, onClickHorn, onReleaseHorn, OnClickLeftIndicator, OnClickRightIndicator, OnClickHazardButton, onClickLeftIndi, onClickRightIndi, onClickHazard, onClickPauseButton, OnClickChangeCameraAngle, increaseHeight, decreaseHeight, increaseDistance, decreaseDistance, OnClickRespawnButton, OnClickForwardButton, CloseRideCompletePopup, OnClickShowMissionObjectivePopup, OnClickNextTutorial, OnClickSkipTutorial, OnClickStartTutorialClose",
        ["PauseMenu(Clone)"] = "onClickResume, onClickRestart, onClickExit, ChangeControlToSteer, ChangeControlToTilt, ChangeControlToTouch, ToggleSound",
        ["OutOfTime(Clone)"] = "btnFuel25Clicked, btnFuel50Clicked, btnFuel75Clicked, btnRestartClicked, btnHomeClicked, btnSkipClicked",
        ["SkipLevel(Clone)"] = "onClickSkip, onClickNo",
    };

    /// <summary>Registers the scenes and prefabs and loads the menu scene, as the player starts.</summary>
    public static void Start()
    {
        // Reset comes first. The builders are then registered under the names the code loads by:
        // "Plugins" for the menu and "Gameplay" for play. The prefabs are registered before either
        // scene loads.
        EngineHost.Reset();
        EngineHost.RegisterScene("Plugins", MenuScene.Build);
        EngineHost.RegisterScene("Gameplay", GameplayScene.Build);
        GameplayScene.RegisterPrefabs();
        EngineHost.LoadScene("Plugins");
        // Runs 2 seconds of host time before the first command, as "wait 2" would.
        EngineHost.Run(2f);
    }

    /// <summary>Runs one typed line and returns what it printed.</summary>
    public static string Do(string line)
    {
        // Runs of spaces are dropped, so "tap  Garage  Play" still splits into three words.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # print nothing, so command scripts can hold
        // comments.
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return string.Empty;
        }
        try
        {
            switch (words[0])
            {
                case "tap":
                    // Words after the method are joined back with single spaces into one argument,
                    // so "tap X M a b" passes "a b".
                    return Tap(Find(words[1]), words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null);
                // Only escape is handled; any other key name falls through to the default reply.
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
                    // Setting text does not end an edit, so onEndEdit is raised by hand with the
                    // new text.
                    field.onEndEdit.Invoke(field.text);
                    EngineHost.Frame();
                    return string.Empty;
                case "tilt":
                    // tilt and wheel only set input state and run no frame. Their effect shows on
                    // the next command that runs one, such as wait.
                    EngineHost.Acceleration = new Vector3(Number(words[1]), 0f, 0f);
                    return string.Empty;
                case "wheel":
                    RCC_UISteeringWheelController wheel = Object.FindObjectOfType<RCC_UISteeringWheelController>();
                    wheel.steeringWheelAngle = Number(words[1]);
                    // An angle of 0 releases the wheel; any other angle holds it pressed at that
                    // angle.
                    wheel.steeringWheelPressed = wheel.steeringWheelAngle != 0f;
                    return string.Empty;
                // This case must stay before the bare show case, which would otherwise catch both
                // forms.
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
        // Comparing "/" + path with "/" + name accepts the full name or any trailing part of the
        // path. "Menus/Garage" and "Garage" both match MenuHandler/Menus/Garage, but "arage" does
        // not. OrderBy is stable, so among matches that are equally active the host's order
        // decides.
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
        // Builds the path from the scene root down, for example "MenuHandler/Menus/Garage".
        return go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
    }

    static float Number(string word)
    {
        // Invariant culture makes "0.5" parse the same on any locale.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    /// <summary>Whether a button of the object's screen is bound to the method with that argument (or none).</summary>
    static bool Bound(string name, string method, string arg)
    {
        // Worked cases: for "OnClickChangeColour 0-4", arg "3" splits the range into 0 and 4 and
        // passes, while arg "7" fails. "onPressTurnLeft true" accepts only the exact text "true",
        // and a bare handler name accepts only a missing argument. Objects that are not keys in
        // Buttons never match.
        return Buttons.TryGetValue(name, out string handlers) && handlers.Split(", ").Any(handler =>
        {
            string[] words = handler.Split(' ');
            if (words[0] != method || words.Length == 1)
            {
                return words[0] == method && arg == null;
            }
            string[] range = words[1].Split('-');
            return range.Length == 1 ? arg == words[1]
                : int.TryParse(arg, out int n) && n >= int.Parse(range[0]) && n <= int.Parse(range[1]);
        });
    }

    /// <summary>Calls the handler of a script on an active object, as the button bound to it would.</summary>
    static string Tap(GameObject go, string method, string arg)
    {
        // The button check comes before the on-screen check, so an unbound method reports as
        // unbound even on a hidden object.
        if (!Bound(go.name, method, arg))
        {
            return "error: no button of " + go.name + " is bound to " + method + (arg == null ? "" : " " + arg) + "\n";
        }
        if (!go.activeInHierarchy)
        {
            return "error: " + go.name + " is not on screen\n";
        }
        // Scripts are tried in component order. The first one with a public instance method of
        // that name is used, taking one parameter when an argument is given and none otherwise,
        // but only if the script is enabled. A disabled match is passed over for later scripts.
        foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
        {
            MethodInfo m = script.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
            if (m != null && script.enabled)
            {
                // The argument text is converted to the parameter's type with invariant culture,
                // for example "3" to int 3 or "true" to bool true.
                object[] args = arg == null ? new object[0] : new[] { System.Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
                try
                {
                    m.Invoke(script, args);
                }
                catch (TargetInvocationException e)
                {
                    // An exception inside the handler is only logged; the frame still runs and the
                    // tap returns as done.
                    Debug.LogError(e.InnerException);
                }
                EngineHost.Frame();
                return string.Empty;
            }
        }
        // Reached when no enabled script has the method; Do turns this into an "error:" line.
        throw new MissingMethodException("no " + method + " on " + go.name);
    }

    /// <summary>False under a hidden canvas: a turned-off Canvas or a see-through CanvasGroup.</summary>
    static bool Shown(Transform t)
    {
        // Walks from the object itself up through every parent, so one hidden ancestor hides its
        // whole subtree.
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
        // Objects are listed in the host's order. On one object a Text wins over a UILabel and a
        // UILabel over a TextMesh, and empty texts are skipped.
        foreach (GameObject go in EngineHost.SceneObjects.Where(g => g.activeInHierarchy && Shown(g.transform)))
        {
            string text = go.GetComponent<Text>() ? go.GetComponent<Text>().text
                : go.GetComponent<UILabel>() ? go.GetComponent<UILabel>().text
                : go.GetComponent<TextMesh>() ? go.GetComponent<TextMesh>().text : null;
            if (!string.IsNullOrEmpty(text))
            {
                // Newlines become spaces so each object prints on a single line.
                sb.AppendFormat("  {0}: {1}\n", go.name, text.Replace("\n", " "));
            }
        }
        return sb.ToString();
    }
}
