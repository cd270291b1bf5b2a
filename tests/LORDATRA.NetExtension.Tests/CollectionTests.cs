/*
 * Exercises the collection and storage types through their public members: lock-guarded list and
 * dictionary queries, a collection that holds added items as pending until a commit, arrays with
 * one slot per enum member, a read-only cast view over a list, and properties saved to a caller's
 * storage. Each test builds its own instances, so tests share no state. The assertions pin down
 * the order of events, the counts before and after commits, and edge cases such as sparse enums
 * and prohibited implicit commits.
 */
using System.Collections.Specialized;
using LORDATRA.NetExtension.Misc;
using Xunit;

namespace LORDATRA.NetExtension.Tests;

/// <summary>
/// Members are numbered 0, 1 and 2 with no gaps, so the factory in EnumeratedArray, which
/// multiplies the key by ten, yields 0, 10 and 20.
/// </summary>
public enum Compact
{
    A,
    B,
    C,
}

/// <summary>
/// The gap between members checks that an EnumeratedArray still holds one slot per member: two
/// slots, not one for every number up to 100000.
/// </summary>
public enum Sparse
{
    A = 0,
    B = 100000,
}

public class CollectionTests
{
    [Fact]
    public void ThreadSafeQueries()
    {
        var list = new ThreadSafeQueryOnList<int>(new[] { 1, 2 });
        // The lambda's declared parameter type picks the Execute overload, here a collection view
        // and then an indexed list view.
        Assert.Equal(2, list.Execute((IReadOnlyCollection<int> x) => x.Count));
        Assert.Equal(2, list.Execute((IReadOnlyList<int> x) => x[1]));
        list.LockForWrite(x => x.Add(3));
        list.LockForRead(x => Assert.Equal(new[] { 1, 2, 3 }, x));
        // ToString reports only the count, here 3 after the write added a third item.
        Assert.Equal("Count = 3", list.ToString());

        var dictionary = new ThreadSafeQueryOnDictionary<string, int>(new Dictionary<string, int> { ["a"] = 1 });
        dictionary.LockForWrite(x => x["b"] = 2);
        // The query receives the values, so the sum is 1 + 2 = 3.
        Assert.Equal(3, dictionary.Execute(x => x.Sum()));
        Assert.Equal(2, dictionary.LockForRead(x => x["b"]));
        Assert.Equal("Count = 2", dictionary.ToString());
    }

    [Fact]
    public void ThreadSafeQueries_WritersDoNotLoseItems()
    {
        var list = new ThreadSafeQueryOnList<int>();
        var dictionary = new ThreadSafeQueryOnDictionary<int, int>();
        // Two parallel workers each add 1000 items to a plain list and dictionary, so any
        // unguarded concurrent Add would lose items or throw and the counts would fall short of
        // 2000.
        Parallel.For(0, 2, thread =>
        {
            for (var i = 0; i < 1000; i++)
            {
                list.LockForWrite(x => x.Add(i));
                // The key thread * 1000 + i keeps the workers apart, 0..999 and 1000..1999, so Add
                // never meets a duplicate key.
                dictionary.LockForWrite(x => x.Add(thread * 1000 + i, i));
            }
        });

        var total = 0;
        // This Execute overload returns nothing, so the count comes out through the captured
        // local.
        list.Execute(x => total = x.Count);
        Assert.Equal(2000, total);
        dictionary.Execute(x => total = x.Count);
        Assert.Equal(2000, total);
        // LockForWrite can also return a value: after one more Add the list holds 2001.
        Assert.Equal(2001, list.LockForWrite(x => { x.Add(0); return x.Count; }));
        Assert.Equal(2000, dictionary.LockForWrite(x => x.Count));
    }

