/*
 * Shows trade records for the security picked in the toolbar combo, in a virtual list view that
 * reads rows from a shared TradesList only when it needs them. A new connection or a combo change
 * leads to initTradesSource, which moves the onRowAdded subscription to the new list and resizes
 * the view; rows raised from other threads are passed to the UI thread with BeginInvoke. While
 * history is loading, a 250 ms timer polls the list and stops itself once the last record reaches
 * the connection's last history quote time. Window position, chosen security, auto-scroll and
 * column widths live in Config.instance.tradesWindowSettings and are saved on changes and on
 * closing.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using TradingCoreLib;

namespace SysaNo
{
    partial class TradesForm : AFWorkingForm
    {
        private static readonly NLog.Logger logger = NLog.LogManager.GetLogger("TradesForm");

        /// <summary>
        /// Null until assignConnection; source can only be non-null while this is set, which is why
        /// the timer and row handler use it without a check.
        /// </summary>
        Connection connection = null;

        /// <summary>
        /// Trade list on display; updateList and the timer read its Count under its Rwlocker read
        /// lock.
        /// </summary>
        TradesList source = null;
        /// <summary>
        /// Created in Load and disposed in FormClosed.
        /// </summary>
        Timer updateTimer = null;
        /// <summary>
        /// Set in FormClosing so updateList calls still queued through BeginInvoke return without
        /// touching the list view.
        /// </summary>
        private bool isClosing = false;
        /// <summary>
        /// Previous minimized state, which Resize needs to refresh exactly once on restore, because
        /// updateList does nothing while minimized.
        /// </summary>
        private bool isMinimized = false;

        private Blue.Windows.StickyWindow stickyWindow = null;

        /// <summary>
        /// Cleared while fillSecuritiesCombo refills the combo, so the selection events from the
        /// refill do not overwrite the saved security; it stays cleared when there is no
        /// connection.
        /// </summary>
        bool comboUpdateEnabled = true;

        public TradesForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Copies the current window state into the stored settings; returns null if
        /// initWindowSettings has not created them yet.
        /// </summary>
        public override WindowSettings saveConfig()
        {
            var set = Config.instance.tradesWindowSettings;
            if (set != null)
                set.updateFrom(this);
            return set;
        }

        /// <summary>
        /// Moves the account-assigned subscription from the old connection to the new one, so only
        /// one connection can call back into this form.
        /// </summary>
        public override void assignConnection(Connection conn)
        {
            if (connection != null)
            {
                connection.evhAccountAssigned -= onAccountAssigned;
            }

            this.connection = conn;
            if (connection != null && connection != null)
            {
                conn.evhAccountAssigned += onAccountAssigned;
            }

            fillSecuritiesCombo();

            // With nothing selected, both keys are empty strings.
            SecurityComboItem sci = comboSecurity.SelectedItem as SecurityComboItem;
            string secBoard = sci != null ? sci.SecBoard : "";
            string secCode = sci != null ? sci.SecCode : "";

            initTradesSource(secBoard, secCode);
        }

        /// <summary>
        /// A new account can change the selectable securities, so the combo is refilled and the
        /// remembered selection applied again.
        /// </summary>
        private void onAccountAssigned()
        {
            fillSecuritiesCombo();
            initWindowSettings();
        }

        /// <summary>
        /// On first run, stores settings taken from the form as it is; later runs restore the
        /// window rectangle and the remembered security.
        /// </summary>
        public void initWindowSettings()
        {
            Utils.assertMainThread();

            TradesWindowSettings ws = Config.instance.tradesWindowSettings;

            if (ws == null)
            {
                ws = new TradesWindowSettings();
                ws.updateFrom(this);
                Config.instance.tradesWindowSettings = ws;
            }
            else
            {
                ws.applyRectTo(this);

                // выбрать запомненную ценную бумагу в комбо-боксе
                foreach (var item in comboSecurity.Items)
                {
                    SecurityComboItem sci = item as SecurityComboItem;
                    if (sci != null && sci.SecBoard == ws.secBoard && sci.SecCode == ws.secCode)
                    {
                        // This raises comboSecCode_SelectedIndexChanged, which reloads the source
                        // for this security when combo updates are enabled.
                        comboSecurity.SelectedItem = item;
                        break;
                    }
                }
            }

            btnAutoScroll.Checked = ws.autoScroll;

            Config.instance.save();
        }

        public override void onSelectedSecuritiesChanged()
        {
            fillSecuritiesCombo();
        }

        public override void onSettingsChanged()
        {
            applyAppearanceSettings();
        }

        /// <summary>
        /// The combo is filled before the timer starts, so the first tick already sees the source
        /// for the current selection.
        /// </summary>
        private void TradesForm_Load(object sender, EventArgs e)
        {
            fillSecuritiesCombo();

            if (Utils.isSnappingEnabled())
                stickyWindow = new Blue.Windows.StickyWindow(this);

            updateTimer = new Timer();
            // Four polls per second.
            updateTimer.Interval = 250;
            updateTimer.Enabled = true;
            updateTimer.Tick += new EventHandler(updateTimer_Tick);

            applyAppearanceSettings();
        }


        /// <summary>
        /// Does nothing until the history end time is known (nonzero ticks). If the last record is
        /// at or after that time, loading is complete: the timer stops and the view refreshes once.
        /// Otherwise the view refreshes only when the list count differs from the number of rows
        /// shown.
        /// </summary>
        void updateTimer_Tick(object sender, EventArgs e)
        {
            if (source == null)
                return;

            if (connection.LastHistoryQuoteTime.Ticks != 0)
            {
                bool needUpdate = false;
                source.Rwlocker.EnterReadLock();
                try
                {
                    if (source.Count > 0 && source[source.Count - 1].TradeTime >= connection.LastHistoryQuoteTime) // загрузились все historic свечи
                    {
                        // After this, new rows reach the view only through updateListEvtHandler.
                        updateTimer.Enabled = false;//stop
                        needUpdate = true;
                    }
                    else if (source.Count != listView.Items.Count) // отработктаем случай совпадения границы обновления и начала строки свечи
                        needUpdate = true;
                }
                finally { source.Rwlocker.ExitReadLock(); }

                if (needUpdate)
                    updateList();
            }
        }

        private void fillSecuritiesCombo()
        {
            Utils.assertMainThread();

            comboUpdateEnabled = false;

            // Without a connection the combo is filled from null.
            Utils.fillComboWithSelectedSecurities(comboSecurity, connection != null ? connection.SelectedSecurities : null);

            // Stays disabled without a connection, so combo events are ignored.
            if (connection != null)
                comboUpdateEnabled = true;

            // Reloads the source for whatever selection the refill left.
            onFiltersUpdated();
        }

        /// <summary>
        /// Reloads the source for the new selection, then records it in the settings so
        /// initWindowSettings can select it again.
        /// </summary>
        private void comboSecCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboUpdateEnabled)
            {
                onFiltersUpdated();

                SecurityComboItem sci = comboSecurity.SelectedItem as SecurityComboItem;
                string secBoard = sci != null ? sci.SecBoard : "";
                string secCode = sci != null ? sci.SecCode : "";

                TradesWindowSettings ws = Config.instance.tradesWindowSettings;
                if (ws != null)
                {
                    ws.secBoard = secBoard;
                    ws.secCode = secCode;
                }
            }
        }

        private void onFiltersUpdated()
        {
            Utils.assertMainThread();

            SecurityComboItem sci = comboSecurity.SelectedItem as SecurityComboItem;
            string secBoard = sci != null ? sci.SecBoard : "";
            string secCode = sci != null ? sci.SecCode : "";

            initTradesSource(secBoard, secCode);

            Config.instance.save();
        }

        /// <summary>
        /// Unsubscribes from the old list before replacing it, so the old list no longer calls into
        /// this form.
        /// </summary>
        private void initTradesSource(string secBoard, string secCode)
        {
            if (source != null)
                source.onRowAdded -= updateListEvtHandler;

            if (connection != null)
                source = connection.Trades.getList(secBoard, secCode, true);
            else
                source = null;

            if (source != null)
                source.onRowAdded += updateListEvtHandler;

            updateList();
        }

        /// <summary>
        /// May run on a worker thread. Records older than the history end time are skipped here and
        /// picked up by the timer's polling.
        /// </summary>
        private void updateListEvtHandler(TradesRecord rec, bool synchronized)
        {
            if (rec.TradeTime >= connection.LastHistoryQuoteTime)
            {
                // срабатывает в main работу из другого потока
                if (this.InvokeRequired)
                    this.BeginInvoke(new Action(() => updateList()));
                else
                    updateList();

            }
        }

        /// <summary>
        /// Sets VirtualListSize from Count inside the read lock, so the last index used for
        /// auto-scroll, count - 1, fits the size just set. Exceptions from the list view are
        /// swallowed.
        /// </summary>
        private void updateList()
        {
            Utils.assertMainThread();

            if (isClosing)
                return;

            if (this.WindowState == FormWindowState.Minimized)
                return;

            var ws = Config.instance.tradesWindowSettings;

            if (source != null)
            {
                source.Rwlocker.EnterReadLock();
                try
                {
                    int count = source.Count;
                    listView.VirtualListSize = count;
                    if (ws != null && ws.autoScroll && count > 0)
                        listView.EnsureVisible(count - 1);
                    listView.Invalidate();
                }
                catch { }
                finally { source.Rwlocker.ExitReadLock(); }
            }
            else
                try
                {
                    listView.VirtualListSize = 0;
                    listView.Invalidate();
                }
                catch { }
        }

        /// <summary>
        /// For no source or an out-of-range index, returns a blank item with one empty cell per
        /// column: the item itself plus Columns.Count - 1 subitems, for example 8 subitems with 9
        /// columns.
        /// </summary>
        private void listView_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            int idx = e.ItemIndex;
            if (source == null || idx < 0 || idx >= source.Count)
            {
                e.Item = new ListViewItem();
                for (int i = 0; i < ((ListView)sender).Columns.Count - 1; i++)
                    e.Item.SubItems.Add(string.Empty);
            }
            else
            {
                TradesRecord row = source[idx];

                // The first column is the 1-based position (index 0 shows "1"). Buysell "B" maps
                // to "К" and any other value to "П"; the price is formatted by the connection's
                // securities for the row's board and code.
                ListViewItem lvitem = new ListViewItem(new[] {
                    (idx+1).ToString(),                 // "№",      
                    row.TradeNo.ToString(),             //    "№ сделки",
                    row.OrderNo.ToString(),             //    "№ заявки",
                    row.TradeTime.ToString("HH:mm:ss"), //    "Время",   
                    row.Board,                          //    "Режим",   
                    row.Ticker,                         //    "Инструмент", 
                    row.Buysell=="B" ? "К" : "П",       //    "К/П",        
                    row.Quantity.ToString(),            //    "Кол-во",     
                    connection.Securities.formatPrice(  //    "Цена"
                        row.SecBoard, row.SecCode,
                        row.Price)
                });

                GlobalAppearanceSettings appset = Config.instance.appearance;
                // Only "B" and "S" get colours; other values keep the list's default colours.
                if (row.Buysell=="B")
                {
                    lvitem.BackColor = appset.tradesBuyBg;
                    lvitem.ForeColor = appset.tradesBuyFg;
                }
                else if (row.Buysell=="S")
                {
                    lvitem.BackColor = appset.tradesSellBg;
                    lvitem.ForeColor = appset.tradesSellFg;
                }

                e.Item = lvitem;
            }
        }

        /// <summary>
        /// Detaches from the connection and stops the timer, so neither calls into the closed form.
        /// </summary>
        private void TradesForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (connection != null)
                connection.evhAccountAssigned -= onAccountAssigned;
            if (updateTimer != null)
            {
                updateTimer.Stop();
                updateTimer.Dispose();
            }
        }

        /// <summary>
        /// Rebuilds the saved column widths, keyed by header text, from the current columns.
        /// isClosing is set before saveConfig, so later updateList calls do nothing.
        /// </summary>
        private void TradesForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (source != null)
            {
                source.onRowAdded -= updateListEvtHandler;
            }

            if (Config.instance.tradesWindowSettings.colsWidth == null)
                Config.instance.tradesWindowSettings.colsWidth = new SerializableDictionary<string, int>();
            else
                Config.instance.tradesWindowSettings.colsWidth.Clear();

            foreach (ColumnHeader ch in listView.Columns)
                Config.instance.tradesWindowSettings.colsWidth.Add(ch.Text, ch.Width);

            this.isClosing = true;
            saveConfig();
        }

        /// <summary>
        /// Flips the stored flag and syncs the button; when it is turned on, the view jumps to the
        /// last row at once.
        /// </summary>
        private void btnAutoScroll_Click(object sender, EventArgs e)
        {
            var ws = Config.instance.tradesWindowSettings;
            ws.autoScroll = !ws.autoScroll;
            ((ToolStripButton)sender).Checked = ws.autoScroll;
            if (ws.autoScroll && listView.Items.Count > 0)
                listView.EnsureVisible(listView.Items.Count - 1);

            Config.instance.save();
        }

        /// <summary>
        /// Applies the global colours and font, then restores saved column widths by matching
        /// header text; columns with no saved entry keep their designer width.
        /// </summary>
        void applyAppearanceSettings()
        {
            GlobalAppearanceSettings appset = Config.instance.appearance;
            listView.BackColor = appset.bgColor;
            listView.ForeColor = appset.textColor;
            listView.GridColor = appset.gridColor;
            listView.Font = appset.font;
            listView.Invalidate();

            if (Config.instance.tradesWindowSettings.colsWidth != null)
            {
                foreach (ColumnHeader ch in listView.Columns)
                    if (Config.instance.tradesWindowSettings.colsWidth.ContainsKey(ch.Text))
                        ch.Width = Config.instance.tradesWindowSettings.colsWidth[ch.Text];
            }
        }

        /// <summary>
        /// Refreshes only when the form goes from minimized to not minimized, catching up on
        /// updates skipped while it was minimized.
        /// </summary>
        private void TradesForm_Resize(object sender, EventArgs e)
        {
            bool prevMinimized = isMinimized;

            isMinimized = (this.WindowState == FormWindowState.Minimized);

            if (!isMinimized && prevMinimized)
                this.updateList();
        }
    }
}
