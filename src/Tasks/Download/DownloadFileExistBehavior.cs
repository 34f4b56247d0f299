namespace ZALRELIN.Tasks.Download
{
    /// <summary>
    /// When the target file is there, Skip ends the task at once with no request.
    /// </summary>
    public enum DownloadFileExistBehavior
    {
        Skip,
        Overwrite
    }
}
