using LORDATRA.NetExtension.Misc;
using Xunit;

namespace LORDATRA.NetExtension.Tests;

/// <summary>A caller's IConvertibleTo&lt;decimal&gt;.</summary>
public sealed record Money(decimal Amount) : IConvertibleTo<decimal>
{
    public decimal ConvertedValue => Amount;
}

public class ValidationAndObjectTests
{
    /// <summary>Runs a call that must fail; checks the exception's exact type and, where given, the start of its message.</summary>
    internal static void AssertFails(Action call, Type exceptionType, string messageStart)
    {
        var e = Assert.Throws(exceptionType, call);
        if (messageStart != null)
        {
            Assert.StartsWith(messageStart, e.Message);
        }
    }

    [Fact]
    public void ArgumentValidation_PassesGoodArgumentsAndNamesTheBadOne()
    {
        string name = "x";
        Assert.Same(name, name.NotNull(nameof(name)));
        Assert.Equal(5, ArgumentValidation.NotNull((int?)5, "n"));
        ArgumentValidation.NotEmptyString("a", "s");
        ArgumentValidation.CheckExpectedType<string>("s", "arg");

        var e = Assert.Throws<ArgumentException>(() => ArgumentValidation.NotEmptyString("", "name"));
        Assert.Equal("name", e.ParamName);
        Assert.StartsWith("String is empty.", e.Message);
    }

    public static TheoryData<Action, Type, string> FailingChecks => new()
    {
        { () => ArgumentValidation.NotNull((string)null, "a"), typeof(ArgumentNullException), null },
        { () => ArgumentValidation.NotNull((int?)null, "a"), typeof(ArgumentNullException), null },
        { () => ArgumentValidation.NotNull((object)null, "a"), typeof(ArgumentNullException), null },
        { () => ArgumentValidation.NotEmptyString(null, "a"), typeof(ArgumentNullException), null },
        { () => ArgumentValidation.NotEmpty(Array.Empty<int>(), "a"), typeof(ArgumentException), "Collection is empty." },
        { () => ArgumentValidation.NotNegative(-1, "a"), typeof(ArgumentOutOfRangeException), "The number is negative." },
        { () => ArgumentValidation.NotNegative(-0.5, "a"), typeof(ArgumentOutOfRangeException), "The number is negative." },
        { () => ArgumentValidation.NotNegative(-1m, "a"), typeof(ArgumentOutOfRangeException), "The number is negative." },
        { () => ArgumentValidation.NotNegative(new Money(-1m), "a"), typeof(ArgumentOutOfRangeException), "The number is negative." },
        { () => ArgumentValidation.Positive(0d, "a"), typeof(ArgumentOutOfRangeException), "The number must be positive." },
        { () => ArgumentValidation.Positive(0m, "a"), typeof(ArgumentOutOfRangeException), "The number must be positive." },
        { () => ArgumentValidation.Positive(new Money(0m), "a"), typeof(ArgumentOutOfRangeException), "The number must be positive." },
        { () => ArgumentValidation.NotNaN(double.NaN, "a"), typeof(ArgumentOutOfRangeException), "The number is NaN." },
        { () => ArgumentValidation.NotInfinity(double.NegativeInfinity, "a"), typeof(ArgumentOutOfRangeException), "The number is infinity." },
        { () => ArgumentValidation.Equal(1, 2, "a"), typeof(ArgumentOutOfRangeException), "The value must be equal to 2." },
        { () => ArgumentValidation.GreaterOrEqual(1, 2, "a"), typeof(ArgumentOutOfRangeException), "The value must be greater or equal to 2" },
        { () => ArgumentValidation.InRange(11, 1, 10), typeof(ArgumentException), "Value 11 is out of range [1,10]" },
        { () => ArgumentValidation.CheckExpectedType<string>(5, "a"), typeof(ArgumentException), "The argument must be of type System.String, but it is of type System.Int32." },
    };

    [Theory]
    [MemberData(nameof(FailingChecks))]
    public void FailingCheck_ThrowsItsExceptionWithTheResourceMessage(Action check, Type exceptionType, string messageStart)
    {
        AssertFails(check, exceptionType, messageStart);
    }

