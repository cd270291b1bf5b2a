/*
 * Guards a Dictionary behind a reader-writer lock bag and lets callers run code against it only
 * while holding read or write access. Execute exposes just the values, LockForRead a read-only
 * view of the dictionary, and LockForWrite the mutable dictionary. Each handle is disposed when
 * its method returns, so access lasts only for the callback. References to the dictionary or its
 * Values must not be kept past the callback, since any later use would happen outside the lock.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace LORDATRA.NetExtension.Misc
{
    [PublicAPI]
    public class ThreadSafeQueryOnDictionary<TKey, T> : IThreadSafeQuery<T>
    {
        protected ReaderWriterLockableBag<Dictionary<TKey, T>> ItemsBag { get; } = new ReaderWriterLockableBagDefault<Dictionary<TKey, T>>();

        public ThreadSafeQueryOnDictionary()
        {
        }

        public ThreadSafeQueryOnDictionary(IEnumerable<KeyValuePair<TKey, T>> source)
        {
            // The using declaration holds write access until the constructor body ends.
            using var handle = ItemsBag.EnterWrite();

            handle.Object.AddRange(source);
        }

        public TResult Execute<TResult>(Func<IReadOnlyCollection<T>, TResult> func)
        {
            return ItemsBag.ExecuteInReadMode(dictionary => func(dictionary.Values));
        }

        public void Execute(Action<IReadOnlyCollection<T>> handler)
        {
            using var handle = ItemsBag.EnterRead();

            var dictionary = handle.Object;

            handler(dictionary.Values);
        }

        public void LockForRead(Action<IReadOnlyDictionary<TKey, T>> handler)
        {
            using var handle = ItemsBag.EnterRead();

            handler(handle.Object);
        }

        public TRes LockForRead<TRes>(Func<IReadOnlyDictionary<TKey, T>, TRes> handler)
        {
            using var handle = ItemsBag.EnterRead();

            return handler(handle.Object);
        }

        public void LockForWrite(Action<Dictionary<TKey, T>> handler)
        {
            using var handle = ItemsBag.EnterWrite();

            handler(handle.Object);
        }

        public TRes LockForWrite<TRes>(Func<Dictionary<TKey, T>, TRes> handler)
        {
            using var handle = ItemsBag.EnterWrite();

            return handler(handle.Object);
        }

        public override string ToString()
        {
            // Takes read access to count the values.
            return $"Count = {Execute(x => x.Count)}";
        }
    }
}
