// Stand-in for the LeanTween library: alpha tweens of a UI object's Image, on game time or, with
// setUseEstimatedTime(true), on real time. Not LeanTween's code; see README.md.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class LeanTween
{
    internal static readonly List<LTDescr> tweens = new List<LTDescr>();

    /// <summary>Moves the alpha of the object's Image from its current value to `to` over `time` seconds.</summary>
    public static LTDescr alpha(RectTransform rectTransform, float to, float time)
    {
        var tween = new LTDescr(rectTransform.GetComponent<Image>(), rectTransform, to, time);
        tweens.Add(tween);
        return tween;
    }

    internal static void Update()
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (tween.Advance()) tweens.Remove(tween);
        }
    }
}

public class LTDescr
{
    private readonly Image image;
    private readonly RectTransform target;
    private readonly float from;
    private readonly float to;
    private readonly float duration;
    private float elapsed;
    private bool realTime;
    private Action onComplete;

    internal LTDescr(Image image, RectTransform target, float to, float duration)
    {
        this.image = image;
        this.target = target;
        this.from = image != null ? image.color.a : to;
        this.to = to;
        this.duration = duration;
    }

    public LTDescr setUseEstimatedTime(bool useEstimatedTime)
    {
        realTime = useEstimatedTime;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    // Returns true once the tween has ended; a tween whose object is gone ends without completing.
    internal bool Advance()
    {
        if (target == null) return true;
        elapsed += realTime ? Time.unscaledDeltaTime : Time.deltaTime;
        if (image != null)
        {
            Color color = image.color;
            color.a = Mathf.Lerp(from, to, duration > 0 ? elapsed / duration : 1f);
            image.color = color;
        }
        if (elapsed < duration) return false;
        onComplete?.Invoke();
        return true;
    }
}
