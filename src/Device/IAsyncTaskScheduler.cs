/*
 * Scheduler contracts: add and remove tasks, start one task or the whole schedule, suspend and
 * resume, and receive completion notices. The parallel variant adds a concurrency limit.
 */
namespace ZALRELIN.Device
{
    public interface IAsyncTaskScheduler
    {
        bool Add(ISchedulableAsyncTask task);
        bool Remove(ISchedulableAsyncTask task);

        void Clear();

        void Suspend();
        bool Resume();

        bool Start(ISchedulableAsyncTask task);

        bool StartSchedule(bool synchronous);

        void OnTaskCompleted(ISchedulableAsyncTask task);
    }

    public interface IParallelAsyncTaskScheduler : IAsyncTaskScheduler
    {
        int MaxParallelTaskCount { get; set; }
    }
}
