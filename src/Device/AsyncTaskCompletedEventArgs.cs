/*
 * Defines the event data for finished asynchronous tasks. The framework's AsyncCompletedEventArgs
 * carries the error, the cancelled flag and the user state. The completion args add the task
 * itself, and the read-line variant adds one output line.
 */
using System;
using System.ComponentModel;

namespace ZALRELIN.Device
{
    public delegate void SyncCompletedHandler(object sender, IAsyncTaskCompletedEventArgs e);

    public delegate void SyncItemCompletedHandler(object sender, IAsyncTaskCompletedEventArgs e);

    public interface IAsyncTaskCompletedEventArgs
    {
        IAsyncTask Task { get; }
        Exception Error { get; }
    }

    /// <summary>
    /// The interface's Error member is met by the property inherited from AsyncCompletedEventArgs.
    /// </summary>
    public class AsyncTaskCompletedEventArgs : AsyncCompletedEventArgs, IAsyncTaskCompletedEventArgs
    {
        private IAsyncTask task;

        public AsyncTaskCompletedEventArgs(IAsyncTask task, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            this.task = task;
        }

        public IAsyncTask Task
        {
            get { return task; }
        }
    }

    public delegate void AsyncTaskReadLineEventHandler(object sender, AsyncTaskReadLineEventArgs e);

    /// <summary>
    /// Built on the completion args, so a line handler also sees the task, the user state and any
    /// error.
    /// </summary>
    public class AsyncTaskReadLineEventArgs : AsyncTaskCompletedEventArgs
    {
        private string line;

        public AsyncTaskReadLineEventArgs(IAsyncTask task, Exception error, bool cancelled, object userState, string line)
            : base(task, error, cancelled, userState)
        {
            this.line = line;
        }

        public string Line
        {
            get { return line; }
        }
    }
}
