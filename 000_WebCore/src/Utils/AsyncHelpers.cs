using System;
using System.Threading.Tasks;

namespace WebCore.Utils
{
    public static class AsyncHelpers
    {
        /// <summary>
        /// Runs the task on the thread pool and blocks until its result.
        /// </summary>
        public static T RunSync<T>(Func<Task<T>> task)
        {
            return Task.Run(task).GetAwaiter().GetResult();
        }
    }
}
