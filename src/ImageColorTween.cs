/*
 * Tween that blends an Image's color from start to end by the eased fraction each step.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class ImageColorTween : BaseTween
{
    private Color start;
    private Color end;
    private Image image;

    public ImageColorTween(Image image, Color start, Color end, float duration, Func<float, float> Interpolate = null)
    {
        this.image = image;
        this.duration = duration;
        this.start = start;
        this.end = end;
        this.Interpolate = Interpolate ?? this.Interpolate;
    }

    protected override void Update(float percentDone)
    {
        // Color.Lerp clamps the fraction to 0..1, so an overshooting easing cannot push past end.
        image.color = Color.Lerp(start, end, percentDone);
    }
}
