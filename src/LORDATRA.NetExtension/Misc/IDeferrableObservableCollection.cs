/*
 * A non-generic observable collection contract that keeps pending items apart from committed ones
 * until CommitPending is called. It raises events for count changes, pending-count changes, the
 * moments before and after a collection change, and the commit itself.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using JetBrains.Annotations;

namespace LORDATRA.NetExtension.Misc
{
    [PublicAPI]
    public interface IDeferrableObservableCollection : ICollection, INotifyCollectionChanged, INotifyPropertyChanged
    {
        int PendingCount { get; }
        int GetTotalCount();
        object GetItem(int index);
        void CommitPending();

        event EventHandler CountChanged;
        event EventHandler PendingCountChanged;
        event NotifyCollectionChangedEventHandler BeforeCollectionChanged;
        event NotifyCollectionChangedEventHandler AfterCollectionChanged;
        event EventHandler CommitPendingExecuted;
    }
}
