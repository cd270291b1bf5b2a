/*
 * Extension methods for sequences, lists, arrays, dictionaries and sets: element access with clear
 * errors on empty input, index-based search and scanning, min/max and weighted averages, order
 * checks, and in-place editing of lists. Most read-only helpers take an IReadOnlyList or IList and
 * walk it by index, while the IEnumerable helpers do one foreach pass. The iterator methods are
 * lazy, so their checks and indexer reads happen only when the result is enumerated. Several
 * methods reuse each other: Assign and ToDictionary go through AddRange, UpdateWith goes through
 * RemoveLast, and the concrete-type FirstIndex and LastIndex overloads forward to the
 * IReadOnlyList versions.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;
using LORDATRA.NetExtension.Misc;

namespace LORDATRA.NetExtension
{
	[PublicAPI]
	public static class EnumerableExtensions
	{
		/// <summary>
		/// Default message for the First overloads when the collection is empty.
		/// </summary>
		private const string NoElementsErrorMessage = @"no elements";

		/// <summary>
		/// Lazy: the converter runs once per element each time the result is enumerated, turning an
		/// untyped IEnumerable into a typed sequence.
		/// </summary>
		public static IEnumerable<T> SelectFrom<T>(this IEnumerable en, Converter<object, T> converter)
		{
			foreach (var o in en)
			{
				yield return converter(o);
			}
		}

		/// <summary>
		/// A read-only collection is overwritten element by element through the non-generic IList
		/// indexer, so its size must stay the same. An array seen through ICollection&lt;T&gt;
		/// reports IsReadOnly but is still writable by index, so it takes this path. Any other
		/// collection is cleared and then refilled through AddRange.
		/// </summary>
		public static void Assign<T>(this ICollection<T> old, IEnumerable<T> @new)
		{
			if (old.IsReadOnly)
			{
				// The new items are materialized first so their count can be checked before any
				// element of old is overwritten.
				var array = @new.ToArray();
				if (array.Length != old.Count)
				{
					throw new ArgumentException("New collection must have the same quantity of elements as previous one", "new");
				}

				var list = old as IList;
				if (list == null)
				{
					throw new ArgumentException("Collection must support IList", "new");
				}

				for (int i = 0; i < array.Length; i++)
				{
					list[i] = array[i];
				}
				return;
			}
			old.Clear();
			old.AddRange(@new);
		}

		/// <summary>
		/// Makes target match source position by position and returns true only if something
		/// changed. Example: target [1,2,3] and source [1,5] replace index 1 with 5, then remove
		/// the trailing 3, returning true. Equal elements are left in place.
		/// </summary>
		public static bool UpdateWith<T>(this IList<T> target, IEnumerable<T> source)
		{
			int i = 0;
			var hasBeenModified = false;
			foreach (var it in source)
			{
				if (target.Count <= i)
				{
					target.Add(it);
					hasBeenModified = true;
				}
				else
				{
					var old = target[i];
					// A reference match skips the Equals call; a null old element cannot call
					// Equals, so it is always replaced.
					if ((object)old != (object)it)
					{
						if ((object)old == null || !old.Equals(it))
						{
							target[i] = it;
							hasBeenModified = true;
						}
					}
				}
				++i;
			}
			// Source ran out before target did, so the leftover tail is trimmed from the end.
			while (target.Count > i)
			{
				hasBeenModified = true;
				target.RemoveLast();
			}
			return hasBeenModified;
		}

		/// <summary>
		/// Materializes the sequence into a new List, so later changes to the source are not seen.
		/// </summary>
		public static IReadOnlyList<T> ToReadonlyList<T>(this IEnumerable<T> enumerable) => enumerable.ToList();

		/// <summary>
		/// The capacity only presizes the list; the element count comes from the source alone.
		/// </summary>
		public static List<T> ToList<T>(this IEnumerable<T> source,
			int capacity
			)
		{
			var result = new List<T>(capacity);
			result.AddRange(source);
			return result;
		}

		public static void RemoveFirst<T>(this IList<T> list)
		{
			if (list.Count == 0)
			{
				throw new InvalidOperationException("No elements");
			}

			list.RemoveAt(0);
		}

		/// <summary>
		/// Removes only the first element that matches and reports whether any did; later matches
		/// stay.
		/// </summary>
		public static bool RemoveFirst<T>(this IList<T> list, Func<T, bool> where)
		{
			for(int i =0;i<list.Count;i++)
			{
				if (where(list[i]))
				{
					list.RemoveAt(i);
					return true;
				}
			}
			return false;
		}

		public static void RemoveLast<T>(this IList<T> list)
		{
			if (list.Count == 0)
			{
				throw new InvalidOperationException("No elements");
			}
			list.RemoveAt(list.Count - 1);
		}

		public static void SetLast<T>(this IList<T> list, T newValue)
		{
			if (list.Count == 0)
			{
				throw new InvalidOperationException("No elements");
			}
			list[list.Count - 1] = newValue;
		}

		/// <summary>
		/// Reads by index from the end at enumeration time, so the count is taken when iteration
		/// starts.
		/// </summary>
		public static IEnumerable<T> Reverse<T>(this IReadOnlyList<T> list)
		{
			for (var i = list.Count - 1; i >= 0; --i)
				yield return list[i];
		}

		/// <summary>
		/// IReadOnlyCollection and ICollection are unrelated interfaces, so each needs its own
		/// emptiness check.
		/// </summary>
		private static void CheckReadOnlyCollectionIsNotEmpty<T>(IReadOnlyCollection<T> collection, string errorMessage)
		{
			if (collection.Count == 0)
			{
				throw new InvalidOperationException(errorMessage);
			}
		}

		private static void CheckCollectionIsNotEmpty<T>(ICollection<T> collection, string errorMessage)
		{
			if (collection.Count == 0)
			{
				throw new InvalidOperationException(errorMessage);
			}
		}

		[Pure]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static T First<T>(this IList<T> list, string errorMessage = NoElementsErrorMessage)
		{
			CheckCollectionIsNotEmpty(list, errorMessage);
			return list[0];
		}

		[Pure]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static T First<T>(this Collection<T> list, string errorMessage = NoElementsErrorMessage)
		{
			CheckCollectionIsNotEmpty(list, errorMessage);
			return list[0];
		}

		[Pure]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static T First<T>(this IReadOnlyList<T> list, string errorMessage = NoElementsErrorMessage)
		{
			CheckReadOnlyCollectionIsNotEmpty(list, errorMessage);
			return list[0];
		}

		[Pure]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static T First<T>(this List<T> list, string errorMessage = NoElementsErrorMessage)
		{
			CheckCollectionIsNotEmpty(list, errorMessage);
			return list[0];
		}

		[Pure]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static T First<T>(this T[] array, string errorMessage = NoElementsErrorMessage)
		{
			CheckCollectionIsNotEmpty(array, errorMessage);
			return array[0];
		}

		[Pure]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static T Last<T>(this IReadOnlyList<T> list)
		{
			if (list.Count == 0)
			{
				throw new InvalidOperationException("No elements");
			}
			return list[list.Count - 1];
		}

		[Pure]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static T Last<T>(this IList<T> list)
		{
			if (list.Count == 0)
			{
				throw new InvalidOperationException("No elements");
			}
			return list[list.Count - 1];
		}

		[Pure]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static T Last<T>(this Collection<T> list)
		{
			if (list.Count == 0)
			{
				throw new InvalidOperationException("No elements");
			}
			return list[list.Count - 1];
		}

		[Pure]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static T Last<T>(this List<T> list)
		{
			if (list.Count == 0)
			{
				throw new InvalidOperationException("No elements");
			}
			return list[list.Count - 1];
		}

		[Pure]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static T Last<T>(this T[] array)
		{
			if (array.Length == 0)
			{
				throw new InvalidOperationException("No elements");
			}
			return array[array.Length - 1];
		}

		[Pure]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static T FirstOrDefault<T>(this IReadOnlyList<T> list)
		{
			return list.Count > 0 ? list[0] : default(T);
		}

		[Pure]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static T FirstOrDefault<T>(this IReadOnlyList<T> list, Func<T, bool> func)
		{
			for (int i = 0; i < list.Count; ++i)
			{
				var item = list[i];
				if (func(item))
				{
					return item;
				}
			}

			return default(T);
		}

		[Pure]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static T LastOrDefault<T>(this IReadOnlyList<T> list)
		{
			return list.Count > 0 ? list[list.Count - 1] : default(T);
		}

		[Pure]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static T? LastOrNull<T>(this IReadOnlyList<T> list) where T : struct
		{
			return list.Count > 0 ? (T?)list[list.Count - 1] : null;
		}

		public static T PrevOrDefault<T>(this List<T> list, int aIndex)
		{
			var prevIndex = aIndex - 1;
			// Reads the element before aIndex only when IsBetweenInclusive accepts that index
			// against 0 and Count-1. Otherwise it yields default(T); for example, aIndex 0 gives
			// index -1.
			return prevIndex.IsBetweenInclusive(0, list.Count - 1) ? list[prevIndex] : default(T);
		}

		public static T PrevOrDefault<T>(this IList<T> list, int aIndex)
		{
			var prevIndex = aIndex - 1;
			return prevIndex.IsBetweenInclusive(0, list.Count - 1) ? list[prevIndex] : default(T);
		}

		public static T PrevOrDefault<T>(this IReadOnlyList<T> list, int aIndex)
		{
			var prevIndex = aIndex - 1;
			return prevIndex.IsBetweenInclusive(0, list.Count - 1) ? list[prevIndex] : default(T);
		}

		/// <summary>
		/// Scans forward from aIndex+1 and returns the first element the selector accepts, or
		/// simply the next element when the selector is null. aIndex -1 starts the scan at element
		/// 0.
		/// </summary>
		public static T NextOrDefault<T>(this List<T> list, int aIndex, Func<T, bool> aSelector = null)
		{
			for (var i = aIndex + 1; i < list.Count; ++i)
			{
				if (aSelector == null || aSelector(list[i]))
				{
					return list[i];
				}
			}
			return default(T);
		}

		public static T NextOrDefault<T>(this IList<T> list, int aIndex)
		{
			var nextIndex = aIndex + 1;
			return nextIndex.IsBetweenInclusive(0, list.Count - 1) ? list[nextIndex] : default(T);
		}

		public static T NextOrDefault<T>(this IReadOnlyList<T> list, int aIndex)
		{
			var nextIndex = aIndex + 1;
			return nextIndex.IsBetweenInclusive(0, list.Count - 1) ? list[nextIndex] : default(T);
		}

		/// <summary>
		/// Reads Count instead of enumerating; each concrete-type overload gives its type one exact
		/// match where several collection interfaces would otherwise compete.
		/// </summary>
		[Pure]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static bool Any<T>(this ICollection<T> list) => list.Count > 0;

		[Pure]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static bool Any<T>(this IReadOnlyCollection<T> source) => source.Count > 0;

		[Pure]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static bool Any<T>(this ReadOnlyObservableCollection<T> source) => source.Count > 0;

		[Pure]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static bool Any<T>(this IList<T> source) => source.Count > 0;

		[Pure]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static bool Any<TKey, TValue>(this Dictionary<TKey, TValue> source) => source.Count > 0;

		[Pure]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static bool Any<T>(this List<T> source) => source.Count > 0;

		[Pure]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static bool Any<T>(this Collection<T> source) => source.Count > 0;

		[Pure]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static bool Any<T>(this T[] array) => array.Length > 0;

		[Pure]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static bool Any<T>(this HashSet<T> array) => array.Count > 0;
		/// <summary>
		/// Stops at whichever comes first, the end of the list or startIndex+count. For example,
		/// Count 5, startIndex 3 and count 10 yield the elements at indexes 3 and 4.
		/// </summary>
		public static IEnumerable<T> TakeFrom<T>(this IReadOnlyList<T> list, int startIndex, int count)
		{
			for (var i = startIndex; i < Math.Min(list.Count, startIndex + count); ++i)
			{
				yield return list[i];
			}
		}
		/// <summary>
		/// Skips all but the last count elements. Count 5 and count 2 skip 3; a count above Count
		/// skips nothing and returns the whole list.
		/// </summary>
		public static IEnumerable<T> TakeLast<T>(this IReadOnlyList<T> list, int count)
		{
			return list.Skip(Math.Max(0, list.Count - count));
		}
		/// <summary>
		/// Both bounds are inclusive and are not clamped, so the list indexer rejects any index
		/// outside the list during enumeration.
		/// </summary>
		public static IEnumerable<T> TakeRanges<T>(this IReadOnlyList<T> list, int startBarIndex, int endBarIndex)
		{
			for (var i = startBarIndex; i <= endBarIndex; ++i)
			{
				yield return list[i];
			}
		}

		/// <summary>
		/// Binary search method with custom indep search class
		/// Based on Array.BinarySearch
		/// </summary>
		/// <typeparam name="TItem">List item class</typeparam>
		/// <typeparam name="TSearch">Search class</typeparam>
		/// <param name="list">Source List</param>
		/// <param name="value">Searching value</param>
		/// <param name="comparer">Comaparer function</param>
		/// <returns>Same as Array.BinarySearch</returns>
		public static int BinarySearch<TItem, TSearch>(this IReadOnlyList<TItem> list, TSearch value, Func<TSearch, TItem, int> comparer)
		{
			// The list must be sorted ascending under the comparer, which gets the searched value
			// first and the list item second.
			if (list == null)
				throw new ArgumentNullException("list");
			if (comparer == null)
				throw new ArgumentNullException("comparer");
			var low = 0;
			var high = list.Count - 1;
			while (low <= high)
			{
				// Computing the midpoint as low+(high-low)/2 keeps the sum from overflowing int on
				// very large lists.
				var index = low + (high - low) / 2;
				var comparison = comparer(value, list[index]);
				if (comparison < 0)
					high = index - 1;
				else if (comparison > 0)
					low = index + 1;
				else
					return index;
			}
			// A miss returns the bitwise complement of the insertion point. Example: for
			// [10,20,30] and 25, low ends at 2, so the result is ~2 = -3, and ~(-3) gives back the
			// insertion index 2.
			return ~low;
		}

		/// <summary>
		/// Binary search method
		/// Based on Array.BinarySearch
		/// </summary>
		public static int BinarySearch<TItem>(this IReadOnlyList<TItem> list, TItem value) => BinarySearch(list, value, Comparer<TItem>.Default);

		/// <summary>
		/// Adapts the IComparer to the delegate form by passing its Compare method; the overload
		/// before this one routes through here using Comparer&lt;TItem&gt;.Default.
		/// </summary>
		public static int BinarySearch<TItem>(this IReadOnlyList<TItem> list, TItem value, IComparer<TItem> comparer) => BinarySearch(list, value, comparer.Compare);

		/// <summary>
		/// Gives a size hint without enumerating the source: it uses the Count of any collection
		/// interface the source implements, and otherwise returns defaultValue (16 unless given).
		/// </summary>
		[Pure]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static int AssumeCount<T>
		(
			[NoEnumeration]
			this IEnumerable<T> source,
			int defaultValue = 16
		)
		{
			if (source is ICollection collection)
			{
				return collection.Count;
			}

			if (source is ICollection<T> genericCollection)
			{
				return genericCollection.Count;
			}

			if (source is IReadOnlyCollection<T> readOnlyCollection)
			{
				return readOnlyCollection.Count;
			}

			return defaultValue;
		}
		/// <summary>
		/// Adds the items one by one through ICollection.Add, so each element follows the target's
		/// own Add rules.
		/// </summary>
		public static void AddRange<T>(this ICollection<T> coll, IEnumerable<T> source)
		{
			foreach (var it in source)
			{
				coll.Add(it);
			}
		}
		/// <summary>
		/// NotNull is called on both arguments before any element is visited.
		/// </summary>
		public static void ForEach<T>(this IEnumerable<T> aCollection, Action<T> aAction)
		{
			aCollection.NotNull(nameof(aCollection));
			aAction.NotNull(nameof(aAction));
			foreach (var item in aCollection)
			{
				aAction(item);
			}
		}
		/// <summary>
		/// Walks the list by index and passes each position to the action along with the element.
		/// </summary>
		public static void ForEach<T>(this IReadOnlyList<T> aCollection, Action<T, int> aAction)
		{
			aCollection.NotNull(nameof(aCollection));
			aAction.NotNull(nameof(aAction));
			for (var i = 0; i < aCollection.Count; ++i)
			{
				var item = aCollection[i];
				aAction(item, i);
			}
		}
		/// <summary>
		/// Checks for strictly increasing keys, so equal neighbours fail. For keys 1,2,2 the third
		/// key compares equal to the previous one and the result is false. An empty or
		/// single-element sequence returns true.
		/// </summary>
		public static bool IsOrdered<T, TKey>(this IEnumerable<T> sequence, Func<T, TKey> func) where TKey : IComparable
		{
			IComparable prevKey = null;
			foreach (var par in sequence)
			{
				var key = func(par);
				if (key == null)
				{
					// A null key cannot be compared through IComparable, so it throws instead of
					// being skipped.
					throw new InvalidOperationException("Key to compare is null");
				}
				if (prevKey != null && prevKey.CompareTo(key) >= 0)
				{
					return false;
				}

				prevKey = key;
			}
			return true;
		}
		[Pure]
		public static IEnumerable<T> GetCheckedOrdered<T, TKey>(this IEnumerable<T> sequence, Func<T, TKey> func) where TKey : IComparable
		{
			IComparable prevKey = null;
			var currentIndex = 0;
			foreach (var par in sequence)
			{
				var key = func(par);
				if (key == null)
				{
					throw new InvalidOperationException("Key to compare is null");
				}
				if (prevKey != null && prevKey.CompareTo(key) >= 0)
				{
					throw new InvalidOperationException($"Sequence is not strictly ordered: element {currentIndex} has value {key} less than or equal to previous element's value {prevKey}");
				}

				prevKey = key;

				currentIndex++;

				yield return par;
			}
		}
		[Pure]
		public static IEnumerable<T> GetCheckedDescOrdered<T, TKey>(this IEnumerable<T> sequence, Func<T, TKey> func) where TKey : IComparable
		{
			IComparable prevKey = null;
			var currentIndex = 0;
			foreach (var par in sequence)
			{
				var key = func(par);
				if (key == null)
				{
					throw new InvalidOperationException("Key to compare is null");
				}
				if (prevKey != null && prevKey.CompareTo(key) <= 0)
				{
					throw new InvalidOperationException($"Sequence is not strictly desc ordered: element {currentIndex} has value {key} greater than or equal to previous element's value {prevKey}");
				}

				prevKey = key;
				currentIndex++;

				yield return par;
			}
		}
		/// <summary>
		/// Forces a lazy sequence to run to the end, for example so the checks in GetCheckedOrdered
		/// fire. Collections already hold their elements, so they are not enumerated.
		/// </summary>
		public static void Fetch<T>(this IEnumerable<T> t)
		{
			if (t is IReadOnlyCollection<T> || t is ICollection<T> || t is ICollection)
			{
				return;
			}
			foreach (var _ in t) { }
		}
		/// <summary>
		/// Picked at compile time for read-only collections; it enumerates nothing and only calls
		/// NotNull.
		/// </summary>
		public static void Fetch<T>(this IReadOnlyCollection<T> t)
		{
			t.NotNull(nameof(t));
		}
		/// <summary>
		/// Returns the zero-based index of the greatest element, or -1 for an empty sequence.
		/// Because the comparison is strict, ties keep the earliest index; the maxIndex == -1 test
		/// makes the first element the starting maximum.
		/// </summary>
		public static int IndexOfMax<T>(this IEnumerable<T> sequence) where T : IComparable<T>
		{
			var maxIndex = -1;
			var maxValue = default(T);
			var currentIndex = 0;
			foreach (var par in sequence)
			{
				if (par.CompareTo(maxValue) > 0 || maxIndex == -1)
				{
					maxIndex = currentIndex;
					maxValue = par;
				}
				currentIndex++;
			}
			return maxIndex;
		}
		[Pure]
		public static int IndexOfMax<T>(this IEnumerable<T> sequence, Func<T, T, int> comparer)
		{
			var maxIndex = -1;
			var maxValue = default(T);
			var currentIndex = 0;
			foreach (var par in sequence)
			{
				if (par != null && (maxIndex == -1 || comparer(par, maxValue) > 0))
				{
					maxIndex = currentIndex;
					maxValue = par;
				}
				currentIndex++;
			}
			return maxIndex;
		}
		[Pure]
		public static int IndexOfMin<T>(this IEnumerable<T> sequence) where T : IComparable<T>
		{
			var minIndex = -1;
			var minValue = default(T);
			var currentIndex = 0;
			foreach (var par in sequence)
			{
				if (par.CompareTo(minValue) < 0 || minIndex == -1)
				{
					minIndex = currentIndex;
					minValue = par;
				}
				currentIndex++;
			}
			return minIndex;
		}
		[Pure]
		public static int IndexOfMin<T>(this IEnumerable<T> sequence, Func<T, T, int> comparer)
		{
			var minIndex = -1;
			var minValue = default(T);
			var currentIndex = 0;
			foreach (var par in sequence)
			{
				if (par != null && (minIndex == -1 || comparer(par, minValue) < 0))
				{
					minIndex = currentIndex;
					minValue = par;
				}
				currentIndex++;
			}
			return minIndex;
		}
		[Pure]
		public static int IndexOfMin<T>(this IEnumerable<T> sequence, Func<T, IComparable> valueDelegate)
		{
			var minIndex = -1;
			IComparable minValue = null;
			var currentIndex = 0;
			foreach (var par in sequence)
			{
				var currentValue = valueDelegate(par);
				if (currentValue.CompareTo(minValue) < 0 || minIndex == -1)
				{
					minIndex = currentIndex;
					minValue = currentValue;
				}
				currentIndex++;
			}
			return minIndex;
		}
		[Pure]
		public static T FindMin<T>(this IEnumerable<T> sequence, Func<T, IComparable> valueDelegate)
		{
			var result = default(T);
			IComparable minValue = null;
			var isFirst = true;
			foreach (var par in sequence)
			{
				var currentValue = valueDelegate(par);
				if (isFirst || currentValue.CompareTo(minValue) < 0)
				{
					result = par;
					minValue = currentValue;
				}
				isFirst = false;
			}
			if (isFirst)
			{
				throw new ArgumentException("Input collection is empty");
			}
			return result;
		}
		[Pure]
		public static T FindMax<T>(this IEnumerable<T> sequence, Func<T, IComparable> valueDelegate)
		{
			var result = default(T);
			IComparable maxValue = null;
			var isFirst = true;
			foreach (var par in sequence)
			{
				var currentValue = valueDelegate(par);
				if (isFirst || currentValue.CompareTo(maxValue) > 0)
				{
					result = par;
					maxValue = currentValue;
				}
				isFirst = false;
			}
			if (isFirst)
			{
				throw new ArgumentException("Input collection is empty");
			}
			return result;
		}
		[Pure]
		public static T WhereMin<T>(this IEnumerable<T> enumerable, Func<T, IComparable> func)
		{
			IComparable min = null;
			var item = default(T);
			foreach (var val in enumerable)
			{
				var curV = func(val);
				if (min == null || min.CompareTo(curV) > 0)
				{
					min = curV;
					item = val;
				}
			}
			return item;
		}
		[Pure]
		public static T WhereMax<T>(this IEnumerable<T> enumerable, Func<T, IComparable> func)
		{
			IComparable max = null;
			var item = default(T);
			foreach (var val in enumerable)
			{
				var curV = func(val);
				if (max == null || max.CompareTo(curV) < 0)
				{
					max = curV;
					item = val;
				}
			}
			return item;
		}
		/// <summary>
		/// A single pass that tracks both extremes and their indexes. Example: keys 5,2,9,2 give
		/// min 2 at index 1 and max 9 at index 2, because the strict comparisons keep the first
		/// tie. An empty sequence leaves the defaults and -1 indexes and returns false.
		/// </summary>
		public static bool FindMinMax<T, TRes>(this IEnumerable<T> enumerable, Func<T, TRes> func, out TRes aMin, out int aMinIndex, out TRes aMax, out int aMaxIndex) where TRes : IComparable
		{
			aMin = default(TRes);
			aMax = default(TRes);
			var i = 0;
			aMinIndex = -1;
			aMaxIndex = -1;
			foreach (var val in enumerable)
			{
				if (i == 0)
				{
					aMax = aMin = func(val);
					aMinIndex = aMaxIndex = 0;
				}
				else
				{
					var curV = func(val);
					if (curV.CompareTo(aMin) < 0)
					{
						aMin = curV;
						aMinIndex = i;
					}
					if (curV.CompareTo(aMax) > 0)
					{
						aMax = curV;
						aMaxIndex = i;
					}
				}
				++i;
			}
			return i > 0;
		}
		/// <summary>
		/// Same pass, with the indexes discarded.
		/// </summary>
		public static bool FindMinMax<T, TRes>(this IEnumerable<T> enumerable, Func<T, TRes> func, out TRes aMin, out TRes aMax) where TRes : IComparable => FindMinMax(enumerable, func, out aMin, out var _, out aMax, out var _);
		/// <summary>
		/// Compares the elements themselves rather than projected keys, and returns false when the
		/// sequence is empty.
		/// </summary>
		public static bool FindMinMax<T>(this IEnumerable<T> enumerable, out T aMin, out T aMax) where T : IComparable
		{
			aMin = default(T);
			aMax = default(T);
			var i = 0;
			foreach (var val in enumerable)
			{
				if (i == 0)
				{
					aMax = aMin = val;
				}
				else
				{
					var curV = val;
					if (curV.CompareTo(aMin) < 0)
					{
						aMin = curV;
					}
					if (curV.CompareTo(aMax) > 0)
					{
						aMax = curV;
					}
				}
				++i;
			}
			return i > 0;
		}
		/// <summary>
		/// Walks backwards so that each RemoveAt shifts only elements already visited. Example:
		/// removing evens from [1,2,3,4] removes index 3, then index 1, and returns 2.
		/// </summary>
		public static int RemoveWhere<T>(this IList<T> list, Func<T, bool> func)
		{
			var removed = 0;
			for (var i = list.Count - 1; i >= 0; --i)
			{
				if (func(list[i]))
				{
					list.RemoveAt(i);
					++removed;
				}
			}
			return removed;
		}
		/// <summary>
		/// Removes and returns the matching elements. Because the walk runs backwards, the returned
		/// list is in reverse of their original order: evens from [1,2,3,4] come back as [4,2].
		/// </summary>
		public static List<T> ExtractWhere<T>(this IList<T> list, Func<T, bool> func)
		{
			var removed = new List<T>(list.Count);
			for (var i = list.Count - 1; i >= 0; --i)
			{
				if (func(list[i]))
				{
					removed.Add(list[i]);
					list.RemoveAt(i);
				}
			}
			return removed;
		}
		/// <summary>
		/// Copies the items in their original order before clearing the list, so the caller keeps
		/// them.
		/// </summary>
		public static List<T> ExtractAll<T>(this IList<T> list)
		{
			var r = list.ToList();
			list.Clear();
			return r;
		}
		/// <summary>
		/// Inserts items one after another starting at startFrom and returns the index just past
		/// the last insert. Example: startFrom 2 with three items fills indexes 2, 3 and 4 and
		/// returns 5.
		/// </summary>
		public static int InsertRange<T>(this IList<T> list, int startFrom, IEnumerable<T> range)
		{
			foreach (var b in range)
			{
				list.Insert(startFrom, b);
				++startFrom;
			}
			return startFrom;
		}
		[Pure]
		public static bool IsContentEqual<T>(this IReadOnlyList<T> list, IReadOnlyList<T> list2, [CanBeNull] IEqualityComparer<T> comparer = null)
		{
			// The same instance, or two null references, counts as equal without comparing any
			// element.
			if (list == list2)
			{
				return true;
			}
			if (list.Count != list2.Count)
			{
				return false;
			}
			if (comparer == null)
			{
				comparer = EqualityComparer<T>.Default;
			}
			for (var i = 0; i < list.Count; ++i)
			{
				if (!comparer.Equals(list[i], list2[i]))
				{
					return false;
				}
			}
			return true;
		}
		[Pure]
		public static bool IsContentEqual<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> list, IReadOnlyDictionary<TKey, TValue> list2)
		{
			if (list.Count != list2.Count)
			{
				return false;
			}
			var comparer = EqualityComparer<TValue>.Default;
			foreach (var it in list)
			{
				// A null key is rejected because it cannot be looked up in list2.
				if (it.Key == null)
				{
					throw new ArgumentException("Collection cannot contain nullable keys", nameof(list));
				}
				if (!list2.TryGetValue(it.Key, out var value2))
				{
					return false;
				}
				if (!comparer.Equals(it.Value, value2))
				{
					return false;
				}
			}
			return true;
		}
		[Pure]
		public static bool IsContentEqual<T>(this IReadOnlyList<T> list, IReadOnlyList<T> list2, Func<T, T, bool> comparer)
		{
			if (list.Count != list2.Count)
			{
				return false;
			}
			for (var i = 0; i < list.Count; ++i)
			{
				if (!comparer(list[i], list2[i]))
				{
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Uses EqualityComparer&lt;T&gt;.Default, so null items and IEquatable&lt;T&gt; are
		/// handled; returns -1 when the item is missing.
		/// </summary>
		public static int IndexOf<T>(this IReadOnlyList<T> list, T aItem)
		{
			var comparer = EqualityComparer<T>.Default;
			for (var i = 0; i < list.Count; ++i)
			{
				if (comparer.Equals(list[i], aItem))
				{
					return i;
				}
			}
			return -1;
		}

		public static int FirstIndex<T>(this IReadOnlyList<T> list, Func<T, bool> aFunc)
		{
			for (var i = 0; i < list.Count; ++i)
			{
				if (aFunc(list[i]))
				{
					return i;
				}
			}
			return -1;

		}

		public static int FirstIndex<T>(this IList<T> list, Func<T, bool> aFunc)
		{
			for (var i = 0; i < list.Count; ++i)
			{
				if (aFunc(list[i]))
				{
					return i;
				}
			}
			return -1;
		}

		public static int FirstIndex<T>(this List<T> list, Func<T, bool> aFunc)
		{
			// The cast picks the IReadOnlyList overload, so the same scan is reused and this
			// overload does not call itself.
			return ((IReadOnlyList<T>) list).FirstIndex(aFunc);
		}
		public static int FirstIndex<T>(this T[] list, Func<T, bool> aFunc)
		{
			return ((IReadOnlyList<T>)list).FirstIndex(aFunc);
		}
		public static int FirstIndex<T>(this Collection<T> list, Func<T, bool> aFunc)
		{
			return ((IReadOnlyList<T>)list).FirstIndex(aFunc);
		}

		/// <summary>
		/// Scans from the end, so the match with the highest index is found; returns -1 when
		/// nothing matches.
		/// </summary>
		public static int LastIndex<T>(this IReadOnlyList<T> list, Func<T, bool> aFunc)
		{
			for (var i = list.Count - 1; i >= 0; --i)
			{
				if (aFunc(list[i]))
				{
					return i;
				}
			}
			return -1;

		}

		public static int LastIndex<T>(this IList<T> list, Func<T, bool> aFunc)
		{
			for (var i = list.Count - 1; i >= 0; --i)
			{
				if (aFunc(list[i]))
				{
					return i;
				}
			}
			return -1;
		}

		public static int LastIndex<T>(this List<T> list, Func<T, bool> aFunc)
		{
			return ((IReadOnlyList<T>)list).LastIndex(aFunc);
		}

		public static int LastIndex<T>(this T[] list, Func<T, bool> aFunc)
		{
			return ((IReadOnlyList<T>)list).LastIndex(aFunc);
		}

		public static int LastIndex<T>(this Collection<T> list, Func<T, bool> aFunc)
		{
			return ((IReadOnlyList<T>)list).LastIndex(aFunc);
		}


		/// <summary>
		/// Adds up each element's ConvertedValue in decimal. An empty sequence gives 0, and decimal
		/// arithmetic throws OverflowException if the total goes out of range.
		/// </summary>
		public static decimal Sum<T>(this IEnumerable<T> source) where T : IConvertibleTo<decimal>
		{
			var sum = 0m;
			foreach (var it in source)
			{
				sum += it.ConvertedValue;
			}
			return sum;
		}

		public static decimal Sum<TSource, T>(this IEnumerable<TSource> source,
			Func<TSource, T> selector)
			where T : IConvertibleTo<decimal>
		{
			var sum = 0m;
			foreach (var it in source)
			{
				sum += selector(it).ConvertedValue;
			}
			return sum;
		}

		public static decimal Average<T>(this IEnumerable<T> source)
				where T : IConvertibleTo<decimal>
		{
			// LINQ's decimal Average throws InvalidOperationException on an empty sequence.
			return source.Select(x => x.ConvertedValue).Average();
		}

		/// <summary>
		/// Computes sum(value*weight)/sum(weight). Example: value 10 with weight 1 and value 20
		/// with weight 3 give 70/4 = 17.5. With an empty sequence or weights summing to zero,
		/// double division yields NaN or Infinity rather than throwing.
		/// </summary>
		public static double WeightedAverage<T>(this IEnumerable<T> source, Func<T, double> getValueFunc, Func<T, double> getWeightFunc)
		{
			var weightedSum = 0.0;
			var sumOfWeights = 0.0;
			foreach (var it in source)
			{
				var value = getValueFunc(it);
				var weight = getWeightFunc(it);
				weightedSum += value * weight;
				sumOfWeights += weight;
			}
			return weightedSum / sumOfWeights;
		}

		/// <summary>
		/// Same formula in decimal. Here a zero weight sum throws DivideByZeroException, which
		/// includes the empty-sequence case.
		/// </summary>
		public static decimal WeightedAverage<T>(this IEnumerable<T> source, Func<T, decimal> getValueFunc, Func<T, decimal> getWeightFunc)
		{
			var weightedSum = 0m;
			var sumOfWeights = 0m;
			foreach (var it in source)
			{
				var value = getValueFunc(it);
				var weight = getWeightFunc(it);
				weightedSum += value * weight;
				sumOfWeights += weight;
			}
			return weightedSum / sumOfWeights;
		}

		[Pure]
		public static IEnumerable<T> Concat<T>(this IEnumerable<T> source, T newElement)
		{
			// Lazy: the new element is wrapped in a one-item array and appended after the source
			// is enumerated.
			return Enumerable.Concat(source, new[] { newElement });
		}

		[Pure]
		public static List<T> Concat<T>(this IReadOnlyCollection<T> source, T newElement)
		{
			var list = new List<T>(source.Count + 1);
			list.AddRange(source);
			list.Add(newElement);
			return list;
		}

		public static IEnumerable<T> Distinct<T>(this IEnumerable<T> source, Func<T, T, bool> equalityComparer)
		{
			return source.Distinct(new DelegateEqualityComparer<T>(equalityComparer));
		}

		/// <summary>
		/// Duplicate keys throw, because the dictionary's ICollection.Add, reached through
		/// AddRange, rejects a key already present.
		/// </summary>
		public static Dictionary<TKey, TValue> ToDictionary<TKey, TValue>(this IEnumerable<KeyValuePair<TKey, TValue>> me)
		{
			var r = new Dictionary<TKey, TValue>();
			r.AddRange(me);
			return r;
		}

		public static IEnumerable<T> WhereNotNull<T>(this IEnumerable<T> source)
		{
			// OfType drops null elements, since a null reference is never an instance of T; for
			// example, ["a", null] gives ["a"].
			return source.OfType<T>();
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static T[] ToArrayNotNull<T>(this IEnumerable<T> source) where T : class
		{
			var r = source.ToArray();
			for(int i = 0;i< r.Length; ++i)
			{
				if(r[i]==null)
				{
					throw new ArgumentNullException($"Element #{i} of {nameof(source)} is null");
				}
			}
			return r;
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[ItemNotNull]
		public static IEnumerable<TDerived> OfTypeDerived<T, TDerived>(this IEnumerable<T> source) where TDerived : T
		{
			// Filters to TDerived and also drops nulls; the constraint keeps TDerived a subtype of
			// T.
			return source.OfType<TDerived>();
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key,
		Func<TValue> addHandler, Action<TValue> getHandler = null)
		{
			if (dictionary.TryGetValue(key, out var r))
			{
				getHandler?.Invoke(r);
			}
			else
			{
				r = addHandler();
				dictionary.Add(key, r);
			}
			return r;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static TValue Extract<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
		{
			if (dictionary.Remove(key, out var r))
				return r;
			return default(TValue);
		}

		/// <summary>
		/// Returns a new set of the items of with that me contains, leaving me unchanged. The new
		/// set uses the default comparer, and duplicates in with collapse into one entry.
		/// </summary>
		public static HashSet<T> IntersectBy<T>(this HashSet<T> me, IEnumerable<T> with)
		{
			var result = new HashSet<T>();
			foreach(var it in with)
			{
				if(me.Contains(it))
				{
					result.Add(it);
				}
			}
			return result;
		}
	}
}
