/*
 * Takes a cache folder and image URLs from the command line, gets a download task for each URL
 * with cached files skipped, then waits on each task in argument order and prints its outcome.
 */
using System.Collections.Generic;
using System.Threading;
using ZALRELIN.Tasks.Download;

namespace ZALRELIN.Example
{
    /// <summary>
    /// Example CACHE_FOLDER URL...: prints each image's cache file or error.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            List<IDownloadFileTask> tasks = new List<IDownloadFileTask>();
            // Starts at 1 because args[0] is the folder; with fewer than two arguments nothing is
            // printed.
            for (int i = 1; i < args.Length; i++)
            {
                tasks.Add(DownloadImageFileTask.Get(args[0], args[i], DownloadFileExistBehavior.Skip, null));
            }

            foreach (IDownloadFileTask task in tasks)
            {
                task.Wait(Timeout.Infinite);
                System.Console.WriteLine("{0}: {1}", task.Url, task.Error != null ? task.Error.Message : task.Result);
            }
        }
    }
}
