/*
 * Runs kernel events and turns their results into log entries and exceptions. Each public entry
 * point builds an event list and hands it to the private runner; selection by type or group sorts
 * by ascending Priority. Parallelism values are compared with >= and ==, so their declaration
 * order decides what runs concurrently. Results are checked only after every event in a list has
 * finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WebCore.Logging;

namespace WebCore.Kernel
{
    public class KernelContext : IKernelContext
    {
        private readonly ILoggingService loggingService;
        private readonly List<IKernelEventAsync> kernelEvents;

        public KernelContext(ILoggingService loggingService, IEnumerable<IKernelEventAsync> kernelEvents)
        {
            this.loggingService = loggingService;
            this.kernelEvents = kernelEvents.ToList();
        }

        public async Task RunKernelEventsAsync(KernelEventParallelismTypes parallelismType, params string[] types)
        {
            var tasks = new List<Task>();
            foreach (var type in types)
            {
                var localType = type;
                // ParallelTypesAndTasks and ParallelTypesAndTasksNoWait start each type's run
                // without awaiting it; lower values finish one type before starting the next.
                if (parallelismType >= KernelEventParallelismTypes.ParallelTypesAndTasks)
                {
                    tasks.Add(RunKernelEventsAsync(parallelismType, kernelEvents.Where(x => x.EventType == localType).OrderBy(x => x.Priority).ToList()));
                }
                else
                {
                    await RunKernelEventsAsync(parallelismType, kernelEvents.Where(x => x.EventType == localType).OrderBy(x => x.Priority).ToList());
                }
                
            }

            // Only ParallelTypesAndTasks awaits the started runs, so with
            // ParallelTypesAndTasksNoWait their failures do not reach this caller.
            if (parallelismType == KernelEventParallelismTypes.ParallelTypesAndTasks)
            {
                await Task.WhenAll(tasks);
            }
        }

        public async Task RunKernelEventGroupsAsync(KernelEventParallelismTypes parallelismType, params string[] groups)
        {
            var tasks = new List<Task>();
            foreach (var group in groups)
            {
                var localgroup = group;
                if (parallelismType >= KernelEventParallelismTypes.ParallelTypesAndTasks)
                {
                    tasks.Add(RunKernelEventsAsync(parallelismType, kernelEvents.Where(x => x.EventGroup == localgroup).OrderBy(x => x.Priority).ToList()));
                }
                else
                {
                    await RunKernelEventsAsync(parallelismType, kernelEvents.Where(x => x.EventGroup == localgroup).OrderBy(x => x.Priority).ToList());
                }

            }

            if (parallelismType == KernelEventParallelismTypes.ParallelTypesAndTasks)
            {
                await Task.WhenAll(tasks);
            }
        }

        /// <summary>
        /// Runs the given events in array order, without sorting by Priority.
        /// </summary>
        public async Task RunKernelEventsAsync(KernelEventParallelismTypes parallelismType, params IKernelEventAsync[] events)
        {
            await RunKernelEventsAsync(parallelismType, events.AsEnumerable());
        }

        /// <summary>
        /// Example with Synchronously and events B (priority 1) and A (priority 2): B is awaited,
        /// then A, and only afterwards are B's and A's results checked. So if B returns
        /// AllowContinue false, A still runs before the exception is thrown.
        /// </summary>
        private async Task RunKernelEventsAsync(KernelEventParallelismTypes parallelismType, IEnumerable<IKernelEventAsync> kernelList)
        {
            var tasks = new List<Task<KernelEventCompletedArguments>>();
            var results = new List<KernelEventCompletedArguments>();
            foreach (var kernelEvent in kernelList)
            {
                loggingService.Info("Running Async KernelEvent: {0}", kernelEvent.DisplayName);
                // SynchronousTypesParallelTasks and higher start every event at once;
                // Synchronously awaits each before starting the next.
                if (parallelismType >= KernelEventParallelismTypes.SynchronousTypesParallelTasks)
                {
                    tasks.Add(kernelEvent.ExecuteAsync());
                }
                else
                {
                    results.Add(await kernelEvent.ExecuteAsync());
                }
            }

            if (parallelismType >= KernelEventParallelismTypes.SynchronousTypesParallelTasks)
            {
                // WhenAll keeps the results in the order the tasks were added.
                var result = await Task.WhenAll(tasks);
                results = result.ToList();
            }

            // The first result that forbids continuing throws, leaving later results unchecked.
            foreach (var kernelEventArguments in results)
            {
                HandleKernelEventArguments(kernelEventArguments);
            }
        }

        private void HandleKernelEventArguments(KernelEventCompletedArguments kernelEventArguments, Exception kernelEventException = null)
        {
            if (kernelEventException != null)
            {
                loggingService.Fatal(kernelEventException);
                throw new KernelEventIncompleteException(kernelEventException);
            }

            // A missing result counts as a failure that forbids continuing, so it ends in an
            // exception with no inner exception.
            if (kernelEventArguments == null)
            {
                kernelEventArguments = new KernelEventCompletedArguments
                {
                    KernelEventSucceeded = false,
                    AllowContinue = false,
                    Issues = new List<KernelEventIssue>()
                };
            }

            // A failed result with AllowContinue true is only logged. Issues must not be null
            // here.
            if (kernelEventArguments.KernelEventSucceeded == false)
            {
                foreach (var issue in kernelEventArguments.Issues)
                {
                    loggingService.Fatal(issue.Exception);
                }
            }

            if (kernelEventArguments.AllowContinue == false)
            {
                var firstIssue = kernelEventArguments.Issues.FirstOrDefault();
                
                if (firstIssue != null)
                {
                    throw new KernelEventIncompleteException(firstIssue.Exception);
                }

                throw new KernelEventIncompleteException();
            }
        }
    }
}
