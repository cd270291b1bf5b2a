/*
 * Strongly referenced event: each handler is wrapped in an entry that holds the delegate itself,
 * so subscribers stay reachable for as long as they are subscribed. EventBase decides when entries
 * are created, matched and invoked, and this class only supplies the three factory overrides and
 * the entry type. Typed handlers get the raised sender and args, untyped EventHandler subscribers
 * get EventArgs.Empty in place of the args, and Action subscribers get no arguments.
 */
using System;
using System.Reflection;
using JetBrains.Annotations;

namespace LORDATRA.NetExtension.Misc.Events
{
    [PublicAPI]
    public class Event<TEventArgs> : EventBase<TEventArgs>
    {
        protected override IEventEntry CreateEventEntry(EventHandler<TEventArgs> eventHandler)
        {
            return new EventEntry(eventHandler);
        }

        protected override IEventEntry CreateEventEntry(Action actionHandler)
        {
            return new EventEntry(actionHandler);
        }

        protected override IEventEntry CreateEventEntry(EventHandler eventHandler)
        {
            return new EventEntry(eventHandler);
        }

        /// <summary>
        /// Exactly one of the three forwarder fields is set per entry, chosen by the constructor
        /// that was used; Invoke tests them in declaration order and calls the first non-null one.
        /// </summary>
        private sealed class EventEntry : IEventEntry
        {
            private readonly EventHandler<TEventArgs> _eventHandlerForwarder;
            private readonly EventHandler _untypedEventHandlerForwarder;
            private readonly Action _actionForwarder;

            public MethodInfo TargetMethod { get; }
            public object TargetObject { get; }

            /// <summary>
            /// The entry holds the delegate strongly, so its target cannot be collected while
            /// subscribed and EventBase never prunes these entries as dead.
            /// </summary>
            public bool IsAlive => true;

            public void Invoke(object sender, TEventArgs args)
            {
                if (_eventHandlerForwarder != null)
                {
                    _eventHandlerForwarder(sender, args);
                    return;
                }

                if (_untypedEventHandlerForwarder != null)
                {
                    // An untyped EventHandler cannot take TEventArgs, so it receives
                    // EventArgs.Empty and the raised args are not passed on.
                    _untypedEventHandlerForwarder(sender, EventArgs.Empty);
                    return;
                }

                _actionForwarder?.Invoke();
            }

            public EventEntry(EventHandler<TEventArgs> eventHandler)
            {
                _eventHandlerForwarder = eventHandler.NotNull(nameof(eventHandler));
                _actionForwarder = null;
                // TargetMethod and TargetObject are what EventBase compares to find an existing
                // entry for the same subscription on add or remove.
                TargetMethod = eventHandler.Method;
                TargetObject = eventHandler.Target;
            }

            public EventEntry(EventHandler eventHandler)
            {
                _eventHandlerForwarder = null;
                _untypedEventHandlerForwarder = eventHandler.NotNull(nameof(eventHandler));
                TargetMethod = eventHandler.Method;
                TargetObject = eventHandler.Target;
            }

            public EventEntry(Action actionHandler)
            {
                _eventHandlerForwarder = null;
                _actionForwarder = actionHandler.NotNull(nameof(actionHandler));
                TargetMethod = actionHandler.Method;
                TargetObject = actionHandler.Target;
            }
        }
    }
}
