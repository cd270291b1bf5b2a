/*
 * Checks the enum helpers, type inspection and conversion, value comparison across types, and the
 * time-zone and date-name helpers. Display names come from a Display attribute or a
 * DisplayNameAttribute subclass, and otherwise from the member name or number. The time-zone tests
 * depend on the fixed base offsets of the named zones, and the name tests on each culture's month
 * and weekday names.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using LORDATRA.NetExtension.Extensions;
using LORDATRA.NetExtension.Helpers;
using Xunit;

namespace LORDATRA.NetExtension.Tests;

/// <summary>A caller's [DisplayName] kind that enum members can take.</summary>
[AttributeUsage(AttributeTargets.Field)]
public sealed class MemberDisplayNameAttribute(string displayName) : DisplayNameAttribute(displayName);

/// <summary>
/// Each member tests one source of display name: Display(Name), a DisplayNameAttribute subclass,
/// and no attribute.
/// </summary>
public enum Color
{
    [Display(Name = "Red colour")]
    Red,

    [MemberDisplayName("Green colour")]
    Green,

    Blue,
}

/// <summary>
/// Low and High are 0 and 1, numerically the same as Color.Red and Color.Green, which the
/// IsSameValue test relies on.
/// </summary>
public enum Level
{
    Low,
    High,
}

public class EnumTypeAndDateTests
{
    [Fact]
    public void Enums()
    {
        Assert.Equal("Red colour", Color.Red.GetDisplayName());
        Assert.Equal("Green colour", Color.Green.GetDisplayName());
        Assert.Equal("Blue", Color.Blue.GetDisplayName());
        // Asking for DisplayNameAttribute also finds the derived attribute.
        Assert.Equal("Green colour", Color.Green.GetCustomAttribute<DisplayNameAttribute>().DisplayName);

        Assert.Equal(new[] { Color.Red, Color.Green, Color.Blue }, EnumHelper.GetValues<Color>());
        var withAttribute = EnumHelper.GetValuesWithAttribute<Color, DisplayNameAttribute>().ToList();
        // Only Green carries a DisplayNameAttribute; Red's Display attribute does not count, so
        // Red gets null like Blue.
        Assert.Equal(new[] { null, "Green colour", null }, withAttribute.Select(x => x.Value?.DisplayName));
        Assert.Equal(Color.Blue, EnumHelper.Parse<Color>("blue", true));

        var e = new UnexpectedValueException(Color.Blue);
        Assert.IsAssignableFrom<NotSupportedException>(e);
        // The message quotes the value's name in single quotes.
        Assert.Contains("'Blue'", e.Message);
    }

    [Fact]
    public void Enums_UndefinedValueAndCaseSensitiveParse()
    {
        // The value 7 matches no member, so its display name is the number and no attribute is
        // found.
        Assert.Equal("7", ((Color)7).GetDisplayName());
        Assert.Null(((Color)7).GetCustomAttribute<DisplayNameAttribute>());
        Assert.Throws<ArgumentException>(() => EnumHelper.Parse<Color>("blue", false));
    }

    [Fact]
    public void TypesAndConversion()
    {
        // The out parameter receives the interface's type argument; the two-out overload does the
        // same for interfaces with two type parameters.
        Assert.True(typeof(List<int>).IsGenericInterface(typeof(IEnumerable<>), out var item));
        Assert.Equal(typeof(int), item);
        Assert.True(typeof(Dictionary<string, int>).IsGenericInterface(typeof(IDictionary<,>), out var key, out var value));
        Assert.Equal((typeof(string), typeof(int)), (key, value));
        Assert.True(typeof(int).IsSystemType());
        // A nullable type counts as integral only with allowNullableTypes; without it the answer
        // is false.
        Assert.True(typeof(int?).IsIntegralType(allowNullableTypes: true));
        Assert.True(typeof(decimal).IsFloatingPointType());
        Assert.True(typeof(int?).IsNullableType());
        Assert.Equal(typeof(int), typeof(int?).SkipNullable());
        Assert.True(typeof(ArgumentNullException).IsTypeOrDerivedType<ArgumentException>());

        // A short name such as Int32 resolves as well as a namespace-qualified name.
        Assert.Equal(typeof(int), TypeHelper.GetTypeFromName("Int32"));
        Assert.Equal(typeof(TypeHelper), TypeHelper.GetTypeFromName("LORDATRA.NetExtension.Helpers.TypeHelper"));
        Assert.Equal(typeof(TypeHelper), TypeHelper.GetTypeIfLoaded(typeof(TypeHelper).AssemblyQualifiedName));

        // Null becomes null for a nullable target, and a numeric string is parsed.
        Assert.Null(ConvertHelper.ChangeType<int?>(null));
        Assert.Equal(5, ConvertHelper.ChangeType<int?>("5"));
        Assert.Equal(1.5, ConvertHelper.ChangeType<double>("1.5", CultureInfo.InvariantCulture));

        Assert.True(ObjectEqualityHelper.IsSameValue(5, "5"));
    }

    [Fact]
    public void Types_RulesOfTheChecks()
    {
        Assert.False(typeof(List<int>).IsGenericInterface(typeof(IDictionary<,>), out _));
        // The two-out overload fails for a one-parameter interface even when the type implements
        // it.
        Assert.False(typeof(List<int>).IsGenericInterface(typeof(IEnumerable<>), out _, out _));
        Assert.False(typeof(EnumTypeAndDateTests).IsSystemType());
        Assert.False(typeof(int?).IsIntegralType());
        // char counts as integral; double does not.
        Assert.True(typeof(char).IsIntegralType());
        Assert.False(typeof(double).IsIntegralType());
        Assert.False(typeof(double?).IsFloatingPointType());
        Assert.True(typeof(double?).IsFloatingPointType(allowNullableTypes: true));
        Assert.False(typeof(string).IsFloatingPointType(allowNullableTypes: true));
        Assert.Equal(typeof(string), typeof(string).SkipNullable());
        Assert.True(typeof(List<int>).IsTypeOrDerivedType(typeof(IEnumerable<int>)));
        // The check goes one way: object is not derived from string.
        Assert.False(typeof(object).IsTypeOrDerivedType<string>());

        // Null or unknown names give null instead of an exception.
        Assert.Null(TypeHelper.GetTypeFromName(null));
        Assert.Null(TypeHelper.GetTypeFromName("No.Such.Type"));
        Assert.Null(TypeHelper.GetTypeIfLoaded("No.Such.Type, No.Such.Assembly"));
        Assert.Equal(typeof(string), TypeHelper.GetTypeIfLoaded("System.String"));
        Assert.Equal(typeof(TypeHelper), TypeHelper.GetTypeIfLoaded("LORDATRA.NetExtension.Helpers.TypeHelper, LORDATRA.NetExtension"));
    }

    [Fact]
    public void IsSameValue_ComparesEnumsByNumberAndConvertsOtherTypes()
    {
        Assert.True(ObjectEqualityHelper.IsSameValue(null, null));
        Assert.False(ObjectEqualityHelper.IsSameValue(null, 1));
        // Enums of different types compare by number: Green and High are both 1, while Red is 0.
        Assert.True(ObjectEqualityHelper.IsSameValue(Color.Green, Level.High));
        Assert.False(ObjectEqualityHelper.IsSameValue(Color.Red, Level.High));
        // A string is matched against the enum by member name.
        Assert.True(ObjectEqualityHelper.IsSameValue("High", Level.High));
        Assert.False(ObjectEqualityHelper.IsSameValue(5, "6"));
        // A string that will not convert, or an unrelated object, gives false rather than an
        // exception.
        Assert.False(ObjectEqualityHelper.IsSameValue(5, "abc"));
        Assert.False(ObjectEqualityHelper.IsSameValue(5, new object()));
    }

    [Fact]
    public void DatesAndTimeZones()
    {
        var moment = new DateTime(2024, 1, 15, 12, 30, 0);
        // Midnight one day after the Unix epoch is 86400 seconds.
        Assert.Equal(86400, new DateTime(1970, 1, 2).ToUnixTimeSeconds());
        Assert.Equal(2024, moment.Convert(x => x.Year));
        Assert.Equal(new TimeOnly(12, 30), moment.GetTimeOnly());

        var moscow = TimeZoneInfoHelper.RussianStandardTime;
        var chicago = TimeZoneInfoHelper.CentralStandardTime;
        // The local zone maps to DateTimeKind.Local and another named zone to Unspecified; the UTC
        // zone maps to Utc.
        Assert.Equal(DateTimeKind.Local, TimeZoneInfo.Local.GetDateTimeKind());
        Assert.Equal(DateTimeKind.Unspecified, chicago.GetDateTimeKind());
        // In winter Moscow is UTC+3 and Chicago UTC−6, nine hours apart, so 12:30 becomes 03:30.
        Assert.Equal(new DateTime(2024, 1, 15, 3, 30, 0), moscow.ToAnotherDateTime(moment, chicago));
        Assert.Equal(TimeZoneInfo.ConvertTime(moment, moscow, TimeZoneInfo.Local), moscow.ToLocalDateTime(moment));

        Assert.Equal(TimeSpan.FromHours(3), moscow.BaseUtcOffset);
        Assert.Equal(TimeSpan.FromHours(-6), chicago.BaseUtcOffset);
        Assert.Equal(TimeSpan.FromHours(-5), TimeZoneInfoHelper.EasternStandardTime.BaseUtcOffset);

        Assert.Equal("January", new MonthNames(CultureInfo.InvariantCulture, false).January);
        Assert.Equal("Sunday", new DayOfWeekNames(CultureInfo.InvariantCulture, false).Sunday);
    }

    [Fact]
    public void ToAnotherDateTime_KeepsMinAndMaxValueWithTheTargetKind()
    {
        var moscow = TimeZoneInfoHelper.RussianStandardTime;

        // MinValue and MaxValue pass through unchanged instead of being shifted out of range; only
        // the Kind follows the target zone.
        var min = moscow.ToAnotherDateTime(DateTime.MinValue, TimeZoneInfoHelper.EasternStandardTime);
        Assert.Equal((DateTime.MinValue, DateTimeKind.Unspecified), (min, min.Kind));

        var max = moscow.ToAnotherDateTime(DateTime.MaxValue, TimeZoneInfo.Utc);
        Assert.Equal((DateTime.MaxValue, DateTimeKind.Utc), (max, max.Kind));

        var moment = new DateTime(2024, 7, 1, 12, 0, 0);
        Assert.Equal(moment, moscow.ToAnotherDateTime(moment, moscow));
        // Moscow at noon, UTC+3, is 09:00 UTC.
        Assert.Equal(new DateTime(2024, 7, 1, 9, 0, 0), moscow.ToAnotherDateTime(moment, TimeZoneInfo.Utc));
        Assert.Equal(moment, TimeZoneInfo.Local.ToLocalDateTime(moment));
    }

    [Fact]
    public void NamesFollowTheirCultureAndCase()
    {
        var french = new CultureInfo("fr-FR");
        Assert.Equal("janvier", new MonthNames(french, false).January);
        Assert.Equal("lundi", new DayOfWeekNames(french, false).Monday);
        // Passing true capitalises the first letter; false keeps the culture's lower-case names.
        Assert.Equal("Janvier", new MonthNames(french, true).January);
        Assert.Equal("Lundi", new DayOfWeekNames(french, true).Monday);
    }
}
