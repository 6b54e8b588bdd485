/*
 * Blocks the calling thread until a task finishes and returns its result, awaiting it on a
 * thread-pool thread; a failure is rethrown unwrapped through GetResult.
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
        public static T AwaitSync<T>(this Task<T> infunc)
        {
            // Method offloaded to a task, important to avoid deadlock
            var task = Task.Run(async () => await infunc.ConfigureAwait(true));

            // Wait for result
            return task.GetAwaiter().GetResult();
        }
    }
}
