using System.Collections.Generic;
using System.Threading;
using Atentis.Connection;
using TradingCoreLib;

namespace SysaNo
{
    /// <summary>
    /// Позиции соединения по инструментам, ключ "BOARD:CODE". Writers take rwLocker for writing;
    /// enumerate under its read lock.
    /// </summary>
    class HoldingList : Dictionary<string, HoldingInfo>
    {
        public delegate void OnUpdateDelegate(string secBoard, string secCode, HoldingInfo hi, long tradeno, long orderno);

        /// <summary>
        /// Raised after an own trade has changed a holding, on the table event thread.
        /// </summary>
        public event OnUpdateDelegate onUpdate;

        public ReaderWriterLockSlim rwLocker = new ReaderWriterLockSlim();

        public HoldingList(Connection owner_)
        {
        }

        /// <summary>
        /// Returns the holding of the security, creating an empty one on first use.
        /// </summary>
        public HoldingInfo getHolding(string secBoard, string secCode)
        {
            string key = secBoard + ":" + secCode;
            rwLocker.EnterWriteLock();
            try
            {
                HoldingInfo hi;
                if (!TryGetValue(key, out hi))
                {
                    hi = new HoldingInfo();
                    Add(key, hi);
                }
                return hi;
            }
            finally
            {
                rwLocker.ExitWriteLock();
            }
        }

        // Звонается в фоновом потоке: новая строка таблицы TRADES (собственная сделка)
        public void tblTrades_evhAddRow(object sender, TableDataEventArgs e)
        {
            TradesRecord r = TradesRecord.fromDataRow(e.DataRow);
            HoldingInfo hi = getHolding(r.SecBoard, r.SecCode);
            hi.addTrade(r);

            OnUpdateDelegate handler = onUpdate;
            if (handler != null)
                handler(r.SecBoard, r.SecCode, hi, r.TradeNo, r.OrderNo);
        }
    }
}
