/*
 * Holds the order rows of an orders table for a list view. OrderRecord copies one DataRow into
 * typed fields and renders itself as a ListViewItem. OrdersTable keeps every record plus the
 * subset matching an optional status filter, and both lists are guarded by a ReaderWriterLockSlim.
 * Changes rebuild or extend the filtered list under the write lock and raise onUpdated after the
 * lock is released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.Threading;

namespace SysaNo
{
    class OrderRecord
    {
        public long OrderNo { get; set; }
        public DateTime OrderTime { get; set; }
        public string BuySell { get; set; }
        public string Status { get; set; }
        public string MktLimit { get; set; }
        public string SecBoard { get; set; }
        public string SecCode { get; set; }
        public string StopType { get; set; }
        public double Price { get; set; }
        public double AlertPrice { get; set; }
        public int Quantity { get; set; }
        public int Balance { get; set; }
        public string ExtRef { get; set; }

        /// <summary>
        /// These direct casts throw if a column is DBNull or of another type. Stop rows read
        /// STOPTYPE and ALERTPRICE and leave Balance at 0; other rows read BALANCE and leave the
        /// stop fields at their defaults.
        /// </summary>
        public static OrderRecord FromDataRow(DataRow row, bool stop)
        {
            OrderRecord order = new OrderRecord();
            order.OrderNo = (long)row["ORDERNO"];
            order.OrderTime = (DateTime)row["ORDERTIME"];
            order.BuySell = (string)row["BUYSELL"];
            order.Status = (string)row["STATUS"];
            order.MktLimit = (string)row["MKTLIMIT"];
            order.SecBoard = (string)row["SECBOARD"];
            order.SecCode = (string)row["SECCODE"];
            order.Price = (double)row["PRICE"];
            order.Quantity = (int)row["QUANTITY"];
            if( stop )
            {
                order.StopType = (string)row["STOPTYPE"];
                order.AlertPrice = (double)row["ALERTPRICE"];
            }
            else
            {
                order.Balance = (int)row["BALANCE"];
            }
            order.ExtRef = (string)row["EXTREF"];
            return order;
        }

        public ListViewItem itemForOrdersTable(bool stop, SecurityInfoList secInfoList)
        {
			// The item's own text stays empty, so the values below start at the second column.
			// Stop rows add the stop type after the security code and the alert price after the
			// price, and drop the balance column.
			ListViewItem i = new ListViewItem();
			
			i.SubItems.Add(OrderNo.ToString());
			i.SubItems.Add(OrderTime.ToString("HH:mm:ss"));
            // An unmapped status is shown as its raw code and gets no icon.
            OrderStatusMapItem mi = Utils.orderStatusMap.ContainsKey(Status) ? Utils.orderStatusMap[Status] : null;
            string statusText = mi != null ? mi.textSingle : Status;
			i.SubItems.Add(statusText);
			i.SubItems.Add(MktLimit == "M" ? "Рын." : "Лим");
			i.SubItems.Add(BuySell == "B" ? "К" : "П");
			i.SubItems.Add(SecCode.Trim());
			if( stop )
			{
				i.SubItems.Add(StopType);
			}
			// A zero price is shown as "---" instead of being formatted.
			i.SubItems.Add(Price != 0 ? secInfoList.formatPrice(SecBoard, SecCode, Price) : "---");
			if( stop )
			{
                i.SubItems.Add(secInfoList.formatPrice(SecBoard, SecCode, AlertPrice));
			}
			i.SubItems.Add(Quantity.ToString());
			if( !stop )
			{
				i.SubItems.Add(Balance.ToString());
			}

            i.ForeColor = Config.instance.orderListColorsFg.getColor(Status);
            i.BackColor = Config.instance.orderListColorsBg.getColor(Status);
            
            if (mi != null)
			{
                // Get image index from map item
                int iconIndex = stop ? mi.stopImageIndex : mi.imageIndex;
				// Sell orders use a shifted icon range: a regular sell with imageIndex 2 gets 12,
				// and a stop sell with stopImageIndex 2 gets 25. A negative index is kept
				// unchanged.
				if( iconIndex >= 0 && BuySell == "S"  )
				{
                    iconIndex += stop ? 23 : 10;
				}
                i.ImageIndex = iconIndex;
			}

			return i;
        }        
    }

    class OrdersTable
    {
        private List<OrderRecord> allOrders = new List<OrderRecord>();
        private List<OrderRecord> filteredOrders = new List<OrderRecord>();

        private ReaderWriterLockSlim rwlocker = new ReaderWriterLockSlim();
        /// <summary>
        /// Exposed so callers can hold a read lock around Count and the indexer, which take no lock
        /// themselves.
        /// </summary>
        public ReaderWriterLockSlim Rwlocker { get { return rwlocker; } }

        private string stateFilter = null;

        public int Count
        {
            get
            {
                return filteredOrders.Count;
            }
        }

        public string StateFilter
        {
            get
            {
                return stateFilter;
            }
            set
            {
                // Any assignment, even of the current value, rebuilds the filtered list from
                // allOrders and raises onUpdated; null shows all orders.
                bool needUpdate = false;
                rwlocker.EnterWriteLock();
                try
                {
                    filteredOrders.Clear();

                    if (value == null)
                    {
                        filteredOrders.AddRange(allOrders);
                    }
                    else
                    {
                        foreach (OrderRecord orderRec in allOrders)
                        {
                            if (orderRec.Status == value)
                            {
                                filteredOrders.Add(orderRec);
                            }
                        }
                    }

                    needUpdate = true;

                    stateFilter = value;
                }
                finally
                {
                    rwlocker.ExitWriteLock();
                }

                if (needUpdate && onUpdated != null)
                {
                    onUpdated();
                }
            }
        }

        public OrderRecord this[int index]
        {
            get
            {
                return filteredOrders[index];
            }
        }

        /// <summary>
        /// Returns the live list, not a copy, and takes no lock.
        /// </summary>
        public List<OrderRecord> getAllOrders()
        {
            return allOrders;
        }

        public void addRow(DataRow row, bool stop)
        {
            OrderRecord rec = null;

            // Parsing only reads the row; the write lock is then taken separately for the insert.
            rwlocker.EnterReadLock();
            try
            {
                rec = OrderRecord.FromDataRow(row, stop);
            }
            finally
            {
                rwlocker.ExitReadLock();
            }

            bool needUpdate = false;

            rwlocker.EnterWriteLock();
            try
            {
                allOrders.Add(rec);
                // onUpdated fires only when the new record passes the filter; a record hidden by
                // the filter is stored without notification.
                if (stateFilter == null || rec.Status == stateFilter)
                {
                    filteredOrders.Add(rec);
                    needUpdate = true;
                }
            }
            finally
            {
                rwlocker.ExitWriteLock();
            }

            if( needUpdate && onUpdated != null)
            {
                onUpdated();
            }
        }

        public void updateRow(DataRow row, bool stop)
        {
            OrderRecord rec = null;
            rwlocker.EnterReadLock();
            try
            {
                rec = OrderRecord.FromDataRow(row, stop);
            }
            finally
            {
                rwlocker.ExitReadLock();
            }

            bool needUpdate = false;

            rwlocker.EnterWriteLock();
            try
            {
                // Records are matched by order number; a row with an unknown number is dropped,
                // not added.
                int index = allOrders.FindIndex(r => r.OrderNo == rec.OrderNo);
                if (index >= 0)
                {
                    allOrders[index] = rec;
                }
            }
            finally
            {
                rwlocker.ExitWriteLock();
            }
            // Re-applying the current filter rebuilds filteredOrders, so a changed status moves
            // the record into or out of the filtered list, and the setter raises onUpdated.
            this.StateFilter = StateFilter;

            if (needUpdate && onUpdated != null)
            {
                onUpdated();
            }
        }

        public void clearData()
        {
            rwlocker.EnterWriteLock();
            try
            {
                allOrders.Clear();
                filteredOrders.Clear();
            }
            finally
            {
                rwlocker.ExitWriteLock();
            }

            // Raised every time, even when both lists were already empty.
            if (onUpdated != null)
            {
                onUpdated();
            }
        }

        /// <summary>
        /// Invoked outside the lock, on the thread that made the change.
        /// </summary>
        public event Action onUpdated;
    }
}
