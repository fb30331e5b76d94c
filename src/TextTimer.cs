/*
 * Countdown label: setting Seconds starts the timed behaviour, and each update writes the
 * remaining time, formatted by TimeUtils, into the TextMeshPro label.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TextMeshProUGUI))]
public class TextTimer : TimedBehavior
{
	public bool ShowAbbreviations, SmallAbbreviations;

	TextMeshProUGUI text;

	public float Seconds
	{
		get { return TimeRemaining; }
		set
		{
			this.IsRunning = true;
			this.ScheduleFor(value);
		}
	}

	void Start()
	{
		text = GetComponent<TextMeshProUGUI>();
	}

	protected override void OnTimerFinished()
	{
		OnTimerUpdated(0f);
	}

	protected override void OnTimerUpdated(float timeRemaining)
	{
		// Rounds up, so 2.1 seconds left shows as 3, and only the finish call shows 0.
		int seconds = Mathf.CeilToInt(timeRemaining);
		string dhms = TimeUtils.ConvertToDHMSwLargestTwoElements(seconds, ShowAbbreviations, SmallAbbreviations);
		if (text == null)
			text = GetComponent<TextMeshProUGUI>();
		// Rewrites the label only when the string changes.
		if (text.text != dhms)
		{
			text.SetText(dhms);
		}
	}
}
