/*
 * Tween that hands each eased fraction to a caller-supplied callback; a null easing keeps the base
 * linear one.
 */
using System;

public class CustomTween : BaseTween
{
    private Action<float> actionToPerform_;

    public CustomTween(Action<float> actionToPerform, float duration = 1f, Func<float, float> Interpolate = null)
    {
        actionToPerform_ = actionToPerform;
        this.duration = duration;
        this.Interpolate = Interpolate ?? this.Interpolate;
    }

    protected override void Update(float percentDone)
    {
        actionToPerform_(percentDone);
    }
}
