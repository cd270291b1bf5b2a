using System.Collections;
using System.Collections.Specialized;
using JetBrains.Annotations;

namespace LORDATRA.NetExtension.Misc;

/// <summary>
/// Represents a dynamic data collection that provides notifications when items get committed
/// or removed. Commits the changes on demand.
/// </summary>
/// <typeparam name="T">item type</typeparam>
[PublicAPI]
public sealed class DeferrableObservableCollection<T>
    : NotificationObject, ICollection<T>, IReadOnlyList<T>, IDeferrableObservableCollection
{
    #region Data

    /// <summary>
    /// The list of committed data.
    /// </summary>
    private readonly List<T> _data = new();

    /// <summary>
    /// The list of yet uncommitted data.
    /// </summary>
    private List<T> _addingData = new();

    /// <summary>
    /// The lock of the _addingList. It is used to ensure that design time & runtime
    /// can commit and add properly; basically runtime should be able to add while
    /// design time is committing.
    /// </summary>
    private readonly object _addingDataLock = new();

    #endregion

    #region CTOR

    /// <summary>
    /// Initializes a new instance of the <see cref="DeferrableObservableCollection{T}" /> class.
    /// </summary>
    public DeferrableObservableCollection()
    {
    }

    #endregion

    /// <summary>
    /// Counts sessions open on any thread. Any value above zero lets commits pass when
    /// ImplicitCommitPolicy is Prohibited.
    /// </summary>
    private int _commitSessionCounter;

    /// <summary>
    /// Starts the commit session. The commit is allowed until the session is disposed;
    /// after the session is disposed, <see cref="ImplicitCommitPolicy"/> rules.
    /// </summary>
    /// <returns></returns>
    public IDisposable StartCommit()
    {
        return new CommitSession(this);
    }

    /// <summary>
    /// Defines the implicit commit policy. By default, it is
    /// <see cref="DeferrableObservableCollectionImplicitCommitPolicy.Allowed" />.
    /// </summary>
    public DeferrableObservableCollectionImplicitCommitPolicy ImplicitCommitPolicy { get; set; }

    private sealed class CommitSession : IDisposable
    {
        private readonly DeferrableObservableCollection<T> _owner;

        public CommitSession(DeferrableObservableCollection<T> owner)
        {
            _owner = owner;
            // Interlocked is used because sessions may start and end on different threads without
            // holding _addingDataLock.
            Interlocked.Increment(ref _owner._commitSessionCounter);
        }

        public void Dispose()
        {
            Interlocked.Decrement(ref _owner._commitSessionCounter);
        }
    }

    /// <summary>
    /// Commits all pending changes: the changes made by calling <see cref="Add" />
    /// will be committed and the event <see cref="IDeferrableObservableCollection.CollectionChanged" />
    /// gets executed.
    /// </summary>
    public void CommitPending()
    {
        // The session is opened before the lock so the policy check inside always passes. This is
        // what makes explicit commits work under Prohibited.
        using (StartCommit())
        {
            lock (_addingDataLock)
            {
                CommitPendingInternal();
            }
        }
    }

    /// <summary>
    /// Callers must hold _addingDataLock. Event handlers run while the lock is held: callbacks on
    /// the same thread can re-enter because Monitor is reentrant, while Add on other threads waits
    /// until the handlers return.
    /// </summary>
    private void CommitPendingInternal()
    {
        if (_addingData.Count > 0)
        {
            // Checked only when something is pending, so an empty commit never throws under
            // Prohibited.
            CheckIsCommitPossible();

            // Committed data is appended first so Count already includes the new items when the
            // notifications fire.
            _data.AddRange(_addingData);

            var list = _addingData;
            // The pending list is replaced, not cleared, because the same instance is handed to
            // the Add event args below. Clearing it would empty the event's NewItems.
            _addingData = new List<T>();

            OnCountChanged();
            OnPendingCountChanged();

            // Example: 5 committed items plus 3 pending makes Count 8, so the Add event reports
            // index 5.
            var startingIndex = Count - list.Count;
            OnCollectionChanged(
                new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Add,
                    list,
                    startingIndex));
        }

        // Raised on every call, even when nothing was pending.
        CommitPendingExecuted?.Invoke(this, EventArgs.Empty);
    }

    private void CheckIsCommitPossible()
    {
        // Throws only for Prohibited with no open session. Under any other policy the check never
        // throws.
        if (ImplicitCommitPolicy == DeferrableObservableCollectionImplicitCommitPolicy.Prohibited
            && _commitSessionCounter <= 0)
        {
            throw new InvalidOperationException("Commit is not allowed");
        }
    }

    #region Implementation of IEnumerable

    /// <summary>
    /// Returns an enumerator that iterates through the collection.
    /// DESIGN-TIME USE ONLY.
    /// </summary>
    /// <returns>An <see cref="IEnumerator{T}" /> object that can be used to iterate through the collection.</returns>
    public IEnumerator<T> GetEnumerator()
    {
        // Only committed items are enumerated, and without taking the lock.
        return _data.GetEnumerator();
    }

    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// DESIGN-TIME USE ONLY.
    /// </summary>
    /// <returns>An <see cref="IEnumerator" /> object that can be used to iterate through the collection.</returns>
    IEnumerator IEnumerable.GetEnumerator()
    {
        return _data.GetEnumerator();
    }

    #endregion

    #region Implementation of ICollection

    /// <summary>
    /// Adds an item to the <see cref="ICollection{T}" />.
    /// RUN-TIME SAFE.
    /// </summary>
    /// <param name="item">The object to add to the <see cref="DeferrableObservableCollection{T}" />.</param>
    public void Add(T item)
    {
        lock (_addingDataLock)
        {
            _addingData.Add(item);
            OnPendingCountChanged();
        }
    }

    /// <summary>
    /// Resets the capacity to 0.
    /// </summary>
    public void ResetCapacity()
    {
        lock (_addingDataLock)
        {
            // Clear must run first, because List.Capacity cannot be set below the current Count.
            Clear();
            _addingData.Capacity = 0;
            _data.Capacity = 0;
        }
    }

    /// <summary>
    /// Removes all items from the <see cref="ICollection{T}" />.
    /// </summary>
    public void Clear()
    {
        lock (_addingDataLock)
        {
            // Unlike a commit, Clear checks the policy even when both lists are empty, so under
            // Prohibited it throws outside a session.
            CheckIsCommitPossible();

            // Emptiness is recorded before clearing so that only the notifications that apply are
            // raised. Reset fires only when committed data existed.
            var currentCountChanged = _data.Any();
            _data.Clear();

            var pendingCountChanged = _addingData.Any();
            _addingData.Clear();

            if (currentCountChanged)
            {
                OnCountChanged();
            }

            if (pendingCountChanged)
            {
                OnPendingCountChanged();
            }

            if (currentCountChanged)
            {
                OnCollectionReset();
            }
        }
    }

    private void OnCountChanged()
    {
        OnPropertyChanged(nameof(Count));
        // "Item[]" is the indexer property name data binding listens to for index-based refresh.
        OnPropertyChanged("Item[]");
        CountChanged?.Invoke(this, EventArgs.Empty);
    }

    private void OnPendingCountChanged()
    {
        OnPropertyChanged(nameof(PendingCount));
        PendingCountChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Determines whether the <see cref="ICollection{T}" /> contains a specific value.
    /// RUN-TIME SAFE.
    /// </summary>
    /// <param name="item">The object to locate in the <see cref="DeferrableObservableCollection{T}" />.</param>
    /// <returns>
    /// true if <paramref name="item" /> is found in the <see cref="ICollection{T}" />; otherwise, false.
    /// </returns>
    public bool Contains(T item)
    {
        lock (_addingDataLock)
        {
            // Pending items are not seen until they are committed.
            return _data.Contains(item);
        }
    }

    /// <summary>
    /// Copies the elements of the <see cref="ICollection{T}" /> to an <see cref="Array" />, starting at a particular
    /// <see cref="Array" /> index.
    /// </summary>
    /// <param name="array">
    /// The one-dimensional <see cref="Array" /> that is the destination of the elements copied from
    /// <see cref="DeferrableObservableCollection{T}" />. The <see cref="Array" /> must have zero-based indexing.
    /// </param>
    /// <param name="arrayIndex">The zero-based index in <paramref name="array" /> at which copying begins.</param>
    public void CopyTo(T[] array, int arrayIndex)
    {
        _data.CopyTo(array, arrayIndex);
    }

    /// <summary>
    /// Copies the elements of the <see cref="ICollection" /> to an <see cref="Array" />, starting at a particular
    /// <see cref="Array" /> index.
    /// </summary>
    /// <param name="array">
    /// The one-dimensional <see cref="Array" /> that is the destination of the elements copied from
    /// <see cref="ICollection" />. The <see cref="Array" /> must have zero-based indexing.
    /// </param>
    /// <param name="index">The zero-based index in <paramref name="array" /> at which copying begins.</param>
    public void CopyTo(Array array, int index)
    {
        ((IList)_data).CopyTo(array, index);
    }

    /// <summary>
    /// Removes the first occurrence of a specific object from the <see cref="DeferrableObservableCollection{T}" />.
    /// </summary>
    /// <param name="item">The object to remove from the <see cref="ICollection{T}" />.</param>
    /// <returns>
    /// true if <paramref name="item" /> was successfully removed from the <see cref="ICollection{T}" />; otherwise, false.
    /// This method also returns false if <paramref name="item" /> is not found in the original
    /// <see cref="ICollection{T}" />.
    /// </returns>
    public bool Remove(T item)
    {
        lock (_addingDataLock)
        {
            // Pending items are committed first so an item still pending can be found and indices
            // refer to the merged list. Its Add event is raised before the Remove event.
            CommitPendingInternal();

            var index = _data.IndexOf(item);
            if (index >= 0)
            {
                var removedItem = _data[index];
                _data.RemoveAt(index);
                OnCountChanged();
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Remove,
                    new[] { removedItem },
                    index));

                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Removes the item at the given index.
    /// Removes index item even if called directly.
    /// </summary>
    /// <param name="index">The zero-based index of the item to remove.</param>
    public void RemoveAt(int index)
    {
        lock (_addingDataLock)
        {
            // The commit happens before the index check, so an out-of-range index throws after
            // pending items have already been committed.
            CommitPendingInternal();

            var removedItem = _data[index];
            _data.RemoveAt(index);
            OnCountChanged();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(
                NotifyCollectionChangedAction.Remove,
                new[] { removedItem },
                index));
        }
    }

    #endregion

    #region Collection Properties

    /// <summary>
    /// Gets the number of elements contained in the <see cref="DeferrableObservableCollection{T}" />.
    /// DESIGN-TIME USE ONLY.
    /// </summary>
    /// <returns>
    /// The number of elements contained in the <see cref="DeferrableObservableCollection{T}" />.
    /// </returns>
    public int Count => _data.Count;

    /// <summary>
    /// Gets the number of elements in the pending collection of the DeferrableObservableCollection.
    /// </summary>
    /// <value>
    /// The number of elements in the pending collection.
    /// </value>
    public int PendingCount
    {
        get
        {
            lock (_addingDataLock)
            {
                // Read under the lock because Add may run concurrently on another thread.
                return _addingData.Count;
            }
        }
    }

    /// <summary>
    /// Gets an object that can be used to synchronize access to the <see cref="ICollection" />.
    /// DESIGN-TIME USE ONLY.
    /// </summary>
    /// <returns>An object that can be used to synchronize access to the <see cref="ICollection" />.</returns>
    public object SyncRoot => _addingDataLock;

    /// <summary>
    /// Gets a value indicating whether access to the <see cref="ICollection" /> is synchronized (thread safe).
    /// DESIGN-TIME USE ONLY.
    /// </summary>
    /// <returns>
    /// true if access to the <see cref="ICollection" /> is synchronized (thread safe); otherwise, false.
    /// </returns>
    public bool IsSynchronized => false;

    /// <summary>
    /// Gets a value indicating whether the <see cref="ICollection{T}" /> is read-only.
    /// </summary>
    /// <returns>true if the <see cref="ICollection{T}" /> is read-only; otherwise, false.</returns>
    public bool IsReadOnly => false;

    #endregion

    #region Events

    /// <summary>
    /// Occurs when [collection changed].
    /// </summary>
    public event NotifyCollectionChangedEventHandler? CollectionChanged;

    /// <summary>
    /// Occurs when count is changed
    /// </summary>
    public event EventHandler? CountChanged;

    /// <summary>
    /// Occurs when pending count is changed
    /// </summary>
    public event EventHandler? PendingCountChanged;

    /// <summary>
    /// Occurs before the collection is changed
    /// </summary>
    public event NotifyCollectionChangedEventHandler? BeforeCollectionChanged;

    /// <summary>
    /// Occurs after the collection is changed
    /// </summary>
    public event NotifyCollectionChangedEventHandler? AfterCollectionChanged;

    /// <summary>
    /// Rises when pending changes get committed.
    /// </summary>
    public event EventHandler? CommitPendingExecuted;

    private void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
        // BeforeCollectionChanged is raised outside the try block: if it throws, neither
        // CollectionChanged nor AfterCollectionChanged runs.
        BeforeCollectionChanged?.Invoke(this, e);

        try
        {
            CollectionChanged?.Invoke(this, e);
        }
        finally
        {
            // AfterCollectionChanged runs even when a CollectionChanged handler throws, and that
            // exception still propagates.
            AfterCollectionChanged?.Invoke(this, e);
        }
    }

    private void OnCollectionReset()
    {
        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    #endregion

    #region IDeferrableObservableCollection Members

    /// <summary>
    /// RUN-TIME SAFE, DESIGN-TIME RACING.
    /// Returns total count of both _data and _adding data in a thread-safe manner.
    /// </summary>
    /// <returns></returns>
    public int GetTotalCount()
    {
        lock (_addingDataLock)
        {
            // PendingCount takes the same lock again, which works because Monitor is reentrant.
            return Count + PendingCount;
        }
    }

    object IDeferrableObservableCollection.GetItem(int index)
    {
        lock (_addingDataLock)
        {
            // Indices run through committed items, then pending ones. For example, with 4
            // committed items, index 5 returns pending item 1. An index at or past the total
            // throws.
            return index < _data.Count ? _data[index] : _addingData[index - _data.Count];
        }
    }


    /// <summary>
    /// Gets the item from the collection.
    /// Thread-safe variant of the indexer.
    /// </summary>
    public T GetItem(int index)
    {
        lock (_addingDataLock)
        {
            return index < _data.Count ? _data[index] : _addingData[index - _data.Count];
        }
    }

    /// <summary>
    /// Locks the adding data lock.
    /// </summary>
    public void Lock()
    {
        // Must be paired with Unlock on the same thread. Monitor.Exit without a matching Enter
        // throws SynchronizationLockException.
        Monitor.Enter(_addingDataLock);
    }

    /// <summary>
    /// Unlocks the adding data lock.
    /// </summary>
    public void Unlock()
    {
        Monitor.Exit(_addingDataLock);
    }

    /// <summary>
    /// The indexer.
    /// DESIGN-TIME USE ONLY.
    /// </summary>
    public T this[int index] => GetItem(index);

    #endregion

    /// <summary>
    /// Returns a <see cref="string" /> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="string" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
        // The three values are read separately, so under concurrent changes Total may differ from
        // Committed plus Pending.
        return $"Committed: {Count}, Pending: {PendingCount}, Total: {GetTotalCount()}";
    }
}
