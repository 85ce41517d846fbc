/*
 * Keeps the orders shown in an order book as rows grouped by price, each row holding order numbers
 * with their remaining sizes. addOrUpdateOrderRow finds or creates the row for a record's price,
 * then, under that row's lock, adds, updates or removes the record's entry. It drops the row once
 * it has no entries and otherwise recomputes the row size from them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SysaNo
{
    class OrderbookOrderRow
    {
        /// <summary>
        /// Guards this row's entry list, Size and ContainsLinked while addOrUpdateOrderRow changes
        /// them.
        /// </summary>
        private object locker = new object();
        public object Locker
        {
            get { return this.locker; }
        }

        private double price;
        public double Price
        {
            get { return this.price; }
            set { this.price = value; }
        }

        private int size;
        public int Size
        {
            get { return this.size; }
            set { this.size = value; }
        }

        /// <summary>
        /// Set to true once any record at this price has a non-empty trimmed ExtRef other than "0";
        /// nothing here resets it.
        /// </summary>
        private bool containsLinked;
        public bool ContainsLinked
        {
            get { return this.containsLinked; }
            set { this.containsLinked = value; }
        }

        private readonly List<OrderInfo> orderInfoList = new List<OrderInfo>();
        public List<OrderInfo> OrderInfoList
        {
            get { return this.orderInfoList; }
        }

        public class OrderInfo
        {
            private long orderNo;
            public long OrderNo
            {
                get { return this.orderNo; }
                set { this.orderNo = value; }
            }

            private int activeSize;
            public int ActiveSize
            {
                get { return this.activeSize; }
                set { this.activeSize = value; }
            }
        }
    }
    

    class DisplayedOrdersList : List<OrderbookOrderRow>
    {
        /// <summary>
        /// Returns false only when add is true and the record is not active, changing nothing;
        /// every other call returns true. stop selects AlertPrice and Quantity instead of Price and
        /// Balance.
        /// </summary>
        public bool addOrUpdateOrderRow(OrderRecord rec, bool add,bool stop)
        {
            bool orderIsActive = rec.Status == "A" || rec.Status == "O";

            if (add && !orderIsActive)
                return false;

            double price = stop ? rec.AlertPrice : rec.Price;
            int size = stop ? rec.Quantity : rec.Balance;

            string extref = rec.ExtRef != null ? rec.ExtRef.Trim():null;

            bool containsLinked = !string.IsNullOrEmpty(extref) && extref != "0";

            // Rows match by exact double equality, so prices that differ only in the last bits get
            // separate rows.
            OrderbookOrderRow orow = this.Find(or => or.Price == price);

            // For an inactive record with no entry, the new row stays empty and is removed again
            // below.
            if (orow == null)
            {
                orow = new OrderbookOrderRow(){Price = price,Size = 0};
                this.Add(orow);
            }

            lock (orow.Locker)
            {
                OrderbookOrderRow.OrderInfo oi = orow.OrderInfoList.Find(item => item.OrderNo == rec.OrderNo);

                if (oi != null)
                {
                    //Если заявка становилась не активной на сервере, сразу ее удаляем из стакана
                    if (orderIsActive)
                        oi.ActiveSize = size;
                    else
                        orow.OrderInfoList.Remove(oi);
                }

                else if (orderIsActive)
                    orow.OrderInfoList.Add(new OrderbookOrderRow.OrderInfo(){OrderNo = rec.OrderNo,ActiveSize = size});

                // Example: entries of sizes 5 and 7 give Size 12; removing the last entry removes
                // the whole row instead.
                if (orow.OrderInfoList.Count == 0)
                    Remove(orow);
                else
                {
                    orow.Size = orow.OrderInfoList.Sum(ooi => ooi.ActiveSize);

                    if (containsLinked)
                        orow.ContainsLinked = true;
                }
            }
            return true;
        }
    }
}