    [Fact]
    public void DeferrableObservableCollection()
    {
        var collection = new DeferrableObservableCollection<string>();
        var log = new List<string>();
        collection.PropertyChanged += (s, e) => log.Add("property " + e.PropertyName);
        collection.BeforeCollectionChanged += (s, e) => log.Add("before " + e.Action);
        // The larger of the new and old starting index is whichever one the event set; a Reset
        // leaves both at -1.
        collection.CollectionChanged += (s, e) => log.Add($"{e.Action} {Math.Max(e.NewStartingIndex, e.OldStartingIndex)} {string.Join(",", (e.NewItems ?? e.OldItems ?? Array.Empty<string>()).Cast<string>())}");
        collection.AfterCollectionChanged += (s, e) => log.Add("after " + e.Action);
        collection.CountChanged += (s, e) => log.Add("count");
        collection.PendingCountChanged += (s, e) => log.Add("pending");
        collection.CommitPendingExecuted += (s, e) => log.Add("committed");

        collection.Add("a");
        // Before a commit the item sits only in the pending part: Count is 0 and PendingCount 1,
        // while GetTotalCount and GetItem see both parts.
        Assert.Equal((0, 1, 1, "a"), (collection.Count, collection.PendingCount, collection.GetTotalCount(), collection.GetItem(0)));
        // Adding raises only the pending notifications, not CollectionChanged.
        Assert.Equal(new[] { "property PendingCount", "pending" }, log);

        log.Clear();
        collection.Add("b");
        collection.CommitPending();
        Assert.Equal(new[] { "a", "b" }, collection);
        // The commit moves both pending items in one Add event at index 0, after the Count and
        // indexer notifications and before CommitPendingExecuted.
        Assert.Equal(new[]
        {
            "property PendingCount", "pending",
            "property Count", "property Item[]", "count", "property PendingCount", "pending",
            "before Add", "Add 0 a,b", "after Add", "committed",
        }, log);

        log.Clear();
        collection.Remove("b");
        collection.RemoveAt(0);
        collection.Add("c");
        collection.CommitPending();
        collection.Clear();
        // Only the CollectionChanged lines start with an upper-case letter. Removals are raised at
        // once with their index, the added "c" only at the commit, and Clear as a Reset with index
        // -1 and no items.
        Assert.Equal(new[] { "Remove 1 b", "Remove 0 a", "Add 0 c", "Reset -1 " }, log.Where(x => char.IsUpper(x[0])));
        Assert.Equal(0, collection.GetTotalCount());
    }

    [Fact]
    public void DeferrableObservableCollection_ProhibitedPolicyAllowsCommitsOnlyInsideStartCommit()
    {
        // Under this policy, Remove, RemoveAt and Clear throw while items are pending, and the
        // failed calls leave the pending count at 1.
        var collection = new DeferrableObservableCollection<int> { ImplicitCommitPolicy = DeferrableObservableCollectionImplicitCommitPolicy.Prohibited };
        collection.Add(1);
        Assert.Throws<InvalidOperationException>(() => collection.Remove(1));
        Assert.Throws<InvalidOperationException>(() => collection.Clear());
        Assert.Equal(1, collection.PendingCount);

        collection.CommitPending();
        Assert.Equal(1, collection[0]);

        collection.Add(2);
        // Inside the StartCommit scope the same calls succeed; removing a missing item returns
        // false instead of throwing.
        using (collection.StartCommit())
        {
            Assert.True(collection.Remove(1));
            Assert.False(collection.Remove(9));
            collection.Clear();
        }

        collection.Add(3);
        Assert.Throws<InvalidOperationException>(() => collection.RemoveAt(0));
        Assert.Equal("Committed: 0, Pending: 1, Total: 1", collection.ToString());
    }

    [Fact]
    public void EnumeratedArray()
    {
        // The factory gives each key its default value, and the array enumerates the values in key
        // order.
        var array = new EnumeratedArray<Compact, int>(key => (int)key * 10);
        Assert.Equal(new[] { 0, 10, 20 }, array);
        array[Compact.B] = 5;
        Assert.Equal(5, array[Compact.B]);

        array.SetAll(1);
        Assert.Equal(new[] { 1, 1, 1 }, array);
        // SetFrom does not merge: keys missing from the pairs go back to the factory default, so A
        // and B return to 0 and 10 while C takes 7.
        array.SetFrom(new[] { new KeyValuePair<Compact, int>(Compact.C, 7) });
        Assert.Equal(new[] { 0, 10, 7 }, array);
        Assert.Equal(new[] { Compact.A, Compact.B, Compact.C }, array.GetAllPairs().Select(x => x.Key));

        IReadOnlyDictionary<Compact, int> dictionary = array;
        Assert.True(dictionary.TryGetValue(Compact.C, out var value) && value == 7 && dictionary.ContainsKey(Compact.A));
        Assert.Equal(new[] { Compact.A, Compact.B, Compact.C }, dictionary.Keys);
        Assert.Equal(new[] { 0, 10, 7 }, dictionary.Values);

        IEnumeratedArray untyped = array;
        Assert.Equal(typeof(int), untyped.ValueType);
        Assert.Equal(new Enum[] { Compact.A, Compact.B, Compact.C }, untyped.GetKeys());
        untyped[Compact.A] = 3;
        Assert.Equal(3, untyped[Compact.A]);
        // ResetToDefaults reapplies the factory values, undoing both SetFrom and the untyped
        // write.
        untyped.ResetToDefaults();
        Assert.Equal(new[] { 0, 10, 20 }, array);

        Assert.Equal(array.GetAllPairs(), new EnumeratedArray<Compact, int>(array).GetAllPairs());
    }

