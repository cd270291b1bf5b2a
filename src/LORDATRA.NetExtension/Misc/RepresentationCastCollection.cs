/*
 * Read-only view that exposes a collection of TSource as a collection of its base type T without
 * copying; enumeration and Count read the source live each time. Add, Clear and Remove through
 * ICollection<T> throw NotSupportedException, and IsReadOnly reports true.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace LORDATRA.NetExtension.Misc
{
    public class RepresentationCastCollection<T, TSource> : IReadOnlyCollection<T>, ICollection<T> where TSource : T
    {
        private readonly ICollection<TSource> _source;

        public RepresentationCastCollection(ICollection<TSource> source)
        {
            _source = source;
        }

        public IEnumerator<T> GetEnumerator()
        {
            foreach (TSource t in _source)
            {
                yield return t;
            }
        }

        void ICollection<T>.Add(T item)
        {
            throw new System.NotSupportedException();
        }

        void ICollection<T>.Clear()
        {
            throw new System.NotSupportedException();
        }

        bool ICollection<T>.Contains(T item)
        {
            // Linear scan that compares each element with static object.Equals, so it is O(n)
            // whatever the source collection is.
            return this.Any(x => Equals(x, item));
        }

        void ICollection<T>.CopyTo(T[] array, int arrayIndex)
        {
            // Copies in enumeration order starting at arrayIndex: with arrayIndex 2 and three
            // items, array[2], array[3] and array[4] are written.
            int i = 0;

            foreach (T x in this)
            {
                array[i + arrayIndex] = x;
                i++;
            }
        }

        bool ICollection<T>.Remove(T item)
        {
            throw new System.NotSupportedException();
        }

        public int Count => _source.Count;

        bool ICollection<T>.IsReadOnly => true;

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
