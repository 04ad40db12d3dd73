using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// What the Unity editor would hold for the scenes: objects with names, tags and parents, and the
/// inspector references of their scripts. Fill gives every empty reference of a script a blank
/// placeholder, the way a scene's serialized data would: a child object named after the field
/// (the scene's own object for the game's scripts), or a blank sprite, material, texture or clip.
/// </summary>
public static class SceneKit
{
    static readonly Assembly gameAssembly = typeof(GameManager).Assembly;

    public static GameObject Make(string name, GameObject parent = null, string tag = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform);
        }
        if (tag != null)
        {
            go.tag = tag;
        }
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(string name, GameObject parent = null, string tag = null) where T : Component
    {
        return Make(name, parent, tag).AddComponent<T>();
    }

    public static GameObject At(GameObject go, float x, float y, float z, float yaw = 0f)
    {
        go.transform.position = new Vector3(x, y, z);
        go.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
        return go;
    }

    /// <summary>
    /// Fills each empty public reference of c; the fields named in inactive (space separated) get
    /// objects that start hidden, and each empty array gets arrayLength elements.
    /// </summary>
    public static T Fill<T>(T c, string inactive = "", int arrayLength = 0, bool sceneRefs = true) where T : Component
    {
        HashSet<string> hidden = new HashSet<string>(inactive.Split(' ', StringSplitOptions.RemoveEmptyEntries));
        foreach (FieldInfo field in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (field.GetValue(c) != null || field.IsInitOnly)
            {
                continue;
            }
            Type type = field.FieldType;
            if (type.IsArray && Placeholder(type.GetElementType(), "", c.gameObject, false, true, sceneRefs) != null)
            {
                Array array = Array.CreateInstance(type.GetElementType(), arrayLength);
                for (int i = 0; i < arrayLength; i++)
                {
                    array.SetValue(Placeholder(type.GetElementType(), field.Name + i, c.gameObject, hidden.Contains(field.Name), false, sceneRefs), i);
                }
                field.SetValue(c, array);
            }
            else if (!type.IsArray)
            {
                object value = Placeholder(type, field.Name, c.gameObject, hidden.Contains(field.Name), false, sceneRefs);
                if (value != null)
                {
                    field.SetValue(c, value);
                }
            }
        }
        return c;
    }

    /// <summary>A blank value for a reference of type t, or null for a type Fill leaves alone (probe: test only).</summary>
    static object Placeholder(Type t, string name, GameObject parent, bool hidden, bool probe, bool sceneRefs)
    {
        if (t == typeof(Sprite))
        {
            return probe ? t : Named(Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0f, 0f)), name);
        }
        if (t == typeof(Texture) || t == typeof(Texture2D))
        {
            return probe ? t : Named(new Texture2D(1, 1), name);
        }
        if (t == typeof(Material))
        {
            return probe ? t : Named(new Material(), name);
        }
        if (t == typeof(AudioClip))
        {
            return probe ? t : Named(new AudioClip(), name);
        }
        if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t))
        {
            return null;
        }
        if (probe)
        {
            return t;
        }
        if (t.Assembly == gameAssembly && sceneRefs)
        {
            Component existing = Object.FindObjectsOfType<Component>().FirstOrDefault(t.IsInstanceOfType);
            if (existing != null)
            {
                return existing;
            }
        }
        GameObject go = Make(name, parent, null, !hidden);
        if (t == typeof(GameObject))
        {
            return go;
        }
        if (t == typeof(Transform))
        {
            return go.transform;
        }
        return go.AddComponent(t);
    }

    static Object Named(Object o, string name)
    {
        o.name = name;
        return o;
    }

    /// <summary>A blank prefab: an asset object with the given scripts, filled with its own placeholders.</summary>
    public static GameObject Prefab(string name, params Type[] scripts)
    {
        GameObject go = EngineHost.Prefab(new GameObject(name));
        foreach (Type t in scripts)
        {
            Fill(go.AddComponent(t), sceneRefs: false);
        }
        return go;
    }
}
