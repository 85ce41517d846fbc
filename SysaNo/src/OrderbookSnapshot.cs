/*
 * Keeps a double-buffered copy of one order book table, fed by the table's events. Rows arrive one
 * at a time into a back buffer, a clear event empties it, and an end-of-frame event swaps it with
 * the front buffer. Readers therefore see the last complete frame while the next one is being
 * built. Until the first frame ends, readers fall back to the partial back buffer. A
 * ReaderWriterLockSlim serialises the event handlers against the price queries and copyDataTo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Atentis.Connection;
using System.Threading;

namespace SysaNo
{
    class OrderbookSnapshot
    {
        private static readonly NLog.Logger logger = NLog.LogManager.GetLogger("OrderbookSnapshot");
	
        private string dbgName;
        public OrderbookSnapshot(Table table, string sec_board, string sec_code)
        {
            // Used only in log messages.
            dbgName = sec_board.Trim() + ":" + sec_code.Trim();
            table.evhAddRow += new TableDataEventHandler(table_evhAddRow);
            table.evhClearData += new TableDataEventHandler(table_evhClearData);
            table.evhEndFrame += new TableDataEventHandler(table_evhEndFrame);
        }

        void table_evhAddRow(object sender, TableDataEventArgs e)
        {
            // Any side other than "B", after trimming and upper-casing, is treated as an ask.
            OrderbookRowType rowType = e.DataRow["BUYSELL"].ToString().Trim().ToUpper() == "B" ? OrderbookRowType.Bid : OrderbookRowType.Ask;
            // These direct casts throw if a column holds a value of another type.
            double price = (double)e.DataRow["PRICE"];
            int volume = (int)e.DataRow["QUANTITY"];
            int id = (int)e.DataRow["ID"];
			
            OrderbookRow row = new OrderbookRow()
            {
                RowType = rowType,
                Price = price,
                Volume = volume
            };

            rwlocker.EnterWriteLock();
            try
            {
                // Row IDs are expected to be 1-based and consecutive. A gap, such as ID 4 arriving
                // with 2 rows buffered, is only logged, and the row is still appended at the end.
                if( backbuffer.Count != (id - 1) )
                {
                    logger.Warn("Row order mismatch: recNo = {0}, buffer size = {1}", id, backbuffer.Count);
                }
                backbuffer.Add(row);
            }
            finally
            {
                rwlocker.ExitWriteLock();
            }
        }

        void table_evhClearData(object sender, TableDataEventArgs e)
        {
            rwlocker.EnterWriteLock();
            try
            {
                backbuffer.Clear();
            }
            finally
            {
                rwlocker.ExitWriteLock();
            }
        }

        void table_evhEndFrame(object sender, TableDataEventArgs e)
        {
            rwlocker.EnterWriteLock();
            try
            {
                // After the swap, the back buffer holds the previous frame's rows until the next
                // clear event empties it.
                List<OrderbookRow> temp = backbuffer;
                backbuffer = frontbuffer;
                frontbuffer = temp;
                frameEnded = true;
            }
            finally
            {
                rwlocker.ExitWriteLock();
            }
        }

        public double getBestPrice(bool bid)
        {
            rwlocker.EnterReadLock();
            double result = 0;
            try
            {
                List<OrderbookRow> buf = frameEnded ? frontbuffer : backbuffer;
                // Bids are searched from the end and asks from the start; the first matching row
                // wins, and 0 is returned when no row of that side exists.
                if (bid)
                {
                    for (int i = buf.Count - 1; i >= 0; i--)
                    {
                        if (buf[i].RowType == OrderbookRowType.Bid)
                        {
                            result = buf[i].Price;
                            break;
                        }
                    }
                }
                else
                {
                    for (int i = 0, n = buf.Count; i < n; i++)
                    {
                        if (buf[i].RowType == OrderbookRowType.Ask)
                        {
                            result = buf[i].Price;
                            break;
                        }
                    }
                }
            }
            finally
            {
                rwlocker.ExitReadLock();
            }
            return result;
        }
		public double getLastPrice(bool bid)
		{
			rwlocker.EnterReadLock();
            double result = 0;
            try
            {
                List<OrderbookRow> buf = frameEnded ? frontbuffer : backbuffer;
                if (buf.Count > 0)
                {
					// A bid query looks only at the first row and an ask query only at the last.
					// If that row belongs to the other side, the result stays 0; for example, [Ask
					// 101, Bid 100] gives 0 for both queries.
					int index = bid ? 0 : buf.Count-1;
					if (bid == (buf[index].RowType == OrderbookRowType.Bid))
					{
						result = buf[index].Price;
					}	
                }
            }
            finally
            {
                rwlocker.ExitReadLock();
            }
            return result;
		}
		
		public void copyDataTo(IOrderbook orderbookData)
		{
			// The target is cleared before the read lock is taken. Rows are then passed with
			// 1-based numbers, and endFrame is called while the lock is still held.
			orderbookData.clearData();
			rwlocker.EnterReadLock();
			int numRows = 0;
            try
            {
                List<OrderbookRow> buf = frameEnded ? frontbuffer : backbuffer;
				numRows = buf.Count;
                for (int i = 0; i < numRows; i++)
                {
					OrderbookRow row = buf[i];
					orderbookData.addRow(i+1, row.RowType, row.Price, row.Volume);
                }
				orderbookData.endFrame();
            }
            finally
            {
                rwlocker.ExitReadLock();
            }
			logger.Debug("Loaded {0} rows for {1}", numRows, dbgName);
		}
		
        private ReaderWriterLockSlim rwlocker = new ReaderWriterLockSlim();
        private List<OrderbookRow> frontbuffer = new List<OrderbookRow>();
        private List<OrderbookRow> backbuffer = new List<OrderbookRow>();
        /// <summary>
        /// False until the first end-of-frame event, and true from then on.
        /// </summary>
        private bool frameEnded = false;
    }
}
