/*
 * Tracks the active orders of one instrument: how many are on each side and the total quantity
 * they plan to buy or sell, updated from order table rows as they arrive. onAddOrUpdateDataRow
 * counts a row in when its STATUS becomes active and out when it stops being active. The list of
 * order numbers keeps an order from being counted twice. clearData resets everything, and
 * onChanged fires after any count changes.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace SysaNo
{
    class OrdersInfo
    {
        public event Action onChanged;

        /// <summary>
        /// Guards the list and all four counters, so a row update and clearData never interleave
        /// and the counts change together.
        /// </summary>
        private readonly object locker = new object();
        /// <summary>
        /// Order numbers currently counted as active; membership decides whether a row adds,
        /// removes or changes nothing.
        /// </summary>
        private readonly List<long> activeOrders = new List<long>();
        private int numActiveBuyOrders; // with sign 'O' or ' ' in STATUS
        private int numActiveSellOrders; // with sign 'O' or ' ' in STATUS
        private int plannedBuySize;
        private int plannedSellSize;

        public int numActiveOrders
        {
            get { return numActiveBuyOrders + numActiveSellOrders; }
        }

        public int PlannedBuySize
        {
            get { return plannedBuySize; }
        }

        public int PlannedSellSize
        {
            get { return plannedSellSize; }
        }

        public void clearData()
        {
            lock (locker)
            {
                activeOrders.Clear();
                plannedBuySize = plannedSellSize = 0;
                numActiveBuyOrders = numActiveSellOrders = 0;
            }
        }

        public void onAddOrUpdateDataRow(DataRow row)
        {
            bool redraw = false;
            lock (locker)
            {
                string status = (string)row["STATUS"];
                bool activeStatus = status == "O" || status == " "; // активная
                long orderNo = (long)row["ORDERNO"];
                // Example: a row with STATUS "O" for an unlisted buy order of 10 raises a buy
                // total of 5 to 15. A later row for that order with any other status takes 10 back
                // off. A second active row for a listed order changes nothing.
                int index = activeOrders.IndexOf(orderNo);
                int numShares = (int)row["QUANTITY"];
                bool isBuy = (string)row["BUYSELL"] == "B";
                if (activeStatus && index < 0)
                {
                    // добавим ее
                    if (isBuy)
                    {
                        plannedBuySize += numShares;
                        ++numActiveBuyOrders;
                    }
                    else
                    {
                        plannedSellSize += numShares;
                        ++numActiveSellOrders;
                    }
                    activeOrders.Add(orderNo);

                    redraw = true;
                }
                else if (!activeStatus && index >= 0)
                {
                    // удалим ее
                    if (isBuy)
                    {
                        plannedBuySize -= numShares;
                        --numActiveBuyOrders;
                    }
                    else
                    {
                        plannedSellSize -= numShares;
                        --numActiveSellOrders;
                    }
                    activeOrders.RemoveAt(index);

                    redraw = true;
                }
            }

            // Raised after the lock is released, so handlers run without holding it.
            if (redraw && onChanged != null)
                onChanged();
        }
    }
}
