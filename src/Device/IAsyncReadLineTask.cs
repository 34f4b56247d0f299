/*
 * Declares a task contract that adds a per-line output event to IAsyncTask.
 */
namespace ZALRELIN.Device
{
    public interface IAsyncReadLineTask : IAsyncTask
    {
        event AsyncTaskReadLineEventHandler NewOutputLine;
    }
}
