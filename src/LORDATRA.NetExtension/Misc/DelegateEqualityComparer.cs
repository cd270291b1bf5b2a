namespace LORDATRA.NetExtension.Misc;

/// <summary>
/// A comparer for custom conditions.
/// </summary>
public class DelegateEqualityComparer<T>(
    Func<T, T, bool> compareFunc,
    Func<T, int>? hashFunc = null) : IEqualityComparer<T>, System.Collections.IEqualityComparer
{
    /// <summary>
    /// Compares the specified objects.
    /// </summary>
    public bool Equals(T? x, T? y)
    {
        // Nulls are passed to compareFunc unchanged, so the delegate must handle them.
        return compareFunc(x!, y!);
    }

    /// <summary>
    /// Compares the specified objects.
    /// </summary>
    bool System.Collections.IEqualityComparer.Equals(object? x, object? y)
    {
        // An argument that is not a T and not null throws InvalidCastException.
        return Equals((T?)x, (T?)y);
    }

    /// <summary>
    /// Returns a hash code for this instance.
    /// </summary>
    /// <returns>
    /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
    /// </returns>
    public int GetHashCode(T? obj)
    {
        // Without hashFunc every hash is 0: hash sets and dictionaries still give correct results,
        // but each lookup compares against every entry. A given hashFunc must return equal hashes
        // for items compareFunc treats as equal.
        return hashFunc?.Invoke(obj!) ?? 0;
    }

    /// <summary>
    /// Returns a hash code for this instance.
    /// </summary>
    /// <returns>
    /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
    /// </returns>
    int System.Collections.IEqualityComparer.GetHashCode(object obj)
    {
        return GetHashCode((T)obj);
    }
}
