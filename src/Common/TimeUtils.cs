using System;

public static class TimeUtils
{
    public static long GetCurrentUTSeconds()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    public static long GetCurrentUTCMilliSeconds()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }

    /// <summary>
    /// The player's local date and time at that Unix second.
    /// </summary>
    public static DateTime ConvertUTCSecondToDateTime(long seconds)
    {
        return DateTimeOffset.FromUnixTimeSeconds(seconds).LocalDateTime;
    }

    /// <summary>
    /// Hours, minutes and seconds as "HH:MM:SS"; hours are not wrapped at a day.
    /// </summary>
    public static string GetRemainTimeString(long seconds)
    {
        return string.Format("{0:D2}:{1:D2}:{2:D2}", seconds / 3600, seconds % 3600 / 60, seconds % 60);
    }
}