    [Fact]
    public void EnumeratedArray_SparseEnumAndCustomKeyFunction()
    {
        // With no factory each slot starts at default(T), which is null for string.
        var sparse = new EnumeratedArray<Sparse, string>();
        Assert.Equal(new string[] { null, null }, sparse);
        Assert.Equal(2, sparse.Count);
        sparse[Sparse.B] = "b";
        sparse.SetFrom(new[] { new KeyValuePair<Sparse, string>(Sparse.A, "a") });
        Assert.Equal(new[] { "a", null }, sparse);
        sparse.SetAll("x");
        Assert.Equal(new[] { "x", "x" }, sparse);

        var initialized = new EnumeratedArray<Sparse, int>(key => key == Sparse.B ? 2 : 1);
        Assert.Equal(new[] { 1, 2 }, initialized);
        initialized.ResetToDefaults();
        Assert.Equal(2, initialized[Sparse.B]);

        // Mapping A, B and C to 10, 9 and 8 still gives three slots listed as A, B, C; the second
        // function supplies each default from the member's name.
        var reversed = new EnumeratedArray<Compact, string>(key => 10 - (long)key, key => key.ToString());
        reversed[Compact.C] = "c";
        Assert.Equal(new[] { "A", "B", "c" }, reversed);
        Assert.Equal(3, reversed.Count);
        // A null default factory is accepted, and there is still one slot per member.
        Assert.Equal(3, new EnumeratedArray<Compact, int>(key => (long)key * 2, null).Count);
        Assert.Equal(new[] { 0, 0, 0 }, new EnumeratedArray<Compact, int>());
    }

    [Fact]
    public void RepresentationCastCollection()
    {
        var source = new List<string> { "a", "b" };
        // The view reads through to the source list, so the "c" added afterwards shows up.
        ICollection<object> view = new RepresentationCastCollection<object, string>(source);
        source.Add("c");

        Assert.Equal(new object[] { "a", "b", "c" }, view);
        Assert.Equal(3, view.Count);
        Assert.True(view.Contains("b"));
        Assert.False(view.Contains("z"));
        var target = new object[4];
        view.CopyTo(target, 1);
        Assert.Equal(new object[] { null, "a", "b", "c" }, target);
        Assert.True(view.IsReadOnly);

        // The view is read-only, so each mutator throws NotSupportedException.
        Assert.Throws<NotSupportedException>(() => view.Add("d"));
        Assert.Throws<NotSupportedException>(() => view.Remove("a"));
        Assert.Throws<NotSupportedException>(() => view.Clear());
    }

    /// <summary>A caller's storage.</summary>
    private sealed class MemoryStorage : IStorageContext
    {
        public readonly Dictionary<string, object> Values = new();

        public void Store(string key, object value) => Values[key] = value;

        public bool GetValue<T>(string key, out T value)
        {
            var found = Values.TryGetValue(key, out var stored);
            // A missing key gives default(T) and false; a found value is cast to T.
            value = found ? (T)stored : default;
            return found;
        }
    }

    private sealed class Settings(IStorageContext storageContext) : StorableNotificationObject(storageContext)
    {
        public int Width
        {
            get => RestoreProperty(10);
            set => StoreProperty(value);
        }

        /// <summary>
        /// StoreProperty returns whether the value changed; here the property name is passed
        /// explicitly.
        /// </summary>
        public bool SetWidth(int value) => StoreProperty(value, nameof(Width));
    }

    [Fact]
    public void StoredNotifyingProperties()
    {
        var storage = new MemoryStorage();
        var settings = new Settings(new InnerStorageContext(storage, "window"));
        var changed = new List<string>();
        settings.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

        Assert.Equal(10, settings.Width);
        // Nothing is stored yet, but 10 equals the restored default, so the call reports no
        // change.
        Assert.False(settings.SetWidth(10));
        settings.Width = 20;
        Assert.False(settings.SetWidth(20));

        Assert.Equal(20, settings.Width);
        // Only the one real change from 10 to 20 raised PropertyChanged.
        Assert.Equal(new[] { "Width" }, changed);
        // A new object over the same storage with the prefix "window" reads 20, while "dialog"
        // finds nothing and falls back to 10, so the prefixes keep the two sets of values apart.
        Assert.Equal(20, new Settings(new InnerStorageContext(storage, "window")).Width);
        Assert.Equal(10, new Settings(new InnerStorageContext(storage, "dialog")).Width);
    }
}
