// Stand-in for NGUI's tweens (UITweener, TweenAlpha, TweenColor, TweenPosition, TweenScale, TweenWidth): an enabled tween runs on the frame loop and applies its value each frame, in real time (NGUI ignores the time scale), so it also runs in a pause.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public Style style = Style.Once;
    public float duration = 1f;
    public float delay;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private float factor;
    private int direction = 1;
    private bool started;
    private float delayLeft;

    // Runs after `delay` (counted from the first frame after ResetToBeginning); Once stops at the end,
    // disables itself and calls onFinished; Loop and PingPong keep running.
    public void Update()
    {
        if (!started)
        {
            started = true;
            delayLeft = delay;
        }
        if (delayLeft > 0f)
        {
            delayLeft -= Time.unscaledDeltaTime;
            return;
        }
        factor += (duration > 0f ? Time.unscaledDeltaTime / duration : 1f) * direction;
        if (style == Style.Loop)
        {
            factor -= (float)System.Math.Floor(factor);
        }
        else if (style == Style.PingPong && (factor > 1f || factor < 0f))
        {
            factor = factor > 1f ? 2f - factor : -factor;
            direction = -direction;
        }
        else if (style == Style.Once && (direction > 0 ? factor >= 1f : factor <= 0f))
        {
            factor = Mathf.Clamp01(factor);
            Sample(factor);
            enabled = false;
            foreach (EventDelegate finished in new List<EventDelegate>(onFinished)) finished.Execute();
            return;
        }
        Sample(factor);
    }

    public void Play(bool forward)
    {
        direction = forward ? 1 : -1;
        enabled = true;
    }

    public void PlayForward()
    {
        Play(true);
    }

    // Back to the start of the current direction, applied at once; the delay counts again.
    public void ResetToBeginning()
    {
        started = false;
        factor = direction > 0 ? 0f : 1f;
        Sample(factor);
    }

    public void SetOnFinished(EventDelegate del)
    {
        onFinished.Clear();
        onFinished.Add(del);
    }

    public void RemoveOnFinished(EventDelegate del)
    {
        onFinished.Remove(del);
    }

    protected abstract void Sample(float factor);
}

// Fades the widget or panel on its object.
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void Sample(float factor)
    {
        UIRect rect = GetComponent<UIRect>();
        if (rect != null) rect.alpha = Mathf.Lerp(from, to, factor);
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void Sample(float factor)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null) widget.color = Color.Lerp(from, to, factor);
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float factor)
    {
        transform.localPosition = Vector3.Lerp(from, to, factor);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void Sample(float factor)
    {
        transform.localScale = Vector3.Lerp(from, to, factor);
    }
}

public class TweenWidth : UITweener
{
    public int from = 100;
    public int to = 100;

    protected override void Sample(float factor)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null) widget.width = Mathf.RoundToInt(Mathf.Lerp(from, to, factor));
    }
}
