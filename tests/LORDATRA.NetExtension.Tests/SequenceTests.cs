/*
 * Exercises the sequence, list and dictionary extension methods through assertions on small
 * literal collections. Most facts chain several calls on one list, so each assertion sees the
 * state left by the one before it. The failing cases are held in a data table and run through the
 * shared AssertFails helper. That helper checks the exact exception type and, when the message is
 * not null, the start of the message.
 */
using System.Collections.ObjectModel;
using LORDATRA.NetExtension.Misc;
using Xunit;

namespace LORDATRA.NetExtension.Tests;

public class SequenceTests
{
    private sealed record Item(int Id, string Name);

    [Fact]
    public void SequencesAndLists()
    {
        var list = new List<int> { 5, 1, 4 };
        Assert.Equal(5, list.First());
        Assert.Equal(4, list.Last());
        // Index 2 is the last element of [5, 1, 4], so the previous item is 1 and the next is the
        // default, 0.
        Assert.Equal(1, list.PrevOrDefault(2));
        Assert.Equal(0, list.NextOrDefault(2));
        // Asking for 5 items from index 1 is clipped to the two that remain.
        Assert.Equal(new[] { 1, 4 }, ((IReadOnlyList<int>)list).TakeFrom(1, 5));
        Assert.Equal(1, list.IndexOfMin());
        Assert.Equal(5, list.FindMax(x => x));
        Assert.True(list.FindMinMax(out var min, out var max) && (min, max) == (1, 5));
        Assert.Equal(2, new[] { 1, 3, 5 }.BinarySearch(5));
        Assert.Equal(new[] { 1, 2 }, new[] { 1, 2 }.GetCheckedOrdered(x => x));
        // ExtractWhere removes 5 and 4 from the list; the expected order is 4 before 5, the
        // reverse of their places in the list.
        Assert.Equal(new[] { 4, 5 }, list.ExtractWhere(x => x > 3));
        Assert.Equal(new[] { 1 }, list);

        list.AddRange(new[] { 2, 3 });
        Assert.Equal(new[] { 1, 2, 3 }, list);
        Assert.Equal(1, new[] { 1, 2, 3 }.FirstIndex(x => x > 1));
        // Money sums through its ConvertedValue: 1 + 5 = 6.
        Assert.Equal(6m, new[] { new Money(1), new Money(5) }.Sum());
        // Each value is weighted by itself: (1·1 + 3·3) / (1 + 3) = 10 / 4 = 2.5.
        Assert.Equal(2.5, new[] { (1.0, 1.0), (3.0, 3.0) }.WeightedAverage(x => x.Item1, x => x.Item2));

        var dictionary = new Dictionary<string, int>();
        Assert.Equal(1, dictionary.GetOrAdd("a", () => 1));
        Assert.Equal(new[] { 2 }, new HashSet<int> { 1, 2 }.IntersectBy(new[] { 2, 3 }));
        // The equality predicate treats "A" as equal to the earlier "a", so only the first of the
        // two is kept.
        Assert.Equal(new[] { "a", "b" }, new[] { "a", "A", "b" }.Distinct((x, y) => string.Equals(x, y, StringComparison.OrdinalIgnoreCase)));
    }

    /// <summary>
    /// Each row is a call, the exact exception type it must throw, and the start of its message, or
    /// null to skip the message check.
    /// </summary>
    public static TheoryData<Action, Type, string> FailingCalls => new()
    {
        { () => new List<int>().First("nothing here"), typeof(InvalidOperationException), "nothing here" },
        { () => new int[0].First(), typeof(InvalidOperationException), "no elements" },
        { () => ((IReadOnlyList<int>)new int[0]).First(), typeof(InvalidOperationException), "no elements" },
        { () => new Collection<int>().First(), typeof(InvalidOperationException), "no elements" },
        { () => new List<int>().Last(), typeof(InvalidOperationException), "No elements" },
        { () => new List<int>().RemoveFirst(), typeof(InvalidOperationException), "No elements" },
        { () => new[] { 1, 3, 2 }.GetCheckedOrdered(x => x).ToList(), typeof(InvalidOperationException), "Sequence is not strictly ordered: element 2 has value 2" },
        { () => new[] { 3, 1, 1 }.GetCheckedDescOrdered(x => x).ToList(), typeof(InvalidOperationException), "Sequence is not strictly desc ordered: element 2" },
        { () => new[] { "a", null }.IsOrdered(x => x), typeof(InvalidOperationException), "Key to compare is null" },
        { () => new string[0].FindMin(x => x), typeof(ArgumentException), "Input collection is empty" },
        { () => new string[0].FindMax(x => x), typeof(ArgumentException), "Input collection is empty" },
        { () => new[] { "a", null }.ToArrayNotNull(), typeof(ArgumentNullException), null },
        { () => new List<int> { 1 }.AsReadOnly().Assign(new[] { 1, 2 }), typeof(ArgumentException), "New collection must have the same quantity" },
        { () => ((IEnumerable<int>)null).ForEach(x => { }), typeof(ArgumentNullException), null },
    };

