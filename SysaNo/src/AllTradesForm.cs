/*
 * Shows the trades of one security, chosen in the combo box, in a virtual owner-drawn list.
 * assignConnection, the combo and account events all lead to initAllTradesSource, which fetches
 * the trade list from the connection and subscribes to its row-added event. Each new row and a 250
 * ms timer call updateList on the UI thread, which resizes the virtual list.
 * listView_RetrieveVirtualItem then builds only the rows being drawn. Window state, the selected
 * security, auto-scroll and column widths live in Config.instance.allTradesWindowSettings.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using TradingCore.NotificationSystem;
using NLog;
using Blue.Windows;

namespace SysaNo
{
    partial class AllTradesForm : AFWorkingForm
    {

        /// <summary>
        /// While false, comboSecCode_SelectedIndexChanged ignores selection changes; it stays false
        /// after a refill when no connection is assigned.
        /// </summary>
        private bool comboUpdateEnabled = true;
        private Connection connection;
        private AllTradesList source;
        /// <summary>
        /// Current filter. Empty when nothing is selected; SecCode is also the text of the ticker
        /// column.
        /// </summary>
        private string SecBoard = "";
        private string SecCode = "";

        /// <summary>
        /// With MinValue the first auto-scroll is never throttled; after that, scrolls are at least
        /// ensureVisiblePeriod milliseconds apart.
        /// </summary>
        private DateTime lastEnsureVisible = DateTime.MinValue;
        private int ensureVisiblePeriod = 50;
        private System.Windows.Forms.Timer updateTimer;
        private bool isClosing;
        private StickyWindow stickyWindow;
        /// <summary>
        /// Kept in a field so that the same delegate instance can be removed again with -=; a fresh
        /// lambda would not match the one subscribed.
        /// </summary>
        private readonly System.Action accountAssignedHandler;

        private static readonly NLog.Logger logger = LogManager.GetLogger("AllTradesForm");

        public AllTradesForm()
        {
            InitializeComponent();
            accountAssignedHandler = () => { fillSecuritiesCombo(); initWindowSettings(); };
        }

        /// <summary>
        /// Returns null when no settings object exists in Config.
        /// </summary>
        public override WindowSettings saveConfig()
        {
        	AllTradesWindowSettings settings = Config.instance.allTradesWindowSettings;
        	if(settings != null)
        	{
	        	settings.updateFrom(this);
        	}
        	return settings;
        }

        /// <summary>
        /// Moves the account-assigned subscription from the old connection to the new one.
        /// fillSecuritiesCombo already rebinds the source through onFiltersUpdated. If the combo
        /// has no selection, the first selected security of the connection is used instead, and the
        /// source is bound again.
        /// </summary>
        public override void assignConnection(Connection conn)
        {
            if (connection != null)
                connection.evhAccountAssigned -= accountAssignedHandler;
            connection = conn;
            if (connection != null)
                conn.evhAccountAssigned += accountAssignedHandler;

            fillSecuritiesCombo();

            SecurityComboItem item = comboSecurity.SelectedItem as SecurityComboItem;
            if (item != null)
            {
                SecBoard = item.SecBoard;
                SecCode = item.SecCode;
            }
            else if (connection != null && connection.selectedSecurities != null && connection.selectedSecurities.Count > 0)
            {
                SecBoard = connection.selectedSecurities[0].SecBoard;
                SecCode = connection.selectedSecurities[0].SecCode;
            }

            initAllTradesSource(SecBoard, SecCode);
        }

        private void AllTradesForm_Load(object sender, EventArgs e)
        {
            fillSecuritiesCombo();
            // Window snapping is attached only when the application enables it.
            if (Utils.isSnappingEnabled())
            {
                stickyWindow = new StickyWindow(this);
            }



            // Polls every 250 ms in addition to the row-added event; the tick decides under a read
            // lock whether a refresh is needed.
            updateTimer = new System.Windows.Forms.Timer { Interval = 250, Enabled = true };
            updateTimer.Tick += updateTimer_Tick;

            applyAppearanceSettings();
        }

        void updateTimer_Tick(object sender, EventArgs e)
        {
            if (source != null)
            {
                // A zero LastHistoryQuoteTime is DateTime's default, so the timer does nothing
                // until that time is set.
                if (connection.LastHistoryQuoteTime.Ticks != 0)
                {
                    source.Rwlocker.EnterReadLock();
                    bool needUpdate = false;
                    try
                    {
                        // Example: LastHistoryQuoteTime 10:00:00 and last trade at 10:00:05
                        // refresh on every tick; otherwise only a count mismatch with the list
                        // refreshes it.
                        if (source.Count > 0 && source[source.Count - 1].TradeTime >= connection.LastHistoryQuoteTime)
                        {
                            needUpdate = true;
                        }
                        else if (source.Count != listView.Items.Count)
                            needUpdate = true;
                    }
                    finally
                    {
                        source.Rwlocker.ExitReadLock();
                    }
                    // updateList runs after the lock is released because it takes the read lock
                    // itself.
                    if (needUpdate)
                    {
                        updateList();
                    }
                }
            }
        }

        /// <summary>
        /// Restores the saved window rectangle and the saved security. Setting SelectedItem raises
        /// SelectedIndexChanged, which rebinds the source only while comboUpdateEnabled is true.
        /// </summary>
        public void initWindowSettings()
        {
            Utils.assertMainThread();

            AllTradesWindowSettings settings = Config.instance.allTradesWindowSettings;
            if (settings != null)
            {
                settings.applyRectTo(this);
                // select the required item in comboSecurity
                foreach (Object o in comboSecurity.Items)
                {
                    SecurityComboItem item = o as SecurityComboItem;
                    if (item != null && item.SecBoard == settings.secBoard && item.SecCode == settings.secCode)
                    {
                        comboSecurity.SelectedItem = o;
                        break;
                    }
                }

            }
            else
            {
                settings = new AllTradesWindowSettings();
                settings.updateFrom(this);
            }

            btnAutoScroll.Checked = settings.autoScroll;
            Config.instance.save();

        }

        public override void onSelectedSecuritiesChanged()
        {
            fillSecuritiesCombo();
        }

        /// <summary>
        /// Disables the selection handler during the refill so that the source is not rebuilt for
        /// each intermediate change. The source is then rebound once through onFiltersUpdated.
        /// </summary>
        private void fillSecuritiesCombo()
        {
            Utils.assertMainThread();
            comboUpdateEnabled = false;
            Utils.fillComboWithSelectedSecurities(comboSecurity, this.connection != null ? this.connection.SelectedSecurities : null);
            if (connection != null)
                comboUpdateEnabled = true;
            onFiltersUpdated();
        }

        /// <summary>
        /// Also records the chosen board and code in the settings so that initWindowSettings can
        /// select them again later.
        /// </summary>
        private void comboSecCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboUpdateEnabled)
            {
                onFiltersUpdated();
                SecurityComboItem item = this.comboSecurity.SelectedItem as SecurityComboItem;
                string secBoard = (item != null) ? item.SecBoard : "";
                string secCode = (item != null) ? item.SecCode : "";
                AllTradesWindowSettings settings = Config.instance.allTradesWindowSettings;
                if (settings != null)
                {
                    settings.secBoard = secBoard;
                    settings.secCode = secCode;
                }
            }
        }

        private void onFiltersUpdated()
        {
            Utils.assertMainThread();

            SecurityComboItem item = this.comboSecurity.SelectedItem as SecurityComboItem;
            SecBoard = (item != null) ? item.SecBoard : "";
            SecCode = (item != null) ? item.SecCode : "";

            initAllTradesSource(SecBoard, SecCode);
            Config.instance.save();
        }

        /// <summary>
        /// Detaches the handler from the previous list before replacing it, so the old list no
        /// longer triggers refreshes. The list is fetched under a lock on the market data manager.
        /// Without a connection the source becomes null and updateList empties the view.
        /// </summary>
        private void initAllTradesSource(string secBoard, string secCode)
        {
            if (source != null)
            {
                source.onRowAdded -= updateListEvtHandler;
            }
            if (connection != null)
            {
                lock (connection.marketDataManager)
                {
                    source = connection.AllTrades.getList(secBoard, secCode, true);
                }
            }
            else
            {
                source = null;
            }

            if (source != null)
            {
                source.onRowAdded += updateListEvtHandler;
            }


            updateList();
        }

        /// <summary>
        /// Can be raised off the UI thread; BeginInvoke queues the refresh without blocking the
        /// caller. Trades older than either connection timestamp cause no refresh.
        /// </summary>
        private void updateListEvtHandler(AllTradesRecord rec, bool synchronized)
        {
            if (rec.TradeTime >= connection.LastHistoryQuoteTime && rec.TradeTime >= connection.lastAllTradesTime)
            {
                if (InvokeRequired)
                    BeginInvoke(new System.Action(updateList));
                else
                    updateList();
            }
        }

        /// <summary>
        /// Skipped while closing or minimized; AllTradesForm_Resize refreshes once on restore.
        /// Setting VirtualListSize to the trade count makes the list request only the rows it
        /// draws.
        /// </summary>
        private void updateList()
        {
            Utils.assertMainThread();
            if (isClosing)
                return;
            if (WindowState == FormWindowState.Minimized)
                return;
            AllTradesWindowSettings settings = Config.instance.allTradesWindowSettings;
            if (source != null)
            {
                source.Rwlocker.EnterReadLock();
                try
                {
                    int cnt = source.Count;
                    listView.VirtualListSize = cnt;
                    if (settings != null && settings.autoScroll)
                    {
                        // Scroll once in 50 ms time because of huge loses and freezes when scrolling many messages
                        if ((DateTime.Now - lastEnsureVisible).TotalMilliseconds > ensureVisiblePeriod && cnt > 0)
                        {
                            listView.EnsureVisible(cnt - 1);
                            lastEnsureVisible = DateTime.Now;
                        }
                    }
                    listView.Invalidate();
                }
                finally
                {
                    source.Rwlocker.ExitReadLock();
                }
            }
            else
            {
                listView.VirtualListSize = 0;
                listView.Invalidate();
            }
        }

        private void listView_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            int itemIndex = e.ItemIndex;
            // An index outside the list gets a blank row with one sub-item per extra column. With
            // 5 columns, k is 4 and four empty sub-items follow the main text, so every column has
            // a cell.
            if (source == null || itemIndex < 0 || itemIndex >= source.Count)
            {
                e.Item = new ListViewItem();
                // make sure there are enough subitems
                for (int i = 0, k = ((ListView)sender).Columns.Count - 1; i < k; i++)
                    e.Item.SubItems.Add("");
                return;
            }
            AllTradesRecord rec = source[itemIndex];
            // Cell order matches the designer columns: number, time, ticker, quantity, price.
            ListViewItem item = new ListViewItem(new string[] {
                    rec.TradeNo.ToString(),
                    rec.TradeTime.ToString("HH:mm:ss"),
                    SecCode,
                    rec.Quantity.ToString(),
                    connection.Securities.formatPrice(SecBoard, SecCode, rec.Price)
                });
            GlobalAppearanceSettings appearance = Config.instance.appearance;

            // The buy flag is checked first, so a row with both flags gets the buy color; a row
            // with neither keeps the list's background.
            if ((rec.RowState & AllTradesRecord.TradeDirBuy) != 0)
            {
                item.BackColor = appearance.allTradesBuy;
            }
            else if ((rec.RowState & AllTradesRecord.TradeDirSell) != 0)
            {
                item.BackColor = appearance.allTradesSell;
            }

            e.Item = item;
        }


        private void AllTradesForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (connection != null)
                connection.evhAccountAssigned -= accountAssignedHandler;
            if (updateTimer != null)
            {
                updateTimer.Stop();
                updateTimer.Dispose();
            }
        }

        /// <summary>
        /// Detaches from the trade list and stores each column width under its header text, which
        /// applyAppearanceSettings matches when restoring. isClosing then stops any queued
        /// updateList calls.
        /// </summary>
        private void AllTradesForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (source != null)
            {
                source.onRowAdded -= updateListEvtHandler;
            }

            // Ширину столбцов записываем
            if (Config.instance.allTradesWindowSettings.colsWidth == null)
                Config.instance.allTradesWindowSettings.colsWidth = new SerializableDictionary<string, int>();
            else
                Config.instance.allTradesWindowSettings.colsWidth.Clear();
            foreach (ColumnHeader h in listView.Columns)
            {
                Config.instance.allTradesWindowSettings.colsWidth.Add(h.Text, h.Width);
            }

            isClosing = true;
        }

        /// <summary>
        /// Toggles auto-scroll, syncs the button state and, when it turns on, jumps straight to the
        /// last row.
        /// </summary>
        private void btnAutoScroll_Click(object sender, EventArgs e)
        {
            AllTradesWindowSettings settings = Config.instance.allTradesWindowSettings;
            settings.autoScroll = !settings.autoScroll;
            ((ToolStripButton)sender).Checked = settings.autoScroll;
            if (settings.autoScroll && listView.Items.Count > 0)
            {
                listView.EnsureVisible(listView.Items.Count - 1);
            }
            Config.instance.save();
        }

        /// <summary>
        /// Applies the global colors and font. Each saved column width is restored only when a
        /// header with the same text exists; other columns keep their designer width.
        /// </summary>
        void applyAppearanceSettings()
        {
            GlobalAppearanceSettings appearance = Config.instance.appearance;
            listView.BackColor = appearance.bgColor;
            listView.ForeColor = appearance.textColor;
            listView.GridColor = appearance.gridColor;
            listView.Font = appearance.font;

            listView.Invalidate();
            SerializableDictionary<string, int> colsWidth = Config.instance.allTradesWindowSettings.colsWidth;
            if (colsWidth != null)
            {
                foreach (ColumnHeader h in listView.Columns)
                {
                    int width;
                    if (colsWidth.TryGetValue(h.Text, out width))
                        h.Width = width;
                }
            }
        }

        public override void onSettingsChanged()
        {
            applyAppearanceSettings();
        }

        /// <summary>
        /// Previous minimized state, used to detect the transition back from minimized.
        /// </summary>
        bool isMinimized = false;

        private void AllTradesForm_Resize(object sender, EventArgs e)
        {
            bool minimizedBefore = isMinimized;
            isMinimized = WindowState == FormWindowState.Minimized;
            // updateList skips refreshes while minimized, so the list is refreshed once when the
            // window is restored.
            if (!isMinimized && minimizedBefore)
            {
                updateList();
            }
        }
    }
}
