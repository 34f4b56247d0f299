/*
 * Collects the text output of an asynchronous task into one newline-separated buffer, which both
 * Result and Output return. Subclasses feed lines through OnNewOutputLine(string), which appends
 * each non-empty line and raises NewOutputLine to attached handlers. When a child
 * AsyncReadLineTask completes, its whole buffer is merged into this one.
 */
using System;
using System.Text;

namespace ZALRELIN.Device
{
    public class AsyncReadLineTask : AsyncTask, IAsyncReadLineTask
    {
        private AsyncTaskReadLineEventHandler newOutputLine;

        /// <summary>
        /// True only while at least one NewOutputLine handler is attached.
        /// </summary>
        protected bool handledOutput;
        /// <summary>
        /// Accumulated output: lines are separated by AppendLine's newline, with no trailing
        /// separator.
        /// </summary>
        private StringBuilder responseMsg;

        public AsyncReadLineTask(SyncCompletedHandler completed, object userState)
            : base(completed, userState)
        {
            responseMsg = new StringBuilder();
        }

        /// <summary>
        /// Child output is appended after the base handling, on a new line as OnNewOutputLine
        /// joins lines.
        /// </summary>
        protected override void AssignChildTaskResult(IAsyncTaskCompletedEventArgs result)
        {
            base.AssignChildTaskResult(result);
            AsyncReadLineTask task = (result.Task as AsyncReadLineTask);
            if (task != null)
            {
                // The separator is skipped when either side is empty. Merging "a" with "b" gives
                // "a", a newline, then "b", while merging "b" into an empty buffer gives just "b".
                if (responseMsg.Length > 0 && task.responseMsg.Length > 0)
                {
                    responseMsg.AppendLine();
                }

                responseMsg.Append(task.responseMsg.ToString());
            }
        }

        public override object Result
        {
            get { return responseMsg.ToString(); }
        }

        protected void OnNewOutputLine(string line)
        {
            // Null and empty lines are dropped; they are neither stored nor reported to handlers.
            if (!String.IsNullOrEmpty(line))
            {
                if (responseMsg.Length > 0)
                {
                    responseMsg.AppendLine();
                }

                responseMsg.Append(line);

                AsyncTaskReadLineEventArgs eventArgs = new AsyncTaskReadLineEventArgs(this, null, false, AsyncState, line);
                OnNewOutputLine(eventArgs);
            }
        }

        protected virtual void OnNewOutputLine(AsyncTaskReadLineEventArgs e)
        {
            // Copying the delegate to a local keeps a handler removed between the null check and
            // the call from causing a null invocation.
            AsyncTaskReadLineEventHandler handler = newOutputLine;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event AsyncTaskReadLineEventHandler NewOutputLine
        {
            add
            {
                this.newOutputLine += value;
                handledOutput = (this.newOutputLine != null);
            }
            remove { this.newOutputLine -= value; handledOutput = (this.newOutputLine != null); }
        }

        #region IAsyncReadLineTask Members

        public string Output
        {
            get { return this.responseMsg.ToString(); }
        }

        #endregion
    }
}
