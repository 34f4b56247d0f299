namespace ZALRELIN.Device
{
    /// <summary>
    /// Adds no behaviour of its own; everything comes from BaseAsyncTask.
    /// </summary>
    public class WaitAsyncTask : BaseAsyncTask
    {
        public WaitAsyncTask()
        {
        }
    }
}
