using System.Collections.Generic;

namespace LORDATRA.NetExtension.Helpers;

/// <summary>
/// Provides useful methods to work with <see cref="HashSet{T}" /> instances
/// </summary>
public static class HashSetHelper
{
    /// <summary>
    /// Creates and fills <see cref="HashSet{T}"/> by items
    /// </summary>
    /// <param name="items">Array of items</param>
    /// <typeparam name="T">Type of items</typeparam>
    public static HashSet<T> Create<T>(params T[] items) => new(items);
}
