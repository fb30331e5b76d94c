/*
 * Gives an ActivityStatus a sort key: 1 for Offline, 0 for every other status.
 */
using UnityEngine;
using UnityEngine.UI;


public static class ActivityStatusExtensions
{
    public static int GetSortingValue(this ActivityStatus status)
    {
        if (status == ActivityStatus.Offline)
        {
            return 1;
        }

        return 0;
    }
}
