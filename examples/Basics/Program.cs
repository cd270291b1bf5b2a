/*
 * Exercises the library's validation, string, number, sequence, enum-array, event and time-zone
 * helpers, printing each result to the console.
 */
using LORDATRA.NetExtension;
using LORDATRA.NetExtension.Helpers;
using LORDATRA.NetExtension.Misc;
using LORDATRA.NetExtension.Misc.Events;

// Argument validation: a failing check throws with its message.
try
{
    ArgumentValidation.NotEmptyString("", "name");
}
catch (ArgumentException e)
{
    Console.WriteLine($"NotEmptyString(\"\"): {e.Message}");
}

// Strings and numbers.
Console.WriteLine($"InsertWhiteSpacesBetweenWords: {"ProofsAndAlgorithms".InsertWhiteSpacesBetweenWords()}");
// 2.5 is an exact tie: banker's rounding prints 2, while rounding away from zero prints 3.
Console.WriteLine($"2.5.MathRoundToInt(): {2.5.MathRoundToInt()}");

// Sequences.
IReadOnlyList<int> sorted = new[] { 3, 5, 7, 9 };
Console.WriteLine($"IndexOfMax of 7, 3, 9, 5: {new[] { 7, 3, 9, 5 }.IndexOfMax()}");
// If a miss returns the complemented insertion point, ~ recovers it, so 6 gives 2.
Console.WriteLine($"BinarySearch(6) in 3, 5, 7, 9: ~{~sorted.BinarySearch(6)}");
// The comparer treats "a" and "A" as equal, so only one of them can remain.
var distinct = new[] { "a", "A", "b" }.Distinct((x, y) => string.Equals(x, y, StringComparison.OrdinalIgnoreCase));
Console.WriteLine($"Distinct ignoring case of a, A, b: {string.Join(", ", distinct)}");

// An array indexed by an enum.
var hours = new EnumeratedArray<DayOfWeek, int>(day => day is DayOfWeek.Saturday or DayOfWeek.Sunday ? 0 : 8);
// Five weekdays at 8 plus two weekend zeros give 40 when summed per day.
Console.WriteLine($"Working hours a week: {hours.Sum()}");

// Events.
var greeted = new Event<string>();
greeted.Add((sender, name) => Console.WriteLine($"Event raised with '{name}'"));
greeted.Raise(null, "world");

// Time zones.
var noonInMoscow = new DateTime(2024, 1, 15, 12, 0, 0);
// With Moscow at UTC+3 and Chicago at UTC-6 in January, noon in Moscow prints as 03:00.
var inChicago = TimeZoneInfoHelper.RussianStandardTime.ToAnotherDateTime(noonInMoscow, TimeZoneInfoHelper.CentralStandardTime);
Console.WriteLine($"Noon in Moscow is {inChicago:HH:mm} in Chicago");
