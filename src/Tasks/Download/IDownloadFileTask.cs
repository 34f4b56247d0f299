/*
 * Declares the download task contract, a schedulable task exposing its target path and source URL,
 * and the collection method that hands out such tasks by folder and file name.
 */
using ZALRELIN.Device;

namespace ZALRELIN.Tasks.Download
{
    /// <summary>
    /// Result is FilePath; Error tells a failed download.
    /// </summary>
    public interface IDownloadFileTask : ISchedulableAsyncTask
    {
        string FilePath { get; }
        string Url { get; }
    }

    public interface IDownloadFileTaskCollection
    {
        IDownloadFileTask Add(
            string folder,
            string fileName,
            string url,
            string description,
            DownloadFileExistBehavior existBehavior,
            object userState);
    }
}
