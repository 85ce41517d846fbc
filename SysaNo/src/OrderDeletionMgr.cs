/*
 * Deletes regular or stop orders through the connection in batches, one batch at a time. Add puts
 * order numbers into a shared queue guarded by queueLock. Whichever caller takes executeSemaphore
 * starts a batch through ThreadProc. ThreadProc enqueues a job on AsyncProcQueue.Outgoing that
 * drains the queue, calls the slot's delete method for each order and reports failures through
 * ErrorManager. The job then releases the semaphore and calls runPending, so orders queued in the
 * meantime start the next batch. The connection's OrdersDeleted or StopOrdersDeleted event is
 * reset when a batch starts and set when the batch ends or an empty batch is turned away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using SysaNo.Errors;

namespace SysaNo
{
    internal class OrderDeletionMgr
    {
        Mutex executeMutex = new Mutex();
        /// <summary>
        /// Fixed at construction; it selects stop-order deletion, the logger name, and which
        /// connection event is reset and set.
        /// </summary>
        private bool isStop;
        private ManualResetEvent evtReady = new ManualResetEvent(false);
        private Connection connection;
        private object queueLock = new object();
        /// <summary>
        /// ThreadProc reads this on other threads; once it is set, ThreadProc enqueues no further
        /// jobs.
        /// </summary>
        private volatile bool shuttingDown;
        /// <summary>
        /// A count of 1 means no batch is in flight; a batch holds the semaphore from Add or
        /// runPending until its job ends.
        /// </summary>
        SemaphoreSlim executeSemaphore = new SemaphoreSlim(1, 1);

        List<long> queue = new List<long>();
        /// <summary>
        /// Orders deleted successfully in the last five seconds; a job skips these, so an order
        /// queued again right after deletion is not sent a second time.
        /// </summary>
        List<DeletedItem> deleted = new List<DeletedItem>();

        private Thread workingThread;

        struct DeletedItem
        {
            public long orderno;
            public DateTime localDeletionTime;
        }

        private readonly NLog.Logger logger;

        public OrderDeletionMgr(Connection _connection, bool _stop)
        {
            logger = NLog.LogManager.GetLogger(_stop ? "StopOrderDel" : "OrderDel");
            connection = _connection;
            isStop = _stop;
            // The thread runs ThreadProc once, which enqueues a job that drains whatever is queued
            // at that moment; this path does not take the semaphore.
            workingThread = new Thread(this.ThreadProc);
            workingThread.Start();
        }

        public void Shutdown()
        {
            // Jobs already enqueued still run; only later ThreadProc calls are cut off by the
            // flag.
            shuttingDown = true;
            evtReady.Set();
        }

        public void Add(long orderno)
        {
            Add(new List<long>() { orderno });
        }

        public void Add(IEnumerable<long> orders)
        {
            // Wait(0) lets only one batch be in flight at a time. A call made while a batch is
            // pending only queues its orders; they are sent once that batch finishes.
            if (executeSemaphore.Wait(0))
            {
                // The event is reset first, so a waiter on it blocks until this batch's job sets
                // it again.
                if (isStop)
                    connection.StopOrdersDeleted.Reset();
                else
                    connection.OrdersDeleted.Reset();

                // An empty batch would start no job to release the semaphore and set the event, so
                // both are done here before returning.
                if (orders.Count() <= 0)
                {
                    logger.Debug("Added 0 orders");
                    safeReleaseSemaphore(executeSemaphore);

                    if (isStop)
                        connection.StopOrdersDeleted.Set();
                    else
                        connection.OrdersDeleted.Set();

                    return;
                }

                logger.Debug("Adding multiple orders");

                lock (queueLock)
                {
                    foreach (long orderno in orders)
                    {
                        logger.Debug("Add2(#{0})", orderno);
                        // IndexOf is a linear scan that skips an order already waiting; for
                        // example, adding 5, 7, 5 to an empty queue leaves [5, 7].
                        if (queue.IndexOf(orderno) >= 0)
                        {
                            logger.Debug("Order #{0} is already queued for deletion", orderno);
                            continue;
                        }

                        queue.Add(orderno);
                    }

                    if (queue.Count > 0)
                    {
                        // ThreadProc only enqueues the job and returns; the job takes queueLock
                        // itself when it runs and releases the semaphore when it finishes.
                        this.ThreadProc();
                    } 
                    else
                    {
                        safeReleaseSemaphore(executeSemaphore);
                    }
                }

                if (queue.Count > 0)
                    evtReady.Set();

                return;

            }
            else
            {
                // Another batch is in flight, so the orders only join the queue without
                // duplicates, and runPending retries the semaphore in case that batch finished
                // meanwhile.
                lock (queueLock)
                {
                    foreach (long orderno in orders)
                    {
                        if (queue.IndexOf(orderno) < 0)
                            queue.Add(orderno);
                    }
                }
                runPending();
            }
        }

        private void ThreadProc()
        {
            if (shuttingDown) return;

            // These locals are captured by the job closure, so each ThreadProc call gets its own
            // lists and failure state.
            List<long> localQueue = new List<long>();
            string lastFailMsg = null;
            long lastFailedOrderNo = 0;
            List<long> failedIds = new List<long>();
            string resMsg = null;

            AsyncProcQueue.Outgoing.enqueue(() =>
            {
                lock (this.queueLock)
                {
                    // The queue is copied and cleared under the lock, so orders added while
                    // deletion is running wait for the next batch.
                    localQueue.AddRange(queue);
                    queue.Clear();

                    foreach (var orderno in localQueue)
                    {
                        logger.Debug(orderno);
                    }

                    var now = DateTime.Now;
                    // The loop runs backwards so RemoveAt does not shift entries not yet visited.
                    // An entry deleted at 10:00:00 is dropped once now passes 10:00:05.
                    for (int i = deleted.Count - 1; i >= 0; i--)
                    {
                        if (now > deleted[i].localDeletionTime.AddSeconds(5))
                        {
                            deleted.RemoveAt(i);
                        }
                    }

                    var ids = new List<long>(localQueue);
                    logger.Debug("Deleting {0} orders", ids.Count);

                    foreach (var orderno in ids)
                    {
                        if (deleted.FindIndex(di => di.orderno == orderno) >= 0)
                        {
                            logger.Debug("Order #{0} was already deleted", orderno);
                            continue;
                        }
                        // The transaction slot is used while it is connected and the main slot
                        // otherwise; the choice is made per order, so one batch can use both.
                        Atentis.Connection.Slot slot = (connection.TransSlot.State == Atentis.Connection.SlotState.Connected ? connection.TransSlot : connection.Slot);
                        logger.Trace("before deleting order, using {0}, stop = {1}", slot == connection.TransSlot ? "transSlot" : "slot", isStop);
                        int res = isStop ? slot.DeleteStopOrder(orderno, ref resMsg) : slot.DeleteOrder(orderno, ref resMsg);
                        logger.Debug("Order #{0} deletion result = {1}:'{2}'", orderno, res, resMsg);
                        // A negative result counts as a failure. resMsg is not cleared between
                        // orders, and lastFailMsg keeps the latest non-null message.
                        if (res < 0)
                        {
                            failedIds.Add(orderno);
                            if (resMsg != null)
                            {
                                lastFailMsg = resMsg;
                                lastFailedOrderNo = orderno;
                            }
                        }
                        else
                        {
                            deleted.Add(new DeletedItem() { orderno = orderno, localDeletionTime = DateTime.Now });
                        }
                    }

                    if (failedIds.Count > 0)
                    {
                        // A single failure with a message is reported with that message. Otherwise
                        // one error lists the distinct failed order numbers, separated by commas.
                        if (failedIds.Count == 1 && lastFailMsg != null)
                        {
                            ErrorManager.AddError(new ApplicationError(string.Format("Не удалось снять {0} #{1}:\r\n{2}", isStop ? "стоп-заявку" : "заявку", lastFailedOrderNo, lastFailMsg)));
                        }
                        else
                        {
                            var uniqueFailedIds = new List<long>(failedIds.Distinct<long>());
                            var errMsg = new System.Text.StringBuilder("Не удалось снять ");
                            for (int i = 0, n = uniqueFailedIds.Count; i < n; i++)
                            {
                                errMsg.Append(i == 0 ? (isStop ? "стоп-заявки " : "заявки ") : ", ");
                                errMsg.Append(uniqueFailedIds[i].ToString());
                            }
                            ErrorManager.AddError(new ApplicationError(errMsg.ToString()));
                        }
                        failedIds.Clear();
                    }

                    if (isStop)
                        connection.StopOrdersDeleted.Set();
                    else
                        connection.OrdersDeleted.Set();

                    localQueue.Clear();
                }
                // The semaphore is released after the lock and before runPending, so runPending
                // can take it for orders queued during this batch.
                safeReleaseSemaphore(executeSemaphore);
                runPending();
            }, "drop_all_orders");
        }

        /// <summary>
        /// Starts a new batch for orders queued while the previous batch was in flight.
        /// </summary>
        private void runPending()
        {
            bool pending;
            lock (queueLock)
                pending = queue.Count > 0;
            // Wait(0) fails while another batch holds the semaphore; that batch's own runPending
            // call at its end picks up the queue.
            if (pending && executeSemaphore.Wait(0))
            {
                if (isStop)
                    connection.StopOrdersDeleted.Reset();
                else
                    connection.OrdersDeleted.Reset();
                this.ThreadProc();
            }
        }

        /// <summary>
        /// Releasing only at count 0 keeps the count at its maximum of 1; a second Release would
        /// throw SemaphoreFullException.
        /// </summary>
        static private void safeReleaseSemaphore(SemaphoreSlim semaphore)
        {
            if (semaphore.CurrentCount == 0)
                semaphore.Release();
        }
    }
}
