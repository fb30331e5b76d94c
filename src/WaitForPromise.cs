/*
 * Makes a coroutine wait while the promise is pending; a null promise ends the wait at once, and
 * rejection ends it the same way as resolution.
 */
using RSG;
using UnityEngine;

/// <summary>
///     Wraps a promise into a co-routine that waits till the promise
///     is done.
/// </summary>
internal class WaitForPromise : CustomYieldInstruction
{
    private IPromise promise_;

    public WaitForPromise(IPromise promise)
    {
        this.promise_ = promise;
    }

    public override bool keepWaiting
    {
        get { return this.promise_ != null && this.promise_.CurState == PromiseState.Pending; }
    }
}
