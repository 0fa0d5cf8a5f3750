/*
 * Drives a TaskManager that has one worker thread for one priority. A first task blocks that
 * thread, so the tasks scheduled after it wait in the queue, and their run order shows the order
 * the queue gives them. The tests cover sub-priority order, returned values, thrown exceptions,
 * clearing the queue, stopping and restarting.
 */
using Common.Core.Managers;
using Common.Core.Tasks;
using Common.Infrastructure.Enums;

namespace Sydalin4.Tests.Core
{
    public class TaskManagerTests
    {
        /// <summary>
        /// With at most one thread, and that one resident, queued work runs strictly one task at a
        /// time.
        /// </summary>
        private static TaskManager OneThread(PriorityEnum priority) => new TaskManager(new List<TasksManagerSettings>
        {
            new TasksManagerSettings { TaskPriority = priority, MaxThreadsCount = 1, ResidentThreadsCount = 1, ThreadIdleTimeout = TimeSpan.FromSeconds(5) },
        });

        [Fact]
        public async Task Queued_work_runs_lowest_sub_priority_first_and_results_and_failures_reach_the_caller()
        {
            var manager = OneThread(PriorityEnum.NormalPriority);
            try
            {
                var gate = new ManualResetEventSlim();
                var order = new List<string>();
                // Holds the only thread until the gate is set; the 10-second limit ends it even if
                // the test fails first.
                var blocker = manager.ScheduleAsync(() => gate.Wait(TimeSpan.FromSeconds(10)), PriorityEnum.NormalPriority);
                // Gives the blocker time to start before the other tasks are queued.
                await Task.Delay(200);

                // Queued low, high, normal; they are expected to run high, normal, low.
                var low = manager.ScheduleAsync(() => order.Add("low"), PriorityEnum.NormalPriority, SubPriorityEnum.LowPriority);
                var high = manager.ScheduleAsync(() => order.Add("high"), PriorityEnum.NormalPriority, SubPriorityEnum.HighPriority);
                var normal = manager.ScheduleAsync(() => order.Add("normal"), PriorityEnum.NormalPriority, SubPriorityEnum.NormalPriority);
                var value = manager.ScheduleAsync(() => 42, PriorityEnum.NormalPriority, SubPriorityEnum.LowPriority);
                var failing = manager.ScheduleAsync(() => throw new InvalidOperationException("bad"), PriorityEnum.NormalPriority, SubPriorityEnum.LowPriority);
                // Opening the gate frees the thread to take the queued tasks.
                gate.Set();

                // Only the ordered tasks are awaited here; the value and the failure are checked
                // below.
                await Task.WhenAll(blocker, low, high, normal).WaitAsync(TimeSpan.FromSeconds(10));
                Assert.Equal(new[] { "high", "normal", "low" }, order);
                Assert.Equal(42, await value.WaitAsync(TimeSpan.FromSeconds(10)));
                // The exception thrown by the delegate reaches the caller through the returned
                // task.
                await Assert.ThrowsAsync<InvalidOperationException>(() => failing.WaitAsync(TimeSpan.FromSeconds(10)));
            }
            finally
            {
                manager.Stop();
            }
        }

        [Fact]
        public async Task Cleared_queue_drops_waiting_work_and_a_stopped_manager_restarts()
        {
            var manager = OneThread(PriorityEnum.LowPriority);
            try
            {
                var gate = new ManualResetEventSlim();
                var ran = 0;
                // Occupies the only low-priority thread, so the next task stays queued.
                manager.Schedule(() => gate.Wait(TimeSpan.FromSeconds(10)), PriorityEnum.LowPriority);
                await Task.Delay(200);
                manager.Schedule(() => Interlocked.Increment(ref ran), PriorityEnum.LowPriority);
                // Cleared while the gate is still shut, so the queued increment is dropped before
                // it can run.
                manager.ClearQueue(PriorityEnum.LowPriority);
                gate.Set();
                // Waits long enough that a task not dropped would have run and set ran to 1.
                await Task.Delay(300);
                Assert.Equal(0, ran);

                manager.Stop();
                Assert.False(manager.IsRunning);
                manager.Restart();
                Assert.True(manager.IsRunning);
                // After Restart, new work runs again and ran goes from 0 to 1.
                await manager.ScheduleAsync(() => Interlocked.Increment(ref ran), PriorityEnum.LowPriority).WaitAsync(TimeSpan.FromSeconds(10));
                Assert.Equal(1, ran);
                // Registering a null provider is rejected with ArgumentException.
                Assert.Throws<ArgumentException>(() => manager.RegisterTaskProvider(null, 0));
            }
            finally
            {
                manager.Stop();
            }
        }
    }
}
