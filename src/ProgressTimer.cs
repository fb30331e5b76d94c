/*
 * Countdown bar: setting Seconds starts the countdown, and each update fills the Image by the
 * share of the time that is left, from full down to empty.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ProgressTimer : TimedBehavior
{
	Image image;

	public float Seconds
	{
		get { return TimeRemaining; }
		set
		{
			this.IsRunning = true;
			this.ScheduleFor(value);
			OnTimerUpdated(value);
		}
	}

	protected override void OnTimerFinished()
	{
		OnTimerUpdated(0f);
	}

	protected override void OnTimerUpdated(float timeRemaining)
	{
		if (image == null)
		{
			image = GetComponent<Image>();
		}

		if (image != null)
		{
			image.fillAmount = totalTime > 0f ? Mathf.Clamp01(timeRemaining / totalTime) : 0f;
		}
	}
}
