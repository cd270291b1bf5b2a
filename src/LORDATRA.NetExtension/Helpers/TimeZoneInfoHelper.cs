/*
 * Supplies three time zones, each looked up on first use by its IANA id on Linux and its Windows
 * id elsewhere.
 */
using System;
using System.Runtime.InteropServices;

namespace LORDATRA.NetExtension.Helpers;

public static class TimeZoneInfoHelper
{
    private static readonly bool IsUnix = RuntimeInformation.IsOSPlatform(OSPlatform.Linux);

    /// <summary>
    /// Each cache fills on its first read through ??=. A failed lookup throws and caches nothing,
    /// so the next read tries again.
    /// </summary>
    private static TimeZoneInfo? _russianStandardTime;
    private static TimeZoneInfo? _centralStandardTime;
    private static TimeZoneInfo? _easternStandardTime;

    public static TimeZoneInfo RussianStandardTime => _russianStandardTime ??=
        TimeZoneInfo.FindSystemTimeZoneById(IsUnix ? "Europe/Moscow" : "Russian Standard Time");

    public static TimeZoneInfo CentralStandardTime => _centralStandardTime ??=
        TimeZoneInfo.FindSystemTimeZoneById(IsUnix ? "America/Chicago" : "Central Standard Time");

    public static TimeZoneInfo EasternStandardTime => _easternStandardTime ??=
        TimeZoneInfo.FindSystemTimeZoneById(IsUnix ? "America/New_York" : "Eastern Standard Time");
}
