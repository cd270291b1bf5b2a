/*
 * Tests the exception, task and logging helpers, the disposal guards, and the value decorators
 * with their type converter. Distance and Label provide only an inner value and a clone, and the
 * assertions show comparison, equality, hashing, conversion and parsing all following that inner
 * value. LogHelper is static, so each test that reads its output calls Initialize first with its
 * own list.
 */
#pragma warning disable CS0618 // LogHelper.WriteError is marked obsolete to make its callers think twice
using System.ComponentModel;
using System.Globalization;
using LORDATRA.NetExtension.Decorators;
using LORDATRA.NetExtension.Helpers;
using LORDATRA.NetExtension.Misc;
using Xunit;

namespace LORDATRA.NetExtension.Tests;

/// <summary>A caller's decorator of a distance in metres.</summary>
[TypeConverter(typeof(Converter))]
public sealed class Distance(double metres) : BaseComparableAndConvertibleDecorator<Distance, double>
{
    /// <summary>
    /// Comparison, equality and hashing all go through this value.
    /// </summary>
    protected override double InnerValue => metres;

    public override Distance Clone() => new(metres);

    private sealed class Converter : BaseTypeConverter
    {
        protected override Distance CreateDecoratorFromParseResult(TypeConverterParseResult parseResult) => new(parseResult.Value);

        /// <summary>
        /// Strips a trailing 'm' and parses with the given culture, so "2,5m" under French rules
        /// becomes 2.5.
        /// </summary>
        protected override TypeConverterParseResult Parse(string s, CultureInfo culture) => new(double.Parse(s.TrimEnd('m'), culture));
    }
}

/// <summary>A caller's decorator of a name, compared through the inner IComparable&lt;string&gt;.</summary>
public sealed class Label(string text) : BaseComparableDecorator<Label, string>
{
    protected override string InnerValue => text;

    public override Label Clone() => new(text);
}

public class RuntimeAndDecoratorTests
{
    private sealed class Resource : DisposableObject
    {
        public int DisposeCalls;

        /// <summary>
        /// This counts calls; the test expects 1 after two Dispose calls.
        /// </summary>
        protected override void Dispose(bool disposing) => DisposeCalls++;

        public void Use() => CheckIsNotDisposed();

        public int InLock(Func<int> action, int timeout) => ExecuteInDisposeLock(action, timeout);

        public void InLock(Action action, int timeout) => ExecuteInDisposeLock(action, timeout);
    }

    [Fact]
    public void ExceptionsTasksLoggingAndDisposal()
    {
        var inner = new InvalidOperationException("inner");
        // Nested aggregates are unwrapped down to the first exception that is not an aggregate.
        Assert.Same(inner, new AggregateException(new AggregateException(inner)).SkipAggregateExceptions());
        // Messages are joined from outer to inner with "; " by default.
        Assert.Equal("outer; inner", new AlgorithmException("outer", inner).JoinExceptionMessages());

        Assert.True(Task.CompletedTask.IsFinished());
        // A faulted task counts as having a result, while an incomplete one times out and returns
        // false.
        Assert.True(Task.FromException(inner).WaitForAnyResult(100));
        Assert.False(new TaskCompletionSource().Task.WaitForAnyResult(10));
        var ran = false;
        // Returns true when the action ran; with an already cancelled token it returns false.
        Assert.True(TaskHelper.RunSyncWithCancellation(() => ran = true, CancellationToken.None));
        Assert.True(ran);

        var lines = new List<string>();
        LogHelper.Initialize(lines.Add);
        LogHelper.WriteError("boom");
        // The expected line holds, in brackets, the calling file's path, a number, the calling
        // method and the thread ID, followed by the text.
        Assert.Matches(@"^\[LORDATRA.NetExtension.Tests\\RuntimeAndDecoratorTests.cs, \d+ \(ExceptionsTasksLoggingAndDisposal\), TID=\d+\] boom$", Assert.Single(lines));

        var resource = new Resource();
        resource.Use();
        resource.Dispose();
        resource.Dispose();
        Assert.Equal(1, resource.DisposeCalls);
        Assert.True(resource.IsDisposed);
        Assert.Throws<ObjectDisposedException>(resource.Use);
    }

    [Fact]
    public void Tasks_UnfinishedCancelledAndFaulted()
    {
        Assert.False(new TaskCompletionSource().Task.IsFinished());
        // A cancelled task also counts as finished.
        Assert.True(Task.FromCanceled(new CancellationToken(true)).WaitForAnyResult(10));
        Assert.False(TaskHelper.RunSyncWithCancellation(() => { }, new CancellationToken(true)));
        Assert.Null(((Exception)null).SkipAggregateExceptions());
        Assert.Null(((Exception)null).JoinExceptionMessages());
        Assert.Equal("a|b|c", new Exception("a", new Exception("b", new Exception("c"))).JoinExceptionMessages("|"));
    }

