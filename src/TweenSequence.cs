using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Tween component that runs a queue of tweens sequentially.  It behaves like a single Unity Coroutine.  
/// Use this to make Coroutines for the given game object, that is, do not instantiate this class and set this Coroutine to null,
/// but rather call StartCoroutine and provide it this instance.
/// 
/// Inspect using IEnumeratorInspector that comes with Unity's unit testing framework
/// 
/// Example usage:
/// var sequence = new TweenSequence(MoveAndScaleLabel(), MoveBall());
/// StartCoroutine(sequence);
/// </summary>
public class TweenSequence : IEnumerator
{
    protected int sequenceIndex_ = 0;
    protected List<IEnumerator> sequence_ = new List<IEnumerator>();
    protected IEnumerator current_;

    public TweenSequence(params IEnumerator[] list)
    {
        Add(list);
    }

    public object Current { get { return current_ != null ? current_.Current : null; } }

    public bool MoveNext()
    {
        //If we are out of tweens...
        if (sequenceIndex_ >= sequence_.Count)
        {
            return false;
        }

        //Otherwise move next on current tween
        bool tweenDone = sequence_[sequenceIndex_].MoveNext();
        current_ = tweenDone ? sequence_[sequenceIndex_] : null;

        //Check for rollover
        if (!tweenDone)
            sequenceIndex_++;

        return true;
    }

    public void Reset()
    {
        sequenceIndex_ = 0;
        foreach (IEnumerator element in sequence_)
        {
            element.Reset();
        }
    }

    /// <summary>
    /// This enables us to chain method calls together, fluent interface pattern
    /// </summary>
    /// <param name="list"></param>
    /// <returns></returns>
    public TweenSequence Add(params IEnumerator[] list)
    {
        sequence_.AddRange(list);
        return this;
    }
}
