/*
 * Event whose entries keep only a weak reference to the handler's target, so subscribing does not
 * keep the subscriber alive. Each entry stores the handler's MethodInfo and a cached emitted
 * forwarder. On Invoke it passes the weak reference to that forwarder, which calls the handler
 * only if the target still exists. Once the target is collected the entry reports not alive, and
 * EventBase prunes it during the next add or remove lookup.
 */
using System;
using System.Reflection;

namespace LORDATRA.NetExtension.Misc.Events
{
    public class WeakReferencedEvent<TEventArgs> : EventBase<TEventArgs> where TEventArgs : class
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
        /// Holds no delegate to the handler, only its MethodInfo and forwarders, because a delegate
        /// would keep its target reachable.
        /// </summary>
        private sealed class EventEntry : IEventEntry
        {
            private readonly WeakReference _targetReference;
            private readonly EventHandlerForwarder.ForwarderDelegate _untypedEventHandlerForwarder;
            private readonly EventHandlerForwarder.ForwarderDelegate _eventHandlerForwarder;
            private readonly ActionForwarder.ForwarderDelegate _actionForwarder;

            public MethodInfo TargetMethod { get; }
            /// <summary>
            /// Null both for static handlers and once the target has been collected; EventBase then
            /// matches the entry only against delegates without a target.
            /// </summary>
            public object TargetObject => _targetReference?.Target;

            /// <summary>
            /// Static handlers have no reference to lose, so their entries always report alive.
            /// </summary>
            public bool IsAlive => _targetReference == null || _targetReference.IsAlive;

            public void Invoke(object sender, TEventArgs args)
            {
                // The forwarder's boolean result, true when the target was collected, is not used
                // here; such entries go away later through IsAlive.
                if (_targetReference != null)
                {
                    if (_eventHandlerForwarder != null)
                    {
                        _eventHandlerForwarder(_targetReference, sender, args);
                        return;
                    }

                    if (_untypedEventHandlerForwarder != null)
                    {
                        // An untyped EventHandler subscriber receives the raised args object
                        // itself as its second argument.
                        _untypedEventHandlerForwarder(_targetReference, sender, args);
                        return;
                    }

                    _actionForwarder?.Invoke(_targetReference);
                }
                else
                {
                    // No target was captured at subscription, so the forwarder gets a null weak
                    // reference, which the static path of EventHandlerForwarder never reads.
                    if (_eventHandlerForwarder != null && _eventHandlerForwarder.Method.IsStatic)
                    {
                        _eventHandlerForwarder(null, sender, args);
                        return;
                    }

                    if (_untypedEventHandlerForwarder != null && _untypedEventHandlerForwarder.Method.IsStatic)
                    {
                        _untypedEventHandlerForwarder(null, sender, args);
                        return;
                    }

                    if (_actionForwarder != null && _actionForwarder.Method.IsStatic)
                    {
                        _actionForwarder(null);
                    }
                }
            }

            public EventEntry(EventHandler<TEventArgs> eventHandler)
            {
                TargetMethod = eventHandler.Method;
                // Only the target is held weakly; a null target, as for a static method, leaves no
                // reference at all.
                _targetReference = eventHandler.Target != null ? new WeakReference(eventHandler.Target) : null;
                // Throws ArgumentException here, at subscription, for methods declared in
                // compiler-generated types.
                _eventHandlerForwarder = EventHandlerForwarder.GetForwarder(TargetMethod);
                _actionForwarder = null;
            }

            public EventEntry(EventHandler eventHandler)
            {
                TargetMethod = eventHandler.Method;
                _targetReference = eventHandler.Target != null ? new WeakReference(eventHandler.Target) : null;
                _untypedEventHandlerForwarder = EventHandlerForwarder.GetForwarder(TargetMethod);
                _actionForwarder = null;
            }

            public EventEntry(Action actionHandler)
            {
                TargetMethod = actionHandler.Method;
                _targetReference = actionHandler.Target != null ? new WeakReference(actionHandler.Target) : null;
                _actionForwarder = ActionForwarder.GetForwarder(TargetMethod);
                _eventHandlerForwarder = null;
            }
        }
    }
}
