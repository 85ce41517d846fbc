/*
 * Runs queued actions one at a time on a dedicated thread per instance; the static Outgoing
 * instance is created when the type is first used. Producers append items under queueLock and
 * signal a manual-reset event. The worker wakes, snapshots the pending items, runs them outside
 * the lock, then removes exactly that many from the front. shutdown stops the loop at its next
 * check without running items still pending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using NLog;

namespace SysaNo
{
    class AsyncProcQueue
    {
        #region Logger

        private readonly Logger logger;

        #endregion

        #region Private fields

        private List<QueueItem> queue = new List<QueueItem>();
        private ManualResetEvent evtReady = new ManualResetEvent(false);
        private Object queueLock = new Object();
        
        private volatile bool shuttingDown = false;
        private Thread workingThread;
        
        #endregion

        #region Static fields

        /// <summary>
        /// Created by the static initializer, so its thread is running before Outgoing is first
        /// read.
        /// </summary>
        private static AsyncProcQueue outgoing = new AsyncProcQueue("AsyncProcOut");

        #endregion

        #region Ctor

        public AsyncProcQueue(String name)
        {
            this.logger = LogManager.GetLogger(name);
            // Started at construction, the thread blocks on evtReady until the first enqueue or
            // shutdown.
            workingThread = new Thread(threadProc);
            workingThread.Start();
        }

        #endregion

        #region Public methods

        public static AsyncProcQueue Outgoing
        {
            get { return outgoing; }
        }

        public void enqueue(Action proc, String comment)
        {
            enqueue(proc, null, comment);
        }

        public void enqueue(Action proc, Object tag, String comment)
        {
            logger.Debug("Enqueue item '{0}'", comment);
            lock (queueLock)
            {
                // Only one "close_positions" item may be pending at a time. Items stay in queue
                // until their whole batch has run, so a close_positions item that is currently
                // executing also causes a new request to be dropped.
                if (comment == "close_positions")
                {
                    if (queue.Exists(q => q.Comment == "close_positions"))
                        return;
                    else
                        queue.Add(new QueueItem() { Proc = proc, Tag = tag, Comment = comment });
                }
                else
                    queue.Add(new QueueItem() { Proc = proc, Tag = tag, Comment = comment});
            }

            // Set after leaving the lock. If the worker is mid-batch the event stays set, so the
            // worker loops again at once and picks up this item.
            evtReady.Set();
        }

        public void shutdown()
        {
            shuttingDown = true;
            // Wakes a waiting worker so it sees the flag and exits; a batch already in progress
            // still finishes first.
            evtReady.Set();
        }
        #endregion

        #region Private methods

        private void threadProc()
        {
            // Cчитываем очереди во временные буфера
            List<QueueItem> threadQueue = new List<QueueItem>();

            while (!shuttingDown)
            {
                evtReady.WaitOne();
                // Reset happens before the snapshot, so a Set from any later enqueue is not lost:
                // either the snapshot includes that item or the event triggers another round.
                evtReady.Reset();

                if (shuttingDown)
                    break;

                lock (queueLock)
                {
                    threadQueue.AddRange(queue);
                }
                
                // Обработка всех очередей
                logger.Debug("Processing {0} items", threadQueue.Count);
                logger.Debug("---------------------------");
                for (int i = 0, len = threadQueue.Count; i < len; i++)
                {
                    logger.Debug("{0}:{1} <", i, threadQueue[i].Comment);
                    try
                    {
                        threadQueue[i].Proc();
                    }
                    catch (Exception ex)
                    {
                        logger.Error("Exception {0}", ex);
                        // Rethrowing ends threadProc, leaving the rest of the snapshot unrun and
                        // the queue untrimmed.
                        throw;
                    }
                    logger.Debug("{0} >", i);
                    logger.Debug("---------------------------");
                }

                lock (queueLock)
                {
                    // Producers only append, so the processed items are still at the front. For
                    // example, if 3 were snapshotted and 2 added meanwhile, the queue holds 5;
                    // removing 3 leaves the 2 new ones for the next round.
                    queue.RemoveRange(0, threadQueue.Count);
                }
                threadQueue.Clear();


                logger.Debug("Step finished");
            } // while(!shuttingDown)
        } // threadProc()

        #endregion

        #region QueueItem

        private struct QueueItem
        {
            public Action Proc;
            public Object Tag;
            public String Comment;
        }

        #endregion        
    }
}
