/*
 * Base for tweens stepped as enumerators: each MoveNext adds Time.deltaTime and feeds the eased
 * fraction to a subclass Update.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract class BaseTween : IEnumerator
{
    protected float duration = 1f;
    protected Func<float, float> Interpolate = delegate(float f) { return f; };
    private float elasped = 0;
    protected abstract void Update(float percentDone);

    public object Current { get; set; }

    public bool MoveNext()
    {
        // Measured before adding deltaTime, so the first step applies 0; once it reaches 1 it is
        // clamped and false returned.
        float percentDone = elasped / duration;
        bool more = true;
        if (percentDone >= 1)
        {
            percentDone = 1f;
            more = false;
        }
        elasped += Time.deltaTime;
        Update(Interpolate(percentDone));

        return more;
    }

    public void Reset()
    {
        elasped = 0;
        Update(elasped);
    }
}
