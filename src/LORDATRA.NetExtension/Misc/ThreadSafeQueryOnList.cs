/*
 * List counterpart of ThreadSafeQueryOnDictionary: a List held in a reader-writer lock bag, read
 * through Execute and LockForRead and changed through LockForWrite, with access held only for the
 * callback. The IReadOnlyList overload of Execute gives readers index access, and the constructor
 * seeds the list under write access.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace LORDATRA.NetExtension.Misc
{
    [PublicAPI]
    public class ThreadSafeQueryOnList<T> : IThreadSafeQuery<T>
    {
        protected ReaderWriterLockableBag<List<T>> ItemsBag { get; } = new ReaderWriterLockableBagDefault<List<T>>();

        public ThreadSafeQueryOnList()
        {
        }

        public ThreadSafeQueryOnList(IEnumerable<T> source)
        {
            using var handle = ItemsBag.EnterWrite();

            handle.Object.AddRange(source);
        }

        public TResult Execute<TResult>(Func<IReadOnlyCollection<T>, TResult> func)
        {
            return ItemsBag.ExecuteInReadMode(func);
        }

        public TResult Execute<TResult>(Func<IReadOnlyList<T>, TResult> func)
        {
            return ItemsBag.ExecuteInReadMode(func);
        }

        public void Execute(Action<IReadOnlyCollection<T>> handler)
        {
            using var handle = ItemsBag.EnterRead();

            handler(handle.Object);
        }

        public void LockForRead(Action<IReadOnlyList<T>> handler)
        {
            using var handle = ItemsBag.EnterRead();

            handler(handle.Object);
        }

        public void LockForWrite(Action<List<T>> handler)
        {
            using var handle = ItemsBag.EnterWrite();

            // The handler gets the live List, so its changes are seen by later readers; it must
            // not keep the list after returning.
            handler(handle.Object);
        }
        
        public TRes LockForWrite<TRes>(Func<List<T>, TRes> handler)
        {
            using var handle = ItemsBag.EnterWrite();

            return handler(handle.Object);
        }

        public override string ToString()
        {
            return $"Count = {Execute(x => x.Count)}";
        }
    }
}
