// Stand-in for the NGUI tweens UITweener, TweenAlpha and TweenPosition: a value moved linearly
// over game time; when done, callWhenFinished is sent to eventReceiver with the tweener.
using UnityEngine;

/// <summary>
/// Base of the tweens: runs once over duration seconds while enabled and active.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    public GameObject eventReceiver;
    public string callWhenFinished;
    public float duration = 1f;
    private float factor;

    /// <summary>
    /// The T of p_go (added when missing) restarted from its current value over p_duration.
    /// </summary>
    protected static T Begin<T>(GameObject p_go, float p_duration) where T : UITweener
    {
        T comp = p_go.GetComponent<T>();
        if (comp == null)
        {
            comp = p_go.AddComponent<T>();
        }
        comp.duration = p_duration;
        comp.factor = 0f;
        comp.eventReceiver = null;
        comp.callWhenFinished = null;
        comp.enabled = true;
        return comp;
    }

    private void Update()
    {
        factor = duration > 0f ? Mathf.Clamp01(factor + Time.deltaTime / duration) : 1f;
        Sample(factor);
        if (factor >= 1f)
        {
            enabled = false;
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
            {
                eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Sets the tweened value at p_factor (0 start, 1 end).
    /// </summary>
    protected abstract void Sample(float p_factor);
}

/// <summary>
/// Tweens the alpha of the object's UIPanel, else of its (or a child's) widget.
/// </summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    public static TweenAlpha Begin(GameObject p_go, float p_duration, float p_alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(p_go, p_duration);
        comp.from = comp.value;
        comp.to = p_alpha;
        if (p_duration <= 0f)
        {
            comp.Sample(1f);
            comp.enabled = false;
        }
        return comp;
    }

    /// <summary>
    /// The current alpha; 0 when there is neither panel nor widget.
    /// </summary>
    public float value
    {
        get
        {
            UIPanel panel = GetComponent<UIPanel>();
            UIWidget widget = panel == null ? GetComponentInChildren<UIWidget>() : null;
            return panel != null ? panel.alpha : (widget != null ? widget.alpha : 0f);
        }
        set
        {
            UIPanel panel = GetComponent<UIPanel>();
            UIWidget widget = panel == null ? GetComponentInChildren<UIWidget>() : null;
            if (panel != null)
            {
                panel.alpha = value;
            }
            else if (widget != null)
            {
                widget.alpha = value;
            }
        }
    }

    /// <summary>
    /// The NGUI 2 name of value.
    /// </summary>
    public float alpha
    {
        get { return value; }
        set { this.value = value; }
    }

    protected override void Sample(float p_factor)
    {
        value = from + (to - from) * p_factor;
    }
}

/// <summary>
/// Tweens the object's local position.
/// </summary>
public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public static TweenPosition Begin(GameObject p_go, float p_duration, Vector3 p_pos)
    {
        TweenPosition comp = Begin<TweenPosition>(p_go, p_duration);
        comp.from = comp.transform.localPosition;
        comp.to = p_pos;
        if (p_duration <= 0f)
        {
            comp.Sample(1f);
            comp.enabled = false;
        }
        return comp;
    }

    protected override void Sample(float p_factor)
    {
        transform.localPosition = from + (to - from) * p_factor;
    }
}
