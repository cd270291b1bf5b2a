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

    public static T? MinIgnoreNull<T>(T? t1, T? t2) where T : struct, IComparable => t1 == null ? t2 : (t2 == null ? t1 : Min(t1.Value, t2.Value));

    /// <summary>
    /// Returns high value
    /// </summary>
    /// <typeparam name="T">Type of values</typeparam>
    /// <param name="t1">The first value</param>
    /// <param name="t2">The second value</param>
    /// <returns>The highest of both values</returns>
    public static T Max<T>(T t1, T t2) where T : IComparable => t1.CompareTo(t2) > 0 ? t1 : t2;

    public static T? MaxIgnoreNull<T>(T? t1, T? t2) where T : struct, IComparable => t1 == null ? t2 : (t2 == null ? t1 : Max(t1.Value, t2.Value));

    /// <summary>
    /// Linear regression https://ru.wikipedia.org/wiki/Линейная_регрессия
    /// </summary>
    public static void LinearRegression(IReadOnlyList<double> xValues, IReadOnlyList<double> yValues, out double a, out double b)
    {
        int n = xValues.Count;
        double sumOfXSquares = 0, comp1 = 0, comp2 = 0, comp4 = 0;

        for (int i = 0; i < xValues.Count; ++i)
        {
            double x = xValues[i];
            double y = yValues[i];

            sumOfXSquares += x * y;
            comp1 += x;
            comp2 += y;
            comp4 += Math.Pow(x, 2);
        }

        a = (n * sumOfXSquares - comp1 * comp2) / (n * comp4 - Math.Pow(comp1, 2));
        b = (comp2 - (a * comp1)) / n;
    }
}
