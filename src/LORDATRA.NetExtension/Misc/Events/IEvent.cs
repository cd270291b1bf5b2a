/*
 * Interfaces for an event object: IEvent lets callers subscribe and unsubscribe typed handlers,
 * and IEventRaiseable adds raising the event and checking whether any handler is attached.
 */
using System;
using JetBrains.Annotations;

namespace LORDATRA.NetExtension.Misc.Events
{
    public interface IEventRaiseable<TEventArgs> : IEvent<TEventArgs>, IEventBase
    {
        bool HasSubscribers { get; }

        void Raise(object sender, TEventArgs e);
    }

    public interface IEvent<TEventArgs> : IEventBase
    {
        void Add(EventHandler<TEventArgs> eh);

        void Remove(EventHandler<TEventArgs> eh);
    }

}
