/*
 * Starts an async function on a thread-pool thread and blocks the calling thread until it finishes,
 * returning its result; a failure is rethrown unwrapped through GetResult.
 */
using System;
using System.Threading.Tasks;

namespace torsaFen
{
    /// <summary>
    /// Extension method for awaiting task in a synchronous context
    /// </summary>
    public static class Extensions
    {
        public static T AwaitSync<T>(this Func<Task<T>> infunc)
        {
            // Method offloaded to a task, important to avoid deadlock
            var task = Task.Run(infunc);

            // Wait for result
            return task.GetAwaiter().GetResult();
        }
    }
}
