/*
 * Runs each registered shutdown task in turn, awaiting one before starting the next. A failing
 * task has its type name and message logged, and the remaining tasks still run.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WebCore.Logging;

namespace WebCore.Kernel
{
    public class ShutdownService : IShutdownService
    {
        /// <summary>
        /// Stored as given, so it is enumerated afresh on each Shutdown call.
        /// </summary>
        private readonly IEnumerable<IShutdownTask> tasks;
        private readonly ILoggingService loggingService;

        public ShutdownService(IEnumerable<IShutdownTask> tasks, ILoggingService loggingService)
        {
            this.tasks = tasks;
            this.loggingService = loggingService;
        }
        
        public async Task Shutdown()
        {
            foreach (var shutdownTask in tasks)
            {
                // Exceptions are caught per task, so Shutdown itself does not fault because of a
                // task.
                try
                {
                    await shutdownTask.Execute();
                }
                catch (Exception ex)
                {
                    loggingService.Error("Could not shutdown application correctly with task: {0}, message: {1}", shutdownTask.GetType().Name, ex.Message);
                }
            }
        }
    }
}
