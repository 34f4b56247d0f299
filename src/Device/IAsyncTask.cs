using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// What a caller holding a task learns of when and how it ended.
    /// </summary>
    public interface IAsyncTask
    {
        object Result { get; }
        object AsyncState { get; }
        Exception Error { get; }
        bool IsCompleted { get; }
        bool Wait(int millisecondsTimeout);
    }

    public interface IAsyncTaskExecution : IAsyncTask
    {
    }

    /// <summary>
    /// Started by a scheduler; calls OnTaskCompleted on it when it ends.
    /// </summary>
    public interface ISchedulableAsyncTask : IAsyncTask
    {
        void Start(IAsyncTaskScheduler scheduler);
    }
}
