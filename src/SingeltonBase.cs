using UnityEngine;

/// <summary>
/// Base of the game's one-of-a-kind objects. Instance is the live object of T: the one already
/// known, else the one found in the scene, else a new GameObject named after T that carries it.
/// A second copy, such as the one a reloaded scene brings while the first is kept across loads,
/// removes itself when it is enabled. The check sits in OnEnable, which no subclass declares:
/// they declare their own Awake and Start, which would hide a base one.
/// </summary>
public class SingeltonBase<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Object.FindObjectOfType<T>();
            }
            if (instance == null)
            {
                GameObject owner = new GameObject(typeof(T).Name);
                instance = owner.AddComponent<T>();
            }
            return instance;
        }
    }

    protected virtual void OnEnable()
    {
        T self = this as T;
        if (instance == null)
        {
            instance = self;
        }
        else if (instance != self)
        {
            // Deactivated first so that neither the copy nor anything under it wakes, starts or
            // updates before it is gone.
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
    }
}