    [Fact]
    public void ChecksPassAtTheirBounds()
    {
        Assert.Equal(0, ArgumentValidation.NotNegative(0, "a"));
        ArgumentValidation.NotNegative(new Money(0m), "a");
        ArgumentValidation.Positive(double.Epsilon, "a");
        ArgumentValidation.NotInfinity(double.MaxValue, "a");
        ArgumentValidation.GreaterOrEqual(2, 2, "a");
        ArgumentValidation.InRange(1, 1, 10);
        ArgumentValidation.InRange(10, 1, 10);
        ArgumentValidation.Equal("s", "s", "a");
        ArgumentValidation.NotEmpty(new[] { 1 }, "a");
    }

    [Fact]
    public void NotNullD_ChecksInDebugBuildsOnly()
    {
#if DEBUG
        Assert.Throws<ArgumentNullException>(() => ArgumentValidation.NotNullD(null, "a"));
#else
        ArgumentValidation.NotNullD(null, "a");
#endif
    }

    private class Point
    {
        public int X { get; set; }
        public string Name { get; set; }
        public int Fixed => 7;
    }

    private class Other
    {
        public long X { get; set; }
        public string Name { get; set; }
    }

    [Fact]
    public void NullAndObjectHelpers()
    {
        int? n = 3;
        Assert.Equal(3, n.GetValueOrThrow());
        Assert.Equal("s", "s".GetValueOrThrow("missing"));

        var dst = new Point();
        new Point { X = 1, Name = "a" }.CopyPropertiesTo(dst);
        Assert.Equal((1, "a"), (dst.X, dst.Name));
        Assert.Equal("X=1, Name=a, Fixed=7", dst.DebugFormatProperties());
        Assert.Equal("Items=Count=2", new { Items = new List<int> { 1, 2 } }.DebugFormatProperties());
        Assert.Equal("Capacity=4, Count=1", new List<int> { 1 }.DebugFormatProperties());
        var listCopy = new List<int>();
        new List<int> { 1 }.CopyPropertiesTo(listCopy);
        Assert.Equal(4, listCopy.Capacity);

        Assert.True(5.IsBetweenInclusiveAnyOrder(10, 5));
        var array = new[] { 1, 2 };
        var clone = array.CloneTyped();
        Assert.NotSame(array, clone);
        Assert.Equal(array, clone);

        Assert.Equal("x", BaseTypeCast<object>.Do("x"));
        Assert.Equal(new object[] { "a" }, BaseTypeCast<object>.Enumerate(new[] { "a" }));
    }

    public static TheoryData<Action, Type, string> FailingGetValueOrThrow => new()
    {
        { () => ((int?)null).GetValueOrThrow(), typeof(InvalidOperationException), "Value cannot be null." },
        { () => ((int?)null).GetValueOrThrow("no int"), typeof(InvalidOperationException), "no int" },
        { () => ((string)null).GetValueOrThrow(), typeof(ArgumentNullException), "Value cannot be null." },
        { () => ((string)null).GetValueOrThrow("no string"), typeof(InvalidOperationException), "no string" },
        { () => ((object)null).CopyPropertiesTo(new object()), typeof(ArgumentNullException), null },
    };

    [Theory]
    [MemberData(nameof(FailingGetValueOrThrow))]
    public void GetValueOrThrow_OnNullThrowsItsExceptionAndMessage(Action call, Type exceptionType, string messageStart)
    {
        AssertFails(call, exceptionType, messageStart);
    }

    [Fact]
    public void CopyPropertiesTo_CopiesOnlyWritablePropertiesOfTheSameNameAndType()
    {
        object dst = new Other { X = 9 };
        ((object)new Point { X = 1, Name = "a" }).CopyPropertiesTo(dst);

        var other = (Other)dst;
        Assert.Equal(9, other.X);
        Assert.Equal("a", other.Name);
    }

    [Theory]
    [InlineData(1, 1, 5, true, false, true, false)]
    [InlineData(5, 1, 5, true, false, true, false)]
    [InlineData(3, 1, 5, true, true, true, true)]
    [InlineData(3, 5, 1, false, false, true, true)]
    [InlineData(0, 1, 5, false, false, false, false)]
    public void IsBetween_TreatsBoundsAndOrderAsNamed(int value, int a, int b, bool inclusive, bool exclusive, bool inclusiveAnyOrder, bool exclusiveAnyOrder)
    {
        Assert.Equal(inclusive, value.IsBetweenInclusive(a, b));
        Assert.Equal(exclusive, value.IsBetweenExclusive(a, b));
        Assert.Equal(inclusiveAnyOrder, value.IsBetweenInclusiveAnyOrder(a, b));
        Assert.Equal(exclusiveAnyOrder, value.IsBetweenExclusiveAnyOrder(a, b));
    }
}
