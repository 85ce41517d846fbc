/*
 * Draws the tick chart beside the order book. Each trade becomes a dot on the row of its price,
 * with the newest trade at the right. The chart can also show a volume histogram of the book,
 * lines for own orders, take-profit, stop-loss and trailing-stop levels, and a dashed position
 * line. Row geometry comes from onLayoutUpdate and prices from source. setTradesSource subscribes
 * to the trade list, whose row events only set a volatile flag. The 100 ms timer turns that flag
 * into Invalidate on the UI thread. Nothing is drawn until settings, source and a layout with a
 * positive first price are all present.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SysaNo
{
    /// <summary>
    /// Тиковый график рядом со стаканом. Строки цен совпадают со строками стакана
    /// (OrderbookControl.onLayoutUpdate), по горизонтали идут сделки, последняя справа.
    /// Рассчитан на непрерывный стакан, где строка соответствует шагу цены.
    /// </summary>
    class TickChart : Control
    {
        /** Стакан, к строкам которого привязан график. */
        public IOrderbook source;
        /** Средняя цена позиции: больше 0 - лонг, меньше 0 - шорт (как OrderbookControl.avgPosPrice). */
        public double avgPosPrice;
        /// <summary>
        /// Drawn only when it is not zero; the label shows it with its sign as given.
        /// </summary>
        public int posQuantity;

        /// <summary>
        /// Replaced together with sizeCalc in setTradesSource. Readers copy both into locals before
        /// use, so a swap in between does not change them mid-call.
        /// </summary>
        private AllTradesList trades;
        private TickChartSizeCalc sizeCalc;
        /// <summary>
        /// itemHeight starts at 1 and is clamped to at least 1, because drawOrderbookVolume divides
        /// by it.
        /// </summary>
        private int yOffs, itemHeight = 1;
        /// <summary>
        /// Stays -1 until the first onLayoutUpdate, and OnPaint draws nothing while it is not
        /// positive.
        /// </summary>
        private double firstPrice = -1;
        private bool reverseOrder;
        /// <summary>
        /// Volatile because trade events set it and the timer reads and clears it.
        /// </summary>
        private volatile bool flagInvalidate;
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread, so any number of flagged updates in 100 ms
        /// coalesce into one repaint.
        /// </summary>
        private readonly Timer refreshTimer = new Timer { Interval = 100, Enabled = true };
        /// <summary>
        /// Reused buffer for getActiveOrderPrices, so painting does not allocate a new list each
        /// time.
        /// </summary>
        private readonly List<double> prices = new List<double>();

        private Brush brushBid, brushAsk, brushTrade, brushText;
        private Pen penOrders, penStopOrders, penTakeProfit, penStopLoss, penTrailing, penPosition;

        public TickChart()
        {
            // Every paint clears the whole control first, so double buffering keeps redraws from
            // flickering.
            DoubleBuffered = true;
            refreshTimer.Tick += (s, e) =>
            {
                if (flagInvalidate)
                {
                    flagInvalidate = false;
                    Invalidate();
                }
            };
            // If Config.instance is still null, the brushes stay null and OnPaint only clears the
            // background.
            onSettingsChanged();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                refreshTimer.Dispose();
            base.Dispose(disposing);
        }

        public void onSettingsChanged()
        {
            if (Config.instance == null)
                return;
            var cfg = Config.instance.globalOrderbookSettings;
            BackColor = cfg.bgColor;
            Font = cfg.font;
            brushBid = new SolidBrush(cfg.textColorBid);
            brushAsk = new SolidBrush(cfg.textColorAsk);
            brushTrade = new SolidBrush(cfg.lastTradesColor);
            brushText = new SolidBrush(cfg.textColorDefault);
            penOrders = new Pen(cfg.chartOrdersColor);
            penStopOrders = new Pen(cfg.chartStopOrdersColor);
            penTakeProfit = new Pen(cfg.takeProfit);
            penStopLoss = new Pen(cfg.stopLoss);
            penTrailing = new Pen(cfg.trailingStop);
            penPosition = new Pen(cfg.textColorDefault) { DashStyle = DashStyle.Dash };
            Invalidate();
        }

        public void setTradesSource(AllTradesList list)
        {
            // The old list is unsubscribed first, so it stops requesting repaints; passing null
            // detaches the chart completely.
            if (trades != null)
                trades.onRowAdded -= trades_onRowAdded;
            trades = list;
            sizeCalc = list != null ? new TickChartSizeCalc(list) : null;
            if (trades != null)
                trades.onRowAdded += trades_onRowAdded;
            Invalidate();
        }

        /// <summary>
        /// Runs on whichever thread adds the trade, so it only updates the size calculator and sets
        /// the flag; the timer does the actual invalidation.
        /// </summary>
        private void trades_onRowAdded(AllTradesRecord rec, bool synchronized)
        {
            // Local copy, so a concurrent setTradesSource(null) cannot null the field between the
            // check and the call.
            var calc = sizeCalc;
            if (calc != null)
                calc.Recalc(rec.Quantity);
            flagInvalidate = true;
        }

        /** Запросить перерисовку из любого потока. */
        public void onDataUpdated()
        {
            flagInvalidate = true;
        }

        /** Подписчик OrderbookControl.onLayoutUpdate. */
        public void onLayoutUpdate(int y_offs, int item_height, double first_price, bool reverse_order)
        {
            yOffs = y_offs;
            // Clamped because this value is used as a divisor when the visible rows are counted.
            itemHeight = Math.Max(item_height, 1);
            firstPrice = first_price;
            reverseOrder = reverse_order;
            Invalidate();
        }

        /** Координата Y середины строки стакана с данной ценой. */
        private int yForPrice(double price)
        {
            // Row i of the book has price firstPrice - i * step (plus in reverse order) and its
            // top at i * itemHeight - yOffs in this control.
            int row = (int)Math.Round((firstPrice - price) / source.minPriceStep, MidpointRounding.AwayFromZero);
            // In reverse order prices grow downward, so the row distance counts the other way.
            if (reverseOrder)
                row = -row;
            // Example: firstPrice 100, step 0.5, price 99, itemHeight 16, yOffs 8 gives row 2 and
            // y = 32 - 8 + 8 = 32, the middle of that row.
            return row * itemHeight - yOffs + itemHeight / 2;
        }

        private void drawLevel(Graphics gfx, Pen pen, double price, string label)
        {
            // A price that is zero or negative means the level is not set, so no line is drawn.
            if (price <= 0)
                return;
            int y = yForPrice(price);
            gfx.DrawLine(pen, 0, y, ClientSize.Width, y);
            if (label != null)
                gfx.DrawString(label, Font, brushText, 2, y - Font.Height);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics gfx = e.Graphics;
            gfx.Clear(BackColor);
            // A non-null brushBid means onSettingsChanged ran while Config.instance existed, so
            // the Config.instance access below relies on this check.
            if (source == null || brushBid == null || firstPrice <= 0 || source.minPriceStep <= 0)
                return;

            var app = Config.instance.appearance;
            if (app.showOrderbookVolumeOnChart)
                drawOrderbookVolume(gfx);

            var cob = source as ContinuousOrderbook;
            // Only ContinuousOrderbook provides own order prices. False asks for plain orders and
            // true for stop orders, each drawn with its own pen.
            if (app.showOwnOrdersOnChart && cob != null)
            {
                cob.getActiveOrderPrices(false, prices);
                foreach (double p in prices)
                    drawLevel(gfx, penOrders, p, null);
                cob.getActiveOrderPrices(true, prices);
                foreach (double p in prices)
                    drawLevel(gfx, penStopOrders, p, null);
            }

            if (app.showAutomaticsStateOnChart)
            {
                drawLevel(gfx, penTakeProfit, source.takeProfitLevel, "Take profit");
                drawLevel(gfx, penStopLoss, source.stopLossLevel, "Stop-loss");
                drawLevel(gfx, penTrailing, source.trailingStopLevel, "Trailing stop");
            }

            if (app.showHoldingInfoOnChart && posQuantity != 0)
                drawLevel(gfx, penPosition, Math.Abs(avgPosPrice), string.Format("Позиция: {0}", posQuantity));

            drawTrades(gfx, app.tickChartSizeForVol);
        }

        /** Гистограмма объёмов заявок стакана у правого края. */
        private void drawOrderbookVolume(Graphics gfx)
        {
            var row = new OrderbookRow();
            // Bars are right-aligned and at most a quarter of the width long.
            int maxWidth = ClientSize.Width / 4;
            // fillRow calls are bracketed by onBeginRender and onEndRender; the finally block ends
            // the render even if a fill throws.
            source.onBeginRender();
            try
            {
                // Visible rows only, with 2 extra for rows cut at the edges. Example: yOffs 40,
                // itemHeight 16, height 100 gives first 2 and last min(numRows, 10).
                int first = Math.Max(0, yOffs / itemHeight), last = Math.Min(source.numRows, first + ClientSize.Height / itemHeight + 2);
                // Starting at 1 keeps the division below from being by zero when every row is
                // empty.
                int maxVol = 1;
                for (int i = first; i < last; i++)
                {
                    source.fillRow(i, ref row);
                    maxVol = Math.Max(maxVol, row.Volume);
                }
                for (int i = first; i < last; i++)
                {
                    source.fillRow(i, ref row);
                    if (row.Volume <= 0 || row.RowType == OrderbookRowType.Spread)
                        continue;
                    // Integer math, multiplying before dividing: maxWidth 50, volume 30, maxVol
                    // 120 gives 12 px.
                    int w = maxWidth * row.Volume / maxVol;
                    gfx.FillRectangle(row.RowType == OrderbookRowType.Bid ? brushBid : brushAsk,
                        ClientSize.Width - w, i * itemHeight - yOffs + 1, w, itemHeight - 2);
                }
            }
            finally
            {
                source.onEndRender();
            }
        }

        /** Сделки точками, размер точки по объёму относительно среднего. */
        private void drawTrades(Graphics gfx, bool sizeForVol)
        {
            var list = trades;
            var calc = sizeCalc;
            if (list == null || calc == null)
                return;

            // Horizontal step per trade, at least 4 px.
            int dx = Math.Max(4, itemHeight / 2);
            float baseVol = calc.baseVol;
            gfx.SmoothingMode = SmoothingMode.AntiAlias;
            // The read lock keeps writers from changing the list while it is indexed.
            list.Rwlocker.EnterReadLock();
            try
            {
                int x = ClientSize.Width - dx;
                // Walks from the newest trade leftward until it reaches the left edge or the start
                // of the list.
                for (int i = list.Count - 1; i >= 0 && x > 0; i--, x -= dx)
                {
                    AllTradesRecord rec = list[i];
                    // Radius grows with the square root of the quantity, so dot area follows
                    // volume, clamped between 1.5 and itemHeight. With itemHeight 16: quantity
                    // equal to baseVol gives 4, and four times baseVol gives 8.
                    float r = sizeForVol
                        ? Math.Min(itemHeight, Math.Max(1.5f, itemHeight / 4f * (float)Math.Sqrt(rec.Quantity / baseVol)))
                        : 2.5f;
                    // Buy trades use the bid brush, sell trades the ask brush, and trades with
                    // neither flag the trade color.
                    Brush brush = (rec.RowState & AllTradesRecord.TradeDirBuy) != 0 ? brushBid
                        : (rec.RowState & AllTradesRecord.TradeDirSell) != 0 ? brushAsk : brushTrade;
                    int y = yForPrice(rec.Price);
                    gfx.FillEllipse(brush, x - r, y - r, 2 * r, 2 * r);
                }
            }
            finally
            {
                list.Rwlocker.ExitReadLock();
            }
        }
    }
}
