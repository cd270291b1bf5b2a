/*
 * An untyped subscription interface: plain actions or EventHandlers can be added and removed, and
 * removal can also be keyed by an object instance.
 */
using System;
using JetBrains.Annotations;

namespace LORDATRA.NetExtension.Misc.Events
{

    [PublicAPI]
    public interface IEventBase
    {
        void AddAction(Action eh);

        void AddAction(EventHandler eh);

        void Remove(object instance);

        void RemoveAction(EventHandler eh);

        void RemoveAction(Action eh);
    }

}
