/*
 * Defines the event types for download services: an event-args class carrying the affected
 * download task, and a service contract exposing the task collection, add and remove
 * notifications, and a limit on parallel downloads.
 */
using System;
using System.Runtime.InteropServices;

namespace ZALRELIN.Tasks.Download
{
    /// <summary>
    /// Hides this delegate type from COM callers.
    /// </summary>
    [ComVisible(false)]
    public delegate void DownloadFileTaskEventHandler(object sender, IDownloadFileTaskEventArgs e);

    public interface IDownloadFileTaskEventArgs
    {
        IDownloadFileTask Task { get; }
    }

    public class DownloadFileTaskEventArgs : EventArgs, IDownloadFileTaskEventArgs
    {
        private IDownloadFileTask task;

        public DownloadFileTaskEventArgs(IDownloadFileTask task)
        {
            this.task = task;
        }

        public IDownloadFileTask Task
        {
            get { return task; }
        }
    }

    public interface IDownloadServices
    {
        IDownloadFileTaskCollection Tasks { get; }

        event DownloadFileTaskEventHandler TaskAdded;
        event DownloadFileTaskEventHandler TaskRemoved;

        int MaxParallelTaskCount { get; set; }
    }
}
