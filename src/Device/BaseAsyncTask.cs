/*
 * Holds the completion state of an asynchronous task. Complete records the outcome once, and Wait
 * blocks on a manual-reset event that is only ever set and never reset, so every later Wait
 * returns at once.
 */
using System;
using System.Threading;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Ends once, at the first Complete call; Wait blocks until then.
    /// </summary>
    public class BaseAsyncTask : IAsyncTask
    {
        /// <summary>
        /// Also serves as the lock object guarding isCompleted and error.
        /// </summary>
        private ManualResetEvent completedEvent = new ManualResetEvent(false);

        private bool isCompleted;

        private Exception error;

        public virtual object Result
        {
            get { return null; }
        }

        public virtual object AsyncState
        {
            get { return null; }
        }

        public Exception Error
        {
            get { return error; }
            protected set { error = value; }
        }

        public bool IsCompleted
        {
            get { return isCompleted; }
        }

        /// <summary>
        /// Returns false if the timeout passes first; Timeout.Infinite waits without limit.
        /// </summary>
        public bool Wait(int millisecondsTimeout)
        {
            return completedEvent.WaitOne(millisecondsTimeout);
        }

        public void Complete()
        {
            Complete(null);
        }

        /// <summary>
        /// A null error keeps the one held; OnCompleted runs before Wait returns.
        /// </summary>
        public void Complete(Exception error)
        {
            lock (completedEvent)
            {
                if (isCompleted)
                {
                    return;
                }
                if (error != null)
                {
                    this.error = error;
                }
                isCompleted = true;
            }

            // Runs outside the lock, so an override can call into other locked code. IsCompleted
            // already reads true while it runs, and Wait still blocks until Set.
            OnCompleted();
            completedEvent.Set();
        }

        protected virtual void OnCompleted()
        {
        }
    }
}
