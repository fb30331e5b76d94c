/*
 * Logs Unity lifecycle events: enable, disable, and a Start coroutine that logs, waits ten
 * seconds, then logs again.
 */
using System.Collections;
using UnityEngine;

public class TestStartDisableScript : MonoBehaviour
{
    IEnumerator Start()
    {
        Debug.Log("Start, yielding");
        yield return new WaitForSeconds(10);
        Debug.Log("Resuming");
    }

    void Update()
    {
    }

    void OnEnable()
    {
        Debug.Log("Enabled");
    }

    void OnDisable()
    {
        Debug.Log("Disable");
    }
}
