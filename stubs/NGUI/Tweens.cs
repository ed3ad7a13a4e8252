// Stand-in for the NGUI plug-in: tweens driven by Update and Time.deltaTime.
using System;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    /// <summary>
    /// Only two curves here. NGUI's Method also offers EaseIn, EaseInOut, BounceIn and BounceOut.
    /// </summary>
    public enum Method { Linear, EaseOut }
    /// <summary>
    /// NGUI's Style also has Loop, which this stub does not have.
    /// </summary>
    public enum Style { Once, PingPong }

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public float duration = 1f;

    private float _factor;
    private float _direction = 1f;

    private void Update()
    {
        // This stub is driven by scaled game time, so a time scale of zero freezes every tween.
        // NGUI's tweens ignore the time scale by default, because ignoreTimeScale starts out true.
        float delta = Time.deltaTime;
        _factor += (duration > 0f ? delta / duration : 1f) * _direction;
        if (style == Style.PingPong && (_factor > 1f || _factor < 0f))
        {
            _factor = _factor > 1f ? 2f - _factor : -_factor;
            _direction = -_direction;
        }

        if (style == Style.Once && (_factor > 1f || _factor < 0f))
        {
            _factor = _factor > 1f ? 1f : 0f;
            Sample(_factor);
            enabled = false;
        }
        else
        {
            Sample(_factor);
        }
    }

    private void Sample(float factor)
    {
        float f = Math.Clamp(factor, 0f, 1f);
        const float halfPi = (float)(Math.PI * 0.5);
        switch (method)
        {
            case Method.EaseOut: f = (float)Math.Sin(halfPi * f); break;
        }
        OnUpdate(f);
    }

    protected abstract void OnUpdate(float factor);

    /// <summary>Plays from the current point towards the end (forward) or the start.</summary>
    public void Play(bool forward)
    {
        _direction = forward ? 1f : -1f;
        enabled = true;
    }

    public void PlayForward()
    {
        Play(true);
    }

    /// <summary>Goes back to the start of the current direction.</summary>
    public void Reset()
    {
        _factor = _direction < 0f ? 1f : 0f;
        Sample(_factor);
    }

    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T tween = go.GetComponent<T>();
        if (tween == null) tween = go.AddComponent<T>();
        tween._factor = 0f;
        tween._direction = 1f;
        tween.duration = duration;
        tween.style = Style.Once;
        tween.enabled = true;
        return tween;
    }

    protected static T Finish<T>(T tween) where T : UITweener
    {
        if (tween.duration <= 0f)
        {
            tween.Sample(1f);
            tween.enabled = false;
        }
        return tween;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor)
    {
        transform.localPosition = Vector3.Lerp(from, to, factor);
    }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 position)
    {
        TweenPosition tween = Begin<TweenPosition>(go, duration);
        tween.from = tween.transform.localPosition;
        tween.to = position;
        return Finish(tween);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor)
    {
        transform.localScale = Vector3.Lerp(from, to, factor);
    }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale tween = Begin<TweenScale>(go, duration);
        tween.from = tween.transform.localScale;
        tween.to = scale;
        return Finish(tween);
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    private float alpha
    {
        get
        {
            UIWidget widget = GetComponent<UIWidget>();
            if (widget != null) return widget.alpha;
            UIPanel panel = GetComponent<UIPanel>();
            return panel != null ? panel.alpha : 1f;
        }
        set
        {
            UIWidget widget = GetComponent<UIWidget>();
            if (widget != null) widget.alpha = value;
            UIPanel panel = GetComponent<UIPanel>();
            if (panel != null) panel.alpha = value;
        }
    }

    protected override void OnUpdate(float factor)
    {
        alpha = from + (to - from) * factor;
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha tween = Begin<TweenAlpha>(go, duration);
        tween.from = tween.alpha;
        tween.to = alpha;
        return Finish(tween);
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void OnUpdate(float factor)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null) widget.color = Color.Lerp(from, to, factor);
    }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor tween = Begin<TweenColor>(go, duration);
        UIWidget widget = go.GetComponent<UIWidget>();
        tween.from = widget != null ? widget.color : Color.white;
        tween.to = color;
        return Finish(tween);
    }
}

public class TweenWidth : UITweener
{
    public int from = 100;
    public int to = 100;

    protected override void OnUpdate(float factor)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null) widget.width = (int)Math.Round(from + (to - from) * factor);
    }
}

public class TweenHeight : UITweener
{
    public int from = 100;
    public int to = 100;

    protected override void OnUpdate(float factor)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null) widget.height = (int)Math.Round(from + (to - from) * factor);
    }
}
