/*
 * Acts as the process-wide download queue. Its single instance runs up to four downloads at once
 * and is scheduling from construction, so added tasks start immediately unless suspended. Beside
 * the scheduler's own lists, it keeps the tasks that were added but have not completed. That list
 * lets Add hand back the existing task for a path and lets completion raise TaskRemoved.
 */
using System.Collections.Generic;
using System.IO;
using ZALRELIN.Device;

namespace ZALRELIN.Tasks.Download
{
    /// <summary>
    /// The one download service: a scheduler, and the collection of the tasks it holds.
    /// </summary>
    public class DownloadServices : ParallelAsyncTaskScheduler, IDownloadServices, IDownloadFileTaskCollection
    {
        private static DownloadServices instance = new DownloadServices();

        private List<IDownloadFileTask> tasks = new List<IDownloadFileTask>();

        private DownloadServices()
            : base(4)
        {
            StartSchedule(false);
        }

        public static DownloadServices Instance
        {
            get { return instance; }
        }

        public IDownloadFileTaskCollection Tasks
        {
            get { return this; }
        }

        public event DownloadFileTaskEventHandler TaskAdded;

        public event DownloadFileTaskEventHandler TaskRemoved;

        /// <summary>
        /// Gives the waiting or running task for the same file, else queues a new one.
        /// </summary>
        IDownloadFileTask IDownloadFileTaskCollection.Add(
            string folder,
            string fileName,
            string url,
            string description,
            DownloadFileExistBehavior existBehavior,
            object userState)
        {
            DownloadFileTask task;
            lock (tasks)
            {
                string filePath = Path.Combine(folder, fileName);
                foreach (IDownloadFileTask existing in tasks)
                {
                    // Matches by combined path only, so a later request for the same file with
                    // another URL or behavior gets the first task. Once that task completes, the
                    // path can be queued anew.
                    if (existing.FilePath == filePath)
                    {
                        return existing;
                    }
                }
                task = new DownloadFileTask(folder, fileName, url, description, existBehavior, userState);
                tasks.Add(task);
            }

            // Raised outside the lock and before scheduling, so handlers see TaskAdded before the
            // task can start.
            OnTaskEvent(TaskAdded, task);
            Add(task);
            return task;
        }

        public override void OnTaskCompleted(ISchedulableAsyncTask task)
        {
            IDownloadFileTask downloadTask = task as IDownloadFileTask;
            bool removed;
            lock (tasks)
            {
                // For a task that is not a download task, downloadTask is null and is simply not
                // found.
                removed = tasks.Remove(downloadTask);
            }

            if (removed)
            {
                // Raised on the thread that completed the task, before base frees its slot.
                OnTaskEvent(TaskRemoved, downloadTask);
            }
            base.OnTaskCompleted(task);
        }

        private void OnTaskEvent(DownloadFileTaskEventHandler handler, IDownloadFileTask task)
        {
            if (handler != null)
            {
                handler(this, new DownloadFileTaskEventArgs(task));
            }
        }
    }
}