    [Theory]
    [MemberData(nameof(FailingCalls))]
    public void FailingCall_ThrowsItsExceptionAndMessage(Action call, Type exceptionType, string messageStart)
    {
        // The assertion logic lives in ValidationAndObjectTests so that every failure table checks
        // errors the same way.
        ValidationAndObjectTests.AssertFails(call, exceptionType, messageStart);
    }

    /// <summary>
    /// For [1, 3, 5, 7] a found value gives its index (7 gives 3), and a missing one gives the
    /// bitwise complement of where it would be inserted: 0 gives ~0 = -1, 4 gives ~2 = -3, 9 gives
    /// ~4 = -5.
    /// </summary>
    [Theory]
    [InlineData(0, ~0)]
    [InlineData(4, ~2)]
    [InlineData(9, ~4)]
    [InlineData(7, 3)]
    public void BinarySearch_GivesTheIndexOrTheComplementOfTheInsertionPoint(int value, int expected)
    {
        IReadOnlyList<int> list = new[] { 1, 3, 5, 7 };
        Assert.Equal(expected, list.BinarySearch(value));
        // This overload compares a search key of another type with each item; here the key is a
        // string parsed back to int.
        Assert.Equal(expected, list.BinarySearch(value.ToString(), (s, item) => int.Parse(s).CompareTo(item)));
    }

    [Fact]
    public void Distinct_ByFunction_KeepsTheFirstOfItemsTheFunctionCallsEqual()
    {
        var first = new Item(1, "first");
        var result = new[] { first, new Item(1, "second"), new Item(2, "x") }.Distinct((x, y) => x.Id == y.Id).ToList();

        Assert.Equal(2, result.Count);
        // Assert.Same proves that the first of the equal items is the one kept.
        Assert.Same(first, result[0]);
    }

    [Fact]
    public void DelegateEqualityComparer_UsesTheCallersHashFunction()
    {
        // Equality and hash code both use the length, so "a" and "b" collapse into one item.
        var byLength = new DelegateEqualityComparer<string>((x, y) => x.Length == y.Length, x => x.Length);
        Assert.Equal(new[] { "a", "bb" }, new[] { "a", "b", "bb" }.Distinct(byLength));
        Assert.True(((System.Collections.IEqualityComparer)byLength).Equals("ab", "cd"));
        Assert.Equal(2, byLength.GetHashCode("xy"));
        // With only an equality function given, the HashSet still keeps a single entry, so "a" and
        // "A" must get matching hash codes.
        Assert.Single(new HashSet<string>(new[] { "a", "A" }, new DelegateEqualityComparer<string>((x, y) => string.Equals(x, y, StringComparison.OrdinalIgnoreCase))));
    }

    [Fact]
    public void UpdateWith_ReportsWhetherTheListChanged()
    {
        var target = new List<string> { "a", "b", "c" };
        // UpdateWith returns true when the content changes, here by replacing "b" and dropping
        // "c".
        Assert.True(target.UpdateWith(new[] { "a", "x" }));
        Assert.Equal(new[] { "a", "x" }, target);
        // Identical content leaves the list as it is and returns false.
        Assert.False(target.UpdateWith(new[] { "a", "x" }));
        Assert.True(target.UpdateWith(new[] { "a", "x", "y" }));
        Assert.Equal(new[] { "a", "x", "y" }, target);
    }

    [Fact]
    public void Assign_ReplacesContentAndWritesThroughAReadOnlyArray()
    {
        var list = new List<int> { 1 };
        list.Assign(new[] { 2, 3 });
        Assert.Equal(new[] { 2, 3 }, list);

        var array = new[] { 1, 2 };
        ((ICollection<int>)array).Assign(new[] { 3, 4 });
        // An array has a fixed size, so the same-length assignment writes over its elements in
        // place.
        Assert.Equal(new[] { 3, 4 }, array);
    }