    [Fact]
    public void LogHelper_WritesTheExceptionAfterTheText()
    {
        var lines = new List<string>();
        LogHelper.Initialize(lines.Add);
        LogHelper.WriteError("failed", new AlgorithmException("why"));
        // An exception is appended after a colon as its full type name and message.
        Assert.Contains("] failed: LORDATRA.NetExtension.AlgorithmException: why", Assert.Single(lines));
    }

    [Fact]
    public async Task ExecuteInDisposeLock_TimesOutWhileAnotherThreadHoldsTheLock()
    {
        var resource = new Resource();
        using var entered = new ManualResetEventSlim();
        using var release = new ManualResetEventSlim();
        // The holder takes the lock and then blocks on release, so the main thread tries while the
        // lock is held.
        var holder = Task.Run(() => resource.InLock(() => { entered.Set(); release.Wait(); }, Timeout.Infinite));
        entered.Wait();

        // The 50 ms wait runs out while the other thread holds the lock, which raises
        // TimeoutException.
        Assert.Throws<TimeoutException>(() => resource.InLock(() => 1, 50));

        release.Set();
        await holder;
        // After release the lock is free and the function's result is passed back.
        Assert.Equal(2, resource.InLock(() => 2, 50));
    }

    [Fact]
    public void ValueDecorators()
    {
        Distance one = new(1), two = new(2);
        Assert.True(one < two && one <= two && two > one && two >= one && one != two);
        // The operators also accept the inner double on either side.
        Assert.True(one == new Distance(1) && one == 1.0 && one != 2.0 && one < 1.5 && one <= 1.0 && two > 1.5 && two >= 2.0);
        double metres = one;
        Assert.Equal(1.0, metres);
        Assert.Equal(1, Convert.ToInt32(one));
        Assert.Equal("1", Convert.ToString(one, CultureInfo.InvariantCulture));
        Assert.Equal(one, one.CloneTyped());
        Assert.Equal(new[] { one, two }, new[] { two, one }.OrderBy(x => x));
        // The TypeConverter attribute ties Distance to its Converter, which parses "5.5m" and
        // wraps the result.
        Assert.Equal(new Distance(5.5), TypeDescriptor.GetConverter(typeof(Distance)).ConvertFrom(null, CultureInfo.InvariantCulture, "5.5m"));
        Assert.True(new Label("a") < new Label("b"));

        var e = Assert.Throws<ArgumentException>(() => one.CompareTo("x"));
        // The message names both accepted types: the decorator and its inner type.
        Assert.Equal($"Type System.String is not supported for comparison with {typeof(Distance)}: compare it with {typeof(Distance)} or System.Double.", e.Message);
    }

    [Fact]
    public void Decorators_CompareWithInnerValuesAndNulls()
    {
        Distance one = new(1), none = null;
        Assert.Equal(0, one.CompareTo((object)1.0));
        // A null decorator sorts lowest, but a null passed as object throws instead.
        Assert.Equal(1, one.CompareTo((Distance)null));
        Assert.Throws<ArgumentNullException>(() => one.CompareTo((object)null));
        Assert.True(none < one && none <= one && !(none > one) && !(none >= one) && none != one);
        Assert.True(none == (Distance)null);
        // Equals(object) accepts the inner double but not the string "1".
        Assert.True(one.Equals((object)1.0) && !one.Equals((object)"1") && !one.Equals((Distance)null));
        // The hash code is the inner value's hash code.
        Assert.Equal(1.0.GetHashCode(), one.GetHashCode());
        Assert.Equal(0, new Label("b").CompareTo((object)"b"));
        Assert.False(new Label("b") == new Label("c"));
    }

    [Fact]
    public void DecoratorConverter_ConvertsInnerTypesAndParsesStrings()
    {
        var converter = TypeDescriptor.GetConverter(typeof(Distance));
        Assert.True(converter.CanConvertFrom(typeof(string)));
        Assert.False(converter.CanConvertFrom(typeof(Guid)));
        // An int is accepted as the inner value.
        Assert.Equal(new Distance(5), converter.ConvertFrom(5));
        Assert.Equal(new Distance(2.5), converter.ConvertFromString(null, new CultureInfo("fr-FR"), "2,5m"));
    }
}
