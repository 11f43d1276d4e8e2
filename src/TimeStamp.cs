/*
 * Converts between the current UTC time and Unix timestamps, in seconds or milliseconds since
 * EPOCH. Now and MillisecondNow subtract EPOCH from DateTime.UtcNow and cast to long, which
 * truncates toward zero. TimestampToDateTime and MillisecondsToDateTime add the count back onto
 * EPOCH and return a UTC DateTime.
 */
using UnityEngine;
using System;

/// <summary>
/// This class is basically intended to be a singular source of information on timestamps for the game.
/// </summary>
public static class Timestamp
{
    /// <summary>
    /// The Unix epoch in UTC.
    /// </summary>
    public static readonly DateTime EPOCH = new DateTime ( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc );

    /// <summary>
    /// Gets the millisecond timestamp now.
    /// </summary>
    /// <value>The timestamp now.</value>
    public static long MillisecondNow
    {
        // Example: 1.5 seconds past the epoch gives 1500 here and 1 from Now, because the fraction
        // is dropped.
        get { return (long)( DateTime.UtcNow - EPOCH ).TotalMilliseconds; }
    }

    /// <summary>
    /// Converts from milliseconds to DateTime
    /// </summary>
    /// <param name="millis"></param>
    /// <returns></returns>
    public static DateTime MillisecondsToDateTime(long millis)
    {
        return EPOCH.AddMilliseconds(millis);
    }

    /// <summary>
    /// Gets the timestamp now.
    /// </summary>
    /// <value>The timestamp now.</value>
    public static long Now
    {
        get { return (long)( DateTime.UtcNow - EPOCH ).TotalSeconds; }
    }

    /// <summary>
    /// Converts seconds to DateTime
    /// </summary>
    /// <returns>The timestamp to date time.</returns>
    /// <param name="seconds">Seconds.</param>
    public static DateTime TimestampToDateTime(long seconds)
    {
        return EPOCH.AddSeconds(seconds);
    }
}
