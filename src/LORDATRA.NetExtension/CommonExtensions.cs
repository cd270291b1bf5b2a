/*
 * Extension helpers for IComparable range tests and typed cloning. The range tests use CompareTo
 * only, and the AnyOrder variants first put the two bounds in order, then reuse the plain tests.
 * CloneTyped null-checks through ArgumentValidation before cloning.
 */
namespace LORDATRA.NetExtension;
using JetBrains.Annotations;
using Misc;
using System;

[PublicAPI]
public static class CommonExtensions {
    public static bool IsBetweenInclusive<T>(this T value, T min, T max) where T : IComparable => min.CompareTo(value) <= 0 && value.CompareTo(max) <= 0;

    /// <summary>
    /// Example: 5 with bounds 10 and 1 finds 10 &gt; 1, swaps the bounds and tests 1 &lt;= 5 &lt;=
    /// 10, which gives true.
    /// </summary>
    public static bool IsBetweenInclusiveAnyOrder<T>(this T value, T v1, T v2) where T : IComparable => v1.CompareTo(v2) <= 0 ? value.IsBetweenInclusive(v1, v2) : value.IsBetweenInclusive(v2, v1);

    public static bool IsBetweenExclusive<T>(this T value, T min, T max) where T : IComparable => min.CompareTo(value) < 0 && value.CompareTo(max) < 0;

    public static bool IsBetweenExclusiveAnyOrder<T>(this T value, T v1, T v2) where T : IComparable => v1.CompareTo(v2) <= 0 ? value.IsBetweenExclusive(v1, v2) : value.IsBetweenExclusive(v2, v1);

    [ContractAnnotation("null=>halt")]
    public static T CloneTyped<T>(this T unit) where T : ICloneable {
        ArgumentValidation.NotNull(unit, nameof(unit));
        return (T)unit.Clone().GetValueOrThrow();
    }
}
