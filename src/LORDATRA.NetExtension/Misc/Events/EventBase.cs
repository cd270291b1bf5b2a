/*
 * Shared core of the event types: a lock-protected list of entries, each built by a subclass
 * factory, which Raise invokes in list order. Modifying and raising coordinate by copy-on-write.
 * Raise takes the current list and bumps _inRaiseCounter under the lock, then invokes outside it.
 * Any add, remove or clear made while a raise runs first swaps in a fresh list, so the raise keeps
 * iterating its own snapshot. Subscribing a target and method that already have an entry replaces
 * that entry. Handler exceptions are caught per entry and reported to the two static exception
 * sinks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace LORDATRA.NetExtension.Misc.Events
{
    public abstract class EventBase<TEventArgs> : IEventRaiseable<TEventArgs>, IEvent<TEventArgs>, IEventBase
    {
        private readonly object _eventEntriesLock = new object();

        /// <summary>
        /// Read and written only under _eventEntriesLock; while a raise holds the current instance
        /// it is replaced rather than mutated.
        /// </summary>
        private List<IEventEntry> _eventEntries = new List<IEventEntry>();
        /// <summary>
        /// Number of Raise calls currently iterating; nested and concurrent raises each add one,
        /// and modifications copy the list while it is above zero.
        /// </summary>
        private int _inRaiseCounter;

        protected abstract IEventEntry CreateEventEntry(EventHandler<TEventArgs> eventHandler);
        protected abstract IEventEntry CreateEventEntry(Action actionHandler);
        protected abstract IEventEntry CreateEventEntry(EventHandler eventHandler);
        
        protected void SendExceptionToUnhandledExceptionSink(Exception e, object targetReference, IExceptionHandlingContext context)
        {
            UnhandledExceptionSink.RegisterException(e, this, targetReference, context);
        }

        /// <summary>
        /// Reports first to UnhandledExceptionSink with no context, then to EventExceptionSource;
        /// an override replaces both reports unless it calls the base.
        /// </summary>
        protected virtual void OnExceptionInRaise(MethodInfo targetMethod, object targetReference, Exception e)
        {
            SendExceptionToUnhandledExceptionSink(e, targetReference, null);
            EventExceptionSource.OnException(this, e);
        }

        /// <summary>
        /// Scans from the end so that removing a dead entry mid-loop does not shift the indices
        /// still to be visited. An entry with a target matches only the same object, compared by
        /// reference, together with the same method. An entry without a target matches only a
        /// delegate that also has no target and the same method. Because it mutates the list,
        /// callers hold the lock and have already called PrepareForModification.
        /// </summary>
        private int IndexOfEntry(Delegate d)
        {
            object reference = d.Target;
            MethodInfo method = d.Method;

            for (int i = _eventEntries.Count - 1; i >= 0; i--)
            {
                IEventEntry entry = _eventEntries[i];

                entry.AssertNoNull();

                if (!entry.IsAlive)
                {
                    _eventEntries.RemoveAt(i);
                }
                else if (entry.TargetObject != null)
                {
                    if (entry.TargetObject == reference && entry.TargetMethod == method)
                    {
                        return i;
                    }
                }
                else if (reference == null && entry.TargetMethod == method)
                {
                    return i;
                }
            }

            return -1;
        }

        private void AddInternal(EventHandler<TEventArgs> eh)
        {
            AddEventEntry(eh, CreateEventEntry(eh));
        }

        private void AddInternal(Action eh)
        {
            AddEventEntry(eh, CreateEventEntry(eh));
        }

        private void AddInternal(EventHandler eh)
        {
            AddEventEntry(eh, CreateEventEntry(eh));
        }

        private void AddEventEntry(Delegate d, IEventEntry entry)
        {
            lock (_eventEntriesLock)
            {
                // Must run before IndexOfEntry, which may remove dead entries from the list that a
                // running raise is reading.
                PrepareForModification();

                int i = IndexOfEntry(d);

                if (i < 0)
                {
                    _eventEntries.Add(entry);
                }
                else
                {
                    // Re-adding the same target and method overwrites the entry in place, so a
                    // handler added twice still runs once per raise and keeps its original
                    // position.
                    _eventEntries[i] = entry;
                }
            }
        }

        private void PrepareForModification()
        {
            // Example: a handler that calls Remove during Raise sees the counter at 1, so
            // _eventEntries becomes a new list from ToList and the removal lands there. A removed
            // handler later in the snapshot still runs in that raise, and a newly added one runs
            // only from the next raise.
            if (_inRaiseCounter > 0)
            {
                _eventEntries = _eventEntries.ToList(_eventEntries.Count);
            }
        }

        public void Add(EventHandler<TEventArgs> eh)
        {
            AddInternal(eh);
        }

        public void AddAction(Action eh)
        {
            AddInternal(eh);
        }

        public void AddAction(EventHandler eh)
        {
            AddInternal(eh);
        }

        public void Remove(EventHandler<TEventArgs> eh)
        {
            eh.NotNull(nameof(eh));

            lock (_eventEntriesLock)
            {
                PrepareForModification();

                int i = IndexOfEntry(eh);

                if (i >= 0)
                {
                    _eventEntries.RemoveAt(i);
                }
            }
        }

        public void RemoveAction(EventHandler eh)
        {
            eh.NotNull(nameof(eh));

            lock (_eventEntriesLock)
            {
                PrepareForModification();

                int i = IndexOfEntry(eh);

                if (i >= 0)
                {
                    _eventEntries.RemoveAt(i);
                }
            }
        }

        public void RemoveAction(Action eh)
        {
            eh.NotNull(nameof(eh));

            lock (_eventEntriesLock)
            {
                PrepareForModification();

                int i = IndexOfEntry(eh);

                if (i >= 0)
                {
                    _eventEntries.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Drops every entry whose current target is this exact object, whatever its method, and
        /// prunes dead entries on the way.
        /// </summary>
        public void Remove(object instance)
        {
            instance.NotNull(nameof(instance));

            lock (_eventEntriesLock)
            {
                PrepareForModification();

                for (int i = _eventEntries.Count - 1; i >= 0; i--)
                {
                    IEventEntry entry = _eventEntries[i];

                    entry.AssertNoNull();

                    if (!entry.IsAlive)
                    {
                        _eventEntries.RemoveAt(i);
                    }
                    else if (entry.TargetObject == instance)
                    {
                        _eventEntries.RemoveAt(i);
                    }
                }
            }
        }

        public void Clear()
        {
            lock (_eventEntriesLock)
            {
                PrepareForModification();

                _eventEntries.Clear();
            }
        }

        /// <summary>
        /// Counts entries as stored, so weak entries whose targets were collected but not yet
        /// pruned still count.
        /// </summary>
        public bool HasSubscribers
        {
            get
            {
                lock (_eventEntriesLock)
                {
                    return _eventEntries.Count > 0;
                }
            }
        }

        public void Raise(object sender, TEventArgs e)
        {
            IReadOnlyList<IEventEntry> eventEntriesForRead;

            lock (_eventEntriesLock)
            {
                // Only the reference is taken here; a copy is made only if something modifies the
                // list during the raise.
                eventEntriesForRead = _eventEntries;

                _inRaiseCounter++;
            }

            try
            {
                // Handlers run outside the lock, so they can subscribe, unsubscribe or raise again
                // without blocking on this event's lock.
                for (var i = 0; i < eventEntriesForRead.Count; i++)
                {
                    IEventEntry ee = eventEntriesForRead[i];

                    ee.AssertNoNull();

                    try
                    {
                        ee.Invoke(sender, e);
                    }
                    catch (Exception ex)
                    {
                        // Catching per entry lets the remaining handlers run after one throws; the
                        // handler's exception does not reach the caller of Raise.
                        OnExceptionInRaise(ee.TargetMethod, ee.TargetObject, ex);
                    }
                }
            }
            finally
            {
                lock (_eventEntriesLock)
                {
                    // Decremented in finally so an exception escaping OnExceptionInRaise cannot
                    // leave the counter raised and make later modifications keep copying the list.
                    _inRaiseCounter--;
                }
            }
        }

        /// <summary>
        /// IsAlive false marks an entry for removal at the next lookup; TargetObject and
        /// TargetMethod identify the subscription for matching.
        /// </summary>
        protected interface IEventEntry
        {
            bool IsAlive { get; }

            object TargetObject { get; }

            MethodInfo TargetMethod { get; }

            void Invoke(object sender, TEventArgs args);
        }
    }
}
