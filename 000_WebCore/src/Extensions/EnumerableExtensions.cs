/*
 * Lets callers pass a Task-returning body, with a parallelism cap and a token, to
 * Parallel.ForEachAsync.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace WebCore.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Runs the body for every item, at most maxDegreeOfParallelism at once.
        /// </summary>
        public static Task ForEachAsync<T>(this IEnumerable<T> source, int maxDegreeOfParallelism, Func<T, CancellationToken, Task> body, CancellationToken cancellationToken)
        {
            // A cap of -1 means no limit; 0, or any value below -1, makes ParallelOptions throw
            // ArgumentOutOfRangeException.
            var options = new ParallelOptions { MaxDegreeOfParallelism = maxDegreeOfParallelism, CancellationToken = cancellationToken };
            return Parallel.ForEachAsync(source, options, (item, token) => new ValueTask(body(item, token)));
        }
    }
}
