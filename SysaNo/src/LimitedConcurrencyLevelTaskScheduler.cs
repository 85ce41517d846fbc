using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace SysaNo
{
    /// <summary>
    /// Task scheduler that runs queued tasks on the thread pool, at most maxDegreeOfParallelism at
    /// a time, in the order they were queued.
    /// </summary>
    class LimitedConcurrencyLevelTaskScheduler : TaskScheduler
    {
        [ThreadStatic]
        static bool currentThreadIsProcessingItems;

        readonly LinkedList<Task> tasks = new LinkedList<Task>(); // guarded by lock(tasks)
        readonly int maxDegreeOfParallelism;
        int runningWorkers = 0; // guarded by lock(tasks)

        public LimitedConcurrencyLevelTaskScheduler(int maxDegreeOfParallelism)
        {
            if (maxDegreeOfParallelism < 1)
                throw new ArgumentOutOfRangeException("maxDegreeOfParallelism");
            this.maxDegreeOfParallelism = maxDegreeOfParallelism;
        }

        public override int MaximumConcurrencyLevel
        {
            get { return maxDegreeOfParallelism; }
        }

        protected override void QueueTask(Task task)
        {
            lock (tasks)
            {
                tasks.AddLast(task);
                // A new worker starts only while fewer than the limit are running; otherwise a
                // running worker picks the task up.
                if (runningWorkers < maxDegreeOfParallelism)
                {
                    runningWorkers++;
                    ThreadPool.UnsafeQueueUserWorkItem(_ => runWorker(), null);
                }
            }
        }

        /// <summary>
        /// Takes tasks from the head of the queue until it is empty, then the worker ends.
        /// </summary>
        void runWorker()
        {
            currentThreadIsProcessingItems = true;
            try
            {
                while (true)
                {
                    Task item;
                    lock (tasks)
                    {
                        if (tasks.Count == 0)
                        {
                            runningWorkers--;
                            break;
                        }
                        item = tasks.First.Value;
                        tasks.RemoveFirst();
                    }
                    TryExecuteTask(item);
                }
            }
            finally
            {
                currentThreadIsProcessingItems = false;
            }
        }

        /// <summary>
        /// Inline execution is allowed only on a worker of this scheduler, so the limit holds.
        /// </summary>
        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            if (!currentThreadIsProcessingItems)
                return false;
            if (taskWasPreviouslyQueued && !TryDequeue(task))
                return false;
            return TryExecuteTask(task);
        }

        protected override bool TryDequeue(Task task)
        {
            lock (tasks)
                return tasks.Remove(task);
        }

        protected override IEnumerable<Task> GetScheduledTasks()
        {
            lock (tasks)
                return new List<Task>(tasks);
        }
    }
}
