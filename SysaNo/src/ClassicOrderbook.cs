/*
 * Keeps a price ladder for one security. addRow fills a back buffer, and endFrame swaps it in
 * under renderLock, ranks the largest volumes, inserts extra rows for the user's orders, stop
 * orders and take-profit, stop-loss and trailing-stop prices, then recomputes the bid and ask row
 * ranges. The renderer brackets its reads with onBeginRender and onEndRender, which hold the same
 * lock, and reads rows by visual index through fillRow and getOrders. Internally rows are expected
 * in ascending price order; visualIdx flips this to highest-price-first unless reverseOrder is
 * set. Order changes rebuild the extra rows in place without waiting for the next frame.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using NLog;

namespace SysaNo
{
	class ClassicOrderbook : IOrderbook
	{
		static readonly Logger logger = NLog.LogManager.GetLogger("ClassicOB");
		protected readonly DisplayedOrdersList orders = new DisplayedOrdersList();
		protected readonly DisplayedOrdersList stopOrders = new DisplayedOrdersList();
		
		/// <summary>
		/// Also held from onBeginRender to onEndRender, so frame swaps and row insertions never
		/// happen while the renderer reads data.
		/// </summary>
		private readonly object renderLock = new object();	// backbuffer lock

		private List<OrderbookRow> data;	// frontbuffer
		private List<OrderbookRow> backbuffer;
		/// <summary>
		/// Data index of the lowest ask row, or -1 when there is none; the row just before it is
		/// the best bid. firstAskBB is the same for the back buffer, and swap exchanges the two
		/// along with the lists.
		/// </summary>
		private int firstAsk = -1;
		private int firstAskBB = -1;
		
		/// <summary>
		/// Data indices (not visual) of the rows for the three levels, -1 when a level is unset or
		/// not positive; each must move up by one whenever a row is inserted at or before it.
		/// </summary>
		private int takeProfitRow_ = -1, stopLossRow_ = -1, trailingStopRow_ = -1;
		private double takeProfitLevel_, stopLossLevel_, trailingStopLevel_;
		
		public double minPriceStep { get; private set; }
		public int numRows { get { return data.Count; } }
		public bool reverseOrder { get; set; }
		public bool needLastTradesRender { get { return false; } }
		public bool needMarketDepthProfile { get { return false; } }
		
		public Point bidRowsRange { get; private set; }
		public Point askRowsRange { get; private set; }
		
		public double takeProfitLevel {
			get { return takeProfitLevel_; }
			set {
				takeProfitLevel_ = value;
				bool added;
				int ntp = addRowForPriceLevel(value, out added);
				// A new row inserted at or before another level's stored index pushes that row up
				// one place, so the index is incremented to stay on the same price.
				if (ntp >= 0 && added) {
					if (stopLossRow_ >= 0 && ntp <= stopLossRow_) stopLossRow_++;
					if (trailingStopRow_ >= 0 && ntp <= trailingStopRow_) trailingStopRow_++;
				}
			}
		}
		public double stopLossLevel {
			get { return stopLossLevel_; }
			set {
				stopLossLevel_ = value;
				bool added;
				int nsl = addRowForPriceLevel(value, out added);
				if (nsl >= 0 && added) {
					if (takeProfitRow_ >= 0 && nsl <= takeProfitRow_) takeProfitRow_++;
					if (trailingStopRow_ >= 0 && nsl <= trailingStopRow_) trailingStopRow_++;
				}
			}
		}
		public double trailingStopLevel {
			get { return trailingStopLevel_; }
			set {
				trailingStopLevel_ = value;
				bool added;
				int ntsl = addRowForPriceLevel(value, out added);
				if (ntsl >= 0 && added) {
					if (takeProfitRow_ >= 0 && ntsl <= takeProfitRow_) takeProfitRow_++;
					if (stopLossRow_ >= 0 && ntsl <= stopLossRow_) stopLossRow_++;
				}
			}
		}
		/// <summary>
		/// Converted to visual order on each read, so they stay correct when reverseOrder changes.
		/// </summary>
		public int takeProfitRow { get { return (takeProfitRow_ < 0) ? -1 : visualIdx(takeProfitRow_); } }
		public int stopLossRow { get { return (stopLossRow_ < 0) ? -1 : visualIdx(stopLossRow_); } }
		public int trailingStopRow { get { return (trailingStopRow_ < 0) ? -1 : visualIdx(trailingStopRow_); } }
		
		public ClassicOrderbook()
		{
			data = new List<OrderbookRow>();
			backbuffer = new List<OrderbookRow>();
			Point pt = new Point(-1, -1);
			askRowsRange = bidRowsRange = pt;
		}
		
		private void swap()
		{
			var t = data;
			data = backbuffer;
			backbuffer = t;
			
			int tmp = firstAsk;
			firstAsk = firstAskBB;
			firstAskBB = tmp;			
		}
		
		public void setSecurityInfo(double min_step, double lo, double hi)
		{
			minPriceStep = min_step;
		}
		
		public void addRow(int recNo, OrderbookRowType buySell, double price, int vol)
		{
			// Warns but still appends. recNo is expected to start at 1, with clearData called
			// before each new frame, because after swap the back buffer still holds the previous
			// frame.
			if (backbuffer.Count != recNo - 1) {
				logger.Warn("Row order mismatch: recNo = {0}, buffer size = {1}", recNo, backbuffer.Count);
			}

			var row = new OrderbookRow {
				RowType = buySell,
				Price = price,
				Volume = vol
			};
			
			// The first Ask row appended marks the bid/ask boundary; later Ask rows leave it
			// unchanged.
			if (firstAskBB < 0 && buySell == OrderbookRowType.Ask) {
				firstAskBB = backbuffer.Count;
			}
			
			backbuffer.Add(row);
		}

		public void clearData()
		{
			lock (renderLock) {
				backbuffer.Clear();
				firstAskBB = -1;
			}
		}

		// sets is_new if price does not exist in data; numbering in data[], not visual idx
		private int findDataRowIndexForPrice(double price, out bool is_new)
		{
			is_new = true;
			// Linear scan that assumes ascending prices: returns the first row equal within
			// minPriceStep, else the first higher row as the insertion point. Example: prices 10,
			// 11, 13 and price 12 give 2 with is_new true; price 14 gives 3, the end.
			for (int i = 0, n = data.Count; i < n; i++) {
				if (Utils.pricesAreEqual(price, data[i].Price, minPriceStep)) {
					is_new = false;
					return i;		// exact match
				}
				if (data[i].Price > price) {
					return i;
				}
			}
			return data.Count;		// max
		}

		// maintains firstAsk, returns n [0, data), -1 for price <= 0; works only with data, visual idx are calculated on demand
		private int addRowForPriceLevel(double price, out bool is_new)
		{
			is_new = false;
			// Unset or non-positive levels get no row and -1; is_new stays false, so callers shift
			// nothing.
			if (price <= 0.0) {
				return -1;
			}

			lock (renderLock) {
				int n = findDataRowIndexForPrice(price, out is_new);
				if (is_new) {
					// gap (no row for this price), add a row
					OrderbookRow row = new OrderbookRow();
					row.Price = price;
					// Inserting below the ask boundary pushes firstAsk up and keeps the default
					// row type. At or above it, including when firstAsk is -1, the row is marked
					// Ask.
					if (n < firstAsk) {
						firstAsk++;
					} else {
						row.RowType = OrderbookRowType.Ask;
					}
					data.Insert(n, row);
				}
				return n;
			}
		}

		/// <summary>
		/// Inserts or updates the row at the order's price, setting (not adding) the regular or
		/// stop order count to order.Size and flagging linked orders. It keeps firstAsk in step
		/// like addRowForPriceLevel and runs under renderLock taken by endFrame or
		/// addOrUpdateOrderRow.
		/// </summary>
		private void addOrderToBuffer(bool stop, OrderbookOrderRow order)
		{
			bool is_new;
			int idx = findDataRowIndexForPrice(order.Price, out is_new);
			
			if (is_new) {
				OrderbookRow row = new OrderbookRow();
				row.Price = order.Price;
				if (stop) {
					row.StopOrdersCount = order.Size;
					if (order.ContainsLinked) {
						row.HasLinkedStopOrders = true;
					}
				} else {
					row.OrdersCount = order.Size;
					if (order.ContainsLinked) {
						row.HasLinkedOrders = true;
					}
				}
				if (idx < firstAsk) {
					firstAsk ++;
				} else {
					row.RowType = OrderbookRowType.Ask;
				}
				data.Insert(idx, row);
			} else {
				OrderbookRow row = data[idx];
				if (stop) {
					row.StopOrdersCount = order.Size;
					if (order.ContainsLinked) {
						row.HasLinkedStopOrders = true;
					}
				} else {
					row.OrdersCount = order.Size;
					if (order.ContainsLinked) {
						row.HasLinkedOrders = true;
					}
				}
				data[idx] = row;
			}
		}
		
		private void calcBidAskRowsRange()
		{
			var bidR = new Point(-1, -1);
			var askR = new Point(-1, -1);
			// note that this also handles cases when row counts = 0, since we start at -1
			for (int i = 0, n = data.Count; i < n; i++) {
				var currRow = data[i];
				if (currRow.RowType == OrderbookRowType.Bid && currRow.Volume > 0) {
					if (bidR.X < 0) bidR.X = i;
					bidR.Y = i;
				}
				if (currRow.RowType == OrderbookRowType.Ask && currRow.Volume > 0) {
					if (askR.X < 0) askR.X = i;
					askR.Y = i;
				}
			}
			// In highest-first display the lowest data index becomes the highest visual one, so
			// the ends are converted and swapped to keep X <= Y. Example: 10 rows with bids at
			// data 0..3 give visual 6..9.
			if (bidR.X >= 0 && !reverseOrder) {
				int tmp = bidR.X;
				bidR.X = visualIdx(bidR.Y);
				bidR.Y = visualIdx(tmp);
			}
			if (askR.X >= 0 && !reverseOrder) {
				int tmp = askR.X;
				askR.X = visualIdx(askR.Y);
				askR.Y = visualIdx(tmp);
			}
			bidRowsRange = bidR;
			askRowsRange = askR;
		}
		
		/// <summary>
		/// Maps data to visual indices and back, since the flip is its own inverse. Example: with 5
		/// rows and reverseOrder false, index 0 maps to 4.
		/// </summary>
		private int visualIdx(int idx) { return !reverseOrder ? data.Count - 1 - idx : idx; }

		/// <summary>
		/// Takes each list's own lock while copying its entries into rows; callers already hold
		/// renderLock.
		/// </summary>
		void putOrdersIntoFrontBuffer()
		{
			lock (orders)
				foreach (var order in orders) {
					addOrderToBuffer(false, order);
				}
			lock (stopOrders)
				foreach (var order in stopOrders) {
					addOrderToBuffer(true, order);
				}
		}
		
		// removes all empty rows
		void removeZeroVolLinesFromFrontBuffer()
		{
			// Runs from the end so removals don't shift rows not yet visited. Rows with zero
			// volume, such as those added only for orders or levels, are dropped. The rest keep
			// their market data but lose their order counts, so putOrdersIntoFrontBuffer can set
			// them afresh.
			for (int i = data.Count - 1; i >= 0; i--) {
				var row = data[i];
				if (row.Volume == 0) {
					data.RemoveAt(i);
					if (i < firstAsk) {
						firstAsk --;
					} else if (i == firstAsk && firstAsk >= data.Count) {
						firstAsk = -1;
					}
				} else {
					row.OrdersCount = 0;
					row.StopOrdersCount = 0;
					data[i] = row;
				}
			}
		}
		
		private void addAuxRows()
		{
			// Order rows go in first. The level indices are then reset and recomputed, and each
			// new insertion shifts the levels already placed at or after its position.
			putOrdersIntoFrontBuffer();
			takeProfitRow_ = stopLossRow_ = trailingStopRow_ = -1;
			bool newRow;
			
			takeProfitRow_ = addRowForPriceLevel(takeProfitLevel_, out newRow);
			stopLossRow_ = addRowForPriceLevel(stopLossLevel_, out newRow);
			if (newRow && stopLossRow_ >= 0 && takeProfitRow_ >= 0 && stopLossRow_ <= takeProfitRow_) {
				++ takeProfitRow_;
			}
			trailingStopRow_ = addRowForPriceLevel(trailingStopLevel_, out newRow);
			if (newRow && trailingStopRow_ >= 0) {
				if (takeProfitRow_ >= 0 && trailingStopRow_ <= takeProfitRow_) ++ takeProfitRow_;
				if (stopLossRow_ >= 0 && trailingStopRow_ <= stopLossRow_) ++ stopLossRow_;
			}
		}
		
		/// <summary>
		/// The NumMaxVolumes largest volumes of the current frame, largest first, with 0 in unused
		/// slots; largeVolIdx looks volumes up here.
		/// </summary>
		private readonly int[] maxVolumes = new int[NumMaxVolumes];
		
		private void updateMaxVol(int vol)
		{
			// Inserts vol before the first smaller entry, shifting the rest down and dropping the
			// last. Example: 9, 5, 3, 0 with vol 6 becomes 9, 6, 5, 3; an equal volume goes after
			// its twin, so 5 gives 9, 5, 5, 3.
			for (int i = 0; i < NumMaxVolumes; i++) {
				if (vol > maxVolumes[i]) {
					for (int j = NumMaxVolumes - 1; j > i; j--) {
						maxVolumes[j] = maxVolumes[j-1];
					}
					maxVolumes[i] = vol;
					break;
				}
			}
		}
		
		public void endFrame()
		{
			// The whole frame update runs under renderLock, so a reader between onBeginRender and
			// onEndRender never sees swapped-in data half processed. Max volumes are ranked from
			// market rows only, before order and level rows are inserted.
			lock (renderLock) {
				swap();

				for (int i = 0; i < NumMaxVolumes; i++) {
					maxVolumes[i] = 0;
				}
				foreach (var row in data) {
					updateMaxVol(row.Volume);
				}
				
				addAuxRows();

				calcBidAskRowsRange();
			}
		}
		
		public void reset()
		{
			// Clears both buffers, the boundaries, the level rows and both order lists; the level
			// prices themselves are kept.
			lock (renderLock) {
				backbuffer.Clear();
				data.Clear();
				firstAsk = firstAskBB = -1;
				takeProfitRow_ = stopLossRow_ = trailingStopRow_ = -1;
				clearOrders(true);
				clearOrders(false);
			}
		}

		public void clearOrders(bool stop)
		{
			var lst = stop ? stopOrders : orders;
			lock (lst) {
				lst.Clear();
			}
		}

		public void fillRow(int n, ref OrderbookRow row)
		{
			// n is a visual index; an out-of-range n yields a default row instead of throwing.
			if (n < 0 || n >= data.Count) {
				row = new OrderbookRow();
				return;
			}

			var n_vis = visualIdx(n);
			row = data [n_vis];
		}
		
		public OrderbookOrderRow getOrders(int n, bool stops)
		{
			// Returns the order entry whose price matches the row at visual index n, or null when
			// n is out of range or no entry has that price.
			if (n < 0 || n >= data.Count)
				return null;
			var n_vis = visualIdx(n);
			var lst = stops ? stopOrders : orders;
			OrderbookOrderRow orows = null;
			lock (lst) {
				orows = lst.Find(o => Utils.pricesAreEqual(o.Price, data[n_vis].Price, minPriceStep));
			}
			return orows;
		}

		/// adds new orders or removes/changes order row
		/// <returns>true if order list has changed</returns>
		public bool addOrUpdateOrderRow(OrderRecord rec, bool add, bool stop, out bool recalc_layout)
		{
			var lst = stop ? stopOrders : orders;
			bool changed = false;
			lock (lst) {
				changed = lst.addOrUpdateOrderRow(rec, add, stop);
				if (changed) {
					// Stop orders sit at their AlertPrice. recalc_layout is true when no list
					// entry remains at that price, so the order's row may leave the ladder.
					var price = stop ? rec.AlertPrice : rec.Price;
					int idx = lst.FindIndex(item => Utils.pricesAreEqual(item.Price, price, minPriceStep));
					recalc_layout = idx < 0;
				} else {
					recalc_layout = false;
				}
			}
			// Order rows are rebuilt at once: zero-volume rows and order counts are cleared, then
			// orders and levels are re-added. The list lock is released before renderLock is
			// taken.
			if (changed) {
				lock (renderLock) {
					removeZeroVolLinesFromFrontBuffer();
					addAuxRows();
				}
			}
			return changed;
		}

		public void onBeginRender()
		{
			// Must be paired with onEndRender on the same thread, since Monitor.Exit throws if the
			// calling thread does not own the lock.
			System.Threading.Monitor.Enter(renderLock);
		}

		public void onEndRender()
		{
			System.Threading.Monitor.Exit(renderLock);
		}
		
		/// <summary>
		/// With firstAsk at 0 there is no bid row; -1 means no quote on that side.
		/// </summary>
		public double bestBidValue { get { return (firstAsk >= 1) ? data[firstAsk - 1].Price : -1; } }
		public double bestAskValue { get { return (firstAsk >= 0) ? data[firstAsk].Price : -1; } }
		/// <summary>
		/// Visual row of the best ask, used for scrolling and never below 0.
		/// </summary>
		public int autoScrollPos { get { return Math.Max(visualIdx(firstAsk), 0); } }

		const int NumMaxVolumes = 4;

		public int largeVolIdx(int vol)
		{
			// Rank of vol among the frame's largest volumes, 0 for the largest, or -1 when it is
			// not among them.
			return Array.IndexOf(maxVolumes, vol);			
		}
	}
}
