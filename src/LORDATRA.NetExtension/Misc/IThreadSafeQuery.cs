using System;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace LORDATRA.NetExtension.Misc
{
    /// <summary>
    /// Represents a thread-safe query interface
    /// You should not pass outside of this class any collection inside (without copying first), since it will be not thread-safe.
    /// </summary>
    /// <typeparam name="T">Type of data queried</typeparam>
    [PublicAPI]
    public interface IThreadSafeQuery<out T>
    {
        /// <summary>
        /// Do all reads inside func and return copies, not the collection or lazy queries over it.
        /// </summary>
        TResult Execute<TResult>(Func<IReadOnlyCollection<T>, TResult> func);
        void Execute(Action<IReadOnlyCollection<T>> handler);
    }
}
