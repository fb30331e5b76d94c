/*
 * Converts second counts to display strings and reads the current Unix time in milliseconds.
 * ConvertToHMS and its overloads split a count into hours, minutes and seconds, with no day unit,
 * and join them with colons or h/m/s labels. ConvertToDHMSwLargestTwoElements counts down through
 * days, hours and minutes and shows only the two largest units, optionally with TextMesh Pro size
 * tags on the labels.
 */
using UnityEngine;
using System;

public static class TimeUtils
{
    public static readonly int SECONDS_IN_DAY = 86400;
    public static readonly int SECONDS_IN_HOUR = 3600;
    public static readonly int SECONDS_IN_MINUTE = 60;
    public static readonly int MINUTES_IN_HOUR = 60;
    public static readonly int HOURS_IN_DAY = 24;
    public static readonly int SECONDS_IN_23_HOURS = 82800;


	public static string ConvertToHMS(int seconds)
	{
		return ConvertToHMS(seconds, true);
	}

	public static string ConvertToHMS(int seconds, bool showAbbreviations)
	{
		return ConvertToHMS(seconds, showAbbreviations, false);
	}

    public static string ConvertToHMSWithZeros(int seconds)
    {
        return ConvertToHMS(seconds, false, true);
    }

	private static string ConvertToHMS(int seconds, bool showAbbreviations, bool showLeadingZeros)
	{
		// Hours are not capped at 24, so 90000 gives 25. For 3725 (1 h 2 m 5 s) the outputs are
		// "1h, 2m, 5s", "1:2:5" and, with zeros, "01:02:05".
		int s = seconds % SECONDS_IN_MINUTE;
		int m = (seconds % SECONDS_IN_HOUR) / SECONDS_IN_MINUTE;
		int h = seconds / SECONDS_IN_HOUR;

		string hoursStr = string.Empty;
		string minutesStr = string.Empty;
		string secondsStr = string.Empty;
		if (showAbbreviations)
		{
			if (showLeadingZeros)
			{
				hoursStr = h == 0 ? string.Empty : h.ToString("D2") + "h, ";
				// Minutes stay once hours are shown: 3605 gives "01h, 00m, 5s".
				minutesStr = (h == 0 && m == 0) ? string.Empty : m.ToString("D2") + "m, ";
				secondsStr = s + "s";
			}
			else
			{
				hoursStr = h == 0 ? string.Empty : h + "h, ";
				// A zero part is dropped even between the others: 3605 gives "1h, 5s".
				minutesStr = m == 0 ? string.Empty : m + "m, ";
				secondsStr = s + "s";
			}
		}
		else
		{
			if (showLeadingZeros)
			{
				hoursStr = h.ToString("D2") + ":";
				minutesStr = m.ToString("D2") + ":";
				secondsStr = s.ToString("D2").ToString();
			}
			else
			{
				hoursStr = h + ":";
				minutesStr = m + ":";
				secondsStr = s.ToString();
			}
		}

		string timeStr = hoursStr + minutesStr + secondsStr;

		return timeStr;
	}

    /// <summary>
    /// Takes the inputed quantity of seconds and returns string 
    /// representation with the largest two time components.
    /// 
    /// For example, if 950,000 seconds were passed the result would be
    /// 10d 23h. 86,400 sec in a day; 3,600 sec in an hour; 60 sec in a
    /// minute; 
    /// </summary>
    /// <param name="secondsRemaining">Seconds remaining.</param>
    public static string ConvertToDHMSwLargestTwoElements(int secondsRemaining, bool showAbbreviations = false, bool smallAbbreviations = true)
    {
        // A negative count makes the Convert.ToUInt32 call below throw an OverflowException.
        int remInt = secondsRemaining;
        uint days = 0, hours = 0, minutes = 0, seconds = 0;

        // The loops use >, so an exact multiple leaves a whole unit in the next smaller one; the
        // carries below correct that.
        while (remInt > SECONDS_IN_DAY)
        {
            days++;
            remInt -= SECONDS_IN_DAY;
        }

        while (remInt > SECONDS_IN_HOUR)
        {
            hours++;
            remInt -= SECONDS_IN_HOUR;
        }

        while (remInt > SECONDS_IN_MINUTE)
        {
            minutes++;
            remInt -= SECONDS_IN_MINUTE;
        }

        // store what's left as seconds
        seconds = Convert.ToUInt32(remInt);

        // In some cases this will occur from rounding
        if (seconds == SECONDS_IN_MINUTE)
        {
            // For 86400: 0 days, then 23 hours leaving 3600, then 59 minutes leaving 60. The
            // carries turn this into 1 day 0 hours, shown as "1:00" or "1d 0h".
            minutes++;
            seconds = 0;
        }
        if (minutes == MINUTES_IN_HOUR)
        {
            hours++;
            minutes = 0;
        }
        if (hours == HOURS_IN_DAY)
        {
            days++;
            hours = 0;
        }

        // convert to strings
        string dayStr = Convert.ToString(days);
        string hourStr = Convert.ToString(hours);
        string minuteStr = Convert.ToString(minutes);
        string secondStr = Convert.ToString(seconds);
        // days
        string ret;
        // The branch is chosen from the original count, not from the carried parts, and units
        // below the top two are never shown.
        if (secondsRemaining >= SECONDS_IN_DAY)
        {
            if (showAbbreviations)
            {
                ret = smallAbbreviations ? string.Format("{0}<size=60%><space=1em>d</size> {1}<size=60%><space=1em>h</size>", dayStr, hourStr) : string.Format("{0}d {1}h", dayStr, hourStr);
            }
            else
            {
                ret = string.Format("{0}:{1}", dayStr, hourStr.PadLeft(2, '0'));
            }
        }
        // hours
        else if (secondsRemaining >= SECONDS_IN_HOUR)
        {
            if (showAbbreviations)
            {
                ret = smallAbbreviations ? string.Format("{0}<size=60%><space=1em>h</size> {1}<size=60%><space=1em>m</size>", hourStr, minuteStr) : string.Format("{0}h {1}m", hourStr, minuteStr);
            }
            else
            {
                ret = string.Format("{0}:{1}", hourStr, minuteStr.PadLeft(2, '0'));
            }
        }
        // minutes
        else if (secondsRemaining >= SECONDS_IN_MINUTE)
        {
            if (showAbbreviations)
            {
                ret = smallAbbreviations ? string.Format("{0}<size=60%><space=1em>m</size> {1}<size=60%><space=1em>s</size>", minuteStr, secondStr) : string.Format("{0}m {1}s", minuteStr, secondStr);
            }
            else
            {
                ret = string.Format("{0}:{1}", minuteStr, secondStr.PadLeft(2, '0'));
            }
        }
        // seconds 
        else
        {
            // Under a minute only the seconds number is returned, with no label even when
            // showAbbreviations is set.
            ret = secondStr;
        }

        return ret;
    }

	public static double GetEpochElapsedTime()
	{
		// Milliseconds since the Unix epoch, as a double that can carry a fractional part.
		return DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalMilliseconds;
	}
}
