/*
 * Downloads one URL into the combined folder and file path. Start either completes at once, when
 * Skip applies and the file exists, or queues Download on the thread pool. Download fetches with
 * one HttpClient shared by all instances, writes the body to the file and completes with any
 * exception it caught. The OnCompleted override reports to the scheduler that started the task,
 * freeing its slot there.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using ZALRELIN.Device;

namespace ZALRELIN.Tasks.Download
{
    /// <summary>
    /// Once started, downloads the URL over HTTP into the target file on a worker thread.
    /// </summary>
    public class DownloadFileTask : AsyncTask, IDownloadFileTask
    {
        private static HttpClient httpClient = new HttpClient();

        private string filePath;

        private string url;

        private string description;

        private DownloadFileExistBehavior existBehavior;

        private IAsyncTaskScheduler scheduler;

        public DownloadFileTask(
            string folder,
            string fileName,
            string url,
            string description,
            DownloadFileExistBehavior existBehavior,
            object userState)
            : base(null, userState)
        {
            this.filePath = Path.Combine(folder, fileName);
            this.url = url;
            this.description = description;
            this.existBehavior = existBehavior;
        }

        public string FilePath
        {
            get { return filePath; }
        }

        public string Url
        {
            get { return url; }
        }

        public string Description
        {
            get { return description; }
        }

        /// <summary>
        /// Result is the target path whether or not the download failed, so check Error first.
        /// </summary>
        public override object Result
        {
            get { return filePath; }
        }

        public void Start(IAsyncTaskScheduler scheduler)
        {
            this.scheduler = scheduler;
            // The skip path completes on the calling thread and sends no request.
            if (existBehavior == DownloadFileExistBehavior.Skip && File.Exists(filePath))
            {
                Complete();
            }
            else
            {
                ThreadPool.QueueUserWorkItem(Download);
            }
        }

        private void Download(object state)
        {
            Exception error = null;
            try
            {
                using (HttpResponseMessage response = httpClient.Send(new HttpRequestMessage(HttpMethod.Get, url)))
                {
                    // A non-success status throws here, before the folder or file is created, so a
                    // failed request leaves no file behind.
                    response.EnsureSuccessStatusCode();
                    Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                    // File.Create truncates an existing file, which is how Overwrite replaces an
                    // older copy.
                    using (FileStream file = File.Create(filePath))
                    {
                        response.Content.CopyTo(file, null, CancellationToken.None);
                    }
                }
            }
            catch (Exception e)
            {
                error = e;
            }
            Complete(error);
        }

        protected override void OnCompleted()
        {
            base.OnCompleted();
            // Null when the task never went through a scheduler's Start.
            if (scheduler != null)
            {
                scheduler.OnTaskCompleted(this);
            }
        }
    }
}
