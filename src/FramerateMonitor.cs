/*
 * Adds up the time spent in frames below MinimumFramerate, and any faster frame resets that total
 * to zero. Once slow frames have run for more than MaximumDurationInSeconds in a row, it calls
 * Trigger once and starts counting again.
 */
using UnityEngine;


public class FramerateMonitor : BugReportingMonitor
{
    private float duration;
    public float MaximumDurationInSeconds = 10f;
    public float MinimumFramerate = 15f;


    private void Update()
    {
        var deltaTime = Time.deltaTime;
        var fps = 1f / deltaTime;

        if (fps < MinimumFramerate)
            duration += deltaTime;
        else
            duration = 0f;

        if (duration > MaximumDurationInSeconds)
        {
            duration = 0f;
            Trigger();
        }
    }
}
