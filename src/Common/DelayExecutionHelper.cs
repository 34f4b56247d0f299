/*
 * Runs a callback once, on a timer thread, after a quiet period. The timer ticks every
 * delayMilliseconds, and a ContinueDelay call makes the next tick skip. The first tick that finds
 * no pending ContinueDelay disposes the timer through Cancel and then invokes the callback with
 * the stored user state.
 */
using System;
using System.Threading;

namespace ZALRELIN.Common
{
    public class DelayExecutionHelper
    {
        private Timer timer;

        private WaitCallback callback;

        private object userState;

        private volatile bool delay;

        public DelayExecutionHelper(int delayMilliseconds, WaitCallback callback, object userState)
        {
            if (delayMilliseconds <= 0)
            {
                throw new ArgumentException();
            }

            if (callback == null)
            {
                throw new ArgumentNullException();
            }

            this.callback = callback;
            this.userState = userState;

            timer = new Timer(OnTimer, null, delayMilliseconds, delayMilliseconds);
        }

        private void Dispose()
        {
            Timer timer = this.timer;
            if (timer != null)
            {
                this.timer = null;
                timer.Dispose();
            }
        }

        public void Cancel()
        {
            // The flag is set before disposing so that a tick which checks it afterwards does not
            // run the callback.
            delay = true;
            Dispose();
        }

        public void ContinueDelay()
        {
            delay = true;
        }

        private void OnTimer(object state)
        {
            if (!delay)
            {
                Cancel();
                DoExecution();
            }

            // The flag is cleared on every tick, so one ContinueDelay postpones execution by one
            // period. For example, with 500 ms, a call at 300 ms moves execution from the 500 ms
            // tick to the 1000 ms tick.
            delay = false;
        }

        private void DoExecution()
        {
            callback(userState);
        }
    }
}
