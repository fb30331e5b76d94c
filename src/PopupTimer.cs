/*
 * Turns the base timer's callbacks into two events: each tick forwards the seconds remaining, and
 * finishing sends a final update of 0 before the completion event. Setting Seconds marks the timer
 * running and schedules it for that many seconds.
 */
using System;

public class PopupTimer : TimedBehavior
{
	public event Action OnCountdownComplete = () => { return; };
	public event Action<float> OnTimerUpdate = (float a) => { return; };

	protected void RaiseOnCountdownComplete()
	{
		OnCountdownComplete();
	}

	protected void RaiseOnTimerUpdate(float timeRemaining)
	{
		OnTimerUpdate(timeRemaining);
	}

	/// <summary>
	/// Sets the seconds.
	/// </summary>
	/// <value>Seconds.</value>
	public float Seconds
	{
		get { return TimeRemaining; }
		set
		{
			IsRunning = true;
			ScheduleFor(value);
		}
	}

	private void Start()
	{
	
	}

	#region TIMERCALLBACKS
	protected override void OnTimerFinished()
	{
		OnTimerUpdated(0);
		RaiseOnCountdownComplete();
	}

	protected override void OnTimerUpdated(float timeRemaining)
	{
		RaiseOnTimerUpdate(timeRemaining);
	}
	#endregion
}
