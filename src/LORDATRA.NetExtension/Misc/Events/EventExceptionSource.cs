/*
 * Global static event that receives the event object and exception for handler failures reported
 * by EventBase.OnExceptionInRaise; when no one is subscribed, nothing happens.
 */
using System;

namespace LORDATRA.NetExtension.Misc.Events
{
    public static class EventExceptionSource
    {
        public static event Action<IEventBase, Exception> ExceptionOccurred;

        internal static void OnException(IEventBase ev, Exception e)
        {
            ExceptionOccurred?.Invoke(ev, e);
        }
    }
}
