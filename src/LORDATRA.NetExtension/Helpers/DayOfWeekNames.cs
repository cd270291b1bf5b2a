/*
 * Reads weekday names from a culture and can title-case them.
 */
using System;
using System.Globalization;

namespace LORDATRA.NetExtension.Helpers;

public class DayOfWeekNames(CultureInfo cultureInfo, bool isTitleCase)
{
    /// <summary>
    /// Uses the culture's TextInfo rules, so with isTitleCase true a name such as "monday" becomes
    /// "Monday". With false, the culture's own form is returned.
    /// </summary>
    private string Prepare(string value) => 
        isTitleCase 
            ? cultureInfo.TextInfo.ToTitleCase(value) 
            : value;

    /// <summary>
    /// Each property reads the culture again on every access, and no result is cached.
    /// </summary>
    public string Monday => Prepare(cultureInfo.DateTimeFormat.GetDayName(DayOfWeek.Monday));

    public string Tuesday => Prepare(cultureInfo.DateTimeFormat.GetDayName(DayOfWeek.Tuesday));

    public string Wednesday => Prepare(cultureInfo.DateTimeFormat.GetDayName(DayOfWeek.Wednesday));

    public string Thursday => Prepare(cultureInfo.DateTimeFormat.GetDayName(DayOfWeek.Thursday));

    public string Friday => Prepare(cultureInfo.DateTimeFormat.GetDayName(DayOfWeek.Friday));

    public string Saturday => Prepare(cultureInfo.DateTimeFormat.GetDayName(DayOfWeek.Saturday));

    public string Sunday => Prepare(cultureInfo.DateTimeFormat.GetDayName(DayOfWeek.Sunday));
}
