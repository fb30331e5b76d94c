/*
 * Generic form of the promise wait. It waits while the promise is pending and ends on resolve, on
 * reject or for a null promise; the result must be read from the promise itself.
 */
using RSG;
using UnityEngine;

/// <summary>
///     Wraps a promise into a co-routine that waits till the promise
///     is done.
/// </summary>
internal class WaitForPromise<TType> : CustomYieldInstruction
{
    private IPromise<TType> promise_;

    public WaitForPromise(IPromise<TType> promise)
    {
        this.promise_ = promise;
    }

    public override bool keepWaiting
    {
        get { return this.promise_ != null && this.promise_.CurState == PromiseState.Pending; }
    }
}
