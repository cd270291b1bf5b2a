/*
 * Small DateTime extensions that convert to Unix seconds, apply a caller-supplied converter and
 * take the time of day.
 */
using System;

using JetBrains.Annotations;

namespace LORDATRA.NetExtension.Extensions;

/// <summary>
/// Extension methods for DateTime
/// </summary>
[PublicAPI]
public static class DateTimeExtensions
{
    public static long ToUnixTimeSeconds(this DateTime dateTime)
    {
        // Only Local values keep their offset. An Unspecified value is treated as UTC, so its
        // clock time is not shifted.
        return new DateTimeOffset(dateTime.Kind == DateTimeKind.Local ? dateTime : DateTime.SpecifyKind(dateTime, DateTimeKind.Utc)).ToUnixTimeSeconds();
    }

    public static T Convert<T>(this DateTime dateTime, Func<DateTime, T> func) => func(dateTime);
    
    public static TimeOnly GetTimeOnly(this DateTime dateTime) => TimeOnly.FromDateTime(dateTime);
}
