/*
 * Keeps a price ladder for one security: a contiguous array of rows, one per price step between a
 * low and a high normalized price, refilled each frame with bid and ask volumes and marked with
 * counts of the user's orders and stop orders. Feed code calls clearData, then addRow once per
 * quote in ascending price order, then endFrame. endFrame grows the ladder if needed, copies
 * volumes in, classifies every row as bid, spread or ask, and records the best bid, best ask and
 * largest volumes. Order updates go into two DisplayedOrdersList collections, each locked on
 * itself, and their per-price counts are copied into rows under renderLock. Rendering holds
 * renderLock via onBeginRender/onEndRender and reads rows by visual index, where reverseOrder
 * decides whether index 0 is the lowest or highest price.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;

namespace SysaNo
{
    /// <summary>
    /// С возможностью вывода торговых приказов
    /// </summary>
    class ContinuousOrderbook : IOrderbook
    {
        const int NumMaxVolumes = 4;        // кол-во выделяемых объёмов, остальные будут выводиться без селекции

        private int priceMin, priceMax;     // диапазон цен стакана [priceMin .. priceMax]
        private OrderbookRow[] data;        // данные
        protected DisplayedOrdersList orders = new DisplayedOrdersList();        // заявки из торгового окна
        protected DisplayedOrdersList stopOrders = new DisplayedOrdersList();    // стоп-заявки из торгового окна

        /// <summary>
        /// The largest volumes of the current frame in descending order, kept by updateMaxVol and
        /// reset to zeros at the start of each endFrame.
        /// </summary>
        private int[] maxVolumes = new int[NumMaxVolumes];

        /// <summary>
        /// Rows collected by addRow since the last clearData; endFrame reads them in order and
        /// relies on their prices ascending.
        /// </summary>
        private List<OrderbookRow> backBuffer = new List<OrderbookRow>();
        private object renderLock = new object(); // блокировать перед доступом к data либо при выполнении endFrame, delOneRow
        /// <summary>
        /// Data-array indices, not visual ones, of the lowest ask above the bids and of the highest
        /// bid; -1 means none in this frame.
        /// </summary>
        private int firstAskRow = -1;
        private int lastBidRow = -1;

        #region IOrderbook Implementation

        public double minPriceStep { get; private set; }

        public int numRows
        {
            get 
            {
                return data == null ? 0 : data.Count();
            }
        }

        /// <summary>
        /// print orderbook from bottom to top
        /// </summary>
        public bool reverseOrder { get; set; }

        /// <summary>
        /// old quotes require LT render
        /// </summary>
        public bool needLastTradesRender 
        { 
            get 
            { 
                return true;
            } 
        }

        /// <summary>
        /// bid-ask volumes require MD profile
        /// </summary>
        public bool needMarketDepthProfile
        {
            get
            {
                return true;
            }
        }

        public Point bidRowsRange { get; private set; }

        public Point askRowsRange { get; private set; }

        public ContinuousOrderbook()
        {
            // -1 in both coordinates marks an empty range until the first endFrame computes real
            // ones.
            bidRowsRange = askRowsRange = new Point(-1, -1);
        }

        /// <summary>
        /// double to normalized int
        /// </summary>
        private int priceNormalize(double price)
        {
            // Maps a price to a whole number of price steps, e.g. 101.23 with step 0.01 gives
            // 10123; row index is this value minus priceMin.
            return (int)Math.Round(price / minPriceStep);
        }

        private double priceRestore(int p)
        {
            return p * minPriceStep;
        }

        public void setSecurityInfo(double min_step, double lo, double hi)
        {
            // The step must be set before normalizing, since both bounds are divided by it; resize
            // is called without keeping orders, so order markers already in the rows are dropped.
            minPriceStep = min_step;

            resize(priceNormalize(lo), priceNormalize(hi), false);
        }

        private void extendForBackbuffer()
        {
            if (backBuffer.Count == 0)
                return;

            // Takes the first and last buffered rows as the lowest and highest prices, so this
            // only covers every row when addRow was fed in ascending order.
            int n_price_lo = Math.Min(priceMin, priceNormalize(backBuffer[0].Price));
            int n_price_hi = Math.Max(priceMax, priceNormalize(backBuffer[backBuffer.Count-1].Price));

            resize(n_price_lo, n_price_hi, true);
        }

        /// <summary>
        /// Пересчитать индексы первой строки бид / аск
        /// </summary>
        private void calcBidAskRowsRange()
        {
            Point bidr = new Point(-1, -1), askr = new Point(-1, -1);

            // lower bid
            bidr.Y = Array.FindLastIndex(data, row => row.RowType == OrderbookRowType.Bid);
            if (bidr.Y >= 0)
                bidr.X = 0;

            // higher ask
            askr.X = Array.FindIndex(data, row => row.RowType == OrderbookRowType.Ask);
            if (askr.X >= 0)
                askr.Y = data.Count() - 1;

            // compensate reverseOrder
            if (bidr.X >= 0 && !reverseOrder)
            {
                // Without reverseOrder the highest price is shown first, so both ends are mapped
                // to visual rows and swapped to keep X <= Y; e.g. 10 rows with bids at data rows
                // 0..3 become visual rows 6..9.
                int t = bidr.X;
                bidr.X = visualIdx(bidr.Y);
                bidr.Y = visualIdx(t);
            }

            if (askr.X >= 0 && !reverseOrder)
            {
                int t = askr.X;
                askr.X = visualIdx(askr.Y);
                askr.Y = visualIdx(t);
            }

            // assign
            bidRowsRange = bidr;
            askRowsRange = askr;
        }

        public void addRow(int recNo, OrderbookRowType buySell, double price, int vol)
        {
            OrderbookRow r = new OrderbookRow
            {
                RowType = buySell,
                Price = price,
                Volume = vol
            };

            backBuffer.Add(r);
        }

        public void clearData()
        {
            backBuffer.Clear();
        }

        /// <summary>
        /// Runs under renderLock so a render in progress never sees a half-rebuilt ladder.
        /// </summary>
        public void endFrame()
        {
            lock (renderLock)
            {
                extendForBackbuffer();

                // data is still null only when nothing was ever sized and the buffer was empty.
                if (data == null)
                    return;

                // нулевые заявки
                for (int i = 0, n = data.Count(); i < n; i++)
                    data[i].Volume = 0;
                firstAskRow = -1;
                lastBidRow = -1;

                //  пересчитаем объёмы
                for (int i = 0; i < maxVolumes.Length; i++)
                    maxVolumes[i] = 0;

                OrderbookRowType pday = OrderbookRowType.Bid;
                int prev_row = -1;

                int maxVolume = 0;
                foreach (OrderbookRow r in backBuffer)
                {
                    int p = priceNormalize(r.Price) - priceMin;

                    // A row outside the ladder ends the frame right here, so the spread fill and
                    // calcBidAskRowsRange below are not run for this frame.
                    if (data.Length <= p)
                        return;
                    if (p < 0)
                        return;

                    data[p].Volume = r.Volume;
                    data[p].RowType = r.RowType;

                    // calc row type: bid/ask/spread

                    OrderbookRowType spreadType;
                    OrderbookRowType currDay = r.RowType;
                    // Gaps between two quotes take a type from the pair: same type keeps it, bid
                    // then ask becomes Spread, anything else becomes Bid. E.g. a bid at row 10 and
                    // an ask at row 13 make rows 11 and 12 Spread; rows below a first quote that
                    // is an ask become Spread since pday starts as Bid.
                    if (currDay == pday)
                        spreadType = currDay;
                    else if (currDay == OrderbookRowType.Ask)
                        spreadType = OrderbookRowType.Spread;
                    else
                        spreadType = OrderbookRowType.Bid;
                    pday = currDay;

                    // break bid/ask circle

                    for (int i = prev_row + 1; i < p; i++)
                        data[i].RowType = spreadType;

                    // save first/last bid/ask rows

                    if (currDay == OrderbookRowType.Bid)
                        lastBidRow = p;
                    else if (currDay == OrderbookRowType.Ask)
                    {
                        // The previous row's type was just set from the previous quote, so this
                        // catches the first ask after the bids, or an ask that opens the frame.
                        if (prev_row < 0 || data[prev_row].RowType == OrderbookRowType.Bid)
                            firstAskRow = p;
                    }

                    // calc volume

                    maxVolume = Math.Max(maxVolume, r.Volume);
                    updateMaxVol(r.Volume);

                    prev_row = p;
                }

                // fill the spread

                OrderbookRowType fillSpreadType = prev_row >= 0 ? OrderbookRowType.Ask : OrderbookRowType.Spread;

                // Rows above the last quote become Ask; with no quotes at all the loop starts at 0
                // and the whole ladder becomes Spread.
                for (int i = prev_row + 1, n = data.Count(); i < n; i++)
                    data[i].RowType = fillSpreadType;

                // bid-ask range
                calcBidAskRowsRange();
            }
        }

        public void clearOrders(bool stop)
        {
            var o = stop ? stopOrders : orders;

            // The list lock is released before renderLock is taken, so the two locks are not held
            // together here.
            lock (o)
                o.Clear();

            lock (renderLock)
            {
                if (data != null)
                {
                    for (int i = 0, n = data.Count(); i < n; i++)
                    {
                        if (stop)
                        {
                            data[i].StopOrdersCount = 0;
                            data[i].HasLinkedStopOrders = false;
                        }
                        else
                        {
                            data[i].OrdersCount = 0;
                            data[i].HasLinkedOrders = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false when the order list rejects the record; otherwise updates the list first
        /// and then copies the count for that price into its row.
        /// </summary>
        public bool addOrUpdateOrderRow(OrderRecord rec, bool add, bool stop, out bool recalc_layout)
        {
            recalc_layout = false;

            var o = stop ? stopOrders : orders;

            bool ok;
            lock (o)
                ok = o.addOrUpdateOrderRow(rec, add, stop);

            if (!ok)
                return false;

            lock (renderLock)
                {
                    double price = stop ? rec.AlertPrice : rec.Price;
                    int n_price = priceNormalize(price);

                    // Only positive normalized prices are placed in the ladder; the list update
                    // above still stands for others.
                    if (n_price > 0)
                    {
                        // resize orders array if needed

                        if (n_price < priceMin || n_price > priceMax)
                            resize(Math.Min(n_price, priceMin), Math.Max(n_price, priceMax), true);

                        int n = n_price - priceMin;
                        if (n >= 0 && n < data.Count())
                        {
                            int ordersCount = 0;
                            bool hasLinkedOrders = false;
                            // Nested inside renderLock here, while clearOrders takes them one
                            // after the other.
                            lock (o)
                            {
                                // The first list entry whose normalized price matches supplies
                                // both the count and the linked flag; no match leaves zero and
                                // false.
                                foreach (OrderbookOrderRow oor in o)
                                {
                                    if (priceNormalize(oor.Price) == n_price)
                                    {
                                        ordersCount = oor.Size;
                                        hasLinkedOrders = oor.ContainsLinked;
                                        break;
                                    }
                                }
                            }

                            if (stop)
                            {
                                data[n].StopOrdersCount = ordersCount;
                                // An open status only sets the linked flag and never clears it;
                                // any other status clears it.
                                if (rec.Status == "O")
                                {
                                    if (hasLinkedOrders)
                                        data[n].HasLinkedStopOrders = true;
                                }
                                else
                                {
                                    data[n].HasLinkedStopOrders = false;
                                }
                            }
                            else
                            {
                                data[n].OrdersCount = ordersCount;
                                if (rec.Status == "O")
                                {
                                    if (hasLinkedOrders)
                                        data[n].HasLinkedOrders = true;
                                }
                                else
                                {
                                    data[n].HasLinkedOrders = false;
                                }
                            }
                        }
                    }
                }

            return true;
        }

        public void reset()
        {
            lock (renderLock)
            {
                data = null;
                firstAskRow = -1;
                lastBidRow = -1;
                // clearOrders takes renderLock again on the same thread, which Monitor allows
                // because it is re-entrant.
                clearOrders(true);
                clearOrders(false);
            }
        }

        /// <summary>
        /// Takes no lock of its own; renderLock held between onBeginRender and onEndRender is what
        /// keeps endFrame and resize from replacing data while rows are read. Out-of-range visual
        /// rows yield a default row.
        /// </summary>
        public void fillRow(int n, ref OrderbookRow row)
        {
            if (n < 0 || n >= data.Count())
            {
                row = new OrderbookRow();
                return;
            }

            row = data[visualIdx(n)];
        }

        public OrderbookOrderRow getOrders(int n, bool stops)
        {
            if (data == null)
                return null;

            if (n < 0 || n >= data.Count())
                return null;

            int idx = visualIdx(n);
            OrderbookOrderRow or;
            var o = stops ? stopOrders : orders;
            lock (o)
                or = o.Find(x => Utils.pricesAreEqual(x.Price, data[idx].Price, minPriceStep));

            return or;
        }

        public void onBeginRender()
        {
            // Must be paired with onEndRender on the same thread, since Monitor.Exit only releases
            // a lock the calling thread owns.
            Monitor.Enter(renderLock);
        }

        public void onEndRender()
        {
            Monitor.Exit(renderLock);
        }

        public void getActiveOrderPrices(bool stop, List<double> dest)
        {
            var o = stop ? stopOrders : orders;
            // dest is emptied first, so it holds only the prices present in the list at this
            // moment.
            dest.Clear();
            lock (o)
                foreach (var openOrder in o)
                    dest.Add(openOrder.Price);
        }

        #endregion

        #region Private helpers

        private void resize(int n_price_lo, int n_price_hi, bool keep_orders_data)
        {
		    priceMin = n_price_lo;
		    priceMax = n_price_hi;

            // data
            int size = Math.Max(n_price_hi - n_price_lo + 1, 0);

            // Only order counts and linked flags carry over, matched by price; volumes and row
            // types start empty and are rebuilt by endFrame.
            OrderbookRow[] backupData = keep_orders_data ? data : null;
            
            data = new OrderbookRow[size];
            for (int i = 0; i < size; i++)
                data[i].Price = priceRestore(n_price_lo + i);

            // orders

            if (backupData != null && backupData.Count() > 0)
                foreach (OrderbookRow row in backupData)
                {
                    int i = priceNormalize(row.Price) - n_price_lo;
                    if (i >= 0 && i < data.Count())
                    {
                        data[i].OrdersCount = row.OrdersCount;
                        data[i].StopOrdersCount = row.StopOrdersCount;
                        data[i].HasLinkedOrders = row.HasLinkedOrders;
                        data[i].HasLinkedStopOrders = row.HasLinkedStopOrders;
                    }
                }
        }

        /// <summary>
        /// Добавить этот объём в список, если необходимо
        /// </summary>
        private void updateMaxVol(int volume)
        {
            // Inserts by shifting smaller values down, keeping the array descending; e.g.
            // [10,5,0,0] with 7 becomes [10,7,5,0]. An equal volume goes after its match, so
            // duplicates can appear.
            for (int i = 0; i < NumMaxVolumes; i++)
            {
                // check volume
                if (volume > maxVolumes[i])
                {
                    // assumes that NumMaxVolumes is rather small value so there is no need to optimize
                    for (int s = NumMaxVolumes - 1; s > i; s--)
                        maxVolumes[s] = maxVolumes[s - 1];
                    maxVolumes[i] = volume;

                    break;
                }
            }
        }

        /// <summary>
        /// индекс строки для вывода с учётом reverseOrder
        /// </summary>
        private int visualIdx(int idx)
        {
            // With reverseOrder the data order is shown directly, lowest price at row 0; otherwise
            // it is mirrored, e.g. in 10 rows data row 2 shows as row 7.
            if (reverseOrder)
                return idx;
            return data.Count() - 1 - idx;
        }

        /// <summary>
        /// индекс значения максимального объёма, что по слоям
        /// </summary>
        public int largeVolIdx(int vol)
        {
            // Returns the first slot holding this volume, or -1 when it is not among the largest.
            return Array.IndexOf(maxVolumes, vol);
        }

        #endregion

        public double takeProfitLevel { get; set; }
        public double stopLossLevel { get; set; }
        public double trailingStopLevel { get; set; }

        public int takeProfitRow
        {
            get
            {
                // A level of 0 means not set; a set level is not clamped, so a price outside the
                // ladder gives an index outside the rows.
                if (takeProfitLevel == 0 || data == null)
                    return -1;
                return visualIdx(priceNormalize(takeProfitLevel) - priceMin);
            }
        }

        public int stopLossRow
        {
            get
            {
                if (stopLossLevel == 0 || data == null)
                    return -1;
                return visualIdx(priceNormalize(stopLossLevel) - priceMin);
            }
        }

        public int trailingStopRow
        {
            get
            {
                if (trailingStopLevel == 0 || data == null)
                    return -1;
                return visualIdx(priceNormalize(trailingStopLevel) - priceMin);
            }
        }

        public double bestBidValue
        {
            get
            {
                // -1 means no bid in the last frame; read without renderLock.
                if (lastBidRow < 0)
                    return -1;
                return data[lastBidRow].Price;
            }
        }

        public double bestAskValue
        {
            get
            {
                if (firstAskRow < 0)
                    return -1;
                return data[firstAskRow].Price;
            }
        }

        public int autoScrollPos
        {
            get
            {
                // Centres on the spread: the midpoint of best bid and best ask when both exist,
                // otherwise whichever exists. E.g. bid row 40 and ask row 44 give 42, which in 100
                // non-reversed rows is visual row 57.
                int pos = (lastBidRow < 0) ? ((firstAskRow < 0) ? -1 : firstAskRow) : ((firstAskRow < 0) ? lastBidRow : (firstAskRow + lastBidRow) / 2);
                return (data == null || data.Count() < 1) ? 0 : Math.Max(0, visualIdx(pos));
            }
        }
    }
}
