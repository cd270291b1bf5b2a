/*
 * Extension helpers for double, float and decimal: NaN-tolerant min and max, rounding with
 * midpoints away from zero, tolerant comparisons, decimal scale handling, fixed-point formatting
 * and guarded division. The tolerant checks share the 1e-10 epsilon, and IsIntegral and DivideBy
 * reuse IsFloatingPointZero. Every method is a pure static function with no shared state.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;

namespace LORDATRA.NetExtension
{
    [PublicAPI]
    public static class NumericExtensions
    {
        #region MIN / MAX

        /// <summary>
        /// Returns the minimum of the two numbers, but treats NaN values as default.
        /// </summary>
        public static double MinWithNaN(this double me, double other)
        {
            // NaN acts as a missing value: 3.0.MinWithNaN(NaN) gives 3 and NaN.MinWithNaN(5) gives
            // 5, whereas Math.Min would return NaN.
            if (other.IsNaN())
                return me; // even if me is NaN
            if (me.IsNaN())
                return other;

            return Math.Min(me, other);
        }

        /// <summary>
        /// Returns the maximum of the two numbers, but treats NaN values as default.
        /// </summary>
        public static double MaxWithNaN(this double me, double other)
        {
            if (other.IsNaN())
                return me; // even if me is NaN
            if (me.IsNaN())
                return other;

            return Math.Max(me, other);
        }

        #endregion

        #region Rounding

        /// <summary>
        /// Rounds the value to the basis
        /// </summary>
        public static double MathRoundByBasis(this double value, double basis)
        {
            // Scales to units of basis, rounds, and scales back: 7.3 with basis 0.5 gives 14.6,
            // which rounds to 15, and then 7.5.
            return (value / basis).MathRound() * basis;
        }

        public static int MathRoundToInt(this float d)
        {
            // AwayFromZero rounds halves outward, so 2.5 gives 3 and -2.5 gives -3, while the
            // default banker's rounding would give 2 and -2.
            return (int)Math.Round(d, MidpointRounding.AwayFromZero);
        }

        public static int MathRoundToInt(this double d)
        {
            return (int)Math.Round(d, MidpointRounding.AwayFromZero);
        }

        public static int MathRoundToInt(this decimal d)
        {
            return (int)Math.Round(d, MidpointRounding.AwayFromZero);
        }

        public static double MathRound(this double d)
        {
            return Math.Round(d, MidpointRounding.AwayFromZero);
        }

        public static double MathRound(this double d, int decimals)
        {
            return Math.Round(d, decimals, MidpointRounding.AwayFromZero);
        }

        public static decimal MathRound(this decimal d)
        {
            return Math.Round(d, MidpointRounding.AwayFromZero);
        }

        public static decimal MathRound(this decimal d, int decimals)
        {
            return Math.Round(d, decimals, MidpointRounding.AwayFromZero);
        }

        public static int TruncateToInt(this double d)
        {
            // Truncate drops the fraction toward zero: -2.7 gives -2, while Math.Floor would give
            // -3.
            return (int)Math.Truncate(d);
        }

        #endregion

        #region Checks

        /// <summary>
        /// The tolerance of the floating-point checks: differences up to it are rounding errors.
        /// </summary>
        private const double FloatingPointEpsilon = 1e-10;

        public static bool IsIntegral(this double d)
        {
            // The remainder keeps the sign of d, so Abs is taken before the tolerant zero test;
            // 3.00000000001 counts as integral.
            return (Math.Abs(d % 1)).IsFloatingPointZero();
        }

        public static bool IsFloatingPointEqual(this double me, double aOther, double aEpsilon = FloatingPointEpsilon)
        {
            // The exact check comes first so that equal infinities match, because their difference
            // is NaN and would fail the epsilon test.
            if (aOther == me)
                return true;

            return Math.Abs(me - aOther) <= aEpsilon;
        }

        public static bool IsFloatingPointZero(this double me)
        {
            if (me == 0d)
                return true;

            return Math.Abs(me) <= FloatingPointEpsilon;
        }

        public static int FloatingPointCompare(this double double1, double double2)
        {
            double difference = double1 - double2;
            // A difference within the epsilon counts as equal; otherwise the sign decides, and a
            // NaN difference fails both tests and yields -1.
            if (Math.Abs(difference) <= FloatingPointEpsilon)
                return 0;

            return difference > 0 ? 1 : -1;
        }

        public static bool IsNaN(this double d)
        {
            return double.IsNaN(d);
        }

        public static bool IsNaN(this float d)
        {
            return float.IsNaN(d);
        }

        public static bool IsEqualIncludingNaN(this double d, double x)
        {
            // IEEE comparison makes NaN == NaN false, so two NaNs are matched explicitly.
            if (d.IsNaN() && x.IsNaN())
                return true;
            return d == x;
        }

        public static bool IsExceptional(this double d)
        {
            // == is evaluated before |, so the result is true when d is NaN, either infinity, or
            // either extreme finite value.
            return (d.IsNaN() || d.IsInfinity() | d == double.MaxValue || d == double.MinValue);
        }

        public static bool IsExceptional(this float d)
        {
            return (d.IsNaN() || d.IsInfinity() | d == float.MaxValue || d == float.MinValue);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsInfinity(this double d)
        {
            return double.IsInfinity(d);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsInfinity(this float d)
        {
            return float.IsInfinity(d);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsPositiveInfinity(this double d)
        {
            return double.IsPositiveInfinity(d);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsNegativeInfinity(this double d)
        {
            return double.IsNegativeInfinity(d);
        }

        public static decimal Normalize(this decimal d)
        {
            // Dividing by one written with 28 zero decimals gives the smallest scale that still
            // holds the value, so 2.500m becomes 2.5m.
            return d / 1.0000000000000000000000000000M;
        }

        public static int GetDecimalPlaces(this decimal d)
        {
            // Element 3 of GetBits holds flags whose bits 16 to 23 store the scale; the shift
            // binds tighter than &, so 1.50m gives 2.
            return decimal.GetBits(d)[3] >> 16 & 0x000000FF;
        }

        #endregion

        #region Formatting

        public static string ToStringWithFixedPoint(this double d, IFormatProvider? formatProvider, int maxPrecision = 15)
        {
            // The custom format is '0.' followed by maxPrecision '#' signs, which never uses
            // exponent notation and omits trailing zeros, so by default 1e-5 prints as 0.00001.
            return d.ToString("0." + new string('#', maxPrecision), formatProvider);
        }

        public static string ToStringWithFixedPoint(this double d, int maxPrecision = 15)
        {
            return d.ToString("0." + new string('#', maxPrecision));
        }

        #endregion

        public static double DivideBy(this int nominator, int denominator, double defaultValue = 0)
        {
            // The zero-numerator check comes first, so 0 divided by 0 returns 0 rather than
            // defaultValue.
            if (nominator == 0)
                return 0;
            if (denominator == 0)
                return defaultValue;

            // Multiplying by 1.0 forces floating-point division: 7 over 2 gives 3.5, not the
            // integer 3.
            return 1.0 * nominator / denominator;
        }

        public static double DivideBy(this double nominator, double denominator, double defaultValue = 0)
        {
            // Both operands go through the tolerant zero check, so a denominator of 1e-11 returns
            // defaultValue instead of a huge quotient.
            if (nominator.IsFloatingPointZero())
                return 0;
            if (denominator.IsFloatingPointZero())
                return defaultValue;

            return 1.0 * nominator / denominator;
        }
    }
}
