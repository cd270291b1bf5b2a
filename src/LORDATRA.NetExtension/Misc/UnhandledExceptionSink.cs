/*
 * Static hook for exceptions that were caught and not rethrown, such as handler failures in
 * EventBase.Raise. RegisterException packs the exception, its source and an optional context into
 * ExceptionEventArgs and raises ExceptionOccurred with the catcher as sender; without subscribers
 * the report is dropped.
 */
using System;

namespace LORDATRA.NetExtension.Misc
{
    public static class UnhandledExceptionSink
    {
        public static event Action<object, ExceptionEventArgs> ExceptionOccurred;

        public static void RegisterException(Exception e, object catcher, object exceptionSource, IExceptionHandlingContext context)
        {
            ExceptionOccurred?.Invoke(catcher, new ExceptionEventArgs(e, exceptionSource, context));
        }
    }

    /// <summary>
    /// Plain immutable holder for one report; it does not derive from EventArgs.
    /// </summary>
    public class ExceptionEventArgs
    {
        public Exception Exception { get; }

        public object ExceptionSource { get; }
        public IExceptionHandlingContext Context { get; }

        public ExceptionEventArgs(Exception exception, object exceptionSource, IExceptionHandlingContext context)
        {
            Exception = exception;
            ExceptionSource = exceptionSource;
            Context = context;
        }
    }
}
