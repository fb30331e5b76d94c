/*
 * Countdown for the ranked queue built on TimedBehavior. Setting Seconds schedules the timer, and
 * each update copies the remaining time into the lobby service. Finishing raises
 * OnRankedQueueTimerZero.
 */
using System.Collections;
using System;
using UnityEngine;

public class RankedQueueTimerController : TimedBehavior {
    /// <summary>
    /// Starts with an empty delegate so raising it with no subscribers does not throw.
    /// </summary>
    public event Action OnRankedQueueTimerZero = delegate { };

    public void RaiseOnRankedQueueTimerZero()
    {
        OnRankedQueueTimerZero();
    }

    public float Seconds
    {
        get
        {
            return this.TimeRemaining;
        }
        set
        {
            this.ScheduleFor(value);
        }
    }

    IEnumerator Start()
    {
        yield return new WaitForServiceInitialization();
        UnityEngine.Debug.Log("Initializing Ranked Queue Timer Controller.");
    }

    protected override void OnTimerUpdated(float timeRemaining)
    {
        GlobalServiceLocator.LobbyService.RankedQueueTimeRemaining = timeRemaining;
    }

    protected override void OnTimerFinished()
    {
        RaiseOnRankedQueueTimerZero();
    }

    void OnDestroy()
    {
    }
}
