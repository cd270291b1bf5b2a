/*
 * Records the args of each raise of the given event in a thread-safe list capped at
 * maxItemsInList, dropping the oldest entry when full, and reports each one through OnAdded. It
 * subscribes in the constructor and unsubscribes on Dispose.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace LORDATRA.NetExtension.Misc.Events
{
    [PublicAPI]
    public sealed class EventSink<T> : IDisposable
    {
        private IEvent<T> _event;

        private readonly int _maxItemsInList;

        private readonly ThreadSafeQueryOnList<T> _receivedEventArgs;

        public event EventHandler<T> OnAdded;

        public EventSink(IEvent<T> @event, int maxItemsInList = int.MaxValue)
        {
            _event = @event;
            _maxItemsInList = maxItemsInList;
            _receivedEventArgs = new ThreadSafeQueryOnList<T>();

            @event.Add(OnEvent);
        }

        private void OnEvent(object sender, T args)
        {
            _receivedEventArgs.LockForWrite(list =>
            {
                // Example with a cap of 3 holding a, b and c: raising d removes a first, leaving
                // b, c and d.
                if (list.Count >= _maxItemsInList)
                {
                    list.RemoveFirst();
                }

                list.Add(args);
            });

            // Raised after the write callback has returned, so OnAdded handlers can read
            // ReceivedEventArgs.
            OnAdded?.Invoke(this, args);
        }

        public IThreadSafeQuery<T> ReceivedEventArgs => _receivedEventArgs;

        public void Dispose()
        {
            // Removal matches this sink and OnEvent as target and method; clearing _event makes a
            // second Dispose do nothing.
            _event?.Remove(OnEvent);
            _event = null;
        }
    }
}
