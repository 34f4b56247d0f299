/*
 * Each started task reports back through OnTaskCompleted, which frees its running slot and starts
 * the next waiting task. The waitingTasks list is the single lock for both task lists. It is also
 * the monitor that a synchronous StartSchedule sleeps on, woken by OnTaskCompleted, Remove and
 * Clear. Suspend holds back new starts without touching tasks already running.
 */
using System.Collections.Generic;
using System.Threading;

namespace ZALRELIN.Device
{
    /// <summary>
    /// From StartSchedule on, starts waiting tasks in order, MaxParallelTaskCount at most at once.
    /// </summary>
    public class ParallelAsyncTaskScheduler : IParallelAsyncTaskScheduler
    {
        private List<ISchedulableAsyncTask> waitingTasks = new List<ISchedulableAsyncTask>();

        private List<ISchedulableAsyncTask> runningTasks = new List<ISchedulableAsyncTask>();

        private int maxParallelTaskCount;

        private bool suspended;

        private bool scheduling;

        public ParallelAsyncTaskScheduler(int maxParallelTaskCount)
        {
            this.maxParallelTaskCount = maxParallelTaskCount;
        }

        public int MaxParallelTaskCount
        {
            get { return maxParallelTaskCount; }
            // Raising the limit starts waiting tasks at once. Lowering it stops nothing already
            // running; it only holds back new starts until the running count drops below it. A
            // limit of zero or less starts nothing through the schedule.
            set
            {
                maxParallelTaskCount = value;
                StartWaitingTasks();
            }
        }

        public bool Add(ISchedulableAsyncTask task)
        {
            lock (waitingTasks)
            {
                // A task already waiting or running is refused with false, so no task sits in the
                // lists twice.
                if (waitingTasks.Contains(task) || runningTasks.Contains(task))
                {
                    return false;
                }
                waitingTasks.Add(task);
            }

            StartWaitingTasks();
            return true;
        }

        /// <summary>
        /// Only waiting tasks can be removed; a running task is left alone and gives false.
        /// </summary>
        public bool Remove(ISchedulableAsyncTask task)
        {
            lock (waitingTasks)
            {
                Monitor.PulseAll(waitingTasks);
                return waitingTasks.Remove(task);
            }
        }

        public void Clear()
        {
            lock (waitingTasks)
            {
                waitingTasks.Clear();
                Monitor.PulseAll(waitingTasks);
            }
        }

        public void Suspend()
        {
            suspended = true;
        }

        public bool Resume()
        {
            if (!suspended)
            {
                return false;
            }
            suspended = false;
            StartWaitingTasks();
            return true;
        }

        /// <summary>
        /// Starts the task at once, ahead of the queue and regardless of the limit, suspension or
        /// whether scheduling has begun. It still takes a running slot until it reports completion.
        /// </summary>
        public bool Start(ISchedulableAsyncTask task)
        {
            lock (waitingTasks)
            {
                if (runningTasks.Contains(task))
                {
                    return false;
                }
                waitingTasks.Remove(task);
                runningTasks.Add(task);
            }

            task.Start(this);
            return true;
        }

        /// <summary>
        /// Begins running waiting tasks; when synchronous, returns only once no task waits or runs.
        /// </summary>
        public bool StartSchedule(bool synchronous)
        {
            scheduling = true;
            StartWaitingTasks();
            if (synchronous)
            {
                lock (waitingTasks)
                {
                    // Loops because PulseAll also fires on Remove and on completions that leave
                    // other work behind.
                    while (waitingTasks.Count > 0 || runningTasks.Count > 0)
                    {
                        Monitor.Wait(waitingTasks);
                    }
                }
            }
            return true;
        }

        public virtual void OnTaskCompleted(ISchedulableAsyncTask task)
        {
            lock (waitingTasks)
            {
                runningTasks.Remove(task);
                Monitor.PulseAll(waitingTasks);
            }

            StartWaitingTasks();
        }

        private void StartWaitingTasks()
        {
            while (true)
            {
                ISchedulableAsyncTask task;
                lock (waitingTasks)
                {
                    // Example with limit 2, three waiting and none running: the loop starts two,
                    // then stops at the limit. The third starts when one of them calls
                    // OnTaskCompleted.
                    if (!scheduling || suspended || waitingTasks.Count == 0
                        || runningTasks.Count >= maxParallelTaskCount)
                    {
                        return;
                    }
                    task = waitingTasks[0];
                    waitingTasks.RemoveAt(0);
                    runningTasks.Add(task);
                }

                // Called outside the lock because a task may finish inside Start and call
                // OnTaskCompleted, which starts further tasks from within that call.
                task.Start(this);
            }
        }
    }
}
