/*
 * Checks the string, path, file, hash and numeric helpers with fixed inputs and exact expected
 * outputs. Files are written only under a fresh temporary folder that is deleted afterwards. The
 * number tests pin rounding direction, NaN handling, tolerance comparisons and culture-independent
 * formatting.
 */
using System.Globalization;
using System.Text;
using LORDATRA.NetExtension.Helpers;
using Xunit;

namespace LORDATRA.NetExtension.Tests;

public class StringsNumbersAndHashesTests
{
    [Fact]
    public void StringsPathsAndFiles()
    {
        Assert.Equal("ab", "abc".Truncate(2));
        Assert.True("".IsNullOrEmpty());
        Assert.Null("".EmptyToNull());
        Assert.Equal("a_b_c", "a.b,c".ReplaceAll(new[] { '.', ',' }, '_'));
        Assert.Equal("x-y-z", "x::y;z".ReplaceAll(new[] { "::", ";" }, "-"));
        Assert.True(StringExtensions.Contains("Hello", "hELL", StringComparison.OrdinalIgnoreCase));
        // The comparison starts at offset 2, so "llo" is matched against "LL" with case ignored.
        Assert.True("Hello".StartsWith("LL", 2, StringComparison.OrdinalIgnoreCase));
        Assert.Equal("Hello World", "HelloWorld".InsertWhiteSpacesBetweenWords());
        // The empty line between the two "\r\n" breaks is dropped.
        Assert.Equal(new[] { "a", "b" }, "a\r\n\r\nb".SplitByLines());
        Assert.Equal("a_b", PathHelper.ConvertToValidFileName("a/b"));

        // The "N" format gives a GUID without dashes, so each run gets its own folder; the finally
        // block removes it recursively even when an assertion fails.
        var root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        try
        {
            // Only the folder that contains the file is checked afterwards.
            FileHelper.EnsureFileDirectoryExists(Path.Combine(root, "sub", "f.txt"));
            Assert.True(Directory.Exists(Path.Combine(root, "sub")));
        }
        finally
        {
            Directory.Delete(root, true);
        }
    }

    [Fact]
    public void Strings_EdgeCases()
    {
        Assert.Null(((string)null).Truncate(2));
        Assert.Equal("ab", "ab".Truncate(5));
        Assert.False(StringExtensions.Contains(null, "a", StringComparison.Ordinal));
        // Only "c" remains from offset 2, which is too short to match "cd".
        Assert.False("abc".StartsWith("cd", 2, StringComparison.Ordinal));
        Assert.Equal("abc", "abc".ReplaceAll((char[])null, '_'));
        // A run of capitals followed by a word is left unsplit, while "myHTML" gets a space before
        // the run.
        Assert.Equal("HTMLParser", "HTMLParser".InsertWhiteSpacesBetweenWords());
        Assert.Equal("my HTML", "myHTML".InsertWhiteSpacesBetweenWords());
        // A bare "\n" is not treated as a line break.
        Assert.Equal(new[] { "a\nb" }, "a\nb".SplitByLines());
    }

    [Fact]
    public void HashesAndIds()
    {
        // MD5("abc") = 900150983cd24fb0d6963f7d28e17f72, in base64 "kAFQmDzST7DWlj99KOF/cg=="
        Assert.Equal("kAFQmDzST7DWlj99KOF_cg", MD5Helper.GetHashAsBase64String(Encoding.ASCII.GetBytes("abc")));
        // The string overload hashes the same bytes as Encoding.Unicode, which is UTF-16.
        Assert.Equal(MD5Helper.GetHashAsBase64String(Encoding.Unicode.GetBytes("abc")), MD5Helper.GetHashAsBase64String("abc"));

        var guid = new Guid(Enumerable.Repeat((byte)0xFF, 16).ToArray());
        // Sixteen 0xFF bytes make 128 one bits: 21 base64 characters carry 126 of them as '/', and
        // the last two bits with zero padding give 'w'. The trailing "==" is dropped, and '/'
        // becomes '_' by default.
        Assert.Equal(new string('_', 21) + "w", guid.ToBase64String());
        Assert.Equal(new string('/', 21) + "w", guid.ToBase64String(replaceSpecialSymbols: false));
    }

