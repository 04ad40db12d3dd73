// Stand-in for iTween (Pixelplacement's tweening library): MoveTo and ValueTo run as an iTween
// component on the target that advances each Update over "time" after "delay", sends "onupdate"
// for ValueTo and "oncomplete" at the end, then removes itself. Hash keys are case-insensitive.
using System;
using System.Collections;
using UnityEngine;

/// <summary>One running tween on its target object; the static calls start them.</summary>
public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only three of iTween's ease types exist here, so an ease name passed as a string that iTween
    /// knows but this enum lacks makes Enum.Parse throw in Launch.
    /// </summary>
    public enum EaseType
    {
        linear,
        easeOutCubic,
        easeOutExpo
    }

    private enum Kind
    {
        Move,
        Value
    }

    private Kind kind;
    private Hashtable args;
    private float delay;
    private float time;
    private float elapsed;
    private bool started;
    private EaseType ease;
    private bool isLocal;
    private Vector3 startPosition;
    private Vector3 endPosition;
    private float fromValue;
    private float toValue;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        // An odd trailing argument is silently dropped here, whereas iTween's Hash logs an error
        // and returns null for an odd count.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[(string)args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Move);
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Value);
    }

    private static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        Hashtable table = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
        foreach (iTween running in target.GetComponents<iTween>())
        {
            if (running.kind == kind)
            {
                Destroy(running);
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = table;
        tween.delay = ToFloat(table["delay"], 0f);
        tween.time = ToFloat(table["time"], 1f);
        tween.isLocal = table["islocal"] is bool local && local;
        object easeArg = table["easetype"];
        tween.ease = easeArg is EaseType e ? e : easeArg is string s ? (EaseType)Enum.Parse(typeof(EaseType), s, true) : EaseType.easeOutExpo;
    }

    private static float ToFloat(object value, float fallback)
    {
        return value == null ? fallback : Convert.ToSingle(value);
    }

    void Update()
    {
        if (!started)
        {
            delay -= Time.deltaTime;
            if (delay > 0f)
            {
                return;
            }
            Begin();
        }
        elapsed += Time.deltaTime;
        float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
        Apply(Ease(t));
        if (t >= 1f)
        {
            Send("oncomplete", "oncompletetarget", args["oncompleteparams"]);
            Destroy(this);
        }
    }

    private void Begin()
    {
        started = true;
        if (kind == Kind.Move)
        {
            startPosition = isLocal ? transform.localPosition : transform.position;
            endPosition = args["position"] is Vector3 position ? position : startPosition;
            endPosition.x = ToFloat(args["x"], endPosition.x);
            endPosition.y = ToFloat(args["y"], endPosition.y);
            endPosition.z = ToFloat(args["z"], endPosition.z);
        }
        else
        {
            fromValue = ToFloat(args["from"], 0f);
            toValue = ToFloat(args["to"], 0f);
        }
    }

    private void Apply(float e)
    {
        if (kind == Kind.Move)
        {
            Vector3 position = Vector3.Lerp(startPosition, endPosition, e);
            if (isLocal)
            {
                transform.localPosition = position;
            }
            else
            {
                transform.position = position;
            }
        }
        else
        {
            Send("onupdate", "onupdatetarget", fromValue + (toValue - fromValue) * e);
        }
    }

    private void Send(string methodKey, string targetKey, object value)
    {
        string method = args[methodKey] as string;
        if (string.IsNullOrEmpty(method))
        {
            return;
        }
        GameObject receiver = args[targetKey] as GameObject ?? gameObject;
        receiver.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
    }

    private float Ease(float t)
    {
        switch (ease)
        {
            case EaseType.easeOutCubic:
                return 1f - (1f - t) * (1f - t) * (1f - t);
            case EaseType.easeOutExpo:
                return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            default:
                return t;
        }
    }
}
