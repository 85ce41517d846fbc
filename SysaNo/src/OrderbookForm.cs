/*
 * Ties one order book window to a connection and a chosen security. The constructor picks a
 * continuous or classic book model and hands that one model to the book control and the tick
 * chart. initWindowSettings and assignConnection both end in openBook, which subscribes to the
 * book table; its frames arrive as clearData, addRow and endFrame calls that fill the model, after
 * which both views redraw. Own orders, stop orders, the position and automatics levels are pushed
 * into the same model from connection events. Buttons, hotkeys and the IOrderbookOrderExecCb
 * callbacks end in connection calls that place orders, cancel them or close positions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Atentis.Connection;
using SysaNo.Errors;

namespace SysaNo
{
    /// <summary>
    /// Окно стакана: стакан со своими заявками, параметры заявок, кнопки торговых действий
    /// (их же вызывают горячие клавиши) и тиковый график рядом со стаканом.
    /// </summary>
    partial class OrderbookForm : Form, IOrderbookOrderExecCb
    {
        /** Задаёт подпись кнопки этого окна в главном окне. */
        public Action<string> UpdateCaption;

        /// <summary>
        /// Fixed at construction. It picks the book model, decides whether the chart panel can ever
        /// show, sets the title suffix, and is part of the key that isForThisBook matches saved
        /// settings by.
        /// </summary>
        private readonly bool continuous;
        /// <summary>
        /// The single model shared by orderbookControl and tickChart. Book frames, own orders and
        /// automatics levels are all written into it, and both views read best quotes and rows from
        /// it.
        /// </summary>
        private readonly IOrderbook book;
        /// <summary>
        /// Null until assignConnection gets a connection, and null again after the form closes.
        /// Almost every action returns early while it is null.
        /// </summary>
        private Connection connection;
        /// <summary>
        /// Created on first use. saveConfig fills and returns this same instance, and a clone of it
        /// is stored per security.
        /// </summary>
        private OrderbookWindowSettings settings;
        /// <summary>
        /// Board and code of the shown security. A null secCode means no security is chosen, and
        /// most methods use that as their guard.
        /// </summary>
        private string secBoard, secCode;
        /// <summary>
        /// Set by openBook only once the connection knows the security. sendOrder, the stop order
        /// callback and the automatics dialog do nothing while it is null.
        /// </summary>
        private SecurityInfo secInfo;
        /** Таблица стакана, пока он открыт. */
        private Table bookTable;
        /// <summary>
        /// Exists only while the book is open; closeBook closes it and sets it back to null.
        /// </summary>
        private VolumeProfile volProfile;
        /// <summary>
        /// Cleared while code sets the combo's selection, so comboSecurity_SelectedIndexChanged
        /// does not take that change for a user choice and call setSecurity again.
        /// </summary>
        private bool comboUpdateEnabled = true;
        /// <summary>
        /// Created in OrderbookForm_Load, and only when Utils.isSnappingEnabled returns true.
        /// </summary>
        private Blue.Windows.StickyWindow stickyWindow;

        public string selectedSecCode { get { return secCode; } }

        /// <summary>
        /// Builds the controls, then links the chosen book model to the control, its scroll bar and
        /// the chart. It opens no book; that waits for settings and a connection.
        /// </summary>
        public OrderbookForm(bool continuous)
        {
            // Must run first, because every statement below uses controls that it creates.
            InitializeComponent();
            this.continuous = continuous;
            book = continuous ? (IOrderbook)new ContinuousOrderbook() : new ClassicOrderbook();
            orderbookControl.source = book;
            orderbookControl.orderExecCb = this;
            orderbookControl.assignScrollBar(scrollBar);
            tickChart.source = book;
            // Each relayout of the book control is forwarded to the chart, so the chart can follow
            // the rows and stay aligned with them.
            orderbookControl.onLayoutUpdate += tickChart.onLayoutUpdate;
            // The classic book has rows only at quoted prices, so no chart can be aligned with it.
            btnShowChart.Visible = continuous;
            Text = continuous ? "Непрерывный стакан" : "Стакан";
            // No toggle is checked yet, so this collapses the chart panel and leaves the book in
            // its default order until settings arrive.
            applyToggles();
        }

        #region Settings

        /// <summary>
        /// Works on a clone, so later edits here never change the caller's object. With null it
        /// starts from defaults and fills them from the form's current state.
        /// </summary>
        public void initWindowSettings(OrderbookWindowSettings ows)
        {
            settings = ows != null ? (OrderbookWindowSettings)ows.Clone() : new OrderbookWindowSettings();
            // Forced to this window's kind, so later saves and isForThisBook lookups use the right
            // key whatever the passed object held.
            settings.continuous = continuous;
            if (ows == null)
                settings.updateFrom(this);
            // A stored security is used only if it has both a board and a code and the window has
            // none yet, so a security already chosen is never overwritten.
            if (settings.secUid != null && settings.secUid.Length > 1 && secCode == null)
            {
                secBoard = settings.secUid[0];
                secCode = settings.secUid[1];
            }

            // Checked raises toggle_CheckedChanged only when the value actually changes. The
            // explicit applyToggles call below covers the case where nothing changed.
            btnCenter.Checked = settings.centerBestQuotes;
            btnReverse.Checked = settings.reverseOrder;
            btnTwoColumns.Checked = settings.twoVolumeColumns;
            btnShowChart.Checked = settings.showChart;
            btnTopMost.Checked = settings.topMost;
            expandParams.Expanded = settings.paramsPanelExpanded;
            expandButtons.Expanded = settings.paramsButtonsExpanded;
            // The saved width is used only if it leaves Panel2MinSize for the chart. For example,
            // with a 520-wide container and a minimum of 25, a saved 500 is ignored and the
            // designer's 330 stays.
            if (settings.orderbookPanelWidth > 0 && settings.orderbookPanelWidth < splitContainer.Width - splitContainer.Panel2MinSize)
                splitContainer.SplitterDistance = settings.orderbookPanelWidth;
            // An empty saved list keeps the control's default columns. Clones are added so later
            // edits in the control don't alter the stored settings.
            if (settings.savedColumns.Count > 0)
            {
                orderbookControl.layout.Columns.Clear();
                orderbookControl.layout.Columns.AddRange(settings.savedColumns.Select(c => c.cloneParams()));
            }
            // Order parameters and toggles are applied before openBook, so the first draw already
            // uses them.
            applyOrderParams(settings);
            applyToggles();
            openBook();
        }

        /// <summary>
        /// Sets all six order parameter fields through Utils.setNum. It runs at start-up and when
        /// setSecurity finds parameters saved for the new security.
        /// </summary>
        private void applyOrderParams(OrderbookWindowSettings ows)
        {
            Utils.setNum(numQuantity, ows.quantity);
            Utils.setNum(numLimitPrice, ows.limitPrice);
            Utils.setNum(numIndent, ows.indent);
            Utils.setNum(numLadderIndent, ows.ladderIndent);
            Utils.setNum(numLadderSteps, ows.ladderNumSteps);
            Utils.setNum(numLadderStepSize, ows.ladderStepSize);
        }

        /// <summary>
        /// Copies the window state into settings. When a security is chosen, it also stores a copy
        /// under that security. It runs on closing and in setSecurity before the security changes.
        /// </summary>
        public OrderbookWindowSettings saveConfig()
        {
            // Covers a save that comes before initWindowSettings ever ran.
            if (settings == null)
                settings = new OrderbookWindowSettings { continuous = continuous };
            settings.updateFrom(this);
            // With no security chosen the window saves no security, so the next initWindowSettings
            // leaves the window unset.
            settings.secUid = secCode != null ? new[] { secBoard, secCode } : null;
            settings.centerBestQuotes = btnCenter.Checked;
            settings.reverseOrder = btnReverse.Checked;
            settings.twoVolumeColumns = btnTwoColumns.Checked;
            settings.showChart = btnShowChart.Checked;
            settings.topMost = btnTopMost.Checked;
            settings.paramsPanelExpanded = expandParams.Expanded;
            settings.paramsButtonsExpanded = expandButtons.Expanded;
            // The width is stored only while the chart panel shows, so a collapsed layout keeps
            // the width stored earlier.
            if (!splitContainer.Panel2Collapsed)
                settings.orderbookPanelWidth = splitContainer.SplitterDistance;
            settings.savedColumns = orderbookControl.layout.Columns.Select(c => c.cloneParams()).ToList();
            // numQuantity has no decimal places and a minimum of 1, so the cast loses nothing.
            settings.quantity = (int)numQuantity.Value;
            settings.limitPrice = numLimitPrice.Value;
            settings.indent = numIndent.Value;
            settings.ladderIndent = numLadderIndent.Value;
            settings.ladderNumSteps = numLadderSteps.Value;
            settings.ladderStepSize = numLadderStepSize.Value;

            // Settings per security, which the main window looks up when it opens a book.
            if (secCode != null && Config.instance.mainWindowSettings.Count > 0)
            {
                // The per-security list lives only in the first main window settings entry; with
                // no entries nothing is stored.
                var secWindows = Config.instance.mainWindowSettings[0].secWindows;
                // Removing every match and then adding one leaves exactly one entry for this
                // board, code and book kind.
                secWindows.RemoveAll(isForThisBook);
                // A clone is stored, so later changes to settings don't leak into the stored
                // entry.
                secWindows.Add((OrderbookWindowSettings)settings.Clone());
            }
            return settings;
        }

        /** Сохранённые настройки относятся к инструменту и виду этого стакана. */
        private bool isForThisBook(OrderbookWindowSettings ows)
        {
            // The book kind is part of the key, so a continuous and a classic window on the same
            // security keep separate parameters.
            return ows.secUid != null && ows.secUid[0] == secBoard && ows.secUid[1] == secCode && ows.continuous == continuous;
        }

        /// <summary>
        /// Pushes the five toggle states into the control, the model, the split panel and the form,
        /// then redraws. It is safe to call repeatedly.
        /// </summary>
        private void applyToggles()
        {
            orderbookControl.centerBestOrders = btnCenter.Checked;
            book.reverseOrder = btnReverse.Checked;
            orderbookControl.twoVolumeColumns = btnTwoColumns.Checked;
            // The chart shows only in a continuous book with the chart toggle on; a classic book
            // always keeps it collapsed.
            splitContainer.Panel2Collapsed = !(continuous && btnShowChart.Checked);
            TopMost = btnTopMost.Checked;
            orderbookControl.onDataUpdated();
        }

        /// <summary>
        /// Shared CheckedChanged handler for all five toggle buttons wired in the designer.
        /// </summary>
        private void toggle_CheckedChanged(object sender, EventArgs e)
        {
            applyToggles();
        }

        private void expandParams_CheckedChanged(object sender, EventArgs e)
        {
            panelParams.Visible = expandParams.Expanded;
        }

        private void expandButtons_CheckedChanged(object sender, EventArgs e)
        {
            toolStripButtons.Visible = expandButtons.Expanded;
        }

        /// <summary>
        /// Passes a settings change to both views, then rebuilds the status line, whose colours
        /// come from the global settings.
        /// </summary>
        public void onSettingsChanged()
        {
            orderbookControl.onSettingsChanged();
            tickChart.onSettingsChanged();
            updateStatus();
        }

        #endregion

        #region Connection and security

        /// <summary>
        /// Detaches from the old connection before attaching the new one. closeBook runs while
        /// connection still points at the old connection, because it closes the table there.
        /// Passing null, as on form close, leaves the window detached.
        /// </summary>
        public void assignConnection(Connection conn)
        {
            if (connection != null)
            {
                closeBook();
                connection.OrdersTable.onUpdated -= ordersTable_onUpdated;
                connection.StopOrdersTable.onUpdated -= stopOrdersTable_onUpdated;
                connection.HoldingList.onUpdate -= holdingList_onUpdate;
                connection.Automatics.onUpdateUiInfo -= automatics_onUpdateUiInfo;
            }
            connection = conn;
            if (connection != null)
            {
                connection.OrdersTable.onUpdated += ordersTable_onUpdated;
                connection.StopOrdersTable.onUpdated += stopOrdersTable_onUpdated;
                connection.HoldingList.onUpdate += holdingList_onUpdate;
                connection.Automatics.onUpdateUiInfo += automatics_onUpdateUiInfo;
            }
            // Refills the combo from the new connection, then tries to open the remembered
            // security on it.
            fillSecuritiesCombo();
            openBook();
        }

        /// <summary>
        /// After synchronization the security list and security info may be complete, so a book
        /// that openBook skipped for lack of secInfo can open now.
        /// </summary>
        public void onSynchronized()
        {
            fillSecuritiesCombo();
            openBook();
        }

        /// <summary>
        /// Trading buttons work only while the slot is Connected; the book itself keeps showing.
        /// </summary>
        public void onSlotStateChanged(object sender, SlotEventArgs e)
        {
            toolStripButtons.Enabled = e.State == SlotState.Connected;
        }

        public void onSelectedSecuritiesChanged()
        {
            fillSecuritiesCombo();
        }

        /** Переключиться на инструмент из списка избранных по его коду. */
        public void switchToSecurity(string code)
        {
            // Searches only the connection's selected securities. An unknown code or a missing
            // connection changes nothing.
            var list = connection != null ? connection.SelectedSecurities : null;
            var ssi = list != null ? list.FirstOrDefault(s => s.SecCode == code) : null;
            if (ssi != null)
                setSecurity(ssi.SecBoard, ssi.SecCode);
        }

        /// <summary>
        /// Returns early only if this security is already open. A chosen but unopened security goes
        /// through again, so openBook gets another try.
        /// </summary>
        private void setSecurity(string board, string code)
        {
            if (board == secBoard && code == secCode && bookTable != null)
                return;
            // The security being left keeps its parameters; those saved for the new one are loaded.
            if (secCode != null)
                saveConfig();
            // The book closes before secBoard and secCode change, because closeBook uses them to
            // find the table to close.
            closeBook();
            secBoard = board;
            secCode = code;
            // Only the order parameters saved for the new security are applied; toggles and
            // columns stay as they are.
            var saved = Config.instance.mainWindowSettings.Count > 0 ? Config.instance.mainWindowSettings[0].secWindows.FirstOrDefault(isForThisBook) : null;
            if (saved != null)
                applyOrderParams(saved);
            selectComboItem();
            openBook();
        }

        /// <summary>
        /// Blocks the selection handler before refilling, so changes raised while items are
        /// replaced are ignored; selectComboItem then re-enables it.
        /// </summary>
        private void fillSecuritiesCombo()
        {
            comboUpdateEnabled = false;
            Utils.fillComboWithSelectedSecurities(comboSecurity, connection != null ? connection.SelectedSecurities : null);
            selectComboItem();
        }

        private void selectComboItem()
        {
            comboUpdateEnabled = false;
            // If the current security is not in the list, FirstOrDefault yields null and the combo
            // shows no selection.
            comboSecurity.SelectedItem = comboSecurity.Items.OfType<SecurityComboItem>().FirstOrDefault(i => i.SecBoard == secBoard && i.SecCode == secCode);
            comboUpdateEnabled = true;
        }

        private void comboSecurity_SelectedIndexChanged(object sender, EventArgs e)
        {
            var sci = comboSecurity.SelectedItem as SecurityComboItem;
            if (comboUpdateEnabled && sci != null)
                setSecurity(sci.SecBoard, sci.SecCode);
        }

        /** Открыть стакан выбранного инструмента, если инструмент уже известен соединению. */
        private void openBook()
        {
            // Nothing happens without a connection or a security, or when a book is already open.
            // That keeps repeated calls from assignConnection, onSynchronized and setSecurity
            // harmless.
            if (connection == null || secCode == null || bookTable != null)
                return;
            secInfo = connection.Securities.getSecInfo(secBoard, secCode);
            if (secInfo == null)
                return; // откроется после синхронизации

            // Clears data left from the previous security before new limits and rows arrive.
            book.reset();
            // Without price limits the continuous ladder starts at the last price and grows with
            // the frames.
            book.setSecurityInfo(secInfo.priceStep,
                secInfo.priceMin > 0 ? secInfo.priceMin : secInfo.lastPrice,
                secInfo.priceMax > 0 ? secInfo.priceMax : secInfo.lastPrice);
            // Price text and the limit price field take the security's digits and step, so the
            // up/down arrows move by one price step.
            orderbookControl.priceFormat = secInfo.priceFormat;
            numLimitPrice.DecimalPlaces = secInfo.decimals;
            numLimitPrice.Increment = (decimal)secInfo.priceStep;

            // Copies a stored snapshot, if there is one, into the model before subscribing, so the
            // book has rows before its first frame.
            var snapshot = connection.OrderbookSnapshots.getSnapshot(secBoard, secCode);
            if (snapshot != null)
                snapshot.copyDataTo(book);
            // closeBook must pass these same three handlers to closeOrderbook to undo this
            // subscription.
            bookTable = connection.openOrderbook(secBoard, secCode,
                bookTable_evhAddRow, bookTable_evhClearData, bookTable_evhEndFrame, false);
            // Loads existing orders and stop orders once; after that, the table events keep them
            // current.
            refreshOrders(false);
            refreshOrders(true);

            AllTradesList trades = connection.AllTrades.getList(secBoard, secCode, true);
            // A new profile is built on the security's trades and its updates redraw the control;
            // closeBook closes it.
            volProfile = new VolumeProfile(trades);
            volProfile.onVolumeUpdated += orderbookControl.onVolumeUpdated;
            volProfile.updateSecurityInfoAndBuild(secInfo.priceStep);
            orderbookControl.volProfile = volProfile;
            orderbookControl.setAllTradesSource(trades);
            tickChart.setTradesSource(trades);

            // A null result zeroes the automatics levels.
            applyAutomaticsInfo(connection.Automatics.getInfo(secBoard, secCode));
            updatePosition();

            // The short name is preferred when there is one; otherwise the code is used.
            string caption = string.IsNullOrEmpty(secInfo.shortName) ? secCode : secInfo.shortName.Trim();
            Text = caption + " - " + (continuous ? "Непрерывный стакан" : "Стакан");
            if (UpdateCaption != null)
                UpdateCaption(caption);
            orderbookControl.onDataUpdated();
        }

        /// <summary>
        /// Undoes openBook. A null bookTable marks the book as closed, so a second call does
        /// nothing. The views drop the trade sources before the profile is closed.
        /// </summary>
        private void closeBook()
        {
            if (bookTable == null)
                return;
            connection.closeOrderbook(secBoard, secCode, bookTable_evhAddRow, bookTable_evhClearData, bookTable_evhEndFrame);
            bookTable = null;
            orderbookControl.volProfile = null;
            orderbookControl.setAllTradesSource(null);
            tickChart.setTradesSource(null);
            volProfile.close();
            volProfile = null;
        }

        // Кадр стакана приходит в потоке соединения: clearData, addRow..., endFrame.
        private void bookTable_evhAddRow(object sender, TableDataEventArgs e)
        {
            // A BUYSELL value that is "B" after trimming and upper-casing is a bid; any other
            // value is an ask. ID, PRICE and QUANTITY are cast straight to int, double and int.
            DataRow row = e.DataRow;
            book.addRow((int)row["ID"],
                row["BUYSELL"].ToString().Trim().ToUpper() == "B" ? OrderbookRowType.Bid : OrderbookRowType.Ask,
                (double)row["PRICE"], (int)row["QUANTITY"]);
        }

        private void bookTable_evhClearData(object sender, TableDataEventArgs e)
        {
            book.clearData();
        }

        private void bookTable_evhEndFrame(object sender, TableDataEventArgs e)
        {
            // The frame is complete only here, so both views redraw once per frame rather than
            // once per row.
            book.endFrame();
            orderbookControl.onDataUpdated();
            tickChart.onDataUpdated();
        }

        private void ordersTable_onUpdated()
        {
            refreshOrders(false);
        }

        private void stopOrdersTable_onUpdated()
        {
            refreshOrders(true);
        }

        /** Перенести свои заявки (стоп-заявки) по инструменту в стакан. */
        private void refreshOrders(bool stop)
        {
            // A local copy is used, so a connection swapped out during the call does not change
            // which tables are read.
            Connection conn = connection;
            if (conn == null || secCode == null)
                return;
            List<OrderRecord> recs = securityOrders(conn, stop);
            // With no records at all, this kind of order is cleared from the model. Otherwise each
            // record goes in as an update.
            if (recs.Count == 0)
                book.clearOrders(stop);
            // As an update, an inactive order leaves its price level and an active one is added
            // or resized.
            bool recalcLayout;
            foreach (OrderRecord rec in recs)
                book.addOrUpdateOrderRow(rec, false, stop, out recalcLayout);
            orderbookControl.onDataUpdated();
            tickChart.onDataUpdated();
        }

        /** Свои заявки (стоп-заявки) по инструменту окна, взятые под блокировкой таблицы. */
        private List<OrderRecord> securityOrders(Connection conn, bool stop)
        {
            // The read lock is held while ToList materializes the filtered list, so the caller
            // gets a copy that stays stable after the lock is released.
            OrdersTable tbl = stop ? conn.StopOrdersTable : conn.OrdersTable;
            tbl.Rwlocker.EnterReadLock();
            try
            {
                return tbl.getAllOrders().Where(o => o.SecBoard == secBoard && o.SecCode == secCode).ToList();
            }
            finally
            {
                tbl.Rwlocker.ExitReadLock();
            }
        }

        /// <summary>
        /// Off the UI thread the action is queued with BeginInvoke and runs later, without blocking
        /// the connection's thread; on the UI thread it runs at once.
        /// </summary>
        private void onUiThread(Action action)
        {
            if (InvokeRequired)
                BeginInvoke(action);
            else
                action();
        }

        /// <summary>
        /// Ignores updates for other securities, then moves the refresh to the UI thread.
        /// </summary>
        private void holdingList_onUpdate(string sec_board, string sec_code, HoldingInfo hi, long tradeno, long orderno)
        {
            if (sec_board == secBoard && sec_code == secCode)
                onUiThread(updatePosition);
        }

        private void updatePosition()
        {
            if (connection == null || secCode == null)
                return;
            // The sign of the price carries the side. A long of 10 at 250.5 stores 250.5, a short
            // of -10 at 250.5 stores -250.5, and a flat position stores 0.
            HoldingInfo hi = connection.HoldingList.getHolding(secBoard, secCode);
            // Positive for a long position and negative for a short one.
            orderbookControl.avgPosPrice = tickChart.avgPosPrice =
                hi.curQuantity > 0 ? hi.avgCurPosPrice : hi.curQuantity < 0 ? -hi.avgCurPosPrice : 0;
            // The chart's quantity is what updateStatus reads as the current position.
            tickChart.posQuantity = hi.curQuantity;
            updateStatus();
            orderbookControl.Invalidate();
            tickChart.Invalidate();
        }

        /** Строка состояния: позиция, средняя цена и результат по лучшей цене закрытия. */
        private void updateStatus()
        {
            // Rebuilds the status text and colour. The timer calls it every second, so the result
            // follows best quotes that change between position updates.
            var cfg = Config.instance.globalOrderbookSettings;
            int qty = tickChart.posQuantity;
            double profit = 0;
            if (qty == 0 || secInfo == null)
            {
                labelPosition.Text = "Позиция: 0";
            }
            else
            {
                // The absolute value undoes the sign that updatePosition put on the average price.
                double avg = Math.Abs(orderbookControl.avgPosPrice);
                // A long closes at the best bid and a short at the best ask.
                double price = qty > 0 ? book.bestBidValue : book.bestAskValue;
                // Long 10 at 100 with a bid of 102 gives (102-100)*10 = 20. Short -10 at 100 with
                // an ask of 98 gives (98-100)*-10 = 20. With no quote the result stays 0 and the
                // colour is neutral.
                if (price > 0)
                    profit = (price - avg) * qty;
                var nfi = Config.instance.appearance.NumberFormatInfo;
                labelPosition.Text = string.Format("Позиция: {0} по {1}   П/У: {2}",
                    qty, avg.ToString(secInfo.priceFormat, nfi), profit.ToString(secInfo.priceFormat, nfi));
            }
            statusStrip.BackColor = profit > 0 ? cfg.posStatusProfit : profit < 0 ? cfg.posStatusLoss : cfg.posStatusNeutral;
        }

        /// <summary>
        /// Ignores info for other securities, then applies it on the UI thread.
        /// </summary>
        private void automatics_onUpdateUiInfo(string sec_board, string sec_code, AutomaticsUiInfo ui_info)
        {
            if (sec_board == secBoard && sec_code == secCode)
                onUiThread(() => applyAutomaticsInfo(ui_info));
        }

        /// <summary>
        /// Null info zeroes all three levels and all three progress values.
        /// </summary>
        private void applyAutomaticsInfo(AutomaticsUiInfo info)
        {
            book.takeProfitLevel = info != null ? info.Take_profit_level : 0;
            book.stopLossLevel = info != null ? info.Stop_loss_level : 0;
            book.trailingStopLevel = info != null ? info.Trailing_level : 0;
            orderbookControl.takeProfitProgress = info != null ? info.Take_profit_progress : 0;
            orderbookControl.stopLossProgress = info != null ? info.Stop_loss_progress : 0;
            orderbookControl.trailingProgress = info != null ? info.Trailing_progress : 0;
            // The scroll bar is updated as well as the views redrawn, because the new levels
            // change what the scroll bar shows.
            orderbookControl.updateScrollBar();
            orderbookControl.Invalidate();
            tickChart.Invalidate();
        }

        /// <summary>
        /// Edits this security's automatics parameters in a modal dialog. Only on OK is the
        /// connection told that the board and code changed.
        /// </summary>
        private void btnAutomatics_Click(object sender, EventArgs e)
        {
            if (connection == null || secInfo == null)
                return;
            using (var form = new AutomaticsForm(Config.instance.getAutomaticsParams(secBoard, secCode, true), secInfo.priceStep))
            {
                // The dialog copies the window's TopMost, so a pinned window cannot hide it.
                form.TopMost = TopMost;
                if (form.ShowDialog(this) == DialogResult.OK)
                    connection.Automatics.onParamsChanged(new[] { secBoard, secCode });
            }
        }

        /// <summary>
        /// Runs every second, per the designer. It drops timed-out trades from the profile, redraws
        /// only if any were dropped, and then refreshes the status line.
        /// </summary>
        private void timerRefresh_Tick(object sender, EventArgs e)
        {
            if (volProfile != null && volProfile.removeTimedOutTrades(true))
                orderbookControl.onVolumeUpdated();
            updateStatus();
        }

        private void OrderbookForm_Load(object sender, EventArgs e)
        {
            if (Utils.isSnappingEnabled())
                stickyWindow = new Blue.Windows.StickyWindow(this);
        }

        private void OrderbookForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Saves while the controls still hold their values.
            saveConfig();
        }

        private void OrderbookForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The timer stops first, so no tick touches the book while assignConnection(null)
            // closes it and removes the subscriptions.
            timerRefresh.Stop();
            assignConnection(null);
        }

        #endregion

        #region Orders

        /** Связанная заявка, пока нажата клавиша-модификатор. */
        private string extRef()
        {
            // With no link active the order is sent with a null reference.
            return LinkedOrderHelper.linkActive ? LinkedOrderHelper.ExtRef(secCode) : null;
        }

        /** Цена, сдвинутая на заданное число шагов цены; 0, если исходной цены нет. */
        private double offsetPrice(double price, decimal steps)
        {
            // With a step of 0.5, price 100.5 and 3 steps gives 102.0. A missing price gives 0,
            // which sendOrder rejects for limit orders.
            if (price <= 0 || secInfo == null)
                return 0;
            return price + (double)steps * secInfo.priceStep;
        }

        /// <summary>
        /// The shared path for every order from this window. Market orders pass price 0, and the
        /// check lets them through because it applies only to "L".
        /// </summary>
        private void sendOrder(string buySell, string mktLim, double price)
        {
            // A limit order needs a price; with no quote on that side there is none. Prices of the
            // continuous ladder are multiples of the step and are rounded to the security's digits.
            if (connection == null || secInfo == null || (mktLim == "L" && price <= 0))
                return;
            // On failure the connection's message goes to ErrorManager; nothing is retried.
            string err;
            if (!connection.addOrder(secBoard, secCode, buySell, mktLim, Math.Round(price, secInfo.decimals), (int)Utils.shown(numQuantity), extRef(), out err))
                ErrorManager.AddError(new ApplicationError(string.Format("Не удалось выставить заявку: {0}", err)));
        }

        private void sendLadder(string buySell, double bestPrice)
        {
            // Buys go down from the best bid and sells up from the best ask.
            decimal dir = buySell == "B" ? -1 : 1;
            // With a bid of 100, a 0.5 step, an indent of 2, 3 steps and a step size of 1, buys go
            // at 2, 3 and 4 steps below: 99, 98.5 and 98. Each order is sent separately, so a
            // failure skips only that one.
            for (int i = 0; i < (int)numLadderSteps.Value; i++)
                sendOrder(buySell, "L", offsetPrice(bestPrice, dir * (numLadderIndent.Value + i * numLadderStepSize.Value)));
        }

        /// <summary>
        /// Cancels only records of this security whose Status is "O" or a single space. The numbers
        /// are queued in the connection's delete list for this kind of order.
        /// </summary>
        private void dropOrders(bool stop)
        {
            if (connection == null || secCode == null)
                return;
            List<long> orderNos = securityOrders(connection, stop).Where(o => o.Status == "O" || o.Status == " ").Select(o => o.OrderNo).ToList();
            (stop ? connection.StopOrderDel : connection.OrderDel).Add(orderNos);
        }

        /// <summary>
        /// Public so that hotkey handling can call it as well as the button.
        /// </summary>
        public void btnBuyAtMarket_Click(object sender, EventArgs e)
        {
            sendOrder("B", "M", 0);
        }

        public void btnSellAtMarket_Click(object sender, EventArgs e)
        {
            sendOrder("S", "M", 0);
        }

        /// <summary>
        /// Uses the price as shown in the field.
        /// </summary>
        public void btnBuyLim_Click(object sender, EventArgs e)
        {
            sendOrder("B", "L", (double)Utils.shown(numLimitPrice));
        }

        public void btnSellLim_Click(object sender, EventArgs e)
        {
            sendOrder("S", "L", (double)Utils.shown(numLimitPrice));
        }

        /// <summary>
        /// Buys at the best ask and sells at the best bid. With no quote on that side the price is
        /// 0 and nothing is sent.
        /// </summary>
        public void btnBuyAsk_Click(object sender, EventArgs e)
        {
            sendOrder("B", "L", book.bestAskValue);
        }

        public void btnSellBid_Click(object sender, EventArgs e)
        {
            sendOrder("S", "L", book.bestBidValue);
        }

        /// <summary>
        /// Goes indent steps above the bid for a buy and indent steps below the ask for a sell.
        /// With a step of 0.1, a bid of 50 and an indent of 2, the buy goes at 50.2.
        /// </summary>
        public void btnBuyOverBid_Click(object sender, EventArgs e)
        {
            sendOrder("B", "L", offsetPrice(book.bestBidValue, numIndent.Value));
        }

        public void btnSellUnderAsk_Click(object sender, EventArgs e)
        {
            sendOrder("S", "L", offsetPrice(book.bestAskValue, -numIndent.Value));
        }

        /// <summary>
        /// Ladders build from the best quote on their own side.
        /// </summary>
        public void btnBuyLadder_Click(object sender, EventArgs e)
        {
            sendLadder("B", book.bestBidValue);
        }

        public void btnSellLadder_Click(object sender, EventArgs e)
        {
            sendLadder("S", book.bestAskValue);
        }

        /// <summary>
        /// Regular orders; the next handler does the same for stop orders.
        /// </summary>
        public void btnDropOrders_Click(object sender, EventArgs e)
        {
            dropOrders(false);
        }

        public void btnDropStopOrders_Click(object sender, EventArgs e)
        {
            dropOrders(true);
        }

        /// <summary>
        /// Market mode with price 0 closes the whole position of this security.
        /// </summary>
        public void btnClosePositions_Click(object sender, EventArgs e)
        {
            // CloseAllPositions takes the code first.
            if (connection != null && secCode != null)
                connection.CloseAllPositions(secCode, secBoard, 0.0, AutomaticsModeParams.T_ExitMode.Market);
        }

        /** Закрыть позицию лимитной заявкой по bid или ask, в зависимости от режима и знака позиции. */
        public void closeSinglePosition(AutomaticsModeParams.T_ExitMode mode)
        {
            // With long 5, AskForLong closes at the ask and BidForLong at the bid; a short -5
            // takes the other side. A flat position or a missing quote sends nothing.
            if (connection == null || secCode == null)
                return;
            int qty = connection.HoldingList.getHolding(secBoard, secCode).curQuantity;
            // AskForLong closes a long at the ask and a short at the bid; BidForLong the other way.
            double price = (mode == AutomaticsModeParams.T_ExitMode.AskForLong) == (qty > 0) ? book.bestAskValue : book.bestBidValue;
            if (qty != 0 && price > 0)
                connection.CloseAllPositions(secCode, secBoard, price, mode);
        }

        /// <summary>
        /// Price 0.0 is passed with no exit mode given.
        /// </summary>
        public void btnFlip_Click(object sender, EventArgs e)
        {
            if (connection != null && secCode != null)
                connection.FlipPosition(secBoard, secCode, 0.0);
        }

        /// <summary>
        /// Stop orders are cancelled first, then regular orders, and then the position closes at
        /// market.
        /// </summary>
        public void btnDropAndCloseAll_Click(object sender, EventArgs e)
        {
            dropOrders(true);
            dropOrders(false);
            btnClosePositions_Click(sender, e);
        }

        #endregion

        #region IOrderbookOrderExecCb

        /// <summary>
        /// On a spread row, a click on the right half buys and one on the left sells, at that row's
        /// price.
        /// </summary>
        public void addOrderOnClick(OrderbookRow row, bool rightHalf)
        {
            // Bid rows buy and ask rows sell; the spread row sells on the left and buys on the right.
            bool buy = row.RowType == OrderbookRowType.Spread ? rightHalf : row.RowType == OrderbookRowType.Bid;
            // An empty row price of 0 is rejected by sendOrder.
            sendOrder(buy ? "B" : "S", "L", row.Price);
        }

        public void addStopOrderOnClick(OrderbookRow row)
        {
            // A sell stop below the market on bid rows, a buy stop above it on ask rows.
            if (connection == null || secInfo == null)
                return;
            string err;
            // The same rounded price is passed twice, and a market order goes out when it
            // triggers.
            double price = Math.Round(row.Price, secInfo.decimals);
            if (!connection.addStopOrder(secBoard, secCode, row.RowType == OrderbookRowType.Bid ? "S" : "B", "M",
                    price, price, (int)Utils.shown(numQuantity), extRef(), out err))
                ErrorManager.AddError(new ApplicationError(string.Format("Не удалось выставить стоп-заявку: {0}", err)));
        }

        /// <summary>
        /// Shift on the spread row does nothing extra; the row's price only fills the limit price
        /// field.
        /// </summary>
        public void onPriceClicked(OrderbookRow row, bool shiftDown)
        {
            // With Shift the opposite side trades at that price; otherwise the price goes to the
            // limit price field.
            if (shiftDown && row.RowType != OrderbookRowType.Spread)
                sendOrder(row.RowType == OrderbookRowType.Bid ? "S" : "B", "L", row.Price);
            else
                Utils.setNum(numLimitPrice, (decimal)row.Price);
        }

        /// <summary>
        /// Row clicks pass ready order numbers, which go straight to the delete list without the
        /// status filter dropOrders applies.
        /// </summary>
        public void dropOrdersOnClick(List<long> orderNos)
        {
            if (connection != null)
                connection.OrderDel.Add(orderNos);
        }

        public void dropStopOrdersOnClick(List<long> orderNos)
        {
            if (connection != null)
                connection.StopOrderDel.Add(orderNos);
        }

        #endregion
    }
}
