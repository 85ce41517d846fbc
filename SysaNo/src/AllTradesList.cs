/*
 * Keeps one instrument's trades in a list guarded by a reader-writer lock, along with a set of
 * trade numbers and the latest trade time seen. addRecord updates all three under the write lock,
 * then raises onRowAdded outside the lock and passes the caller's synchronized flag through
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace SysaNo
{
    internal class AllTradesList : List<AllTradesRecord>
    {
        #region Delegates

        public delegate void OnRowAddedDelegate(AllTradesRecord rec, Boolean synchronized);

        #endregion

        #region Public fields

        public event OnRowAddedDelegate onRowAdded;

        /// <summary>
        /// Exposed so readers can hold the read lock while walking the list, since addRecord
        /// changes it under the write lock.
        /// </summary>
        public ReaderWriterLockSlim Rwlocker
        {
            get { return rwlocker; }
        }

        public bool GotRealtimeData
        {
            get { return gotRealtimeData; }
        }

        public DateTime LastTradeTime
        {
            get { return lastTradeTime; }
            set { lastTradeTime = value; }
        }

        public HashSet<long> TradeNumbers
        {
            get { return tradeNumbers; }
        }

        #endregion

        #region Public methods

        public void addRecord(AllTradesRecord rec, Boolean synchronized)
        {
            rwlocker.EnterWriteLock();
            try
            {
                // True only when a time is already stored and the new trade is not older. The
                // first record sees Ticks 0 and gives false. A later trade at 10:00:05 after
                // 10:00:00 gives true, while one at 09:59 gives false and leaves the stored time
                // unchanged.
                gotRealtimeData = (lastTradeTime.Ticks > 0 && rec.TradeTime >= lastTradeTime);
                if (rec.TradeTime >= lastTradeTime)
                    lastTradeTime = rec.TradeTime;

                Add(rec);
                // A repeated trade number leaves the set unchanged, but the record is still
                // appended to the list.
                tradeNumbers.Add(rec.TradeNo);
            }
            finally
            {
                rwlocker.ExitWriteLock();
            }

            // Copying the delegate to a local means an unsubscribe on another thread cannot null
            // it between the check and the call.
            OnRowAddedDelegate handler = onRowAdded;
            if (handler != null)
                handler(rec, synchronized);
        }

        #endregion

        #region Private fields

        private DateTime lastTradeTime;
        private bool gotRealtimeData;
        private ReaderWriterLockSlim rwlocker = new ReaderWriterLockSlim();
        private HashSet<long> tradeNumbers = new HashSet<long>();
        #endregion
    }
}
