using System;
using System.Collections.Generic;

namespace LORDATRA.NetExtension.Helpers;

/// <summary>
/// Provides some additional methods for determining boundaries and intervals of variables
/// </summary>
public static class MathHelper
{
    /// <summary>
    /// Returns lower value
    /// </summary>
    /// <typeparam name="T">Type of values</typeparam>
    /// <param name="t1">The first value</param>
    /// <param name="t2">The second value</param>
    /// <returns>The lowest of both values</returns>
    public static T Min<T>(T t1, T t2) where T : IComparable => t1.CompareTo(t2) < 0 ? t1 : t2;

    /// <summary>
    /// Null means missing, not lowest: when one side is null the other is returned, and null comes
    /// back only when both are null.
    /// </summary>
    public static T? MinIgnoreNull<T>(T? t1, T? t2) where T : struct, IComparable => t1 == null ? t2 : (t2 == null ? t1 : Min(t1.Value, t2.Value));

    /// <summary>
    /// Returns high value
    /// </summary>
    /// <typeparam name="T">Type of values</typeparam>
    /// <param name="t1">The first value</param>
    /// <param name="t2">The second value</param>
    /// <returns>The highest of both values</returns>
    public static T Max<T>(T t1, T t2) where T : IComparable => t1.CompareTo(t2) > 0 ? t1 : t2;

    /// <summary>
    /// Same null handling as MinIgnoreNull: a single non-null value always wins.
    /// </summary>
    public static T? MaxIgnoreNull<T>(T? t1, T? t2) where T : struct, IComparable => t1 == null ? t2 : (t2 == null ? t1 : Max(t1.Value, t2.Value));

    /// <summary>
    /// Linear regression https://ru.wikipedia.org/wiki/Линейная_регрессия
    /// </summary>
    public static void LinearRegression(IReadOnlyList<double> xValues, IReadOnlyList<double> yValues, out double a, out double b)
    {
        // Least-squares fit of y = a*x + b. n comes from xValues, so yValues must have at least as
        // many items; extra y values are ignored.
        int n = xValues.Count;
        double sumOfXY = 0, sumOfX = 0, sumOfY = 0, sumOfXSquares = 0;

        for (int i = 0; i < xValues.Count; ++i)
        {
            double x = xValues[i];
            double y = yValues[i];

            sumOfXY += x * y;
            sumOfX += x;
            sumOfY += y;
            sumOfXSquares += Math.Pow(x, 2);
        }

        // Example: points (0,1), (1,3), (2,5) give a = (3*13 - 3*9) / (3*5 - 9) = 2. Empty input
        // or identical x values make the divisor zero, so the result is NaN or infinity rather
        // than an exception.
        a = (n * sumOfXY - sumOfX * sumOfY) / (n * sumOfXSquares - Math.Pow(sumOfX, 2));
        // With the example above, b = (9 - 2*3) / 3 = 1.
        b = (sumOfY - (a * sumOfX)) / n;
    }
}
