/*
 * Converts the current UTC time to whole Unix seconds and tests whether at least one full day has
 * passed since a stored timestamp.
 */
using System;
using UnityEngine;

public class DateTimeUtil
{
    static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    static readonly int DayInSeconds = 60 * 60 * 24;

    public static long GetCurrentUnixTimestampSeconds()
    {
        return (long)(DateTime.UtcNow - UnixEpoch).TotalSeconds;
    }

    public static bool IsPassOneDayFromDate(long date)
    {
        long passedSecondsFromDate = GetCurrentUnixTimestampSeconds() - date;
        // Integer division rounds down, so 86399 elapsed seconds still counts as zero days.
        long passedDaysFromDate = passedSecondsFromDate / DayInSeconds;
        return passedDaysFromDate >= 1;
    }
}
