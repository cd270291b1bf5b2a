using System;
using System.Threading;

namespace LORDATRA.NetExtension.Misc
{
    /// <summary>
    /// Holds an object behind a reader-writer lock: many readers at once, a writer alone.
    /// </summary>
    /// <typeparam name="T">Type of the object held</typeparam>
    public class ReaderWriterLockableBag<T>
    {
        /// <summary>
        /// Default ReaderWriterLockSlim policy forbids recursion: entering again on a thread that
        /// holds it throws LockRecursionException.
        /// </summary>
        private readonly ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();
        private readonly T _object;

        public ReaderWriterLockableBag(T obj)
        {
            _object = obj;
        }

        /// <summary>
        /// Takes the read lock; disposing the handle releases it.
        /// </summary>
        public Handle EnterRead()
        {
            _lock.EnterReadLock();

            // Dispose the handle exactly once, on the thread that entered; a second exit throws
            // SynchronizationLockException.
            return new Handle(_object, _lock.ExitReadLock);
        }

        /// <summary>
        /// Takes the write lock; disposing the handle releases it.
        /// </summary>
        public Handle EnterWrite()
        {
            _lock.EnterWriteLock();

            return new Handle(_object, _lock.ExitWriteLock);
        }

        public TResult ExecuteInReadMode<TResult>(Func<T, TResult> func)
        {
            using var handle = EnterRead();

            return func(handle.Object);
        }

        /// <summary>
        /// Object stays reachable after Dispose, but is guarded only until then.
        /// </summary>
        public sealed class Handle : IDisposable
        {
            private readonly Action _exitLock;

            public T Object { get; }

            internal Handle(T obj, Action exitLock)
            {
                Object = obj;
                _exitLock = exitLock;
            }

            public void Dispose()
            {
                _exitLock();
            }
        }
    }

    /// <summary>
    /// The bag whose object is made with its default constructor.
    /// </summary>
    public class ReaderWriterLockableBagDefault<T> : ReaderWriterLockableBag<T> where T : new()
    {
        public ReaderWriterLockableBagDefault() : base(new T())
        {
        }
    }
}
