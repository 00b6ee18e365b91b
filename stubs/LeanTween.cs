// Stand-in for the LeanTween tweening library: a tween reaches its end value and runs its completion on the
// engine's frames once its time is up.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
    linear,
    easeInOutBounce
}

public class LTDescr
{
    internal float endTime;
    internal Action finish;
    internal Action onComplete;

    public LTDescr setEase(LeanTweenType easeType) => this;

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public LTDescr setOnComplete(Action<object> onComplete) => this.setOnComplete(() => onComplete(null));
}

public static class LeanTween
{
    private static readonly List<LTDescr> Tweens = new List<LTDescr>();

    /// <summary>
    /// The object jumps to its end value once the time is up here, where LeanTween moves it there
    /// gradually.
    /// </summary>
    public static LTDescr move(GameObject gameObject, Vector3 to, float time) => Add(time, () => gameObject.transform.position = to);

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time) => Add(time, () => gameObject.transform.localScale = to);

    public static LTDescr delayedCall(float delayTime, Action callback) => Add(delayTime, null).setOnComplete(callback);

    private static LTDescr Add(float time, Action finish)
    {
        var tween = new LTDescr { endTime = Time.time + time, finish = finish };
        Tweens.Add(tween);
        return tween;
    }

    internal static void Update()
    {
        foreach (var tween in Tweens.FindAll(t => t.endTime <= Time.time))
        {
            Tweens.Remove(tween);
            tween.finish?.Invoke();
            tween.onComplete?.Invoke();
        }
    }
}