    [Fact]
    public void PrevAndNextOrDefault_StayInsideTheList()
    {
        IReadOnlyList<string> list = new[] { "a", "b" };
        // At either end of the list the missing neighbour comes back as null, and no exception is
        // thrown.
        Assert.Null(list.PrevOrDefault(0));
        Assert.Null(list.NextOrDefault(1));
        Assert.Equal("b", list.NextOrDefault(0));
        // The predicate skips "b", so the next matching item after index 0 is "c".
        Assert.Equal("c", new List<string> { "a", "b", "c" }.NextOrDefault(0, x => x != "b"));
        Assert.Equal("a", ((IList<string>)new List<string> { "a", "b" }).PrevOrDefault(1));
        Assert.Null(list.LastOrDefault(x => false));
        Assert.Null(new int[0].LastOrNull());
    }

    [Fact]
    public void Take_FromLastAndRanges()
    {
        IReadOnlyList<int> list = new[] { 1, 2, 3, 4 };
        Assert.Equal(new[] { 3, 4 }, list.TakeLast(2));
        // Asking for more items than the list holds returns the whole list.
        Assert.Equal(list, list.TakeLast(9));
        Assert.Equal(new[] { 2, 3 }, list.TakeRanges(1, 2));
        // A start equal to the count gives an empty result rather than an error.
        Assert.Empty(list.TakeFrom(4, 2));
        Assert.Equal(new[] { 4, 3, 2, 1 }, list.Reverse());
    }

    [Fact]
    public void IsOrdered_IsStrict()
    {
        Assert.True(new[] { 1, 2, 3 }.IsOrdered(x => x));
        // Equal neighbours count as not ordered, so only a strictly ascending sequence passes.
        Assert.False(new[] { 1, 1, 2 }.IsOrdered(x => x));
        Assert.Equal(new[] { 3, 2 }, new[] { 3, 2 }.GetCheckedDescOrdered(x => x));
    }

    [Fact]
    public void MinAndMax_FindTheFirstExtremeAndItsIndex()
    {
        var items = new[] { new Item(3, "a"), new Item(1, "b"), new Item(1, "c"), new Item(5, "d") };
        // Items "b" and "c" tie on Id 1; the first of them wins.
        Assert.Equal("b", items.WhereMin(x => x.Id).Name);
        Assert.Equal("d", items.WhereMax(x => x.Id).Name);
        Assert.Equal("b", items.FindMin(x => x.Id).Name);
        Assert.Equal(1, items.IndexOfMin(x => x.Id));
        Assert.Equal(3, items.Select(x => x.Id).IndexOfMax());
        // Ordered by name, "d" is the largest, and it sits at index 3.
        Assert.Equal(3, items.IndexOfMax((x, y) => string.CompareOrdinal(x.Name, y.Name)));
        Assert.Equal(1, items.IndexOfMin((x, y) => x.Id.CompareTo(y.Id)));
        Assert.Null(new Item[0].WhereMin(x => x.Id));
        // On an empty sequence WhereMin gives null and IndexOfMax gives -1, where FindMin throws.
        Assert.Equal(-1, new int[0].IndexOfMax());

        Assert.True(items.FindMinMax(x => x.Id, out var min, out var minIndex, out var max, out var maxIndex));
        Assert.Equal((1, 1, 5, 3), (min, minIndex, max, maxIndex));
        Assert.False(new Item[0].FindMinMax(x => x.Id, out _, out _));
    }

    [Fact]
    public void RemoveInsertAndExtract()
    {
        var list = new List<int> { 1, 2, 3, 4 };
        // Trace: [1,2,3,4] loses its two even numbers and becomes [1,3].
        Assert.Equal(2, list.RemoveWhere(x => x % 2 == 0));
        // Two items go in at index 1, giving [1,7,8,3]; the returned 3 is the index just past the
        // inserted run.
        Assert.Equal(3, ((IList<int>)list).InsertRange(1, new[] { 7, 8 }));
        Assert.Equal(new[] { 1, 7, 8, 3 }, list);
        Assert.True(list.RemoveFirst(x => x > 5));
        list.SetLast(9);
        // RemoveFirst drops 7 and SetLast turns 3 into 9, so [1,8,9] is extracted and the list is
        // left empty.
        Assert.Equal(new[] { 1, 8, 9 }, list.ExtractAll());
        Assert.Empty(list);
    }

