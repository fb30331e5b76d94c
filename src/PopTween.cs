/*
 * Tween that scales a RectTransform between two sizes, logging the requested scales once when
 * built.
 */
using System;

using UnityEngine;

public class PopTween : BaseTween
{
    private Vector3 startScale;
    private Vector3 endScale;
    private RectTransform rt;

    public PopTween(string name, RectTransform rt, Vector2 startScale, Vector2 endScale, float duration, Func<float, float> Interpolate = null)
    {
        this.rt = rt;
        this.duration = duration;
        // The Vector2 scales widen to Vector3 with z = 0, so the tweened localScale ends with z at
        // 0.
        this.startScale = startScale;
        this.endScale = endScale;
        this.Interpolate = Interpolate ?? this.Interpolate;
        Debug.LogFormat("PopTween on {0}: StartScaleX ({1}) StartScaleY({2}) | EndScaleX ({3}) EndScaleY({4})",
            name, startScale.x, startScale.y, endScale.x, endScale.y);
    }

    protected override void Update(float percentDone)
    {
        rt.localScale = Vector3.Lerp(startScale, endScale, percentDone);
    }
}
