/*
 * Checks how a kernel context runs startup events by type, by group or from a given list in each
 * parallelism mode, and how a failed or missing completion result stops the run. RecordingEvent
 * writes its display name to the shared list and returns either the base class's Ok() result or
 * the result it was given. The list therefore shows which events ran and in what order, while
 * MemoryLog shows what the context logged.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WebCore.Kernel;
using WebCore.Logging;
using Xunit;

namespace Jaltelix.Tests
{
    public class KernelTests
    {
        /// <summary>
        /// xUnit builds a new test class instance for each test, so each test starts with an empty
        /// list.
        /// </summary>
        private readonly List<string> ran = new List<string>();

        [Theory]
        [InlineData(KernelEventParallelismTypes.Synchronously)]
        [InlineData(KernelEventParallelismTypes.SynchronousTypesParallelTasks)]
        [InlineData(KernelEventParallelismTypes.ParallelTypesAndTasks)]
        [InlineData(KernelEventParallelismTypes.ParallelTypesAndTasksNoWait)]
        public async Task KernelEventsRunByTypeGroupOrGivenListInAscendingPriority(KernelEventParallelismTypes mode)
        {
            using var service = new TestService();
            var late = new RecordingEvent(ran, "A late", "A", "First", 20);
            var events = new IKernelEventAsync[] { late, new RecordingEvent(ran, "A early", "A", "Second", 10), new RecordingEvent(ran, "B", "B", "First", 5), new RecordingEvent(ran, "C", "C", "Other", 1) };
            var context = new KernelContext(service.Resolve<ILoggingService>(), events);

            await context.RunKernelEventsAsync(mode, "A", "B");
            await context.RunKernelEventGroupsAsync(mode, "First");
            await context.RunKernelEventsAsync(mode, late, events[3]);

            // Traced: the first call runs type A in ascending priority (A early 10, A late 20) and
            // then type B. The group call takes B (5) before A late (20) across types, and the
            // list call runs A late and C as given. The same order is expected in every mode.
            Assert.Equal(new[] { "A early", "A late", "B", "B", "A late", "A late", "C" }, ran);
            Assert.True(MemoryLog.Contains("Running Async KernelEvent: A early"));
        }

        [Fact]
        public async Task AResultThatStopsStartupThrowsAfterItsIssuesAreLogged()
        {
            using var service = new TestService();
            var stopping = new RecordingEvent(ran, "Stopping", "A", "G", 1, new KernelEventCompletedArguments
            {
                Issues = new[] { new KernelEventIssue { Exception = new InvalidOperationException("first issue") } }
            });
            var context = new KernelContext(service.Resolve<ILoggingService>(), new IKernelEventAsync[] { stopping, new RecordingEvent(ran, "Null", "N", "G", 1, null) });

            // Stopping returns issues and Null returns no result at all; each makes the run throw,
            // the first with its issue's exception as inner exception, the second with none.
            var thrown = await Assert.ThrowsAsync<KernelEventIncompleteException>(() => context.RunKernelEventsAsync(KernelEventParallelismTypes.Synchronously, "A"));
            var fromNull = await Assert.ThrowsAsync<KernelEventIncompleteException>(() => context.RunKernelEventsAsync(KernelEventParallelismTypes.Synchronously, "N"));

            Assert.Equal("first issue", thrown.InnerException.Message);
            Assert.Null(fromNull.InnerException);
            // MemoryLog lines read level, message and exception message, so this shows the issue's
            // exception was logged at Fatal before the throw.
            Assert.True(MemoryLog.Contains("Fatal|Exception|first issue"));
        }

        private sealed class RecordingEvent : AbstractKernelEvent
        {
            private readonly List<string> ran;
            private readonly KernelEventCompletedArguments result;
            /// <summary>
            /// Set only by the five-argument constructor; the six-argument one leaves it false, so
            /// the given result, even null, is what ExecuteAsync returns.
            /// </summary>
            private readonly bool ok;

            public RecordingEvent(List<string> ran, string name, string type, string group, int priority)
                : this(ran, name, type, group, priority, null)
            {
                ok = true;
            }

            public RecordingEvent(List<string> ran, string name, string type, string group, int priority, KernelEventCompletedArguments result)
            {
                this.ran = ran;
                this.result = result;
                DisplayName = name;
                EventType = type;
                EventGroup = group;
                Priority = priority;
            }

            public override string EventGroup { get; }
            public override string EventType { get; }
            public override int Priority { get; }
            public override string DisplayName { get; }

            public override Task<KernelEventCompletedArguments> ExecuteAsync()
            {
                // The parallel modes may run several events at once, so adding to the shared list
                // is locked.
                lock (ran)
                {
                    ran.Add(DisplayName);
                }

                return Task.FromResult(ok ? Ok() : result);
            }
        }
    }
}
