/*
 * Runs an action on the thread pool and blocks until it ends or the token is cancelled.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace LORDATRA.NetExtension.Helpers;

public static class TaskHelper
{
    public static bool RunSyncWithCancellation(Action method, CancellationToken cancellationToken)
    {
        try
        {
            // The wait can end while the action is still running. Exceptions from the action
            // arrive as AggregateException.
            Task.Run(method, cancellationToken).Wait(cancellationToken);
        }
        catch (OperationCanceledException)
        {
            return false;
        }

        return true;
    }
}
