/*
 * Reads month names from a culture and can title-case them with the culture's TextInfo rules.
 */
using System.Globalization;

namespace LORDATRA.NetExtension.Helpers;

public class MonthNames(CultureInfo cultureInfo, bool isTitleCase)
{
    /// <summary>
    /// Title casing follows the culture, so "january" becomes "January" when isTitleCase is true.
    /// </summary>
    private string Prepare(string value) 
        => isTitleCase 
            ? cultureInfo.TextInfo.ToTitleCase(value) 
            : value;

    /// <summary>
    /// GetMonthName is 1-based: 1 is January and 12 is December. A thirteenth month, which some
    /// calendars have, is not exposed.
    /// </summary>
    public string January => Prepare(cultureInfo.DateTimeFormat.GetMonthName(1));

    public string February => Prepare(cultureInfo.DateTimeFormat.GetMonthName(2));

    public string March => Prepare(cultureInfo.DateTimeFormat.GetMonthName(3));

    public string April => Prepare(cultureInfo.DateTimeFormat.GetMonthName(4));

    public string May => Prepare(cultureInfo.DateTimeFormat.GetMonthName(5));

    public string June => Prepare(cultureInfo.DateTimeFormat.GetMonthName(6));

    public string July => Prepare(cultureInfo.DateTimeFormat.GetMonthName(7));

    public string August => Prepare(cultureInfo.DateTimeFormat.GetMonthName(8));

    public string September => Prepare(cultureInfo.DateTimeFormat.GetMonthName(9));

    public string October => Prepare(cultureInfo.DateTimeFormat.GetMonthName(10));

    public string November => Prepare(cultureInfo.DateTimeFormat.GetMonthName(11));

    /// <summary>
    /// These are the standalone names from GetMonthName, not the genitive forms that some cultures
    /// use inside a date.
    /// </summary>
    public string December => Prepare(cultureInfo.DateTimeFormat.GetMonthName(12));
}
