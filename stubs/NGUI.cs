// Stand-in for NGUI (Tasharen Entertainment's UI kit): the widgets, input, buttons and tweens the
// scripts touch. Nothing is drawn; the values are held and tweens move their transforms over time.
using UnityEngine;

/// <summary>Base of every NGUI widget; alpha is its opacity.</summary>
public class UIWidget : MonoBehaviour
{
    public float alpha = 1f;
}

/// <summary>A text widget.</summary>
public class UILabel : UIWidget
{
    public string text = string.Empty;
}

/// <summary>A widget drawing one sprite of an atlas, chosen by name.</summary>
public class UISprite : UIWidget
{
    public string spriteName = string.Empty;
}

/// <summary>A clickable widget container; its click handlers are wired by the scene.</summary>
public class UIButton : MonoBehaviour
{
}

/// <summary>A text input field.</summary>
public class UIInput : MonoBehaviour
{
    public string value = string.Empty;
}

/// <summary>
/// Tween base: while enabled it moves from "from" to "to" over "duration" seconds (Once, then it
/// turns itself off; Loop; PingPong). A tween whose ends are equal leaves its object alone.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    public enum Style
    {
        Once,
        Loop,
        PingPong
    }

    public Style style = Style.Once;
    public float duration = 1f;

    private float factor;
    private float direction = 1f;

    public void ResetToBeginning()
    {
        factor = 0f;
        direction = 1f;
        Sample(0f);
    }

    void Update()
    {
        float step = duration > 0f ? Time.deltaTime / duration : 1f;
        factor += step * direction;
        bool finished = false;
        if (style == Style.Once && factor >= 1f)
        {
            factor = 1f;
            finished = true;
        }
        else if (style == Style.Loop && factor > 1f)
        {
            factor -= Mathf.Floor(factor);
        }
        else if (style == Style.PingPong && (factor > 1f || factor < 0f))
        {
            factor = Mathf.Clamp01(factor);
            direction = -direction;
        }
        Sample(factor);
        if (finished)
        {
            enabled = false;
        }
    }

    protected abstract void Sample(float t);
}

/// <summary>Tweens the local scale.</summary>
public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void Sample(float t)
    {
        if (from != to)
        {
            transform.localScale = Vector3.Lerp(from, to, t);
        }
    }
}

/// <summary>Tweens the local position.</summary>
public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float t)
    {
        if (from != to)
        {
            transform.localPosition = Vector3.Lerp(from, to, t);
        }
    }
}

/// <summary>NGUI's helper functions.</summary>
public static class NGUITools
{
    public static void SetActive(GameObject go, bool state)
    {
        if (go != null)
        {
            go.SetActive(state);
        }
    }
}
