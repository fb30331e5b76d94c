using UnityEngine;

/// <summary>
/// Tween component that delays execution. Useful in Composite tweens.
/// </summary>
public class TweenDelay : BaseTween
{
    public TweenDelay(float delay)
    {
        this.duration = delay;
    }

    protected override void Update(float percentDone) { }
}
