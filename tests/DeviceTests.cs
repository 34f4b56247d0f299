/*
 * Checks the task classes through small subclasses. LineTask exposes the read-line task's
 * protected line feed and flag. TestTask's Start only records the scheduler, and the task reports
 * back when Finish is called. The tests cover line joining and events, output and errors passed
 * from child to parent, the parallel limit with a synchronous schedule, and suspend, remove and
 * resume.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Xunit;
using ZALRELIN.Device;

namespace ZALRELIN.Tests
{
    public class DeviceTests
    {
        private class LineTask : AsyncReadLineTask
        {
            public LineTask(SyncCompletedHandler completed)
                : base(completed, "state")
            {
            }

            public bool HandledOutput
            {
                get { return handledOutput; }
            }

            public void Feed(string line)
            {
                OnNewOutputLine(line);
            }
        }

        [Fact]
        public void ReadLineTaskJoinsLinesRaisesThemAndReportsCompletion()
        {
            List<string> raised = new List<string>();
            AsyncTaskCompletedEventArgs done = null;
            // The completion handler captures the args so the test can check the task and user
            // state they carry.
            LineTask task = new LineTask(delegate(object sender, IAsyncTaskCompletedEventArgs e) { done = (AsyncTaskCompletedEventArgs)e; });
            AsyncTaskReadLineEventHandler handler = delegate(object sender, AsyncTaskReadLineEventArgs e) { raised.Add(e.Line); };
            task.NewOutputLine += handler;
            task.Feed("a");
            // A null line and an empty line are fed between real ones; the test expects neither to
            // be raised or kept in the joined output.
            task.Feed(null);
            task.Feed("");
            task.Feed("b");
            task.NewOutputLine -= handler;
            Assert.False(task.HandledOutput);
            task.Complete();

            Assert.Equal("a" + Environment.NewLine + "b", task.Result);
            Assert.Equal(task.Result, task.Output);
            Assert.Equal(new string[] { "a", "b" }, raised);
            Assert.Same(task, done.Task);
            Assert.Equal("state", done.UserState);
        }

        [Fact]
        public void ChildOutputAndErrorReachTheParent()
        {
            LineTask parent = new LineTask(null);
            LineTask child = new LineTask(null);
            parent.AddChildTask(child);
            parent.Feed("a");
            child.Feed("b");
            Exception error = new InvalidOperationException();
            child.Complete(error);
            parent.Complete();

            Assert.Equal("a" + Environment.NewLine + "b", parent.Output);
            Assert.Same(error, parent.Error);
        }

        private class TestTask : WaitAsyncTask, ISchedulableAsyncTask
        {
            public IAsyncTaskScheduler Scheduler;

            public void Start(IAsyncTaskScheduler scheduler)
            {
                Scheduler = scheduler;
            }

            public void Finish()
            {
                // Completes first, then reports to the scheduler, which frees the slot and may
                // start the next task on this thread.
                Complete();
                Scheduler.OnTaskCompleted(this);
            }
        }

        [Fact]
        public void LimitHoldsTheNextTaskAndSynchronousScheduleWaitsForAllToEndOnce()
        {
            ParallelAsyncTaskScheduler scheduler = new ParallelAsyncTaskScheduler(1);
            TestTask first = new TestTask();
            TestTask second = new TestTask();
            scheduler.Add(first);
            scheduler.Add(second);
            Assert.False(scheduler.Add(first));
            bool secondStartedEarly = true;
            // After 200 ms, longer than the 50 ms wait below, the worker checks that the limit of
            // one kept second unstarted. It then finishes both tasks, so the synchronous
            // StartSchedule can return.
            ThreadPool.QueueUserWorkItem(delegate
            {
                Thread.Sleep(200);
                secondStartedEarly = second.Scheduler != null;
                first.Finish();
                second.Finish();
            });

            // Nothing starts before StartSchedule, so this times out.
            Assert.False(second.Wait(50));
            scheduler.StartSchedule(true);
            Assert.False(secondStartedEarly);
            Assert.True(second.Wait(0));
            // A second Complete with an error is ignored, because the first Complete already ended
            // the task.
            second.Complete(new InvalidOperationException());
            Assert.Null(second.Error);
        }

        [Fact]
        public void SuspendRemoveAndResume()
        {
            ParallelAsyncTaskScheduler scheduler = new ParallelAsyncTaskScheduler(2);
            // Scheduling begins, then Suspend holds back the adds that follow.
            scheduler.StartSchedule(false);
            scheduler.Suspend();
            TestTask kept = new TestTask();
            TestTask removed = new TestTask();
            scheduler.Add(kept);
            scheduler.Add(removed);
            Assert.True(scheduler.Remove(removed));
            Assert.Null(kept.Scheduler);

            // Resume starts kept; the second call finds nothing suspended and returns false.
            Assert.True(scheduler.Resume());
            Assert.False(scheduler.Resume());
            Assert.NotNull(kept.Scheduler);
            Assert.Null(removed.Scheduler);
        }
    }
}
