/*
 * Stores anonymous trades per instrument in bindable lists keyed by board and code, with one
 * shared list under the empty board and code created at construction. addRecord appends a trade
 * under the list's write lock, records whether the trade reaches the last history time, and then
 * raises onRowAdded outside the lock. getList looks up, or optionally creates, a list under one
 * collection-wide lock.
 */
using System;
using System.Collections.Generic;
using TradingCoreLib;
using System.ComponentModel;
using System.Threading;

namespace SysaNo
{
    /// <summary>
    /// Список обезличенных сделок конкретного инструмента.
    /// </summary>
    class TradesList : BindingList<TradesRecord>
    {
        private DateTime lastHistoryTime;
        private bool gotRealtimeData;
        private readonly ReaderWriterLockSlim rwlocker = new ReaderWriterLockSlim();

        public ReaderWriterLockSlim Rwlocker
        {
            get { return this.rwlocker; }
        }

        public event OnRowAddedDelegate onRowAdded;

        public void addRecord(TradesRecord rec,bool synchronized)
        {
            this.rwlocker.EnterWriteLock();
            // gotRealtimeData is reassigned on every record, so a trade older than lastHistoryTime
            // sets it back to false.
            try
            {
                //если история догружена, проверяем - не поступают ли realtime данные
                this.gotRealtimeData = this.lastHistoryTime.Ticks > 0
                    && rec.TradeTime >= this.lastHistoryTime;

                this.Add(rec);
            }
            finally
            {
                this.rwlocker.ExitWriteLock();
            }
            // The handler runs after the write lock is released, so it can take the read lock
            // through Rwlocker without it throwing.
            if (this.onRowAdded != null)
                this.onRowAdded(rec,synchronized);
        }

        public delegate void OnRowAddedDelegate(TradesRecord rec, bool synchronized);
    }

    class TradesListsCollection
    {
        private Dictionary<string, TradesList> lists = new Dictionary<string, TradesList>();
        private object listsLocker = new object();
        private readonly TradesList listAll;

        public TradesListsCollection()
        {
            this.listAll = this.getList(string.Empty, string.Empty, true);
        }

        public TradesList ListAll
        {
            get { return this.listAll; }
        }

        public TradesList getList(string sec_board, string sec_code, bool create_if_not_found)
        {
            // Example: board "X" and code "Y" give the key "X:Y"; the shared list's key is ":".
            // Returns null when the key is missing and create_if_not_found is false.
            string key = sec_board + ":" + sec_code;
            lock (this.listsLocker)
            {
                if (this.lists.ContainsKey(key))
                    return this.lists[key];

                if (create_if_not_found)
                {
                    TradesList list = new TradesList();
                    this.lists.Add(key, list);
                    return list;
                }
            }
            return null;
        }
    }
}