    [Fact]
    public void Numbers()
    {
        Assert.Equal(1.0, double.NaN.MinWithNaN(1.0));
        Assert.Equal(2.0, 1.0.MaxWithNaN(2.0));
        Assert.Equal(3, 2.5.MathRoundToInt());
        // 2.4 goes to the nearest multiple of 0.5, which is 2.5.
        Assert.Equal(2.5, 2.4.MathRoundByBasis(0.5));
        // Truncation goes toward zero, so -2.9 gives -2.
        Assert.Equal(-2, (-2.9).TruncateToInt());
        Assert.True(3.0.IsIntegral());
        // Normalize drops the trailing zero of 1.50, leaving one decimal place.
        Assert.Equal(1, 1.50m.Normalize().GetDecimalPlaces());
        Assert.Equal("1.25", 1.25.ToStringWithFixedPoint(CultureInfo.InvariantCulture));
        Assert.Equal(0.25, 1.DivideBy(4));

        Assert.Equal(1, MathHelper.Min(1, 2));
        Assert.Equal(2, MathHelper.Max(1, 2));
        Assert.Equal(3, MathHelper.MinIgnoreNull(null, (int?)3));
        Assert.Equal(2, MathHelper.MaxIgnoreNull((int?)2, null));

        // The points lie on y = 2x + 1, so a is the slope 2 and b the intercept 1, checked to 12
        // decimal places.
        MathHelper.LinearRegression(new[] { 0.0, 1, 2, 3 }, new[] { 1.0, 3, 5, 7 }, out var a, out var b);
        Assert.Equal(2.0, a, 12);
        Assert.Equal(1.0, b, 12);
    }

    [Fact]
    public void Rounding_IsAwayFromZeroForEveryType()
    {
        Assert.Equal(-3, (-2.5).MathRoundToInt());
        Assert.Equal(3, 2.5f.MathRoundToInt());
        Assert.Equal(3, 2.5m.MathRoundToInt());
        Assert.Equal(-4.0, (-3.5).MathRound());
        // 1.25 is exact in binary, so rounding it away from zero gives 1.3.
        Assert.Equal(1.3, 1.25.MathRound(1));
        Assert.Equal(3m, 2.5m.MathRound());
        Assert.Equal(2.35m, 2.345m.MathRound(2));
    }

    [Fact]
    public void FloatingPointChecks()
    {
        Assert.Equal(double.NaN, double.NaN.MaxWithNaN(double.NaN));
        Assert.Equal(1.0, 1.0.MinWithNaN(double.NaN));
        Assert.False(2.5.IsIntegral());
        Assert.True(1.0.IsFloatingPointEqual(1.05, 0.1));
        Assert.False(1.0.IsFloatingPointEqual(1.0000001));
        Assert.True((0.1 + 0.2).IsFloatingPointEqual(0.3));
        Assert.True((0.1 + 0.2 - 0.3).IsFloatingPointZero());
        Assert.Equal(0, (0.1 + 0.2).FloatingPointCompare(0.3));
        Assert.True(double.NaN.IsEqualIncludingNaN(double.NaN));
        Assert.False(double.NaN.IsEqualIncludingNaN(1.0));
        Assert.Equal(-1, 1.0.FloatingPointCompare(2.0));
        Assert.Equal(0, 1.0.FloatingPointCompare(1.0));
        Assert.True(double.MaxValue.IsExceptional());
        Assert.True(float.NegativeInfinity.IsExceptional());
        Assert.False(1.0.IsExceptional());
        Assert.True(double.NegativeInfinity.IsNegativeInfinity());
        Assert.False(double.NegativeInfinity.IsPositiveInfinity());
    }

    [Fact]
    public void DivideBy_ZeroNominatorGivesZeroAndZeroDenominatorTheDefault()
    {
        // A zero numerator gives 0 even over a zero denominator; any other value over zero gives
        // the supplied default, -1.
        Assert.Equal(0, 0.DivideBy(0, -1));
        Assert.Equal(-1, 1.DivideBy(0, -1));
        Assert.Equal(0, 0.0.DivideBy(0.0, -1));
        Assert.Equal(-1, 1.0.DivideBy(0.0, -1));
        Assert.Equal(0.5, 1.0.DivideBy(2.0));
    }

    [Fact]
    public void Formatting_KeepsFixedPointForLargeAndSmallNumbers()
    {
        // Large values are written with all their digits and no exponent.
        Assert.Equal("100000000000000000000", 1e20.ToStringWithFixedPoint(CultureInfo.InvariantCulture));
        Assert.Equal("0", 0.0.ToStringWithFixedPoint(CultureInfo.InvariantCulture));
        Assert.Equal("0.5", 0.5.ToStringWithFixedPoint(CultureInfo.InvariantCulture));
        // This overload formats with the current culture, so its decimal separator is replaced
        // with '.' before comparing.
        Assert.Equal("0.001", 0.001.ToStringWithFixedPoint(3).Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, "."));
        Assert.Equal("0", 0.0001.ToStringWithFixedPoint(3));
        // Without Normalize, the decimal keeps its scale of 3.
        Assert.Equal(3, 1.000m.GetDecimalPlaces());
    }
}
