/*
 * Counts down to a deadline for a UI element: ScheduleFor or ScheduleAt sets the end time and
 * remaining seconds, Update subtracts frame time and raises the update and finish hooks, and
 * OnEnable recomputes the remainder from the wall clock after the object was inactive.
 */
using System;
using UnityEngine;

/// <summary>
/// Base class that tracks a parameter indicating a time remaining
/// for a feature of the game.
/// </summary>
public class TimedBehavior : UIController
{
	public bool IsRunning;

    public float TimeRemaining
    {
        get { return timeRemaining_; }
    }

    public void ScheduleFor(float seconds)
    {
        timeRemaining_ = seconds;
		totalTime = timeRemaining_;
        endTime_ = DateTime.Now.Add(TimeSpan.FromSeconds(seconds));
		IsRunning = true;
    }

	public void ScheduleAt(DateTime time)
	{
		endTime_ = time;
		TimeSpan durationLeft = endTime_.Subtract(DateTime.Now);
		// A time already in the past gives a negative value, which Update never counts down since
		// it needs a positive remainder, so keep the smallest positive value to finish on the next frame.
		timeRemaining_ = Mathf.Max((float)durationLeft.TotalSeconds, float.Epsilon);
		totalTime = timeRemaining_;
		IsRunning = true;
	}

	/// <summary>
	/// Seconds past the deadline, as a negative number, within which OnEnable still raises
	/// OnTimerRecentlyFinished: with -1, a remainder of -0.4 raises both hooks, and -5 raises only
	/// OnTimerFinished.
	/// </summary>
	public float recentWindow = (-1.0f);

    private DateTime endTime_;
    protected float totalTime;
    private float timeRemaining_;

    protected virtual void OnTimerRecentlyFinished()
    {
    }

    protected virtual void OnTimerFinished()
    {
    }

    protected virtual void OnTimerUpdated(float timeRemaining)
    {
    }

    private void OnEnable()
    {
        // Need to get the remaining time again from endTime_ when we get re-activated
        if (!IsRunning)
        {
            return;
        }
        TimeSpan durationLeft = endTime_.Subtract(DateTime.Now);
        timeRemaining_ = (float)durationLeft.TotalSeconds;
        if (timeRemaining_ <= 0.0f)
        {
            if (timeRemaining_ > recentWindow)
            {
                OnTimerRecentlyFinished();
            }
            OnTimerFinished();
            timeRemaining_ = 0.0f;
        }
    }

    void Update()
    {
		if (IsRunning && timeRemaining_ > 0.0f) 
        {
            timeRemaining_ -= Time.deltaTime;
            // Clamping makes the last OnTimerUpdated report 0 and stops later frames from
            // re-entering, so the finish hooks run once.
            if (timeRemaining_ <= 0.0f)
            {
                timeRemaining_ = 0.0f;
            }
            OnTimerUpdated(timeRemaining_);

            if (timeRemaining_ <= 0.0f)
            {
                OnTimerRecentlyFinished();
                OnTimerFinished();
            }
        }
    }
}
