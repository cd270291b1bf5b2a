/*
 * Unwraps exception chains: one method peels nested AggregateException wrappers, and the other
 * joins the messages found along the InnerException chain.
 */
using System;
using System.Collections.Generic;

namespace LORDATRA.NetExtension
{
    public static class ExceptionExtensions
    {
        public static Exception? SkipAggregateExceptions(this Exception? exception)
        {
            while (exception is AggregateException ae)
            {
                // Only the first inner exception is followed, so the other exceptions in a
                // multi-exception aggregate are dropped; a null input returns null.
                exception = ae.InnerException;
            }

            return exception;
        }

        public static string? JoinExceptionMessages(this Exception? e, string joinSymbol = "; ")
        {
            if (e == null) return null;

            List<string?> messages = [e.Message];

            Exception? inner = e.InnerException;
            while (inner != null)
            {
                messages.Add(inner.Message);
                inner = inner.InnerException;
            }

            return string.Join(joinSymbol, messages);
        }
    }
}
