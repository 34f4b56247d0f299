/*
 * Tests DelayExecutionHelper by counting callbacks. A short delay fires once, a delay kept
 * extended by ContinueDelay fires only after the calls stop, a cancelled one never fires, and bad
 * constructor arguments throw.
 */
using System;
using System.Threading;
using Xunit;
using ZALRELIN.Common;

// One test at a time, so no other test holds back the timer callbacks.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZALRELIN.Tests
{
    public class DelayExecutionHelperTests
    {
        private static void Count(object state)
        {
            // Callbacks run on other threads, so the count is bumped atomically in a one-element
            // array passed as state.
            Interlocked.Increment(ref ((int[])state)[0]);
        }

        [Fact]
        public void RunsOnceAfterQuietPeriodUnlessDelayedOrCancelled()
        {
            int[] runs = new int[1];
            int[] delayedRuns = new int[1];
            int[] cancelledRuns = new int[1];
            DelayExecutionHelper helper = new DelayExecutionHelper(50, Count, runs);
            DelayExecutionHelper delayed = new DelayExecutionHelper(400, Count, delayedRuns);
            new DelayExecutionHelper(200, Count, cancelledRuns).Cancel();
            // Fifty calls 20 ms apart span about a second, well past the 400 ms delay, so delayed
            // must not have run yet.
            for (int i = 0; i < 50; i++)
            {
                delayed.ContinueDelay();
                Thread.Sleep(20);
            }
            Assert.Equal(0, delayedRuns[0]);
            Thread.Sleep(2500);
            Assert.Equal(1, runs[0]);
            Assert.Equal(1, delayedRuns[0]);
            Assert.Equal(0, cancelledRuns[0]);
            // Keeps both helpers reachable until the asserts are done.
            GC.KeepAlive(helper);
            GC.KeepAlive(delayed);
        }

        [Fact]
        public void ConstructorRejectsBadArguments()
        {
            Assert.Throws<ArgumentException>(delegate { new DelayExecutionHelper(0, Count, null); });
            Assert.Throws<ArgumentNullException>(delegate { new DelayExecutionHelper(50, null, null); });
        }
    }
}
