namespace ZALRELIN.Device
{
    /// <summary>
    /// Calls its completed handler when it ends, and takes the results of its child tasks.
    /// </summary>
    public class AsyncTask : BaseAsyncTask, IAsyncTaskExecution
    {
        private SyncCompletedHandler completed;

        private object userState;

        public AsyncTask(SyncCompletedHandler completed, object userState)
        {
            this.completed = completed;
            this.userState = userState;
        }

        public override object AsyncState
        {
            get { return userState; }
        }

        /// <summary>
        /// Attaches a child that has not ended: its completed args go to AssignChildTaskResult.
        /// </summary>
        public void AddChildTask(AsyncTask child)
        {
            child.completed += delegate(object sender, IAsyncTaskCompletedEventArgs e)
            {
                AssignChildTaskResult(e);
            };
        }

        protected virtual void AssignChildTaskResult(IAsyncTaskCompletedEventArgs result)
        {
            if (result.Error != null)
            {
                Error = result.Error;
            }
        }

        protected override void OnCompleted()
        {
            SyncCompletedHandler handler = completed;
            if (handler != null)
            {
                handler(this, new AsyncTaskCompletedEventArgs(this, Error, false, AsyncState));
            }
        }
    }
}
