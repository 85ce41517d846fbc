/*
 * Draws a scrollable price ladder for an IOrderbook source and turns mouse clicks on it into order
 * actions passed to IOrderbookOrderExecCb. All methods share one row geometry: source row i
 * occupies pixels (i+1)*itemHeight to (i+2)*itemHeight minus the scroll bar value, and the first
 * itemHeight pixels are the fixed header band. recalcLayout turns the column width coefficients
 * into pixel bounds and a visible row window, which painting and hit-testing then read; it is
 * rerun after data, size, scroll or settings changes. Painting reads rows only between
 * source.onBeginRender and onEndRender, drawing backgrounds, grid, buttons and trade marks before
 * the row text. Trade and volume notifications only set a flag that a 50 ms timer turns into a
 * repaint, and onDataUpdated moves itself onto the UI thread before rebuilding the layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;

namespace SysaNo
{
    /** Элемент отображения стакана цен. */
    partial class OrderbookControl : UserControl
    {
        /// <summary>
        /// Shared by row text and the S/B button labels: text is centred both ways in its cell and
        /// cut with an ellipsis when the column is too narrow.
        /// </summary>
        private static readonly StringFormat fmtOrderbookRowItem = new StringFormat
        {
            LineAlignment = StringAlignment.Center,
            Alignment = StringAlignment.Center,
            Trimming = StringTrimming.EllipsisCharacter
        };
        /// <summary>
        /// Used only to trace right-click order drops.
        /// </summary>
        private static readonly NLog.Logger logger = NLog.LogManager.GetLogger("OrderbookControl");

        /** Представленные в данный момент заявки стакана. */
        public IOrderbook source = null;
        /** Макет стакана. */
        public readonly OrderbookLayout layout = new OrderbookLayout();
        /** Формат вывода цен. */
        public string priceFormat = "N0";
        /** Шрифт для текста ячеек таблицы. */
        private Font font = (Font)SystemFonts.MenuFont.Clone();
        /** Перо для обводки ячейки */
        private Pen penGrid = SystemPens.InactiveBorder;
        /** Перо для обводки ячеек между заявками разных типов. */
        private Pen penGridMajor = new Pen(SystemColors.InactiveBorder, 3);
        /** Формат вывода заголовков. */
        private static readonly StringFormat headerStringFmt = new StringFormat
        {
            Alignment = StringAlignment.Center,
            LineAlignment = StringAlignment.Center,
            Trimming = StringTrimming.EllipsisCharacter
        };

        /** Кисть для отрисовки клетки под курсором. */
        private Brush brushCellCursor = Brushes.DimGray;
        /** Кисть для подложки под кпопку покупкам */
        private Brush brushButtonBuy = Brushes.DarkGreen;
        /** Кисть для подложки под кнопку продажи */
        private Brush brushButtonSell = Brushes.DarkRed;
        /** Кисть для фона строки спреда. */
        private Brush brushSpreadBg = Brushes.DarkGray;
        /** Кисть для текста в строках с заявками на покупку. */
        private Brush brushBidText = Brushes.DarkGreen;
        /** Кисть для текста в строках заявок на продажу. */
        private Brush brushAskText = Brushes.DarkRed;
        /** Кисти для текста в строках заявок на покупку с крупным объемом. */
        private Brush[] brushesLargeBids = new Brush[] { Brushes.DarkGreen, Brushes.DarkGreen, Brushes.DarkGreen, Brushes.DarkGreen };
        /** Кисти для текста в строках заявок на продажу с крупным объемом. */
        private Brush[] brushesLargeAsks = new Brush[] { Brushes.DarkRed, Brushes.DarkRed, Brushes.DarkRed, Brushes.DarkRed };
        /** Кисть для текста в строке со спредом. */
        private Brush brushSpreadText = Brushes.DimGray;
        /** Кисть для строк с другим текстом. */
        private Brush brushDefText = Brushes.Black;
        /** Кисть для отображения глубины рынка. */
        private Brush brushDepth = Brushes.Goldenrod;
        /** Кисть для отрисовки последних сделок. */
        private Brush brushLastTrades = Brushes.Blue;
        /** Кисть для фона всего элемента управления. */
        private Brush brushBg = SystemBrushes.Window;
        /** Кисть для отрисовки фона строк, в которых позиция прибыльна. */
        private Brush brushPosProfitable = new SolidBrush(Color.FromArgb(80, 160, 100));
        /** Кисть для отрисовки фона строк, в которых позиция убыточна. */
        private Brush brushPosLosing = new SolidBrush(Color.FromArgb(160, 100, 100));
        /** Перо для обводки уровня тейк-профита. */
        private Pen penTakeProfitLevel = new Pen(Color.Green, 3);
        /** Перо для обводки уровня стоп-лосса. */
        private Pen penStopLossLevel = new Pen(Color.Red, 3);
        /** Перо для обводки уровня трейлинг-стопа. */
        private Pen penTrailingLevel = new Pen(Color.Violet, 3);
        /** Кисть для отображения заполнения до тейк-профита. */
        private Brush brushTakeProfit = new SolidBrush(Color.Green);
        /** Кисть для отображения заполнения до стоп-лосса. */
        private Brush brushStopLoss = new SolidBrush(Color.Red);
        /** Кисть для отображения заполнения до трейлинг-стопа. */
        private Brush brushTrailingStop = new SolidBrush(Color.Violet);

        /** Процент приближения до тейк-профита для отображения. 
          * Если 0, то это значит, что тейк-профит включён, но не произошло движение в сторону данной позиции. */
        public double takeProfitProgress = 0;
        /** Процент приближения до стоп-лосса для отображения. 
          * Если 0, то это значит, что стоп-лосс включён, но не произошло движение в сторону данной позиции. */
        public double stopLossProgress = 0;
        /** Процент приближения до трейлинг-стопа для отображения. 
          * Если 0, то это значит, что трейлинг-стоп включён, но не произошло движение в сторону данной позиции */
        public double trailingProgress = 0;
        /** Цена, по которой куплен текущий объём */
        public double avgPosPrice = 0.0;

        /** Координаты последнего нажатия кнопки мыши. 
         * X = -1, Y = -1, если предыдущая кнопка уже отпущена. */
        private Point mouseButtonPressPos = new Point(-1, -1);
        /** true, если кнопка мыши нажата и ещё не отпущена. */
        private bool isButtonPressed => mouseButtonPressPos.X >= 0 && mouseButtonPressPos.Y >= 0;
        /** Позиция курсора, в ячейках стакана. */
        private Point cellCursor = new Point(-1, -1);
        /** Высота одной строки котировок. */
        private int itemHeight = 1;
        /** Обработчик действий с заявками из стакана. */
        public IOrderbookOrderExecCb orderExecCb;
        /** Отступ по вертикали. */
        private int yOffs { get { return scrollBar == null ? 0 : scrollBar.Value; } }
        /** Таймер регулярного обновления содержимого окна. */
        private Timer refreshTimer;
        /** Флаг, устанавливаемый в таймере, если необходимо перерисовать данный элемент. */
        private bool flagInvalidate = false;
        /** Список всех сделок. */
        private AllTradesList allTrades;

        /** Скроллбар для элемента. */
        private VScrollBarDOM scrollBar;
        /// <summary>Двойная колонка объёмов - колонки бид и аск</summary>
        public bool twoVolumeColumns;
        /// <summary>Продвигать положение стакана цен к лучшим заявкам</summary>
        public bool centerBestOrders;

        /** Отступ между элементами в окне заказа */
        private const int itemMargin = 1;
        /** Ширина "жирного" разделительного элемента стакана */
        private const int majorGridThickness = 3;
        /// <summary>
        /// Columns over which drawButton may draw a button; hovering any other column draws
        /// nothing. The price column gets a fill and label only while Shift is held.
        /// </summary>
        private static readonly OrderbookColumnType[] colTypesForButton = new OrderbookColumnType[]
        {
            OrderbookColumnType.Price,
            OrderbookColumnType.Orders,
            OrderbookColumnType.StopOrders
        };

        /// <summary>
        /// As passed by recalcLayout: y_offs is the scroll value less one row height, first_price
        /// is the price of source row 0 or -1 when there is no source or no rows, and reverse_order
        /// mirrors source.reverseOrder.
        /// </summary>
        public delegate void LayoutUpdateDelegate(int y_offs, int item_height, double first_price, bool reverse_order);
        /** Вызывается при обновлении макета стакана.
          * @param y_offs Новое значение вертикального сдвига по y_offs.
          * @param first_price Цена первой строки в стакане. */
        public event LayoutUpdateDelegate onLayoutUpdate;

        /** Объект профиля объемов, для рисования рыночного профиля */
        public VolumeProfile volProfile;

        /// <summary>Столбец, ширина которого может быть изменена в данный момент</summary>
        private OrderbookColumn resizingCol = null;

        /// <summary>
        /// Must run before onSettingsChanged or updateScrollBar, which use scrollBar without a null
        /// check. Until then yOffs reads as 0 and setupScrollRange does nothing.
        /// </summary>
        public void assignScrollBar(VScrollBarDOM sb)
        {
            scrollBar = sb;
            // Any change of the scroll position, including those made by autoScrollToCenter,
            // reruns the layout and repaints.
            scrollBar.ValueChanged += new System.EventHandler(this.scrollBar_ValueChanged);
            setupScrollRange();
        }

        public OrderbookControl()
        {
            InitializeComponent();

            // Computed from the default menu font. initPaintObjects replaces both the font and
            // this height on Load when Config.instance exists.
            itemHeight = calcItemHeight();

            
        }

        private int calcItemHeight()
        {
            // Font line height truncated to whole pixels plus one itemMargin above and below, e.g.
            // a 13.8-pixel font gives 13 + 2 = 15. Every row, header and hit-test coordinate is a
            // multiple of this value.
            return (int)font.GetHeight() + 2*itemMargin;
        }

        /** Инициализация кистей для отображения. */
        private void initPaintObjects()
        {
            // Without a loaded configuration, the defaults from the field initialisers stay in
            // use.
            if(Config.instance != null)
            {
                var cfg = Config.instance.globalOrderbookSettings;
                font = (Font)cfg.font.Clone();
                // The height must follow the font, since all geometry derives from it;
                // onSettingsChanged rebuilds the scroll range and layout right after this call.
                itemHeight = calcItemHeight();

                brushBidText = new SolidBrush(cfg.textColorBid);
                brushAskText = new SolidBrush(cfg.textColorAsk);
                brushSpreadText = new SolidBrush(cfg.textColorSpread);
                brushDefText = new SolidBrush(cfg.textColorDefault);
                penGrid = new Pen(cfg.gridColor);
                penGridMajor = new Pen(cfg.gridColor, majorGridThickness);
                brushDepth = new SolidBrush(cfg.depthColor);
                brushLastTrades = new SolidBrush(cfg.lastTradesColor);
                            
                // coeff takes 0, 0.125, 0.25 and 0.375 for i = 0..3. Each large-bid brush colour
                // comes from Utils.lerphsv over the large-bid and ordinary bid colours with that
                // coefficient. rowFontBrush picks an entry by the index that source.largeVolIdx
                // returns.
                for (int i = 0; i < 4; i++)
                {
                    double coeff = i / 4.0 * 0.5;
                    Color clr = Utils.lerphsv(cfg.textColorLargeBid, cfg.textColorBid, coeff);
                    brushesLargeBids[i] = new SolidBrush(clr);
                }

                // Same scheme for asks, between the large-ask and ordinary ask colours.
                for (int i = 0; i < 4; i++)
                {
                    double coeff = i / 4.0 * 0.5;
                    Color clr = Utils.lerphsv(cfg.textColorLargeAsk, cfg.textColorAsk, coeff);
                    brushesLargeAsks[i] = new SolidBrush(clr);
                }                    

                // brushBg reuses this colour to fill the header cells.
                BackColor = cfg.bgColor;
                brushBg = new SolidBrush(BackColor);

                // The cursor, button and spread backgrounds are derived from the background colour
                // rather than configured, so changing bgColor moves them all. The buy and sell
                // buttons are tinted from the cursor colour.
                var cursorColor = Utils.shiftBrightness(BackColor, 0.05);
                brushCellCursor = new SolidBrush(cursorColor);
                brushButtonBuy = new SolidBrush(Utils.colorize(cursorColor, Color.FromArgb(0, 255, 0), 0.2));
                brushButtonSell = new SolidBrush(Utils.colorize(cursorColor, Color.FromArgb(255, 0, 0), 0.2));
                brushSpreadBg = new SolidBrush(Utils.shiftBrightness(BackColor, 0.025));
                            
                penTakeProfitLevel = new Pen(cfg.takeProfit, majorGridThickness);
                penStopLossLevel = new Pen(cfg.stopLoss, majorGridThickness);
                penTrailingLevel = new Pen(cfg.trailingStop, majorGridThickness);
                brushTakeProfit = new SolidBrush(cfg.takeProfit);
                brushStopLoss = new SolidBrush(cfg.stopLoss);
                brushTrailingStop = new SolidBrush(cfg.trailingStop);

                brushPosProfitable = new SolidBrush(cfg.posStatusPriceBgProfit);
                brushPosLosing = new SolidBrush(cfg.posStatusPriceBgLoss);
            }                
        }

        private void OrderbookControl_Load(object sender, EventArgs e)
        {
            // Paint objects are built here, not in the constructor, so they use the configuration
            // present when the control is first shown.
            initPaintObjects();

            // The timer repaints only when flagInvalidate has been set since the last tick.
            refreshTimer = new Timer { Interval = 50, Enabled = true };
            refreshTimer.Tick += refreshTimer_Tick;
        }

        /** Перерисовка элемента по таймеру, если она была запрошена. */
        private void refreshTimer_Tick(object sender, EventArgs e)
        {
            if(flagInvalidate)
            {
                // The flag is reset before Invalidate, so notifications that arrive later set it
                // again and are picked up on the next tick. Many notifications within one 50 ms
                // interval cause a single repaint.
                flagInvalidate = false;
                Invalidate();
            }
        }

        /** Применение каких-либо изменений, влияющих на отображение стакана. */
        public void onSettingsChanged()
        {
            // Fonts and itemHeight are refreshed first because the scroll range and layout
            // computed next are multiples of itemHeight.
            initPaintObjects();
            scrollBar.initPaintObjects();
            setupScrollRange();

            recalcLayout();
            Invalidate();
        }

        /** Отрисовка сетки стакана. */
        private void drawGrid(Graphics gfx)
        {
            var client = ClientSize;

            // Вертикальные линии
            for(int i=0, max=layout.Columns.Count-1; i < max; i++)
            {                
                // The loop bound excludes the last column, whose right edge is the control edge. A
                // line is drawn at x1 of every other visible column, in the one-pixel gap that
                // recalcLayout leaves there.
                var col = layout.Columns[i];
                if(!col.isVisible)
                    continue;

                gfx.DrawLine(penGrid, col.x1, 0, col.x1, client.Height);
            }

            // Горизонтальные линии
            var row = new OrderbookRow();
            var nextRow = new OrderbookRow();
            // Horizontal lines run from FirstVisible through FirstVisible+NumVisible inclusive,
            // one more than the visible count, so a partly shown bottom row still gets its lower
            // edge.
            int numRows = source == null ? 0 : source.numRows;
            
            for(int i=layout.FirstVisible; i <= layout.FirstVisible+layout.NumVisible; i++)
            {
                // judgmentDay is true when row i and the row below differ in RowType, e.g. the
                // last ask and the spread row, and that boundary gets the thicker pen. The last
                // source row and positions past the end always get the thin pen.
                bool judgmentDay = false;
                if(source != null && i < (numRows-1))
                {
                    source.fillRow(i, ref row);
                    source.fillRow(i+1, ref nextRow);

                    judgmentDay = row.RowType != nextRow.RowType;
                }

                // Lower edge of row i; rows start at (i+1)*itemHeight because of the header band.
                var y = (i+2) * itemHeight - yOffs;
                gfx.DrawLine(judgmentDay ? penGridMajor : penGrid, 0, y, ClientSize.Width, y);
            }
        }

        /** Отрисовка плашки под строкой спреда. */
        private void drawSpreadBg(Graphics gfx)
        {
            if (source==null)
                return;

            var row = new OrderbookRow();
            
            int numRows = source.numRows;
            // The range is clamped to existing rows, so a negative FirstVisible or a window
            // running past numRows reads no missing row.
            int iFirst = Math.Max(layout.FirstVisible, 0);
            int iLast = Math.Min(layout.FirstVisible+layout.NumVisible, numRows);
            for(int i=iFirst; i < iLast; i++)
            {
                source.fillRow(i, ref row);
                if(row.RowType == OrderbookRowType.Spread)
                {
                    // Same +1 header offset as rectForRow; each spread row gets a full-width band.
                    var y = (i+1)*itemHeight - yOffs;
                    gfx.FillRectangle(brushSpreadBg, 0, y, ClientSize.Width, itemHeight);
                }                                
            }
        }

        /** Отрисовка фона строк стакана, в которых позиция будет прибыльна. */
        private void drawPositionProfitability(Graphics gfx)
        {
            // avgPosPrice carries both price and direction: positive for a long position, negative
            // for a short one whose price is the absolute value. 0 means no position, and nothing
            // is drawn.
            if(avgPosPrice == 0 || source == null)
                return;

            var priceColumn = layout[OrderbookColumnType.Price];
            // Skipped when the price column has no width, as recalcLayout leaves a hidden column.
            if(priceColumn.w < 1)
                return;

            double priceEps = source.minPriceStep;
            var row = new OrderbookRow();
            int numRows = source.numRows;
            
            double bestAsk = source.bestAskValue, bestBid = source.bestBidValue;

            // A long position is measured against the best bid and a short one against the best
            // ask; without that quote there is no current price to compare with.
            if ((avgPosPrice > 0 && bestBid <= 0) || avgPosPrice < 0 && bestAsk <= 0)
                return;

            double positionAbsPrice = Math.Abs(avgPosPrice);
            Brush brushForBg = null;
            int iFirst = Math.Max(layout.FirstVisible, 0);
            int iLast = Math.Min(layout.FirstVisible+layout.NumVisible, numRows);
            for(int i=iFirst; i < iLast; i++)
            {
                source.fillRow(i, ref row);

                bool profitable = false;
                if(avgPosPrice > 0) // Позиция в лонге, значит текущая цена bestBid
                {
                    // Long example: avg 100 and bestBid 103 mark prices above 100 up to 103 in the
                    // profit colour; bestBid 98 marks 98 up to below 100 in the loss colour. Here
                    // 'profitable' only means the row lies between the entry and the current
                    // price; brushForBg picks the colour. Price comparisons use minPriceStep as
                    // tolerance.
                    if(bestBid > avgPosPrice)
                    {
                        profitable = (Utils.comparePrices(bestBid, row.Price, priceEps) >= 0) && (row.Price > avgPosPrice);
                        brushForBg = brushPosProfitable;
                    }
                    else
                    {
                        profitable = (Utils.comparePrices(bestBid, row.Price, priceEps) <= 0) && (row.Price < avgPosPrice);
                        brushForBg = brushPosLosing;
                    }
                }
                else
                {
                    // A short mirrors this against the best ask. Avg 100 (stored as -100) with
                    // bestAsk 97 marks 97 up to below 100 as profit; bestAsk 102 marks rows above
                    // 100 up to 102 as loss.
                    if(bestAsk < positionAbsPrice) // Позиция в шорте
                    {
                        profitable = (Utils.comparePrices(bestAsk, row.Price, priceEps) <= 0) && (row.Price < positionAbsPrice);
                        brushForBg = brushPosProfitable;
                    }
                    else
                    {
                        profitable = (Utils.comparePrices(bestAsk, row.Price, priceEps) >= 0) && (row.Price > positionAbsPrice);
                        brushForBg = brushPosLosing;
                    }
                }

                if(profitable)
                {
                    // Only the price cell of the row is filled.
                    var rc = rectForRow(i);
                    rc.X = priceColumn.x0;
                    rc.Width = priceColumn.w;
                    gfx.FillRectangle(brushForBg, rc);
                }
            }
        }

        /** Вернуть колонку строки для координаты */
        private static int columnPartForXCoord(OrderbookColumn col, int x)
        {
            // Returns 1 for the right half of the column and 0 for the left, e.g. x0 = 86 and w =
            // 51 split at 111. In the spread row, 0 is the sell half and 1 the buy half.
            if(x >= col.x0 + col.w/2)
                return 1;
            return 0;
        }

        /** Отрисовка ячейки, над которой находится курсор мыши. */
        private void drawCellCursor(Graphics gfx)
        {        
            // cellCursor.Y counts rows from the header (0), so values of 0 or below mean the
            // header or no cursor; MouseLeave sets -1 to hide the highlight.
            if (cellCursor.Y <= 0) 
                return;

            // Equals the top of rectForRow(cellCursor.Y - 1).
            var y = cellCursor.Y * itemHeight - yOffs;
            gfx.FillRectangle(brushCellCursor, 0, y, ClientSize.Width, itemHeight);
        }

        /** Рисует кнопки покупки/продажи. */
        private void drawButton(Graphics gfx)
        {
            // cellCursor.Y is the source row + 1, so the valid values are 1..numRows.
            if (source == null || cellCursor.Y < 1 || cellCursor.Y > source.numRows)
                return;

            // The column under the cursor X is found by its contains test; invisible columns get
            // no button.
            var col = layout.Columns.Find(c => c.contains(cellCursor.X));
            if (col == null || !col.isVisible)
                return;

            // Кнопки не нарисуем, если текущая колонка не может содержать кнопки:
            if (Array.IndexOf(colTypesForButton, col.colType) < 0)
                return;

            var row = new OrderbookRow();
            int rowIdx = cellCursor.Y - 1;
            source.fillRow(rowIdx, ref row);
            var y = cellCursor.Y*itemHeight - yOffs;

            // In the spread row, the Orders cell splits into a sell half on the left and a buy
            // half on the right, matching the half test in MouseDown. Other columns show nothing
            // in that row.
            if (row.RowType == OrderbookRowType.Spread)
            {
                if (col.colType == OrderbookColumnType.Orders)
                {
                    int cellWidth = col.w / 2;
                    // The press position decides which half looks sunken. With no button held X is
                    // -1 and part is 0, but isButtonPressed is then false, so both halves look
                    // raised.
                    int part = columnPartForXCoord(col, mouseButtonPressPos.X);
                    var rc = new Rectangle(col.x0, y + 1, cellWidth, itemHeight - 1);
                    gfx.FillRectangle(brushButtonSell, rc);
                    ControlPaint.DrawBorder3D(gfx, rc, isButtonPressed && part == 0 ? Border3DStyle.SunkenOuter : Border3DStyle.RaisedOuter);
                    // Letters are drawn only where there is no order count, so they don't clash
                    // with the count that drawRows draws later.
                    if (row.OrdersCount == 0)
                        gfx.DrawString("S", font, brushAskText, rc, fmtOrderbookRowItem);
                    
                    rc.X += cellWidth;
                    gfx.FillRectangle(brushButtonBuy, rc);
                    ControlPaint.DrawBorder3D(gfx, rc, isButtonPressed && part == 1 ? Border3DStyle.SunkenOuter : Border3DStyle.RaisedOuter);
                    if (row.OrdersCount == 0)
                        gfx.DrawString("B", font, brushBidText, rc, fmtOrderbookRowItem);
                }
                return;
            }


            Brush btnBg = null;
            string btnStr = null;

            if (col.colType == OrderbookColumnType.Orders || col.colType == OrderbookColumnType.StopOrders)
            {
                // Orders column: bid row gives B and ask row gives S. StopOrders column is the
                // reverse: bid row gives S and ask row gives B.
                bool btnBCond = (row.RowType == OrderbookRowType.Bid) == (col.colType == OrderbookColumnType.Orders);
                btnBg = btnBCond ? brushButtonBuy : brushButtonSell;
                btnStr = btnBCond ? "B" : "S";
            }
            else if (Utils.isKeyDown(Keys.ShiftKey) && col.colType == OrderbookColumnType.Price)
            {
                // With Shift held over the price column, the opposite side is offered: bid rows S,
                // ask rows B. Without Shift, the price column gets only the border below, with no
                // fill or label.
                btnBg = row.RowType == OrderbookRowType.Bid ? brushButtonSell : brushButtonBuy;
                btnStr = row.RowType == OrderbookRowType.Bid ? "S" : "B";
            }
            
            var bounds = new Rectangle(col.x0, y + 1, col.w, itemHeight - 1);
            if (btnBg != null)
                gfx.FillRectangle(btnBg, bounds);
            // isButtonPressed is cleared by any mouse move, so the sunken look lasts only while
            // the mouse stays still after a press.
            ControlPaint.DrawBorder3D(gfx, bounds, isButtonPressed ? Border3DStyle.SunkenOuter : Border3DStyle.RaisedOuter);
            if (!string.IsNullOrEmpty(btnStr))
            {
                // The letter shows only when the hovered cell has no count of its own kind to
                // display.
                if(col.colType == OrderbookColumnType.Orders && row.OrdersCount == 0 ||
                   (col.colType == OrderbookColumnType.StopOrders && row.StopOrdersCount == 0))
                    gfx.DrawString(btnStr, font, btnStr == "B" ? brushBidText : brushAskText, bounds, fmtOrderbookRowItem);
            }
        }

        /** Рисует синюю рамку по краю элемента, чтобы видеть область видимости. */
        private void drawDebugBorder(Graphics gfx)
        {
            // Insets the client rectangle by 3 pixels on each side (width and height shrink by 6),
            // so the whole outline falls inside the visible area.
            Rectangle client = ClientRectangle;
            client.Width -= 6;
            client.Height -= 6;
            client.X += 3;
            client.Y += 3;
            gfx.DrawRectangle(Pens.Blue, client);
        }

        /** Вернуть кисты для текста в зависимости от типа строки и объёма. */
        private Brush rowFontBrush(OrderbookRowType rowType, int vol)
        {
            // Bid and ask rows with positive volume ask the source for a large-volume index. A
            // negative index keeps the ordinary side colour; otherwise the index selects one of
            // the four brushes built in initPaintObjects. Zero volume never queries the source.
            switch (rowType)
            {
                case OrderbookRowType.Bid:
                {
                    int idxLargeVol = vol > 0 ? source.largeVolIdx(vol) : -1;
                    if (idxLargeVol < 0)
                        return brushBidText;
                    return brushesLargeBids[idxLargeVol];
                }                        
                case OrderbookRowType.Ask:
                {
                    int idxLargeVol = vol > 0 ? source.largeVolIdx(vol) : -1;
                    if (idxLargeVol < 0)
                        return brushAskText;
                    return brushesLargeAsks[idxLargeVol];
                }                        
                case OrderbookRowType.Spread:
                    return brushSpreadText;
                default:
                    return brushDefText;
            }
        }

        /** Отрисовка прогресса достижения позицией тейк-профита или стоп-лосса. */
        private void drawLevelProgressBars(Graphics gfx)
        {
            if(source == null)
                return;
            
            // A bar is drawn only when the level has a row (index 0 or above) and its progress is
            // positive. Progress acts as a fraction of the row width: 0.4 on a 170-pixel row fills
            // 68 pixels from the left.
            if(source.takeProfitRow >= 0)
                if(takeProfitProgress > 0)
                {
                    var rc = rectForRow(source.takeProfitRow);
                    rc.Width = (int)(rc.Width * takeProfitProgress);
                    gfx.FillRectangle(brushTakeProfit, rc);
                }

            // Same rule for the stop-loss row.
            if(source.stopLossRow >= 0)
                if(stopLossProgress > 0)
                {
                    var rc = rectForRow(source.stopLossRow);
                    rc.Width = (int)(rc.Width * stopLossProgress);
                    gfx.FillRectangle(brushStopLoss, rc);
                }

            // Same rule for the trailing-stop row.
            if(source.trailingStopRow >= 0)
                if(trailingProgress > 0)
                {
                    var rc = rectForRow(source.trailingStopRow);
                    rc.Width = (int)(rc.Width * trailingProgress);
                    gfx.FillRectangle(brushTrailingStop, rc);
                }
        }

        /** Отрисовка содержимого строк. */
        private void drawRows(Graphics gfx)
        {
            var row = new OrderbookRow();
            
            // When last trades are shown, the first 12 pixels of the price column are left to the
            // marks that drawLastTrades centres 6 pixels in, with radius up to 5.
            int lastTradesOffs = source.needLastTradesRender ? 12 : 0;

            int numRows = source.numRows;
            // The text cell is one margin shorter than the row, so text stays inside the grid
            // lines.
            var spotRow = new Rectangle {Height = itemHeight - itemMargin};
            // Read once per paint, not once per row; without Config the enum default is used.
            var marketProfileMode = Config.instance == null ? 
                default(GlobalOrderbookSettings.MarketProfileBuySellDrawMode) : 
                Config.instance.globalOrderbookSettings.marketProfileBuySellMode;
            int i0 = Math.Max(layout.FirstVisible, 0);
            int i1 = Math.Min(layout.FirstVisible + layout.NumVisible, numRows);

            for(int i = i0; i < i1; i++)
            {
                source.fillRow(i, ref row);
                // Row top plus one margin, with the same +1 header offset used everywhere.
                var y = (i+1)*itemHeight + itemMargin - yOffs;
                spotRow.Y = y;
                for(int icol=0; icol < layout.Columns.Count; icol++)
                {
                    var col = layout.Columns[icol];
                    if(!col.isVisible)
                        continue;

                    spotRow.X = col.x0;
                    spotRow.Width = col.w;

                    // The brush depends only on row type and volume, so all columns of a row share
                    // it.
                    var brushText = rowFontBrush(row.RowType, row.Volume);

                    switch(col.colType)
                    {
                        case OrderbookColumnType.Price:
                            spotRow.X += lastTradesOffs;
                            spotRow.Width -= lastTradesOffs;
                            // Prices use priceFormat with the configured NumberFormatInfo; a null
                            // provider means the current culture's formatting.
                            gfx.DrawString(row.Price.ToString(priceFormat, Config.instance == null ? null : Config.instance.appearance.NumberFormatInfo), 
                                font, brushText, spotRow, fmtOrderbookRowItem);
                            break;
                        case OrderbookColumnType.Vol:                            
                            // Zero volume leaves the cell empty. The single volume column uses
                            // group separators (N0); the split bid and ask columns print the plain
                            // number and show only rows of their own side.
                            if(row.Volume == 0)
                                break;
                            gfx.DrawString(row.Volume.ToString("N0"), font, brushText, spotRow, fmtOrderbookRowItem);
                            break;
                        case OrderbookColumnType.Bid:
                            if (row.Volume == 0 || row.RowType != OrderbookRowType.Bid)
                                break;
                            gfx.DrawString(row.Volume.ToString(), font, brushText, spotRow, fmtOrderbookRowItem);
                            break;
                        case OrderbookColumnType.Ask:
                            if (row.Volume == 0 || row.RowType != OrderbookRowType.Ask)
                                break;
                            gfx.DrawString(row.Volume.ToString(), font, brushText, spotRow, fmtOrderbookRowItem);
                            break;
                        case OrderbookColumnType.MarketDepth:
                            drawMarketProfileRow(gfx, marketProfileMode, row, col, y);
                            break;
                        case OrderbookColumnType.Orders:
                            if(row.OrdersCount == 0)
                                break;
                            // The count is bracketed when the row has linked orders.
                            string ordersString = row.HasLinkedOrders ? $"[{row.OrdersCount}]" : row.OrdersCount.ToString();
                            gfx.DrawString(ordersString, font, brushDefText, spotRow, fmtOrderbookRowItem);
                            break;
                        case OrderbookColumnType.StopOrders:
                            if(row.StopOrdersCount == 0)
                                break;
                            string stopOrdersString = row.HasLinkedStopOrders ? $"[{row.StopOrdersCount}]" : row.StopOrdersCount.ToString();
                            gfx.DrawString(stopOrdersString, font, brushDefText, spotRow, fmtOrderbookRowItem);
                            break;
                    }
                }

                // Обводка строки, если она является целью одного из уровней:
                Rectangle rc = rectForRow(i);
                // The outline is inset by itemMargin at the top and bottom so it sits inside the
                // row.
                rc.Y += itemMargin;
                rc.Height -= itemMargin*2;
                // A level of 0 means none is set. Otherwise a row matches when its price equals
                // the level within minPriceStep, so several levels on one row draw overlapping
                // outlines.
                if(source.takeProfitLevel != 0 && 
                    Utils.pricesAreEqual(row.Price, source.takeProfitLevel, source.minPriceStep))
                    gfx.DrawRectangle(penTakeProfitLevel, rc);

                if(source.stopLossLevel != 0 && 
                    Utils.pricesAreEqual(row.Price, source.stopLossLevel, source.minPriceStep))
                    gfx.DrawRectangle(penStopLossLevel, rc);

                if(source.trailingStopLevel != 0 && 
                    Utils.pricesAreEqual(row.Price, source.trailingStopLevel, source.minPriceStep))
                    gfx.DrawRectangle(penTrailingLevel, rc);
            }
        }

        /** Отрисовка строки в столбце с рыночным профилем */
        private void drawMarketProfileRow
        (
            Graphics gfx, 
            GlobalOrderbookSettings.MarketProfileBuySellDrawMode marketProfileMode,
            OrderbookRow row,
            OrderbookColumn col,
            int y
        )
        {
            // No profile bars are drawn until the trade list reports real-time data.
            if (allTrades == null || !allTrades.GotRealtimeData)
                return;

            // volSz is the largest level volume and scales all bars, so the row holding the
            // maximum spans the full column.
            var volSz = volProfile == null ? 1 : volProfile.MaxVol;
            if(volProfile == null || volSz < 1)
                return;

            var rec = volProfile[row.Price];
            if(rec.Vol <= 0)
                return;

            // Columns mode needs a buy/sell split. Rows without one, and every other mode, get a
            // single total bar, e.g. col.w 40, Vol 30 and MaxVol 120 give 10 pixels.
            if(marketProfileMode != GlobalOrderbookSettings.MarketProfileBuySellDrawMode.Columns || 
                (rec.VolBuy <= 0 && rec.VolSell <= 0))
            {
                var cellWidth = col.w * rec.Vol / volSz;
                gfx.FillRectangle(brushDepth, col.x0, y, cellWidth, itemHeight - itemMargin);

                int halfItemHeight = itemHeight / 2;
                // Rows mode overlays the total bar with a sell bar in the upper half and a buy bar
                // in the lower half, both scaled by the same maximum.
                if(marketProfileMode == GlobalOrderbookSettings.MarketProfileBuySellDrawMode.Rows)
                {
                    var cwSell = col.w * rec.VolSell / volSz;
                    var cwBuy = col.w * rec.VolBuy / volSz;
                    if(cwSell > 0)
                        gfx.FillRectangle(brushAskText, col.x0, y, cwSell, halfItemHeight - itemMargin);
                    if(cwBuy > 0)
                        gfx.FillRectangle(brushBidText, col.x0, y + halfItemHeight, cwBuy, itemHeight - halfItemHeight - itemMargin);
                }
            }
            else
            {
                // Columns mode places the sell and buy bars end to end from the left, so their
                // combined length reflects VolSell + VolBuy.
                var cwSell = col.w * rec.VolSell / volSz;
                var cwBuy = col.w * rec.VolBuy / volSz;
                gfx.FillRectangle(brushAskText, col.x0, y, cwSell, itemHeight - itemMargin);
                gfx.FillRectangle(brushBidText, col.x0 + cwSell, y, cwBuy, itemHeight - itemMargin);
            }
        }

        /** Получить ячейку, соответствующую номеру строки котировок с учётом 
          * прокручиваемой области. */
        private Rectangle rectForRow(int row)
        {
            // Row index to screen rectangle: the +1 skips the header band and the scroll value
            // shifts everything up, so rows above the view get a negative Y.
            var rc = new Rectangle
            {
                Y = (row + 1) * itemHeight - yOffs,
                X = 0,
                Width = ClientSize.Width,
                Height = itemHeight
            };
            return rc;
        }

        /** Получить цены последних сделок (подряд идущие равные цены пропускаются)
          * и состояние самой последней сделки. */
        private double[] getLastTrades(int maxLastTrades, out int numLastTrades, out byte lastTradeRowState)
        {
            // The buffer always has maxLastTrades entries. Only the first numLastTrades are
            // meaningful, newest first.
            var buffer = new double[maxLastTrades];
            numLastTrades = 0;
            lastTradeRowState = 0;

            // Nothing is collected before real-time data arrives or when the source doesn't ask
            // for trade marks.
            if(allTrades == null || !source.needLastTradesRender || !allTrades.GotRealtimeData) 
                return buffer;

            // The read lock keeps the list stable while it is indexed from the end; finally
            // releases it even if an access throws.
            allTrades.Rwlocker.EnterReadLock();
            try
            {
                int count = allTrades.Count;
                for(int i = count - 1; i >= 0 && numLastTrades < maxLastTrades; i--)
                {
                    // Each price is compared only with the last stored one, so consecutive repeats
                    // collapse but a return to an earlier price is kept. Prices 10, 11, 11, 12
                    // (oldest first) give 12, 11, 10, and 10, 11, 10 gives 10, 11, 10.
                    if(numLastTrades > 0 && 
                        Utils.pricesAreEqual(allTrades[i].Price, buffer[numLastTrades - 1], source.minPriceStep))
                        continue;

                    buffer[numLastTrades++] = allTrades[i].Price;
                }

                // State of the newest record, used for the arrow on the newest mark.
                if(count > 0)
                    lastTradeRowState = allTrades.Last().RowState;
            }
            finally
            {
                allTrades.Rwlocker.ExitReadLock();
            }

            return buffer;
        }

        /** 
          * @param r Радиус элемента, отрисовываемого кистью */
        private void drawAllTradesItem(Graphics gfx, int x, int y, float r, bool arrow, byte row_state, int d_price)
        {
            Bitmap tex = null;
            // The arrow direction comes from the trade's buy/sell flag first and from the price
            // delta second. With no texture chosen, a filled circle of radius r is drawn.
            if(arrow)
            {
                if((row_state & AllTradesRecord.TradeDirBuy) != 0)
                    tex = Properties.Resources.sm_arrow_up;
                else if((row_state & AllTradesRecord.TradeDirSell) != 0)
                    tex = Properties.Resources.sm_arrow_down;
                else if(d_price > 0)
                    tex = Properties.Resources.sm_arrow_up;
                else if(d_price < 0)
                    tex = Properties.Resources.sm_arrow_down;
            }

            if(tex != null)
            {
                // Bitmaps are drawn without antialiasing and circles with it; drawLastTrades
                // restores the original mode after all marks.
                gfx.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                gfx.DrawImage(tex, x - tex.Width/2, y - tex.Height/2, tex.Width, tex.Height);
            }
            else
            {
                gfx.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                gfx.FillEllipse(brushLastTrades, x - r, y - r, 2*r, 2*r);
            }
        }

        /** Отрисовка последних сделок. */
        private void drawLastTrades(Graphics gfx, double price0)
        {
            int numLastTrades;
            byte  lastTradeRowState;
            // Up to six distinct recent prices.
            var lastTrades = getLastTrades(6, out numLastTrades, out lastTradeRowState);
            var origMode = gfx.SmoothingMode;
            for(int i=numLastTrades-1; i >= 0; i--)
            {
                // Each mark is placed by its price distance from the first row's price, in price
                // steps rounded away from zero: price0 100, trade 99.5 and step 0.5 give 1 row
                // down. reverseOrder flips the direction.
                int y = (int)Math.Round(((price0 - lastTrades[i]) / source.minPriceStep), MidpointRounding.AwayFromZero) * itemHeight;
                if (source.reverseOrder)
                    y = -y;
                // Adds half a row to centre the mark and one row for the header, and subtracts the
                // scroll offset; the result is the centre of rectForRow(row).
                y += itemHeight/2 - yOffs + itemHeight;   // offs + 1
                // Marks too close to the top or bottom edge are skipped.
                if(y <= -itemHeight || y >= ClientSize.Height - itemHeight)
                    continue;

                bool is_last = i == 0;
                // For the newest mark, the only one drawn as an arrow, d_price is 0, so its arrow
                // depends only on the trade direction flags. Older marks are circles and don't use
                // the value.
                int d_price = i <= 0 ? 0 : (lastTrades[i] > lastTrades[i-1] ? 1 : -1);
                // The radius shrinks with age, from 5 for the newest to about 1.67 for the sixth.
                float r = 5.0f - 4.0f*i/6;
                drawAllTradesItem(gfx, layout[OrderbookColumnType.Price].x0 + 6, y, r, is_last, lastTradeRowState, d_price);
            }
            gfx.SmoothingMode = origMode;
        }

        /** Отрисовка заголовков колонок. */
        private void drawHeaders(Graphics gfx)
        {                        
            foreach(var col in layout.Columns)
            {
                if(!col.isVisible)
                    continue;

                // Header cells are filled with the background because they are drawn last, over
                // rows scrolled beneath them.
                gfx.FillRectangle(brushBg, col.x0, 0, col.w, itemHeight);
                string str = null;
                switch(col.colType)
                {
                    case OrderbookColumnType.Price:
                        str = "Цена";
                        break;
                    case OrderbookColumnType.Vol:
                        str = "Кол-во";
                        break;
                    case OrderbookColumnType.Orders:
                        str = "Заявки";
                        break;
                    case OrderbookColumnType.StopOrders:
                        str = "Стоп";
                        break;
                    case OrderbookColumnType.Bid:
                        str = "Спрос";
                        break;
                    case OrderbookColumnType.Ask:
                        str = "Предложение";
                        break;
                    case OrderbookColumnType.MarketDepth:
                        str = "Профиль";
                        break;
                }
                if (str != null)
                {
                    gfx.DrawString(
                        str, 
                        font, 
                        brushDefText, 
                        new RectangleF(col.x0, 0, col.w, itemHeight), 
                        headerStringFmt);
                }
            }
            // Separator line under the header band at y = itemHeight.
            gfx.DrawLine(penGrid, 0, itemHeight, ClientRectangle.Width, itemHeight);
        }

        /** Отрисовка элемента. */
        private void OrderbookControl_Paint(object sender, PaintEventArgs e)
        {
            Graphics gfx = e.Graphics;                        

            if(source != null)
            {
                // All row reads during painting sit between onBeginRender and onEndRender; finally
                // guarantees the end call if a drawing step throws.
                source.onBeginRender();
                try
                {
                    if(source.numRows > 0)
                    {
                        {
                            var row = new OrderbookRow();
                            source.fillRow(0, ref row);
                            // The price of row 0 is the reference from which drawLastTrades
                            // computes the row of each mark.
                            double price0 = row.Price;

                            // The call order sets the stacking: spread band, cursor, profit bands
                            // and progress bars first, then grid, buttons and trade marks, with
                            // the text on top.
                            drawSpreadBg(gfx);     
                            drawCellCursor(gfx);
                            drawPositionProfitability(gfx);
                            drawLevelProgressBars(gfx);
                            drawGrid(gfx);
                            drawButton(gfx);
                            drawLastTrades(gfx, price0);
                            drawRows(gfx);
                        }
                    }
                }
                finally
                {
                    source.onEndRender();
                }
            }

            // Headers are drawn even without a source, and last, so scrolled rows never cover
            // them.
            drawHeaders(gfx);          
        }

        /** Запросить пересчёт высоты списка и ширины колонок. 
          * Обычно вызывается после изменения источника данных. */
        public void setupScrollRange()
        {
            if (scrollBar == null)
                return;

            if(source != null)
            {
                int clientHeight = ClientSize.Height;

                // The range includes one extra row for the header: 20 rows at 17 pixels give 357,
                // and with a 244-pixel client the bar becomes visible.
                int scrollRange = itemHeight * (source.numRows+1);

                scrollBar.Maximum = Math.Max(0, scrollRange);
                // OrdersRangeMax covers the rows only, without the header.
                scrollBar.OrdersRangeMax = Math.Max(0, itemHeight * source.numRows);
                
                // A page scroll moves one client height.
                scrollBar.LargeChange = clientHeight;
                scrollBar.Visible = (scrollBar.Maximum > clientHeight);
            }
            else
            {
                scrollBar.Hide();
            }

            // Runs after the range update so the new Maximum bounds the target.
            autoScrollToCenter();
        }

        /** Автоподкрутка положения стакана, чтобы ценовые уровни были по центру */
        private void autoScrollToCenter()
        {
            // Подводим положение адаптивно, чтобы можно было в определённой области двигать стакан на своё усмотрение
            if(!centerBestOrders || !scrollBar.Visible || source == null)
                return;

            // autoScrollPos is a row index; a negative value means no centre is known.
            int center = source.autoScrollPos;
            if(center < 0)
                return;

            // Example: row 50, itemHeight 17 and a 244-pixel client give a centre of 867 and a
            // target of 745.
            int centerPxls = (center+1) * itemHeight;
            int targetPos = centerPxls - ClientSize.Height /2;
            // At position 0 the view jumps straight to the target, clamped to 0..Maximum.
            if(scrollBar.Value == 0)
            {
                scrollBar.Value = Math.Max(0, Math.Min(scrollBar.Maximum, targetPos));
                return;
            }

            // Otherwise the view is only pulled back into a window of a quarter of the client
            // height around the target: 684..806 in the example. A value of 600 becomes 684, while
            // 750 is left alone, so the user can scroll freely inside that window.
            int rangeMin = targetPos - ClientSize.Height/4;
            int rangeMax = targetPos + ClientSize.Height/4;
            if(scrollBar.Value < rangeMin)
                scrollBar.Value = Math.Max(0, rangeMin);
            else if(scrollBar.Value > rangeMax)
                scrollBar.Value = Math.Max(0, Math.Min(scrollBar.Maximum, rangeMax));
        }

        /** Вернуть true, если колонка должна быть видимой */
        private bool shouldColumnBeVisible(OrderbookColumnType ctype)
        {
            // The profile column depends only on the source. twoVolumeColumns chooses between the
            // split Bid/Ask columns and the single Vol column.
            if(ctype == OrderbookColumnType.MarketDepth)
                return source != null && source.needMarketDepthProfile;

            if(twoVolumeColumns)
                return ctype != OrderbookColumnType.Vol;

            return ctype != OrderbookColumnType.Bid && ctype != OrderbookColumnType.Ask;
        }

        // Подсчитать сумму коэффициентов ширин всех видимых колонок
        private double calcTotalColumnsWidthK()
        {
            // Only visible columns are summed, so hidden columns' coefficients don't shrink the
            // others.
            double widthSumK = 0;
            foreach(var c in layout.Columns)
                if(shouldColumnBeVisible(c.colType))
                    widthSumK += c.widthK;
            return widthSumK;
        }

        /** Пересчитать расположение дочерних элементов управления. */
        public void recalcLayout()
        {
            var client = ClientRectangle;
            int width = client.Width;
            var widthSumK = calcTotalColumnsWidthK();
            int xOffs = 0;

            // Пересчитать координаты колонок. 
            // Ширина каждой колонки равна отношению ширины элемента управления
            // к сумме ширины всех колонок, умноженному на ширину колонки в процентах.
            // Если ширина колонки 0 процентов, то она невидима.
            for(int i=0, count=layout.Columns.Count-1; i < count; i++)
            {
                // Every column but the last gets width·widthK/sum truncated, at least 1 pixel,
                // followed by a one-pixel gap for the grid line. Example: width 170 and
                // coefficients 50, 30, 20 put column 0 at 0..85 and column 1 at 86..137 with width
                // 51.
                var col = layout.Columns[i];
                if(!shouldColumnBeVisible(col.colType))
                {
                    // Hidden columns collapse to zero width at x = 0 and don't advance the offset.
                    col.x0 = col.x1 = col.w = 0;
                    continue;
                }

                col.x0 = xOffs;
                col.w = Math.Max(1, (int)(width * col.widthK / widthSumK));
                col.x1 = xOffs+col.w;
                xOffs = col.x1+1;
            }
            if(layout.Columns.Count > 0)
            {
                // The last column takes what remains up to the control width, absorbing rounding:
                // 138..170 with width 32 in the example. If earlier columns already fill the
                // width, it still gets one pixel.
                var col = layout.Columns[layout.Columns.Count-1];
                if(shouldColumnBeVisible(col.colType))
                {
                    col.x0 = xOffs;
                    col.x1 = Math.Max(width, xOffs+1);
                    col.w = col.x1 - col.x0;
                }
                else
                {
                    col.x0 = col.x1 = col.w = 0;
                }
            }

            // Индекс первой видимой строки
            layout.FirstVisible = yOffs/itemHeight;
            // Количество видимых строк
            layout.NumVisible = ClientRectangle.Height/itemHeight;

            // The first price is read only when someone listens, using the same render bracket as
            // painting.
            if (onLayoutUpdate != null)
            {
                double firstPrice = -1;
                if (source != null)
                {
                    source.onBeginRender();
                    try
                    {
                        // Обновить, только если на экране уже расположен первый элемент стакана.
                        if (source.numRows > 0)
                        {
                            var row = new OrderbookRow();
                            source.fillRow(0, ref row);
                            firstPrice = row.Price;
                        }
                    }
                    finally
                    {
                        source.onEndRender();
                    }
                }
                // The offset passed equals the negated screen Y of source row 0's top.
                onLayoutUpdate.Invoke(yOffs - itemHeight, itemHeight, firstPrice, source != null && source.reverseOrder);
            }
        }

        /** Обновление отображения скроллбара, по данным стакана.
          * Не вызывает invalidate. */
        public void updateScrollBar()
        {            
            if(source != null)
            {
                int itemHeight = this.itemHeight;

                // Row ranges are converted to pixels, with one extra row so the last row is
                // covered: rows 3..7 at 17 pixels give 51..136.
                scrollBar.BidRange = new Point(source.bidRowsRange.X*itemHeight, source.bidRowsRange.Y*itemHeight + itemHeight);
                scrollBar.AskRange = new Point(source.askRowsRange.X*itemHeight, source.askRowsRange.Y*itemHeight + itemHeight);

                // Level markers point at row centres: row 10 at height 17 gives 178.
                scrollBar.TakeProfitPos = source.takeProfitRow * itemHeight + itemHeight/2;
                scrollBar.StopLossPos = source.stopLossRow * itemHeight + itemHeight/2;
                scrollBar.TrailingStopPos = source.trailingStopRow * itemHeight + itemHeight/2;
            }
            else
            {
                // -1 clears every range and marker.
                scrollBar.BidRange = scrollBar.AskRange = new Point(-1, -1);
                scrollBar.StopLossPos = scrollBar.TrailingStopPos = scrollBar.TakeProfitPos = -1;
            }
            
            // Only the scroll bar is repainted; callers invalidate the control themselves.
            scrollBar.Invalidate();
        }

        /** Действие при обновлении содержимого таблицы. */
        public void onDataUpdated()
        {
            // A call from another thread is queued to the UI thread with BeginInvoke and returns
            // at once; the work then runs there.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(onDataUpdated));
                return;
            }

            // The range is set first so the scroll value is settled before the layout reads yOffs.
            setupScrollRange();
            updateScrollBar();
            recalcLayout();
            Invalidate();           
        }

        /** Действия при изменении размера элемента controls. */
        private void OrderbookControl_Resize(object sender, EventArgs e)
        {            
            // A height change affects the range and visibility of the bar; a width change affects
            // the column positions.
            setupScrollRange();
            recalcLayout();
            Invalidate();
        }
        
        /** Вернуть индекс строки по координате на экране */
        private int rowIndexFromYPos(int yPos)
        {
            // Positions at or above the header line give -1. Otherwise the result is (yPos +
            // yOffs)/itemHeight - 1: height 17, scroll 34 and yPos 40 give 74/17 - 1 = 3. Results
            // can exceed numRows, so callers check the upper bound.
            if(yPos <= itemHeight) // Строка заголовков
                return -1;

            return (yPos + yOffs) / itemHeight - 1;
        }

        /** Обработчик событий нажатия кнопки мыши. */
        private void OrderbookControl_MouseDown(object sender, MouseEventArgs e)
        {
            // Without a source or a handler, clicks do nothing, column resizing included.
            if (source == null || orderExecCb == null)
                return;

            if(e.Button == MouseButtons.Left)
            {
                // Resize handles are tested first. Grabbing one captures the mouse so moves keep
                // arriving outside the control, and it suppresses the trading click.
                resizingCol = findColumnForResize(e.X, e.Y);
                if(resizingCol != null)
                    Capture = true;

                int idx = rowIndexFromYPos(e.Y);
                // Should be inside of orderbook area
                if(idx >= 0 && idx < source.numRows && resizingCol == null)
                {
                    // Обработка нажатия кнопки посылки торгового поручения:
                    bool repaint = true;

                    // Orders cell: the half clicked is passed as a bool, true for the right half,
                    // which is the B half drawn in the spread row.
                    var bidCol = layout[OrderbookColumnType.Orders];
                    var stopCol = layout[OrderbookColumnType.StopOrders];
                    // Orders column
                    if(bidCol.contains(e.X))
                    {
                        var row = new OrderbookRow();
                        source.fillRow(idx, ref row);
                        orderExecCb.addOrderOnClick(row, columnPartForXCoord(bidCol, e.X) > 0);
                    }
                    // StopOrders column
                    else if(stopCol.contains(e.X))
                    {
                        var row = new OrderbookRow();
                        source.fillRow(idx, ref row);
                        // Stop orders can't be placed from the spread row.
                        if(row.RowType != OrderbookRowType.Spread)
                            orderExecCb.addStopOrderOnClick(row);
                    }
                    // Price column
                    else if(layout[OrderbookColumnType.Price].contains(e.X))
                    {
                        var row = new OrderbookRow();
                        source.fillRow(idx, ref row);
                        // A price click reports whether Shift is down, matching the S/B hint that
                        // drawButton shows.
                        orderExecCb.onPriceClicked(row, Utils.isKeyDown(Keys.ShiftKey));
                    }
                    else
                    {
                        // Clicks outside these columns show no pressed button.
                        repaint = false;
                    }

                    if(repaint)
                    {
                        // Recording the press makes drawButton draw the cell sunken until mouse up
                        // or the next move.
                        mouseButtonPressPos = new Point(e.X, e.Y);
                        Invalidate();
                    }
                }
            }
            else if(e.Button == MouseButtons.Right)
            {
                // Обработка нажатия кнопки снятия выставленной в данной строке заявки:
                int idx = rowIndexFromYPos(e.Y);
                if(idx >= 0 && idx < source.numRows)
                {
                    bool repaint = true;

                    // Orders column
                    if(layout[OrderbookColumnType.Orders].contains(e.X))
                    {
                        // false asks for limit orders and true, below, for stop orders; null means
                        // the row has none.
                        var row = source.getOrders(idx, false); // лимитированные ордера
                        if(row != null)
                        {
                            var ordersList = new List<long>();
                            // Order numbers are copied under the row's lock, and the callback runs
                            // after the lock is released.
                            lock(row.Locker)
                            {
                                logger.Debug("Dropping {0} orders", row.OrderInfoList.Count);
                                foreach(var info in row.OrderInfoList)
                                    ordersList.Add(info.OrderNo);
                            }
                            orderExecCb.dropOrdersOnClick(ordersList);
                        }
                        else
                            logger.Debug("No orders in row to drop");
                    }
                        // StopOrders column
                    else if(layout[OrderbookColumnType.StopOrders].contains(e.X))
                    {
                        var row = source.getOrders(idx, true);
                        if(row != null)
                        {
                            var ordersList = new List<long>();
                            lock(row.Locker)
                            {
                                logger.Debug("Dropping {0} stop orders", row.OrderInfoList.Count);
                                foreach(var info in row.OrderInfoList)
                                    ordersList.Add(info.OrderNo);
                            }
                            orderExecCb.dropStopOrdersOnClick(ordersList);
                        }
                        else
                            logger.Debug("No stop orders in row to drop");
                    }
                    else
                    {
                        repaint = false;
                    }

                    if(repaint)
                    {
                        mouseButtonPressPos = new Point(e.X, e.Y);
                        Invalidate();
                    }
                }
            }
        }

        /** Обработчик событий отпускания кнопки мыши. */
        private void OrderbookControl_MouseUp(object sender, MouseEventArgs e)
        {
            // Ends a drag resize whether or not a trading button was pressed.
            if (resizingCol != null)
            {
                Capture = false;
                resizingCol = null;
                Invalidate();
            }

            // Repaints only if a button was shown pressed.
            if (!isButtonPressed) 
                return;

            mouseButtonPressPos = new Point(-1, -1);
            Invalidate();     
        }

        /** Вернуть колонка и координата X изменяемой границы если текущая позиция мыши позволяет это сделать.
          * Если текущая позиция не соответствует изменяемой границе, то данный метод вернёт null. */
        private OrderbookColumn findColumnForResize(int mouse_x, int mouse_y)
        {
            // Resize handles exist only in the header band.
            if(mouse_y > itemHeight)
                return null;

            // Scanning from the right, the first visible column is skipped because its right edge
            // is the control edge. Each other visible column's right edge is a handle within 3
            // pixels either side: x1 = 85 matches x from 83 to 87.
            bool firstFound = false;
            for(int i=layout.Columns.Count-1; i >= 0; i--)
            {
                var col = layout.Columns[i];
                if(!col.isVisible)
                    continue;

                if(!firstFound)
                {
                    firstFound = true;
                    continue;
                }

                if(Math.Abs(mouse_x - col.x1) < majorGridThickness)
                    return col;
            }
            return null;
        }

        /// <summary>
        /// Moves the border between col and the next visible column to x while keeping the sum of
        /// their widths.
        /// </summary>
        private void resizeColumn(OrderbookColumn col, int x)
        {
            int idx = layout.Columns.IndexOf(col);
            if(idx < 0)
                return;

            OrderbookColumn nextCol = null;
            for(int i=idx + 1, max=layout.Columns.Count; i < max && nextCol == null; i++)
            {
                if(shouldColumnBeVisible(layout.Columns[i].colType))
                    nextCol = layout.Columns[i];
            }
            if(nextCol == null)
                return;

            // Clamped so both columns keep at least one pixel: col w 85 with x1 85, next w 51 and
            // the mouse at 100 give +15, so the widths become 100 and 36.
            int dwidth = x - col.x1;
            dwidth = Math.Max(dwidth, -col.w+1);
            dwidth = Math.Min(dwidth, nextCol.w-1);
            
            var prevW = col.w;
            var nextW = nextCol.w;
            col.w += dwidth;
            nextCol.w -= dwidth;
            // The coefficients scale with the pixel change (×100/85 and ×36/51). All visible ones
            // are then rescaled to sum to 100, so recalcLayout produces close to the new widths.
            col.widthK *= (double)col.w / prevW;
            nextCol.widthK *= (double)nextCol.w / nextW;

            // Нормализация коэффициентов ширин к 100
            var coeffSum = Math.Max(calcTotalColumnsWidthK(), 0.001);
            foreach(var c in layout.Columns)
                if(shouldColumnBeVisible(c.colType))
                    c.widthK *= 100.0 / coeffSum;

            recalcLayout();
        }

        /** Действия при перемещении курсора мыши над элементом. */
        private void OrderbookControl_MouseMove(object sender, MouseEventArgs e)
        {
            var prevCur = cellCursor;
            // cellCursor keeps the raw X and a row count that includes the header, so Y is the
            // source row + 1: e.Y 40, scroll 34 and height 17 give 4.
            cellCursor = new Point(e.X, (e.Y + yOffs)/itemHeight);

            var prevMBPP = mouseButtonPressPos;
            // Any movement drops the pressed look; the click itself was already handled in
            // MouseDown.
            mouseButtonPressPos = new Point(-1, -1);            

            // Repaints only when the cursor cell or X, or the press state, changed.
            if(cellCursor != prevCur || mouseButtonPressPos != prevMBPP)
                Invalidate();

            bool isCursorVSplit = false;
            // During a drag, each move resizes and relays out the columns; otherwise the split
            // cursor shows only over a handle.
            if(resizingCol != null)
            {
                resizeColumn(resizingCol, e.X);
                isCursorVSplit = true;
                Invalidate();
            }
            else if(findColumnForResize(e.X, e.Y) != null)
                isCursorVSplit = true;
            Cursor.Current = isCursorVSplit ? Cursors.VSplit : Cursors.Default;
        }

        /** Действия при изменении вертикальной позиции UI-элемента. */
        private void scrollBar_ValueChanged(object sender, EventArgs e)
        {
            // A scroll change shifts FirstVisible, so the layout comes before the repaint.
            recalcLayout();
            Invalidate();
        }

        /** Действия при прокрутке элемента. */
        private void OrderbookControl_Scroll(object sender, ScrollEventArgs e)
        {
            recalcLayout();
            Invalidate();
        }

        /** Действия при входе курсора мыши в область элемента управления. */        
        private void OrderbookControl_MouseEnter(object sender, EventArgs e)
        {
            
        }

        /** Действия при уходе курсора мыши за область элемента управления. */
        private void OrderbookControl_MouseLeave(object sender, EventArgs e)
        {
            // Clearing the cursor and the press hides the hover highlight and buttons, and a drag
            // resize is abandoned.
            cellCursor = new Point(-1, -1);
            mouseButtonPressPos = new Point(-1, -1);
            Cursor.Current = Cursors.Default;

            if(resizingCol != null)
            {
                resizingCol = null;
            }
                
            Invalidate();
        }

        /// <summary>
        /// Volume changes only mark the control for the next timer tick, and are ignored before
        /// real-time data arrives.
        /// </summary>
        public void onVolumeUpdated()
        {
            if(allTrades != null && allTrades.GotRealtimeData)
                flagInvalidate = true;
        }

        private void allTrades_onRowAdded(AllTradesRecord rec, bool synchronized)
        {
            // Same rule for each added trade.
            if(allTrades != null && allTrades.GotRealtimeData)
                flagInvalidate = true;
        }

        /// <summary>
        /// The old list is unsubscribed before switching, so the control listens to one list at
        /// most; passing null detaches it.
        /// </summary>
        public void setAllTradesSource(AllTradesList list)
        {     
            if(allTrades != null)
                allTrades.onRowAdded -= allTrades_onRowAdded;
            allTrades = list;
            if(allTrades != null)
                allTrades.onRowAdded += allTrades_onRowAdded;
        }
    }
}
