// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.Events): Text, Image, Button, Slider
// and InputField holding their values, and UnityEvent listener lists. Nothing is drawn; a host
// ends an edit with inputField.onEndEdit.Invoke(text).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// The listeners of a UI event. Instantiate copies them, pointed at the copies of scripts inside
    /// the cloned object, as Unity does with listeners set up in a prefab.
    /// </summary>
    public abstract class UnityEventBase
    {
        internal List<Delegate> calls = new List<Delegate>();

        internal void Call(params object[] args)
        {
            foreach (Delegate call in calls.ToArray())
            {
                try
                {
                    call.DynamicInvoke(args);
                }
                catch (System.Reflection.TargetInvocationException e)
                {
                    Engine.LogException(e.InnerException ?? e);
                }
            }
        }
    }

    /// <summary>An event with one argument.</summary>
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            Call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    /// <summary>A UI text.</summary>
    public class Text : MonoBehaviour
    {
        public string text = string.Empty;
    }

    /// <summary>A UI image showing a sprite.</summary>
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    /// <summary>Base of UI controls: whether it takes input.</summary>
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        private Image targetImage;

        /// <summary>The Image it tints: the one set, else the Image on the same object.</summary>
        public Image image
        {
            get { return targetImage != null ? targetImage : GetComponent<Image>(); }
            set { targetImage = value; }
        }
    }

    /// <summary>A UI button.</summary>
    public class Button : Selectable
    {
    }

    /// <summary>A UI slider; value stays between 0 and 1.</summary>
    public class Slider : Selectable
    {
        private float current;

        public float value
        {
            get { return current; }
            set { current = Mathf.Clamp01(value); }
        }
    }

    /// <summary>A UI text field; text is cut to characterLimit (0 is no limit).</summary>
    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string>
        {
        }

        private string current = string.Empty;

        public int characterLimit;
        public SubmitEvent onEndEdit = new SubmitEvent();

        public string text
        {
            get { return current; }
            set
            {
                current = value ?? string.Empty;
                if (characterLimit > 0 && current.Length > characterLimit)
                {
                    current = current.Substring(0, characterLimit);
                }
            }
        }
    }
}