    [Fact]
    public void IsContentEqual_ComparesInOrderAndByKey()
    {
        IReadOnlyList<string> list = new[] { "a", "b" };
        Assert.True(list.IsContentEqual(new[] { "a", "b" }));
        Assert.False(list.IsContentEqual(new[] { "b", "a" }));
        Assert.True(list.IsContentEqual(new[] { "A", "B" }, StringComparer.OrdinalIgnoreCase));
        // The predicate receives the list item first and the other item second.
        Assert.True(list.IsContentEqual(new[] { "A", "B" }, (x, y) => x == y.ToLower()));
        // A length mismatch fails even when the predicate accepts every pair.
        Assert.False(list.IsContentEqual(new[] { "a" }, (x, y) => true));

        var d1 = new Dictionary<int, string> { [1] = "a", [2] = "b" };
        // Dictionaries compare by key and value, whatever the insertion order.
        Assert.True(d1.IsContentEqual(new Dictionary<int, string> { [2] = "b", [1] = "a" }));
        Assert.False(d1.IsContentEqual(new Dictionary<int, string> { [1] = "a", [3] = "b" }));
        Assert.False(d1.IsContentEqual(new Dictionary<int, string> { [1] = "a", [2] = "c" }));
    }

    [Fact]
    public void Indexes_FirstLastAndOf()
    {
        IReadOnlyList<int> list = new[] { 1, 2, 1 };
        Assert.Equal(2, list.LastIndex(x => x == 1));
        // When nothing matches, the result is -1.
        Assert.Equal(-1, list.FirstIndex(x => x > 5));
        Assert.Equal(1, list.IndexOf(2));
        Assert.Equal(0, new List<int> { 1, 2, 1 }.FirstIndex(x => x == 1));
        Assert.Equal(2, new Collection<int> { 1, 2, 1 }.LastIndex(x => x == 1));
    }

    [Fact]
    public void Aggregates_OfConvertibleValuesAndWeights()
    {
        // The average of the converted values is (2 + 4) / 2 = 3.
        Assert.Equal(3m, new[] { new Money(2), new Money(4) }.Average());
        Assert.Equal(6m, new[] { "ab", "abcd" }.Sum(x => new Money(x.Length)));
        Assert.Equal(2.5m, new[] { (1m, 1m), (3m, 3m) }.WeightedAverage(x => x.Item1, x => x.Item2));
    }

    [Fact]
    public void Concat_GetOrAdd_ForEachAndConversions()
    {
        Assert.Equal(new[] { 1, 2 }, ((IEnumerable<int>)new[] { 1 }).Concat(2));
        // The IReadOnlyCollection overload returns a List, which is compared here by content.
        Assert.Equal(new List<int> { 1, 2 }, ((IReadOnlyCollection<int>)new[] { 1 }).Concat(2));

        var dictionary = new Dictionary<string, int> { ["a"] = 1 };
        var got = 0;
        // The key exists, so the factory is not used and the callback receives the stored value 1.
        Assert.Equal(1, dictionary.GetOrAdd("a", () => 2, x => got = x));
        Assert.Equal(1, got);
        Assert.Equal(1, dictionary.Extract("a"));
        Assert.Empty(dictionary);
        // Extract on a missing key returns the default value, 0.
        Assert.Equal(0, dictionary.Extract("z"));

        var seen = new List<string>();
        ((IReadOnlyList<string>)new[] { "a", "b" }).ForEach((x, i) => seen.Add(x + i));
        Assert.Equal(new[] { "a0", "b1" }, seen);

        Assert.Equal(new[] { "a" }, new[] { "a", null }.WhereNotNull());
        Assert.Equal(new[] { 1, 2 }, new System.Collections.ArrayList { "1", "2" }.SelectFrom(x => int.Parse((string)x)));
        Assert.Equal(3, new[] { new KeyValuePair<int, int>(1, 3) }.ToDictionary()[1]);
        Assert.Equal(4, Enumerable.Range(0, 4).ToList(1).Count);
        Assert.Equal(16, new[] { 1 }.Where(x => x > 0).AssumeCount());
        // Only the elements of the derived type string are kept; the int is dropped.
        Assert.Equal(new[] { "s" }, new object[] { "s", 1 }.OfTypeDerived<object, string>());
    }
}
