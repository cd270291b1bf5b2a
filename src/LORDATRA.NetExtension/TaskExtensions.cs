using System.Threading.Tasks;

namespace LORDATRA.NetExtension
{
    public static class TaskExtensions
    {
        public static bool IsFinished(this Task task)
        {
            return task.IsCanceled || task.IsCompleted || task.IsFaulted;
        }

        /// <summary>
        /// Wait for the task to return a value in the given time. This is useful for tasks that are known to return a value.
        /// In case the task is canceled or faulted, this method doesn't throw an exception.
        /// </summary>
        public static bool WaitForAnyResult(this Task task, int millisecondsTimeout)
        {
            try
            {
                return task.Wait(millisecondsTimeout);
            }
            catch
            {
                return true;
            }
        }
    }
}
