using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Tween component that runs a list of tweens in parallel.  It behaves like a single Unity Coroutine.  
/// Use this to make Coroutines for the given game object, that is, do not instantiate this class and set this Coroutine to null,
/// but rather call StartCoroutine and provide it this instance.
/// Inspect using IEnumeratorInspector that comes with Unity's unit testing framework
/// Example usage:
/// var sequence = new ParallelTween(MoveAndScaleLabel(), MoveBall());
/// StartCoroutine(sequence);
/// </summary>

public class ParallelTween : IEnumerator
{
    private List<System.Collections.IEnumerator> list_;

    public ParallelTween(params IEnumerator[] items)
    {
        list_ = new List<IEnumerator>(items);
    }

    public object Current { get; set; }

    public bool MoveNext()
    {
        bool result = false;
        foreach (IEnumerator e in list_)
        {
            result = e.MoveNext() || result;
        }
        return result && (list_ != null && list_.Count > 0);
    }

    public void Reset()
    {
        foreach (IEnumerator e in list_)
        {
            e.Reset();
        }
    }
}
