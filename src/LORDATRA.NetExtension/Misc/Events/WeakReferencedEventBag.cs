/*
 * Wraps a lazily created WeakReferencedEvent behind a lock. The generic form takes
 * EventHandler<T>, and the non-generic form takes EventHandler with EventArgs.
 */
using System;

namespace LORDATRA.NetExtension.Misc.Events;

public class WeakReferencedEventBag<T>
    where T : class
{
    private readonly object _lock = new();
    private WeakReferencedEvent<T>? _event;

    /// <summary>
    /// Null handlers are ignored, and the event object is created on the first Add.
    /// </summary>
    public void Add(EventHandler<T> value)
    {
        if (value == null)
            return;

        lock (_lock)
        {
            _event ??= new WeakReferencedEvent<T>();
            _event.Add(value);
        }
    }

    /// <summary>
    /// A Remove before any Add does nothing, because _event is still null.
    /// </summary>
    public void Remove(EventHandler<T> value)
    {
        if (value == null)
            return;

        lock (_lock)
        {
            _event?.Remove(value);
        }
    }

    /// <summary>
    /// Handlers run while _lock is held, so an Add or Remove on another thread waits until they
    /// return.
    /// </summary>
    public void Raise(object? sender, T args)
    {
        lock (_lock)
        {
            _event?.Raise(sender, args);
        }
    }
}

public class WeakReferencedEventBag
{
    private readonly object _lock = new();
    private WeakReferencedEvent<EventArgs>? _event;

    public void Add(EventHandler value)
    {
        if (value == null)
            return;

        lock (_lock)
        {
            _event ??= new WeakReferencedEvent<EventArgs>();
            // Non-generic handlers go through AddAction and RemoveAction rather than Add and
            // Remove.
            _event.AddAction(value);
        }
    }

    public void Remove(EventHandler value)
    {
        if (value == null)
            return;

        lock (_lock)
        {
            _event?.RemoveAction(value);
        }
    }

    public void Raise(object? sender, EventArgs args)
    {
        lock (_lock)
        {
            _event?.Raise(sender, args);
        }
    }
}
