/*
 * Declares two callback signatures that take a sender and user state and return a bool.
 */
namespace ZALRELIN.Device
{
    public delegate bool AsyncTaskExecutionHandler(IAsyncTaskExecution sender, object userState);

    public delegate bool AsyncTaskWorkCallback(AsyncTask sender, object userState);
}
