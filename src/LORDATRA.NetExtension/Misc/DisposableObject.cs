namespace LORDATRA.NetExtension.Misc;

/// <summary>
/// The base class for the disposable objects.
/// </summary>
public abstract class DisposableObject : IDisposable
{
    #region Dispose

    /// <summary>
    /// The cleanup logic.
    /// </summary>
    /// <param name="disposing">true if during disposing of the explicit wish to dispose.</param>
    protected abstract void Dispose(bool disposing);

    /// <summary>
    /// Helper method to ensure the object is not disposed before proceeding to execute anything.
    /// </summary>
    protected void CheckIsNotDisposed()
    {
        // ReSharper disable once InconsistentlySynchronizedField
        if (_isDisposed)
        {
            throw new ObjectDisposedException("Object is already disposed");
        }
    }

    /// <summary>
    /// Executes the specified action inside the dispose lock.
    /// This ensures execution without concern of object disposal during this on another thread.
    /// Throws an <see cref="TimeoutException"/> if timeout exceeds.
    /// </summary>
    protected void ExecuteInDisposeLock(Action action, int timeout = Timeout.Infinite)
    {
        // Timeout is in milliseconds. Timeout.Infinite (-1) waits without limit, and 0 fails at
        // once if the lock is held.
        if (!Monitor.TryEnter(_isDisposedLock, timeout))
        {
            throw new TimeoutException();
        }

        try
        {
            action();
        }
        finally
        {
            // Released in finally so that an exception from the action still frees the lock.
            Monitor.Exit(_isDisposedLock);
        }
    }

    /// <summary>
    /// Executes the specified action inside the dispose lock.
    /// This ensures execution without concern of object disposal during this on another thread.
    /// Throws an <see cref="TimeoutException"/> if timeout exceeds.
    /// </summary>
    protected T ExecuteInDisposeLock<T>(Func<T> action, int timeout = Timeout.Infinite)
    {
        if (!Monitor.TryEnter(_isDisposedLock, timeout))
        {
            throw new TimeoutException();
        }

        try
        {
            return action();
        }
        finally
        {
            Monitor.Exit(_isDisposedLock);
        }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is disposed.
    /// </summary>
    public bool IsDisposed => _isDisposed;

    private bool _isDisposed;
    private readonly object _isDisposedLock = new();

    /// <summary>
    /// Disposes this object.
    /// </summary>
    public void Dispose()
    {
        // Holding the lock during cleanup keeps it from overlapping actions run through
        // ExecuteInDisposeLock.
        lock (_isDisposedLock)
        {
            if (_isDisposed)
            {
                return;
            }

            // Set the flag before Dispose(true). The lock is re-entrant, so a nested Dispose call
            // from the cleanup sees the flag and returns instead of cleaning up twice.
            _isDisposed = true;
            Dispose(true);
        }

        GC.SuppressFinalize(this);
    }

    #endregion
}
