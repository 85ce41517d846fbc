/*
 * Runs one trading window that holds a single server connection and keeps four views in step with
 * it: the account positions grid, the holding list of selected securities, and the orders and
 * stop-orders lists. Connection and table events can arrive off the UI thread, so each handler
 * queues itself with BeginInvoke or Invoke, then sets virtual list sizes and repaints. Rows are
 * produced only on demand by the RetrieveVirtualItem handlers, which read the holding list or the
 * order tables. startNewConnection binds handlers, child windows and saved settings to a new
 * connection before connecting it. The synchronization event then sizes all lists and notifies the
 * child orderbook and working windows, which are tracked in two lists kept current by their own
 * Load and FormClosed handlers. Toolbar buttons withdraw orders and close positions for the
 * selected securities, and saveConfig and initWindowSettings save and restore the layout.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Globalization;

using NLog;

using Blue.Windows;

using Atentis.Connection;

using TradingCoreLib;

namespace SysaNo
{
    /// <summary>
    /// Main window. It owns one connection at a time, plus the orderbook and working windows bound
    /// to it. All list updates are marshalled to the UI thread.
    /// </summary>
    internal class MainForm : Form
    {
        /// <summary>
        /// One logger shared by all main windows, used for connect-click and closing messages and
        /// for tracing failed list resizes.
        /// </summary>
        private static readonly Logger logger = LogManager.GetLogger("MainForm");

        /// <summary>
        /// Replaced only in startNewConnection and null until the first call, so timers and menu
        /// handlers that can fire before any connection exists check it for null first.
        /// </summary>
        private Connection connection;

        /// <summary>
        /// Gives other windows the current connection, which may be null before the first connect.
        /// </summary>
        public Connection Connection { get { return connection; } }

        /// <summary>
        /// Credentials from the last startNewConnection call, kept so rqs_evhNewSession can
        /// reconnect with exactly the same server, port, login, password and key file.
        /// </summary>
        private string server;
        private int port;
        private string login;
        private string password;
        private string pubkey_fn;

        /// <summary>
        /// Null until initWindowSettings runs. saveConfig writes the layout into this object and
        /// returns it, and startNewConnection copies the connection details into its
        /// connectionSettings when present.
        /// </summary>
        private MainWindowSettings windowSettings;
        /// <summary>
        /// Orderbook windows owned by this form. createNewOrderbookForm adds each one before it is
        /// shown, and its FormClosed handler removes it. New connections, synchronization, slot
        /// state, selection and settings changes are forwarded to every entry.
        /// </summary>
        private List<OrderbookForm> orderbooks = new List<OrderbookForm>();
        /// <summary>
        /// Trades, all-trades and messages windows, present only between each form's Load and
        /// FormClosed events. The menu handlers find an open one by type to decide whether to close
        /// it or create a new one.
        /// </summary>
        private List<AFWorkingForm> windows = new List<AFWorkingForm>();
        /// <summary>
        /// Backing list for the virtual holding list view, with one entry per selected security in
        /// selection order. It is rebuilt by updateHoldingFromTable and read by index in
        /// listViewHolding_RetrieveVirtualItem.
        /// </summary>
        private List<HoldSecurityInfo> holding = new List<HoldSecurityInfo>();
        /// <summary>
        /// Held by btnDropAndCloseAll_Click for the whole withdraw-and-close sequence.
        /// </summary>
        private object dropAndCloseAllGuard = new object();
        /// <summary>
        /// Created in MainForm_Load only when snapping is enabled, and otherwise left null.
        /// </summary>
        private StickyWindow stickyWindow;
        /// <summary>
        /// Set in FormPostClosing just before the connection shuts down. updateUiForSlotState and
        /// both slot-state handlers return at once when it is true.
        /// </summary>
        private bool closed = false;

        /// <summary>
        /// Visible columns and captions are paired by position, so both arrays must keep the same
        /// length and order. Columns listed in positionsNumberFormatCols are shown as N2.
        /// </summary>
        private static readonly string[] positionsVisibleCols = new string[] { "TRDACCID", "OPENBAL", "CURRENTPOS", "PORTFOLIO", "PROFIT", "CBPLIMIT", "CBPLUSED", "VARMARGINREAL", "SURPLUS", "ACTMARGIN", "INITIALMARGIN", "MINMARGIN", "INITIALMARGINPLANNED" };
        /// <summary>
        /// Matched by column name in dataGridPositions_CellFormatting, and every entry also appears
        /// in positionsVisibleCols.
        /// </summary>
        private static readonly string[] positionsNumberFormatCols = new string[] { "OPENBAL", "CURRENTPOS", "PORTFOLIO", "PROFIT", "CBPLIMIT", "CBPLUSED", "VARMARGINREAL", "SURPLUS" };
        private static readonly string[] positionsCaptions = new string[] { "Счёт", "Входящий", "Текущий", "Стоим.портфеля", "Доход", "Тек.лимит", "Тек.позиции", "Вар.маржа", "Накопл.доход", "Ликв.портфель", "Нач.маржа", "Мин.маржа", "План.нач.маржа" };

        /// <summary>
        /// задержка таймера для измерения задержки с сервера
        /// </summary>
        System.Windows.Forms.Timer delayMeasureTimer = null;

        /// <summary>
        /// таймер загрузки всех сделок
        /// </summary>
        System.Windows.Forms.Timer timerAllTradesLoad = null;

        /// <summary>
        /// A single static bitmap is shared by the toolbar buttons of all orderbooks in every main
        /// window.
        /// </summary>
        private static readonly Bitmap dummyToolbarBitmap = new Bitmap(1, 16);

        /// <summary>
        /// Designer container that holds the tray icon. Dispose releases it after the icon and
        /// owned forms.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ToolStripEx toolStripOrderbooks;
        private MenuStrip menuStripMain;
        private ToolStripMenuItem menuItemFile;
        private ToolStripMenuItem menuItemConnect;
        private ToolStripMenuItem menuItemDisconnect;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem menuItemExit;
        private ToolStripMenuItem menuItemView;
        private ToolStripMenuItem menuItemActions;
        private ToolStripMenuItem menuItemSettings;
        private ToolStripMenuItem menuItemSecuritiesFilter;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel statusLabelStatus;
        private ToolStripStatusLabel statusLabelConnState;
        private ToolStripStatusLabel statusLabelServerTime;
        private Panel panelTablesRoot;
        private Splitter splitter1;
        private Splitter splitter2;
        private ToolStripEx toolStripGroupOps;
        private ToolStripButton btnDropAllOrders;
        private ToolStripButton btnDropAllStopOrders;
        private ToolStripButton btnCloseAllPositions;
        private ToolStripButton btnAddOrderbookWindow;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton btnAddContinuousOrderbook;
        private Splitter splitter3;
        private Panel panelPositions;
        private RotatedLabel rlabelAccount;
        private DataGridView dataGridPositions;
        private Panel panelHolding;
        private RotatedLabel rlabelHolding;
        private Panel panelOrders;
        private RotatedLabel rlabelOrders;
        private Panel panelStopOrders;
        private RotatedLabel rlabelStopOrders;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem menuItemWindowTrades;
        private ToolStripMenuItem menuItemWindowAllTrades;
        private ToolStripProgressBar progressAllTrades;
        private ListViewEx listViewOrders;
        private ColumnHeader colOrderNo;
        private ColumnHeader colOrderTime;
        private ColumnHeader colStatus;
        private ColumnHeader colMktLimit;
        private ColumnHeader colBuySell;
        private ColumnHeader colSecCode;
        private ColumnHeader colPrice;
        private ColumnHeader colQuantity;
        private ListViewEx listViewStopOrders;
        private ColumnHeader colStopOrderNo;
        private ColumnHeader colStopOrderTime;
        private ColumnHeader colStopOrderStatus;
        private ColumnHeader colStopOrderMktLim;
        private ColumnHeader colStopOrderBuySell;
        private ColumnHeader colStopOrderSecCode;
        private ColumnHeader colStopOrderPrice;
        private ColumnHeader colStopOrderAlertPrice;
        private ColumnHeader colStopOrderQuantity;
        private ColumnHeader colStopOrderStopType;
        private ToolStripMenuItem menuItemHelp;
        private ToolStripMenuItem menuItemAbout;
        private ListViewEx listViewHolding;
        private ColumnHeader colHoldingSecCode;
        private ColumnHeader colHoldingCurPos;
        private ColumnHeader colHoldingPlannedBuy;
        private ColumnHeader colHoldingPlannedSell;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem menuItemNewWindow;
        private ColumnHeader colOrderStateIcon;
        private ColumnHeader colStopOrderStateIcon;
        private ToolStripMenuItem menuItemInteractiveHelp;
        private ToolStripMenuItem menuItemEula;
        private ToolStripMenuItem menuItemWindowMessages;
        private NotifyIcon notifyIcon;
        private ColumnHeader colBalance;
        private ToolStripStatusLabel statusLabelDelay;
        private ToolStripMenuItem feedbackMenuButton;
        private ToolStripButton btnDropAndCloseAll;
        private ToolStripMenuItem updateMenuButton;
        private ToolStripMenuItem menuItemExtras;
        private ToolStripMenuItem menuItemErrorLog;
        private ColumnHeader colHoldingVariationMargin;
        private ColumnHeader colHoldingInitialMarginBuy;
        private ColumnHeader colHoldingInitialMarginSell;
        private ToolStripButton btnOpenChart;
        private ExpandCheckBox expandButtons;
        private Button bt_rubdoll;
        private Label label_usdrate;

        /// <summary>
        /// Only builds the controls. Timers, image lists, appearance and the caption are set in
        /// MainForm_Load, and no connection exists until startNewConnection.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs once when the form loads. It applies appearance, builds the order icon lists, sets
        /// the caption, starts both polling timers and subscribes the extras menu.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            // Fonts and colours from the global appearance are applied before the lists are first
            // drawn.
            applyAppearanceSettings();
            initImageLists();

            // The caption includes the running application's product version.
            Text = "Торговый терминал " + Application.ProductVersion.ToString();

            if (Utils.isSnappingEnabled()) {
                stickyWindow = new StickyWindow(this);
            }

            // These items stay disabled until a slot state update enables them.
            foreach (var m in new ToolStripMenuItem[] { menuItemDisconnect, menuItemSecuritiesFilter }) {
                m.Enabled = false;
            }

            // Progress is polled every 173 ms and the delay every 1300 ms.
            timerAllTradesLoad = new System.Windows.Forms.Timer() { Interval = 173, Enabled = true };
            // Both are Windows Forms timers, so their Tick handlers run on the UI thread and set
            // controls directly without marshalling.
            timerAllTradesLoad.Tick += timerAllTradesLoad_Tick;

            delayMeasureTimer = new System.Windows.Forms.Timer() { Interval = 1300, Enabled = true };
            delayMeasureTimer.Tick += delayMeasureTimer_Tick;

            // Undone in MainForm_FormClosing, so the extras menu stops receiving items once the
            // window closes.
            ExtrasManager.SubscribeMenuItem(menuItemExtras);

            MouseUp += MainForm_MouseUp;
        }

        private void MainForm_MouseUp(object sender, MouseEventArgs e)
        {
        }

        void delayMeasureTimer_Tick(object sender, EventArgs e)
        {
            // Shows the delay rounded to whole milliseconds, and only while the slot is connected.
            Slot slot = connection == null ? null : connection.Slot;
            if (slot != null && slot.State == SlotState.Connected) {
                statusLabelDelay.Text = slot.Delay.ToString("0. мс");
            } else {
                statusLabelDelay.Text = "";
            }
        }

        /// <summary>
        /// AddStrip cuts each strip bitmap into images as wide as ImageSize, so a 150 px wide order
        /// strip gives 10 icons of 15x16. An order's state icon index selects from these, with
        /// 15x16 images for orders and 15x13 for stop orders.
        /// </summary>
        private void initImageLists()
        {
            ImageList ilOrders = new ImageList();
            ilOrders.ImageSize = new Size(15, 16);
            ilOrders.Images.AddStrip(Properties.Resources.order_st);
            listViewOrders.SmallImageList = ilOrders;

            ImageList ilStopOrders = new ImageList();
            ilStopOrders.ImageSize = new Size(15, 13);
            ilStopOrders.Images.AddStrip(Properties.Resources.stop_orders_st);
            listViewStopOrders.SmallImageList = ilStopOrders;
        }

        /// <summary>
        /// Replaces the current connection with a new one for the given credentials and rebinds
        /// this form and all its child windows to it. In this form it is called from the connect
        /// dialog and, with the stored values, when the server starts a new session.
        /// </summary>
        public void startNewConnection(string server, int port, string username, string password, string pubkey_fn)
        {
            // Stored so rqs_evhNewSession can repeat the same connection later.
            this.server = server;
            this.port = port;
            this.login = username;
            this.password = password;
            this.pubkey_fn = pubkey_fn;

            // The new connection is built before the old one is released, so the chart manager can
            // be handed from one to the other.
            Connection conn = new Connection(this, server, port, username, password, pubkey_fn);

            // The progress bar and server clock are reset. The all-trades timer is restarted
            // because timerAllTradesLoad_Tick turns it off once loading has caught up.
            progressAllTrades.Value = 0;
            statusLabelServerTime.Text = "00:00:00";
            timerAllTradesLoad.Start();

            // The chart manager is moved to the new connection before the old one is shut down, so
            // the old shutdown never owns it. (The setter hands it over: a call on the chart manager
            // here would fail this whole method where WPF is missing.)
            if (connection != null) {
                conn.ChartManager = connection.ChartManager;
                connection.shutdown(true);
                connection = null;
            }

            // The field must hold the new connection before setupEventHandlers and the child
            // windows read it.
            connection = conn;

            setupEventHandlers();
            // Menus and buttons are set from the new slot's current state at once, without waiting
            // for its first state event.
            updateUiForSlotState(connection.Slot.State);

            // Each orderbook and working window is pointed at the new connection before connect is
            // called.
            foreach (OrderbookForm ob in orderbooks) {
                ob.assignConnection(connection);
            }

            foreach (AFWorkingForm w in windows) {
                w.assignConnection(connection);
            }

            // Saved connection settings get the login, server, port and key file, but not the
            // password.
            if (windowSettings != null && windowSettings.connectionSettings != null) {
                ConnectionSettings cs = windowSettings.connectionSettings;
                cs.login = username;
                cs.server = server;
                cs.port = port;
                cs.pubKey = pubkey_fn;
            }

            // Connecting comes last. Handlers, child windows and saved settings are all bound to
            // the new connection before any of its events can arrive.
            connection.connect();
        }

        /// <summary>
        /// Runs every 173 ms on the UI thread while enabled and moves progressAllTrades towards 100
        /// as the all-trades list approaches the last history quote time. It does nothing while
        /// there is no connection.
        /// </summary>
        private void timerAllTradesLoad_Tick(object sender, EventArgs e)
        {
            if (connection == null) {
                return;
            }

            AllTradesList allTrades;
            // The list is fetched under the market data manager's lock. Its records are then read
            // under the list's own read lock, which is held for every index used below.
            lock (connection.marketDataManager) {
                allTrades = connection.AllTrades.getList("", "", true);
            }

            allTrades.Rwlocker.EnterReadLock();
            try {
                DateTime last_hist_quote_time = connection.LastHistoryQuoteTime;
                // A zero-tick quote time means no target is known yet, so the bar is left
                // unchanged and the timer keeps polling.
                if (allTrades.Count > 0 && last_hist_quote_time.Ticks > 0) {
                    // Index 0 is taken as the oldest loaded trade and the last index as the
                    // newest. Together they give the span that has been loaded so far.
                    AllTradesRecord last_record = allTrades[allTrades.Count - 1];
                    // Loading counts as complete once the newest trade reaches the last history
                    // quote time. The bar is then reset and the timer stopped; startNewConnection
                    // starts it again.
                    if (last_record.TradeTime >= last_hist_quote_time) {
                        progressAllTrades.Value = 0;
                        timerAllTradesLoad.Enabled = false;
                    } else {
                        DateTime first_rec_time = allTrades[0].TradeTime;
                        // Percent of the span from the first loaded trade to the last history
                        // quote that the loaded trades cover. For example, if the first trade is
                        // 10:00, the last is 10:30 and the last quote is 11:00, the value is 100 *
                        // 30 / 60 = 50. Math.Max keeps a negative result at 0.
                        progressAllTrades.Value = Math.Max(0, (int)(100 * (last_record.TradeTime.Ticks - first_rec_time.Ticks) / (last_hist_quote_time.Ticks - first_rec_time.Ticks)));
                    }
                }
            } finally {
                allTrades.Rwlocker.ExitReadLock();
            }
        }

        /// <summary>
        /// Copies planned buy and sell sizes from each entry's orders info into the holding entries
        /// and repaints the list. It is raised by ordersInfo.onChanged, possibly off the UI thread,
        /// and called directly after synchronization.
        /// </summary>
        private void onUpdateOrdersForHolding()
        {
            // Same rule as the order tables: nothing is applied before synchronization. The check
            // runs on the calling thread before the call is marshalled to the UI thread.
            if (!(connection != null && connection.Synchronized)) {
                return;
            }

            if (InvokeRequired) {
                BeginInvoke(new Action(onUpdateOrdersForHolding));
                return;
            }
            // From here on, the holding list and its view are touched, which must happen on the UI
            // thread.
            Utils.assertMainThread();

            // One onChanged event refreshes every entry, not just the security whose orders
            // changed.
            foreach (HoldSecurityInfo i in holding) {
                i.PlannedPosBuy = i.ordersInfo.PlannedBuySize;
                i.PlannedPosSell = i.ordersInfo.PlannedSellSize;
            }

            // Only a repaint is needed, since the number of rows does not change here.
            listViewHolding.Invalidate();
        }

        /// <summary>
        /// Rebuilds holding from the connection's selected securities, then fills current positions
        /// from the connection's holding list. It is called after an account is assigned and after
        /// the selection changes, always on the UI thread.
        /// </summary>
        private void updateHoldingFromTable()
        {
            Utils.assertMainThread();

            // Handlers on the old entries are removed before the list is cleared. Otherwise each
            // rebuild would leave earlier entries still raising onUpdateOrdersForHolding.
            foreach (HoldSecurityInfo hsi in holding) {
                hsi.ordersInfo.onChanged -= onUpdateOrdersForHolding;
            }

            // Row order in the view follows the order of SelectedSecurities. With a null selection
            // list, holding stays empty.
            holding.Clear();
            List<SelectedSecurityInfo> sec_list = connection.SelectedSecurities;
            if (sec_list != null) {
                foreach (SelectedSecurityInfo ssi in sec_list) {
                    HoldSecurityInfo hsi = new HoldSecurityInfo() { SecBoard = ssi.SecBoard, SecCode = ssi.SecCode, ShortName = ssi.ShortName };
                    // The per-security orders summary supplies the planned sizes now and raises
                    // onChanged later, which keeps these rows current.
                    hsi.ordersInfo = connection.OrdersList.getOrdersInfo(ssi.SecBoard, ssi.SecCode);
                    hsi.ordersInfo.onChanged += onUpdateOrdersForHolding;
                    hsi.PlannedPosBuy = hsi.ordersInfo.PlannedBuySize;
                    hsi.PlannedPosSell = hsi.ordersInfo.PlannedSellSize;
                    holding.Add(hsi);
                }
            }

            // Holding keys are split on ':' to recover board and code.
            char[] separator = new char[] { ':' };
            connection.HoldingList.rwLocker.EnterReadLock();
            try {
                foreach (KeyValuePair<string, HoldingInfo> hi in connection.HoldingList) {

                    // Holding keys have the form "BOARD:CODE". Parts 0 and 1 must match a selected
                    // security's board and code. A key with no ':' makes secUid[1] throw. Entries
                    // for securities that are not selected are skipped.
                    String[] secUid = hi.Key.Split(separator);
                    // Find returns the first match or null, so duplicate board and code pairs give
                    // the position only to the first entry.
                    HoldSecurityInfo hsi = holding.Find(delegate (HoldSecurityInfo item) { return item.SecBoard == secUid[0] && item.SecCode == secUid[1]; });
                    if (hsi != null) {
                        hsi.CurrentPos = hi.Value.curQuantity;
                    }
                }
            } finally {
                connection.HoldingList.rwLocker.ExitReadLock();
            }

            // The list is virtual, so its size must follow the rebuilt list. Rows are fetched by
            // index from holding in listViewHolding_RetrieveVirtualItem.
            listViewHolding.VirtualListSize = holding.Count;  // Holding changed
            listViewHolding.Invalidate();
        }

        /// <summary>
        /// Restores size, panel heights, column widths, the expand state and child windows from
        /// saved settings, or builds new settings from the current form when there are none.
        /// Restored child windows receive the current connection, which is null if none has started
        /// yet.
        /// </summary>
        public void initWindowSettings(MainWindowSettings saved_settings)
        {
            if (saved_settings != null) {
                // Window position and size are restored first, before panel heights are applied
                // inside it.
                saved_settings.applyRectTo(this);
                // A saved height of zero or less keeps the designer height for that panel.
                if (saved_settings.positionsHeight > 0) {
                    panelPositions.Height = saved_settings.positionsHeight;
                }
                if (saved_settings.holdingHeight > 0) {
                    panelHolding.Height = saved_settings.holdingHeight;
                }
                if (saved_settings.ordersHeight > 0) {
                    panelOrders.Height = saved_settings.ordersHeight;
                }

                expandButtons.Expanded = saved_settings.expandButtonsState;

                // The two arrays are paired by position: holding, orders, then stop orders. For
                // example, saved holding widths [112, 80] on its seven columns set only the first
                // two.
                List<int>[] col_widths = new List<int>[] { saved_settings.colWidthsHolding, saved_settings.colWidthsOrders, saved_settings.colWidthsStopOrders };
                ListView[] lists = new ListView[] { listViewHolding, listViewOrders, listViewStopOrders };
                for (int i = 0, I = col_widths.Count(); i < I; i++) {
                    List<int> w = col_widths[i];
                    ListView.ColumnHeaderCollection cols = lists[i].Columns;
                    // Widths are applied up to the shorter of the saved list and the current
                    // columns, so extra saved entries or extra columns are ignored.
                    for (int j = 0, J = w.Count, J1 = cols.Count; j < J && j < J1; j++) {
                        cols[j].Width = w[j];
                    }
                }

                createSavedWindows(saved_settings.childWindows);
                // The settings are kept only after the saved child windows have been created.
                windowSettings = saved_settings;
            } else {
                // With nothing saved, a fresh settings object is filled from the current form, so
                // saveConfig always has an object to write into.
                windowSettings = new MainWindowSettings();
                windowSettings.updateFrom(this);
            }
        }

        /// <summary>
        /// Reopens child windows in the order they were saved, which saveConfig writes with
        /// orderbooks first.
        /// </summary>
        private void createSavedWindows(List<WindowSettings> childWindows)
        {
            // Only orderbook, all-trades and trades settings are restored. Other kinds are
            // skipped.
            foreach (WindowSettings ows in childWindows) {
                if (ows is OrderbookWindowSettings) {
                    OrderbookWindowSettings i = (OrderbookWindowSettings)ows;
                    // Only the orderbook uses its own saved entry. The trades and all-trades
                    // windows take their position from Config inside their create methods, so for
                    // them the saved entry only decides that the window opens.
                    createNewOrderbookForm(i, i.continuous).assignConnection(connection);
                } else if (ows is AllTradesWindowSettings) {
                    createNewAllTradesForm().assignConnection(connection);
                } else if (ows is TradesWindowSettings) {
                    createNewTradesForm().assignConnection(connection);
                }
            }
        }

        /// <summary>
        /// Subscribes this form to the connection's sync, account, status, slot-state, table-view
        /// and session events, to the holding and system-time tables, to both order tables and to
        /// messages. It is called once per new connection from startNewConnection, and each handler
        /// marshals to the UI thread itself where needed.
        /// </summary>
        private void setupEventHandlers()
        {
            connection.evhSynchronizedSync += rqs_evhSynchronized;
            connection.evhAccountAssigned += onAccountAssigned;
            connection.Slot.rqs.evhUpdateStatus += rqs_evhUpdateStatus;
            connection.Slot.evhSlotState += slot_evhSlotState;
            connection.Slot.evhSlotStateChanged += slot_evhSlotStateChanged;
            connection.Slot.rqs.evhUpdateAllTableViews += rqs_evhUpdateAllTableViews;
            connection.Slot.rqs.evhNewSession += rqs_evhNewSession;
            // Adds and updates on the holding table share one handler, because both events carry a
            // complete row.
            Table tblHolding = connection.Slot.LookupTable("FIRM_HOLDING_TOTAL");
            tblHolding.evhAddRow += tblHolding_evhAddOrUpdateRow;
            tblHolding.evhUpdateRow += tblHolding_evhAddOrUpdateRow;
            Table tblTime = connection.Slot.LookupTable("TESYSTIME");
            tblTime.evhAddRow += tblSysTime_evhAddOrUpdateRow;
            tblTime.evhUpdateRow += tblSysTime_evhAddOrUpdateRow;
            // The flag tells ordersTable_onUpdated which table and list view to refresh: false for
            // orders and true for stop orders.
            connection.OrdersTable.onUpdated += delegate() { ordersTable_onUpdated(false); };
            connection.StopOrdersTable.onUpdated += delegate() { ordersTable_onUpdated(true); };
            connection.Messages.onMessagesUpdated += onMessagesUpdated;
        }

        /// <summary>
        /// Shows or hides the three optional holding columns to match the columns the server's
        /// tables actually carry. Each column is toggled only when its presence in the view differs
        /// from the server table.
        /// </summary>
        private void rqs_evhUpdateAllTableViews(object sender, TableListEventArgs e)
        {
            DataTable tblSec = e.RequestSocket.slot.GetTable("SECURITIES");
            DataTable tblHolding = e.RequestSocket.slot.GetTable("FIRM_HOLDING_TOTAL");
            // The column is shown only while the holding table has VARMARGIN or VARMARGINOPT. The
            // two margin columns below follow BUYDEPOSIT and SELLDEPOSIT in SECURITIES.
            // Columns.Add puts a re-added column at the end.
            if (listViewHolding.Columns.Contains(colHoldingVariationMargin) != (tblHolding.Columns.Contains("VARMARGIN") || tblHolding.Columns.Contains("VARMARGINOPT"))) {
                if (listViewHolding.Columns.Contains(colHoldingVariationMargin)) {
                    listViewHolding.Columns.Remove(colHoldingVariationMargin);
                } else {
                    listViewHolding.Columns.Add(colHoldingVariationMargin);
                }
            }
            if (listViewHolding.Columns.Contains(colHoldingInitialMarginBuy) != tblSec.Columns.Contains("BUYDEPOSIT")) {
                if (listViewHolding.Columns.Contains(colHoldingInitialMarginBuy)) {
                    listViewHolding.Columns.Remove(colHoldingInitialMarginBuy);
                } else {
                    listViewHolding.Columns.Add(colHoldingInitialMarginBuy);
                }
            }
            if (listViewHolding.Columns.Contains(colHoldingInitialMarginSell) != tblSec.Columns.Contains("SELLDEPOSIT")) {
                if (listViewHolding.Columns.Contains(colHoldingInitialMarginSell)) {
                    listViewHolding.Columns.Remove(colHoldingInitialMarginSell);
                } else {
                    listViewHolding.Columns.Add(colHoldingInitialMarginSell);
                }
            }
        }

        /// <summary>
        /// Queued to the UI thread, since startNewConnection changes controls and binds child
        /// windows.
        /// </summary>
        private void rqs_evhNewSession(object sender, TableEventArgs e)
        {
            if (InvokeRequired) {
                BeginInvoke(new TableEventHandler(rqs_evhNewSession), new object[] { sender, e });
                return;
            }
            // A new session from the server triggers a full reconnect with the stored credentials.
            startNewConnection(server, port, login, password, pubkey_fn);
        }

        /// <summary>
        /// Lets BeginInvoke carry the stop flag back to ordersTable_onUpdated on the UI thread.
        /// </summary>
        private delegate void OrdersTableUpdateDelegate(bool stop);
        /// <summary>
        /// Resizes and repaints the orders or stop-orders list after its table changes. Before
        /// synchronization, updates are dropped, and rqs_evhSynchronized later sets both sizes at
        /// once.
        /// </summary>
        private void ordersTable_onUpdated(bool stop)
        {
            // Updates are ignored until the connection has synchronized. rqs_evhSynchronized then
            // sets all list sizes at once.
            if (!connection.Synchronized) {
                return;
            }
            if (InvokeRequired) {
                BeginInvoke(new OrdersTableUpdateDelegate(ordersTable_onUpdated), new object[] { stop });
                return;
            }
            // The flag picks the table and its matching list view together, so the two never mix.
            OrdersTable ot = stop ? connection.StopOrdersTable : connection.OrdersTable;
            ListViewEx lv = stop ? listViewStopOrders : listViewOrders;

            // The count is read under the table's read lock, and the lock is released before the
            // list view is touched.
            int count = 0;
            ot.Rwlocker.EnterReadLock();
            try {
                count = ot.Count;
            } finally {
                ot.Rwlocker.ExitReadLock();
            }

            // If setting the size throws NullReferenceException, the exception is traced and the
            // top item is cleared, so the update does not abort.
            try {
                lv.VirtualListSize = count;
            } catch (NullReferenceException) {
                logger.Trace("NullReferenceException when setting VirtualListSize");
                lv.TopItem = null;
            }
            // Scrolls to the last row. With no rows there is nothing to show.
            if (count > 0) {
                lv.EnsureVisible(count - 1);
            }

            lv.Invalidate();
        }

        /// <summary>
        /// Shows the server clock from the TIME column of each added or updated system-time row.
        /// The cast requires TIME to hold a DateTime, and for example 14:05:09 is shown as
        /// "14:05:09".
        /// </summary>
        private void tblSysTime_evhAddOrUpdateRow(object sender, TableDataEventArgs e)
        {
            if (InvokeRequired) {
                BeginInvoke(new TableDataEventHandler(tblSysTime_evhAddOrUpdateRow), new object[] { sender, e });
                return;
            }
            statusLabelServerTime.Text = ((DateTime)e.DataRow["TIME"]).ToString("HH:mm:ss");
        }

        /// <summary>
        /// Detaches the synchronization, account and status handlers and the grid formatting
        /// handler from the current connection. It is called from FormPostClosing while the window
        /// is closing.
        /// </summary>
        private void removeEventHandlers()
        {
            if (connection != null) {
                connection.evhSynchronizedSync -= rqs_evhSynchronized;
                connection.evhAccountAssigned -= onAccountAssigned;
                dataGridPositions.CellFormatting -= dataGridPositions_CellFormatting;
                Slot sl = connection.Slot;
                // The request socket may be null here, so it is checked before unsubscribing from
                // it.
                if (sl.rqs != null) {
                    sl.rqs.evhUpdateStatus -= rqs_evhUpdateStatus;
                }
            }
        }

        /// <summary>
        /// Puts the connection's latest status message in the left status label.
        /// </summary>
        private void rqs_evhUpdateStatus(object sender, TableEventArgs e)
        {
            if (InvokeRequired) {
                // Invoke blocks the caller until the status text is set.
                Invoke(new TableEventHandler(rqs_evhUpdateStatus), new object[] { sender, e });
                return;
            }
            statusLabelStatus.Text = e.Message;
        }

        /// <summary>
        /// Runs on the UI thread when the connection assigns an account. It offers the securities
        /// selector if nothing is selected, then rebuilds the holding list from the possibly
        /// changed selection.
        /// </summary>
        private void onAccountAssigned()
        {
            Utils.assertMainThread();
            if (connection.SelectedSecurities.Count < 1) {
                // TopMost is raised for the box while any orderbook is topmost, then always reset
                // to false rather than to its earlier value.
                TopMost = NeedTopMost();
                if (MessageBox.Show(this,
                        "Нет активных инструментов. Открыть окно выбора?\r\nИзменить список активных инструментов можно в любой момент, используя меню Действия -> Выбрать инструменты.",
                        "Не выбраны инструменты", MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question, MessageBoxDefaultButton.Button1)
                    == DialogResult.Yes) {
                    showSecuritiesSelectForm();
                }
                TopMost = false;
            }
            // The holding list is rebuilt whatever the answer to the prompt.
            updateHoldingFromTable();
        }

        /// <summary>
        /// Runs once the connection reports it is synchronized, after which order and holding
        /// updates are applied. It binds the positions grid, sets all three list sizes from the
        /// current data, repaints them and notifies every child window.
        /// </summary>
        private void rqs_evhSynchronized(object sender, TableEventArgs e)
        {
            if (InvokeRequired) {
                BeginInvoke(new TableEventHandler(rqs_evhSynchronized), new object[] { sender, e });
                return;
            }
            // Now on the UI thread, this applies planned sizes directly, since Synchronized is now
            // true.
            onUpdateOrdersForHolding();
            // The positions grid is bound here rather than at connect time, and it also starts
            // listening to POSITIONS changes.
            setupPositionsDataGrid();
            listViewHolding.VirtualListSize = holding.Count();
            listViewOrders.VirtualListSize = connection.OrdersTable.Count;
            listViewStopOrders.VirtualListSize = connection.StopOrdersTable.Count;
            foreach (ListViewEx lv in new ListViewEx[] { listViewHolding, listViewOrders, listViewStopOrders }) {
                lv.Invalidate();
            }
            foreach (OrderbookForm ob in orderbooks) {
                ob.onSynchronized();
            }
            foreach (AFWorkingForm w in windows) {
                w.onSynchronized();
            }
        }

        /// <summary>
        /// Updates current position and variation margin of the matching holding entry from a
        /// FIRM_HOLDING_TOTAL row, on the UI thread.
        /// </summary>
        void tblHolding_evhAddOrUpdateRow(object sender, TableDataEventArgs e)
        {
            if (InvokeRequired) {
                BeginInvoke(new TableDataEventHandler(tblHolding_evhAddOrUpdateRow), new object[] { sender, e });
                return;
            }
            DataRow rec = e.DataRow;
            String secCode = (String)rec["SECCODE"];
            // Rows are matched on the security code alone, and the first holding entry with that
            // code takes the update. Rows for codes that are not selected only trigger a repaint.
            HoldSecurityInfo hsi = holding.Find(delegate (HoldSecurityInfo item) { return item.SecCode == secCode; });

            if (hsi != null) {
                // The cast requires CURRENTPOS to be stored as a 64-bit integer in the row.
                hsi.CurrentPos = (long)rec["CURRENTPOS"];
                // Variation margin is the sum of VARMARGIN and VARMARGINOPT, and a missing column
                // counts as 0. For example, 120.5 and -20.0 give 100.5.
                hsi.VariationMargin = (rec.Table.Columns.Contains("VARMARGIN") ? (double)rec["VARMARGIN"] : 0.0) + (rec.Table.Columns.Contains("VARMARGINOPT") ? (double)rec["VARMARGINOPT"] : 0.0);
            }
            listViewHolding.Invalidate();
        }

        /// <summary>
        /// Binds the positions grid to a filtered copy of POSITIONS and shows the USD rate from
        /// RISK_INFO. It then subscribes to POSITIONS adds, updates and clears, so each change
        /// rebuilds the grid through invalidateGrid.
        /// </summary>
        private void setupPositionsDataGrid()
        {
            Table tbl = connection.Slot.LookupTable("POSITIONS");
            Table tbl_risk = connection.Slot.LookupTable("RISK_INFO");

            DataTable dt = tbl_risk.GetData();
            // The grid shows a copy: the live table changes on the connection's thread, and a grid
            // bound to it would be repainted from there. invalidateGrid rebinds it on each change.
            DataView dv;
            lock (tbl.GetData().Rows.SyncRoot)
                dv = positionsView(tbl.GetData().Copy());
            dataGridPositions.DataSource = dv;

            // The rate is read from the first RISK_INFO row only. With no rows, the label keeps
            // its previous text.
            if (dt.Rows.Count > 0)
                label_usdrate.Text = string.Format("USD: {0} руб.", dt.Rows[0]["USDRATE"]);

            // The rate label and currency toggle appear only when connection.ICB is true.
            label_usdrate.Visible = connection.ICB;
            bt_rubdoll.Visible = connection.ICB;

            // Headers are applied after binding, because the grid generates its columns from the
            // bound view.
            Utils.setupGridHeaders(dataGridPositions, positionsVisibleCols, positionsCaptions);

            // Adds, updates and clears each trigger a full rebuild of the grid rather than a
            // row-level change.
            tbl.evhAddRow += delegate (object s, TableDataEventArgs e) { invalidateGrid(dataGridPositions); };
            tbl.evhUpdateRow += delegate(object s, TableDataEventArgs e) { invalidateGrid(dataGridPositions); };
            tbl.evhClearData += delegate(object s, TableDataEventArgs e) { invalidateGrid(dataGridPositions); };
        }

        /// <summary>
        /// Wraps a table copy in a view. A row filter is applied only when the table has an ACCCODE
        /// column, and otherwise every row is shown.
        /// </summary>
        private static DataView positionsView(DataTable dt)
        {
            DataView dv = new DataView(dt);
            if (dt.Columns.Contains("ACCCODE")) {
                // Only rows whose ACCCODE is empty or 0 are shown.
                dv.RowFilter = "ACCCODE=''" + " OR ACCCODE=0";
            }
            return dv;
        }

        /// <summary>
        /// When false, the grid shows POSITIONS as is. When true, RISK_INFO values overlay the
        /// first POSITIONS row. bt_rubdoll toggles it and shows P or $.
        /// </summary>
        bool roubles = false;

        /// <summary>
        /// Flips the display mode, updates the button caption and rebuilds the grid at once.
        /// </summary>
        private void bt_rubdoll_Click(object sender, EventArgs e)
        {
            roubles = !roubles;
            bt_rubdoll.Text = roubles ? "P" : "$";
            invalidateGrid(dataGridPositions);
        }

        /// <summary>
        /// Lets Invoke carry the grid argument back to invalidateGrid on the UI thread.
        /// </summary>
        private delegate void invalidateGridDelegate(DataGridView grid);
        /// <summary>
        /// Rebuilds the positions grid from fresh table copies in the current display mode, then
        /// ends any edit and repaints. It is called from POSITIONS table events on other threads
        /// and from the currency toggle.
        /// </summary>
        private void invalidateGrid(DataGridView grid)
        {
            if (InvokeRequired) {
                // Invoke blocks the calling thread until the grid is rebuilt on the UI thread.
                Invoke(new invalidateGridDelegate(invalidateGrid), new object[] { grid });
                return;
            }

            // Grids are matched by Name. Any other grid is only ended and repainted, without
            // rebinding.
            if (grid.Name == dataGridPositions.Name) {
                Table tbl_risk = connection.Slot.LookupTable("RISK_INFO");
                // Works on copies, so the live RISK_INFO and POSITIONS tables are never written.
                // Every RISK_INFO column except USDRATE replaces the same-named column in the
                // first POSITIONS row only. Each such column must exist in POSITIONS, or the
                // assignment throws.
                DataTable dt_risk = tbl_risk.GetData().Copy();

                if (roubles) {
                    Table tbl = connection.Slot.LookupTable("POSITIONS");
                    DataTable dt = tbl.GetData().Copy();

                    // If either table is empty, the method returns before EndEdit and Invalidate,
                    // and the grid keeps its previous data source.
                    if (dt.Rows.Count < 1 || dt_risk.Rows.Count < 1)
                        return;

                    // For example, if RISK_INFO row 0 has PROFIT 150 and USDRATE 90, POSITIONS row
                    // 0 gets PROFIT 150, and USDRATE is left as it was.
                    foreach (DataColumn dc in dt_risk.Columns)
                        if (dc.ColumnName != "USDRATE")
                            dt.Rows[0][dc.ColumnName] = dt_risk.Rows[0][dc.ColumnName];

                    // The same ACCCODE filter as in setupPositionsDataGrid is applied, and headers
                    // are set again because rebinding regenerates the columns.
                    dataGridPositions.DataSource = positionsView(dt);
                    Utils.setupGridHeaders(dataGridPositions, positionsVisibleCols, positionsCaptions);
                } else {
                    Table tbl_pos = connection.Slot.LookupTable("POSITIONS");
                    DataTable dt_pos = tbl_pos.GetData().Copy();

                    dataGridPositions.DataSource = positionsView(dt_pos);
                    Utils.setupGridHeaders(dataGridPositions, positionsVisibleCols, positionsCaptions);
                }

                // The rate label follows the latest RISK_INFO copy in either mode.
                if (dt_risk.Rows.Count > 0)
                    label_usdrate.Text = string.Format("USD: {0} руб.", dt_risk.Rows[0]["USDRATE"]);
            }

            grid.EndEdit();
            grid.Invalidate();
        }

        /// <summary>
        /// Formats only cells in columns named in positionsNumberFormatCols. Every other cell keeps
        /// the grid's default formatting.
        /// </summary>
        private void dataGridPositions_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (positionsNumberFormatCols.Contains(dataGridPositions.Columns[e.ColumnIndex].Name)) {
                decimal value;
                // Values are parsed with a copy of the configured number format and redrawn as N2.
                // For example, 1234.5 becomes 1234.50 with the configured separators. Only a sign
                // and a decimal point are accepted, so text with group separators is left as is.
                if (decimal.TryParse(e.Value.ToString(),
                        System.Globalization.NumberStyles.AllowDecimalPoint |
                        System.Globalization.NumberStyles.AllowLeadingSign,
                        (System.Globalization.NumberFormatInfo)Config.instance.appearance.NumberFormatInfo.Clone(),
                        out value)) {
                    // FormattingApplied makes the grid use e.Value as given. When parsing fails it
                    // stays false, and the grid formats the raw value itself.
                    e.Value = value.ToString("N2", Config.instance.appearance.NumberFormatInfo);
                    e.FormattingApplied = true;
                }
            }
        }

        private delegate void updateUiForSlotStateDelegate(SlotState state);
        /// <summary>
        /// Sets the connection icon and text and enables the menus and group buttons for the given
        /// slot state. It must run on the UI thread, and is reached from both slot-state handlers
        /// and from startNewConnection.
        /// </summary>
        private void updateUiForSlotState(SlotState state)
        {
            // Once the form has closed, slot-state updates are ignored.
            if (closed) {
                return;
            }

            // A state with no entry in slot_state_images gets no icon.
            statusLabelConnState.Image = Utils.slot_state_images.ContainsKey(state) ? Utils.slot_state_images[state] : null;
            statusLabelConnState.Text = state.ToString();
            // Connect is enabled only while disconnected, which matches the check in
            // menuItemConnect_Click.
            menuItemConnect.Enabled = (state == SlotState.Disconnected);
            // Disconnect depends on the connection's own check rather than only on the state
            // passed in.
            menuItemDisconnect.Enabled = (connection != null) && connection.IsDisconnectPossible;
            // The securities filter and all four group-operation buttons are usable only while the
            // slot is connected.
            bool online = (state == SlotState.Connected);
            menuItemSecuritiesFilter.Enabled = online;
            btnCloseAllPositions.Enabled = online;
            btnDropAllOrders.Enabled = online;
            btnDropAllStopOrders.Enabled = online;
            btnDropAndCloseAll.Enabled = online;
        }

        /// <summary>
        /// Queues the control update to the UI thread with the new state, unless the window has
        /// already closed.
        /// </summary>
        private void slot_evhSlotState(object sender, SlotEventArgs e)
        {
            if (closed) {
                return;
            }
            if (InvokeRequired) {
                BeginInvoke(new updateUiForSlotStateDelegate(updateUiForSlotState), new object[] { e.State });
                return;
            }
            updateUiForSlotState(e.State);
        }

        /// <summary>
        /// Besides updating controls, this reports access denial to the error log and forwards the
        /// change to each orderbook. Work off the UI thread is queued with the original sender and
        /// arguments.
        /// </summary>
        public void slot_evhSlotStateChanged(object sender, SlotEventArgs e)
        {
            if (closed) {
                return;
            }
            if (InvokeRequired) {
                BeginInvoke(new SlotEventHandler(slot_evhSlotStateChanged), new object[] { sender, e });
                return;
            }

            if (e.State == SlotState.AccessDenied) {
                string message = "Доступ запрещен";
                if (!string.IsNullOrEmpty(e.Message)) {
                    message += string.Format(": '{0}'", e.Message);
                }
                // The server's message, if any, is appended in quotes.
                Errors.ErrorManager.AddError(new Errors.ApplicationError(message));
            }

            // Orderbooks receive the state change before this form updates its own controls.
            foreach (OrderbookForm ob in orderbooks) {
                ob.onSlotStateChanged(sender, e);
            }

            updateUiForSlotState(e.State);
        }

        /// <summary>
        /// Opens the connect dialog, and on OK sets up caching and starts a new connection with the
        /// entered values.
        /// </summary>
        private void menuItemConnect_Click(object sender, EventArgs e)
        {
            logger.Debug("'Connect' clicked: slot state = {0}", connection != null ? connection.Slot.State.ToString() : "None");
            // Connecting is allowed only with no connection or a disconnected slot.
            if (connection != null && connection.Slot.State != SlotState.Disconnected) {
                return;
            }
            // The dialog is given this window's settings, and if initWindowSettings has not run,
            // the list holds a single null.
            ConnectForm cf = new ConnectForm(new List<MainWindowSettings> { windowSettings }, false);
            cf.TopMost = NeedTopMost();
            if (cf.ShowDialog(this) == DialogResult.OK) {
                // The caching system is set up for the chosen server and port before the
                // connection starts.
                CachingManager.InitializeCachingSystem(cf.server, cf.port.ToString());
                startNewConnection(cf.server, cf.port, cf.username, cf.password, cf.pubKey);
            }
            // The dialog is released whether or not the user confirmed.
            cf.DisposeEx();
        }

        /// <summary>
        /// Disconnects only when the connection reports that it can, the same check that enables
        /// this menu item.
        /// </summary>
        private void menuItemDisconnect_Click(object sender, EventArgs e)
        {
            if (connection != null && connection.IsDisconnectPossible) {
                connection.disconnect();
            }
        }

        private void menuItemExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Used for dialogs opened from this window, such as connect, about, EULA, feedback and
        /// settings.
        /// </summary>
        public bool NeedTopMost()
        {
            // True if any orderbook of this window is topmost. Dialogs use it so they are not
            // hidden behind those orderbooks.
            return orderbooks.Exists(delegate (OrderbookForm ob) { return ob.TopMost; });
        }

        /// <summary>
        /// Detaches this window from its connection at close. It stops the all-trades timer,
        /// removes handlers, detaches every child window, sets closed and shuts the connection
        /// down.
        /// </summary>
        public void FormPostClosing(object sender, FormClosingEventArgs e)
        {
            logger.Debug("PostClosing...");
            if (timerAllTradesLoad != null) {
                timerAllTradesLoad.Stop();
                timerAllTradesLoad.Dispose();
            }
            removeEventHandlers();
            foreach (OrderbookForm ob in orderbooks) {
                ob.assignConnection(null);
            }
            foreach (AFWorkingForm w in windows) {
                w.assignConnection(null);
            }
            // The flag is set after the child windows are detached but before shutdown, so
            // slot-state events raised during shutdown no longer touch this form.
            closed = true;
            if (connection != null) {
                connection.shutdown(true);
            }
        }

        /// <summary>
        /// Opens the securities selector. On OK with a result, it replaces the selection, saves the
        /// config, notifies child windows and reloads holding. The topMost flag is passed to the
        /// dialog.
        /// </summary>
        private void showSecuritiesSelectForm(bool topMost)
        {
            // Works only while connected and after the selected-securities list exists.
            if (connection == null || connection.Slot.State != SlotState.Connected || connection.SelectedSecurities == null) {
                return;
            }

            List<SelectedSecurityInfo> oldSel = connection.SelectedSecurities;
            SecuritiesSelectForm ssf = new SecuritiesSelectForm(connection, oldSel);
            ssf.TopMost = topMost;
            if (ssf.ShowDialog() == DialogResult.OK) {
                List<SelectedSecurityInfo> newSel = ssf.getResult();
                if (newSel != null) {
                    // The connection's list is changed in place rather than replaced, so
                    // connection.SelectedSecurities keeps the same list object.
                    oldSel.Clear();
                    oldSel.AddRange(newSel);
                    // The configuration is saved right after the selection changes, before child
                    // windows react.
                    Config.instance.save();
                    foreach (OrderbookForm ob in orderbooks) {
                        ob.onSelectedSecuritiesChanged();
                    }
                    foreach (AFWorkingForm w in windows) {
                        w.onSelectedSecuritiesChanged();
                    }
                    // Holding data is reloaded before the holding list is rebuilt from it.
                    connection.loadHoldingInfo(null);
                    updateHoldingFromTable();
                }
            }
            // The dialog is disposed however it closed.
            ssf.Dispose();
        }

        private void showSecuritiesSelectForm()
        {
            showSecuritiesSelectForm(false);
        }

        private void menuItemSecuritiesFilter_Click(object sender, EventArgs e)
        {
            showSecuritiesSelectForm(NeedTopMost());
        }

        /// <summary>
        /// Sends withdrawal requests for open orders on the selected securities. The stop flag
        /// picks the stop-orders table and delete queue instead of the ordinary ones.
        /// </summary>
        public void dropAllOrdersWholeMarket(bool stop)
        {
            if (connection == null || connection.Slot.State != SlotState.Connected) {
                return;
            }
            List<SelectedSecurityInfo> secList = connection.SelectedSecurities;
            if (secList == null || secList.Count < 1) {
                return;
            }
            // Only orders with status "O" or " " on a currently selected security are withdrawn.
            // Stop orders go to StopOrderDel and others to OrderDel, in one batch. An empty
            // selection or a missing connection does nothing.
            var ol = from o in (stop ? connection.StopOrdersTable : connection.OrdersTable).getAllOrders()
                     where (o.Status == "O" || o.Status == " ") && secList.FindIndex(delegate (SelectedSecurityInfo ssi) { return ssi.SecBoard == o.SecBoard && ssi.SecCode == o.SecCode; }) >= 0
                     select o.OrderNo;
            (stop ? connection.StopOrderDel : connection.OrderDel).Add(new List<long>(ol));
        }

        private void btnDropAllOrders_Click(object sender, EventArgs e)
        {
            dropAllOrdersWholeMarket(false);
        }

        private void btnDropAllStopOrders_Click(object sender, EventArgs e)
        {
            dropAllOrdersWholeMarket(true);
        }

        /// <summary>
        /// The three steps of dropAndCloseAllWholeMarket run one after another while the guard is
        /// held.
        /// </summary>
        private void btnDropAndCloseAll_Click(object sender, EventArgs e)
        {
            lock (dropAndCloseAllGuard) { // Очистка не дублируется
                dropAndCloseAllWholeMarket();
            }
        }

        /// <summary>
        /// Closes every position at market through the connection, passing null, null and 0.0 for
        /// the other arguments. It does nothing unless the slot is connected.
        /// </summary>
        public void closeAllPositionsWholeMarket()
        {
            if (connection == null || connection.Slot.State != SlotState.Connected) {
                return;
            }
            connection.CloseAllPositions(null, null, 0.0, AutomaticsModeParams.T_ExitMode.Market);
        }

        private void btnCloseAllPositions_Click(object sender, EventArgs e)
        {
            closeAllPositionsWholeMarket();
        }

        public void dropAndCloseAllWholeMarket()
        {
            // Sequence: stop orders are withdrawn first, then ordinary orders, then positions are
            // closed at market. Each step checks the connection on its own and returns early when
            // it is offline.
            dropAllOrdersWholeMarket(true);
            dropAllOrdersWholeMarket(false);
            closeAllPositionsWholeMarket();
        }

        private delegate void updateOrderbookButtonCaptionDelegate(ToolStripButton btn, string text);
        /// <summary>
        /// Sets the text of an orderbook's toolbar button. It is reached through the form's
        /// UpdateCaption callback, and off the UI thread the change is queued with BeginInvoke.
        /// </summary>
        private void updateOrderbookButtonCaption(ToolStripButton btn, string text)
        {
            if (InvokeRequired) {
                BeginInvoke(new updateOrderbookButtonCaptionDelegate(updateOrderbookButtonCaption), new object[] { btn, text });
                return;
            }
            btn.Text = text;
        }

        /// <summary>
        /// Creates and shows a working form of type TForm and ties its membership in windows and
        /// the menu item's check mark to the form's lifetime. When settings are given, the form is
        /// placed manually from them. With null settings, the form's default start position is
        /// used.
        /// </summary>
        private TForm createNewWorkingForm<TForm, TWindowSettings>(TWindowSettings ws, ToolStripMenuItem menu_item)
            where TForm : AFWorkingForm, new()
            where TWindowSettings : WindowSettings
        {
            Utils.assertMainThread();

            TForm form = new TForm();
            form.ShowInTaskbar = true; // Bug in .Net: 0-sized window without taskbar button can't be maximized: disable 0-size window if you want it to be hidden
            // A working form is in windows only between Load and FormClosed. The menu item check
            // mirrors that.
            form.Load += delegate (object s, EventArgs e) {
                windows.Add((AFWorkingForm)s);
                menu_item.Checked = true;
            };
            form.FormClosed += delegate (object s, FormClosedEventArgs e) {
                windows.Remove((AFWorkingForm)s);
                menu_item.Checked = false;
            };
            if (ws != null) {
                form.StartPosition = FormStartPosition.Manual;
                ws.applyRectTo(form);
            }
            // Show raises Load, which registers the form. Callers assign the connection
            // afterwards.
            form.Show(this);
            return form;
        }

        /// <summary>
        /// Position comes from the global all-trades settings, then the connection and the form's
        /// own settings are applied after it is shown.
        /// </summary>
        private AllTradesForm createNewAllTradesForm()
        {
            AllTradesForm newForm = createNewWorkingForm<AllTradesForm, AllTradesWindowSettings>(Config.instance.allTradesWindowSettings, menuItemWindowAllTrades);
            newForm.assignConnection(connection);
            newForm.initWindowSettings();
            return newForm;
        }

        /// <summary>
        /// Same sequence as createNewAllTradesForm, using the trades settings and menu item.
        /// </summary>
        private TradesForm createNewTradesForm()
        {
            TradesForm newForm = createNewWorkingForm<TradesForm, TradesWindowSettings>(Config.instance.tradesWindowSettings, menuItemWindowTrades);
            newForm.assignConnection(connection);
            newForm.initWindowSettings();
            return newForm;
        }

        /// <summary>
        /// The settings may be null, and both callers in this form pass null, so the window opens
        /// at its default position.
        /// </summary>
        private MessagesForm createNewMessagesForm(MessagesWindowSettings ws)
        {
            MessagesForm newForm = createNewWorkingForm<MessagesForm, MessagesWindowSettings>(ws, menuItemWindowMessages);
            newForm.assignConnection(connection);
            newForm.initWindowSettings(ws);
            return newForm;
        }

        /// <summary>
        /// Brings a window back into view when it lies fully off its screen. It is used when an
        /// orderbook button is clicked or an open orderbook is reused.
        /// </summary>
        private static void correctFormScreenPosition(Form form)
        {
            Rectangle workingArea = Screen.FromControl(form).WorkingArea;
            // Only a window lying entirely outside the working area of its screen is moved.
            if (form.Left > workingArea.Right || form.Right < workingArea.Left|| form.Top > workingArea.Bottom || form.Bottom < workingArea.Top) {
                // Seeded from the current tick count cast to int, so successive calls usually get
                // different offsets.
                Random r = new Random((int)DateTime.Now.Ticks);
                // The window is centred on the working area with a jitter from -40 to 39 px on
                // each axis. For example, a 400x300 form in a 1920x1040 area at (0,0) lands at
                // (760+dx, 370+dy).
                Point loc = new Point(workingArea.X + workingArea.Width / 2 - form.Width / 2 + r.Next(-40, 40), workingArea.Y + workingArea.Height / 2 - form.Height / 2 + r.Next(-40, 40));
                form.Location = loc;
            }
        }

        /// <summary>
        /// Creates an orderbook form and adds a toolbar button that brings it forward. It wires
        /// activation and closing so Program.ActiveOrderbook and the button check marks stay in
        /// step across all main windows. Callers assign the connection after it returns.
        /// </summary>
        private OrderbookForm createNewOrderbookForm(OrderbookWindowSettings ows, bool continuous)
        {
            Utils.assertMainThread();

            OrderbookForm form = new OrderbookForm(continuous);
            // The form is listed before it is shown. The button's Tag links it back to the form
            // for updateOrderbookButtonCheck.
            orderbooks.Add(form);

            ToolStripButton btn = new ToolStripButton();
            // The 1x16 bitmap gives each orderbook button a 16 px image slot without drawing a
            // real picture.
            btn.Image = dummyToolbarBitmap;
            btn.ImageScaling = ToolStripItemImageScaling.None;
            // Clicking the button raises the form and moves it back on screen if it has drifted
            // off.
            btn.Click += delegate (object s, EventArgs e) {
                form.BringToFront();
                correctFormScreenPosition(form);
            };
            btn.Tag = form;
            toolStripOrderbooks.Items.Add(btn);

            form.FormClosed += delegate (object s, FormClosedEventArgs e) {
                toolStripOrderbooks.Items.Remove(btn);
                orderbooks.Remove(form);
                // When the active orderbook closes, the first orderbook left in this window takes
                // over. If there is none, the first orderbook of any other main window does. If
                // none exists anywhere, it stays null.
                if (form == Program.ActiveOrderbook) {
                    Program.ActiveOrderbook = orderbooks.FirstOrDefault();
                    if (Program.ActiveOrderbook == null)
                        foreach (MainForm mf in Program.AppContext.MainForms) {
                            Program.ActiveOrderbook = mf.orderbooks.FirstOrDefault();
                            if (Program.ActiveOrderbook != null)
                                break;
                        }
                    updateOrderbookButtonCheck();
                }
            };
            // Activating any orderbook makes it the program-wide active one and refreshes the
            // check marks in every main window.
            form.Activated += delegate (object s, EventArgs e) {
                Program.ActiveOrderbook = form;
                updateOrderbookButtonCheck();
            };
            // The form reports caption changes through this callback, which may run off the UI
            // thread, so the update goes through the marshalling method.
            form.UpdateCaption = delegate (string text) {
                updateOrderbookButtonCaption(btn, text);
            };

            if (ows != null) {
                form.StartPosition = FormStartPosition.Manual;
                ows.applyRectTo(form);
            }

            // Showing with this window as owner makes the orderbook an owned form, so Dispose
            // below also disposes it.
            form.Show(this);
            // Saved settings are applied after Show.
            form.initWindowSettings(ows);

            return form;
        }

        /// <summary>
        /// Static because it walks the orderbook toolbars of every main window. Only buttons whose
        /// Tag is an OrderbookForm are touched, so the fixed add and chart buttons, whose Tag is
        /// unset, are skipped.
        /// </summary>
        private static void updateOrderbookButtonCheck() {
            foreach (MainForm mf in Program.AppContext.MainForms) {
                foreach (ToolStripItem i in mf.toolStripOrderbooks.Items) {
                    OrderbookForm f = i.Tag as OrderbookForm;
                    if (f != null) {
                        ((ToolStripButton)i).Checked = (f == Program.ActiveOrderbook);
                    }
                }
            }
        }

        /// <summary>
        /// Opens a new orderbook of the given kind for the selected holding row, using saved window
        /// settings for that security when found, and switches it to the row's code.
        /// </summary>
        private void onOpenOrderbookClick(bool continuous)
        {
            // With nothing selected, the first security in the list is opened.
            if (holding.Count < 1) {
                return;
            }
            int n = 0;
            if (listViewHolding.SelectedIndices.Count > 0) {
                n = listViewHolding.SelectedIndices[0];
            }
            string secCode = holding[n].SecCode;
            string secBoard = holding[n].SecBoard;
            OrderbookWindowSettings ows = null;
            if (Config.instance.mainWindowSettings.Count > 0) {
                // Only the first saved main window's settings are searched, by "board:code" and
                // orderbook kind. With no saved main window, defaults are used.
                ows = Config.instance.mainWindowSettings[0].secWindows.FirstOrDefault(x => x.secUid[0] + ":" + x.secUid[1] == secBoard + ":" + secCode && x.continuous == continuous);
            }
            OrderbookForm newForm = createNewOrderbookForm(ows, continuous);
            newForm.assignConnection(connection);
            // The new orderbook is switched by security code only, without the board.
            newForm.switchToSecurity(secCode);
        }

        private void btnAddOrderbookWindow_Click(object sender, EventArgs e)
        {
            onOpenOrderbookClick(false);
        }

        private void btnAddContinuousOrderbook_Click(object sender, EventArgs e)
        {
            onOpenOrderbookClick(true);
        }

        /// <summary>
        /// Opens an hourly chart for the selected holding row, or the first row when none is
        /// selected. The synchronized state is passed along, and the call is skipped when the
        /// connection has no chart manager.
        /// </summary>
        private void btnOpenChart_Click(object sender, EventArgs e)
        {
            int n = 0;
            if (listViewHolding.SelectedIndices.Count > 0) {
                n = listViewHolding.SelectedIndices[0];
            }
            // With an empty list, no chart is opened.
            if (holding.Count > n) {
                connection.ChartManager?.OpenChart(holding[n].SecBoard, holding[n].SecCode, TimeFrameType.h1, connection.Synchronized, false);
            }
        }

        private void menuItemWindowAllTrades_Click(object sender, EventArgs e)
        {
            // The menu item toggles the window: if one is open, it is closed; otherwise one is
            // created.
            AFWorkingForm existingWindow = windows.Find(delegate (AFWorkingForm f) { return f is AllTradesForm; });
            if (existingWindow != null) {
                existingWindow.Close();
            } else {
                createNewAllTradesForm();
            }
        }

        /// <summary>
        /// Toggles the trades window the same way as the all-trades item does.
        /// </summary>
        private void menuItemWindowTrades_Click(object sender, EventArgs e)
        {
            AFWorkingForm existingWindow = windows.Find(delegate (AFWorkingForm f) { return f is TradesForm; });
            if (existingWindow != null) {
                existingWindow.Close();
            } else {
                createNewTradesForm();
            }
        }

        private void menuItemMessages_Click(object sender, EventArgs e)
        {
            AFWorkingForm existingWindow = windows.Find(delegate (AFWorkingForm f) { return f is MessagesForm; });
            if (existingWindow != null) {
                existingWindow.Close();
            } else {
                // Opening the window marks all messages read and hides the tray icon.
                createNewMessagesForm(null);
                connection.Messages.MarkMessagesAsRead();
                notifyIcon.Visible = false;
            }
        }

        /// <summary>
        /// Raises the messages window, or creates it if missing, then clears the unread state and
        /// hides the tray icon whatever path was taken.
        /// </summary>
        private void notifyIconOrBalloonClicked(object sender, EventArgs e)
        {
            AFWorkingForm existingWindow = windows.Find(delegate (AFWorkingForm f) { return f is MessagesForm; });
            if (existingWindow != null) {
                existingWindow.BringToFront();
            } else {
                createNewMessagesForm(null).assignConnection(connection);
            }
            connection.Messages.MarkMessagesAsRead();
            notifyIcon.Visible = false;
        }

        /// <summary>
        /// Called when the connection's messages change. active is the message passed on to an open
        /// messages window. With no unread messages, nothing happens.
        /// </summary>
        private void onMessagesUpdated(InfoMessage active)
        {
            if (connection == null) {
                return;
            }

            // The connection check runs before marshalling, so a null connection drops the update
            // entirely.
            if (InvokeRequired) {
                BeginInvoke(new InfoMessages.OnMessagesUpdatedDelegate(onMessagesUpdated), new object[] { active });
                return;
            }
            // An open messages window receives the message and everything is marked read.
            // Otherwise the tray icon appears with a balloon for 5000 ms.
            if (connection.Messages.HaveUnread()) {
                MessagesForm messagesForm = (MessagesForm)windows.Find(delegate (AFWorkingForm w) { return w is MessagesForm; });
                if (messagesForm != null) {
                    messagesForm.BringToFront();
                    messagesForm.OnMessagesUpdated(active);
                    connection.Messages.MarkMessagesAsRead();
                    notifyIcon.Visible = false;
                } else {
                    notifyIcon.Visible = true;
                    notifyIcon.ShowBalloonTip(5000, "Внимание", "Получены новые сообщения", ToolTipIcon.Info);
                }
            }
        }

        /// <summary>
        /// Writes the current layout and open child windows into windowSettings and returns it. If
        /// initWindowSettings has not run, it returns null without writing anything.
        /// </summary>
        public MainWindowSettings saveConfig()
        {
            if (windowSettings != null) {
                windowSettings.updateFrom(this);
                List<int>[] col_widths = new List<int>[] { windowSettings.colWidthsHolding, windowSettings.colWidthsOrders, windowSettings.colWidthsStopOrders };
                ListView[] lists = new ListView[] { listViewHolding, listViewOrders, listViewStopOrders };
                for (int i = 0, I = col_widths.Count(); i < I; i++) {
                    // Widths are stored in the current column order, which includes margin columns
                    // added or removed at run time.
                    col_widths[i].Clear();
                    foreach (ColumnHeader ch in lists[i].Columns) {
                        col_widths[i].Add(ch.Width);

                    }
                }
                // Panel heights are saved as they are, and initWindowSettings restores only values
                // above zero.
                windowSettings.positionsHeight = panelPositions.Height;
                windowSettings.holdingHeight = panelHolding.Height;
                windowSettings.ordersHeight = panelOrders.Height;
                windowSettings.expandButtonsState = expandButtons.Expanded;

                // The child list is rebuilt from scratch with orderbooks first, so a restore
                // reopens them in that order.
                windowSettings.childWindows.Clear();

                foreach (OrderbookForm ob in orderbooks) {
                    windowSettings.childWindows.Add(ob.saveConfig());
                }
                foreach (AFWorkingForm w in windows) {
                    // Message windows are not saved, so they are not reopened from settings.
                    if (!(w is MessagesForm)) {
                        windowSettings.childWindows.Add(w.saveConfig());
                    }
                }
            }
            return windowSettings;
        }

        private void menuItemSettings_Click(object sender, EventArgs e)
        {
            showSettingsForm(null, null);
        }

        /// <summary>
        /// Opens the settings dialog, optionally on named tabs. On OK, it pushes the change to
        /// every child window, reloads holding while connected and reapplies appearance. A
        /// connection must exist, since its slot is read to build the dialog.
        /// </summary>
        public void showSettingsForm(string active_tab, string active_appearance_tab, bool topMost)
        {
            SettingsForm sf = new SettingsForm(connection.Slot.Connected);
            sf.TopMost = topMost;
            // Tabs are looked up by key in TabPages. A null or empty name leaves the dialog's
            // default tab selected.
            if (!string.IsNullOrEmpty(active_tab)) {
                sf.tabControl.SelectedTab = sf.tabControl.TabPages[active_tab];
            }
            if (!string.IsNullOrEmpty(active_appearance_tab)) {
                sf.tabControlAppearance.SelectedTab = sf.tabControlAppearance.TabPages[active_appearance_tab];
            }
            if (sf.ShowDialog() == DialogResult.OK) {
                foreach (OrderbookForm ob in orderbooks) {
                    ob.onSettingsChanged();
                }
                foreach (AFWorkingForm w in windows) {
                    w.onSettingsChanged();
                }
                // Holding data is reloaded only while connected.
                if (connection.Slot.Connected) {
                    connection.loadHoldingInfo(null);
                }
                applyAppearanceSettings();
            }
            sf.Dispose();
        }

        public void showSettingsForm(string active_tab, string active_appearance_tab)
        {
            showSettingsForm(active_tab, active_appearance_tab, NeedTopMost());
        }

        /// <summary>
        /// Copies font and colours from the global appearance to the three list views and the
        /// positions grid. It is called on load and after settings are confirmed.
        /// </summary>
        private void applyAppearanceSettings()
        {
            GlobalAppearanceSettings a = Config.instance.appearance;
            foreach (ListViewEx lv in new ListViewEx[] { listViewHolding, listViewOrders, listViewStopOrders }) {
                lv.Font = a.font;
                lv.BackColor = a.bgColor;
                lv.ForeColor = a.textColor;
                lv.GridColor = a.gridColor;
                // Refresh repaints each list at once so the new font and colours show immediately.
                lv.Refresh();
            }
            // The chained assignments set both the grid background and the default cell colours to
            // the same values.
            dataGridPositions.BackgroundColor = dataGridPositions.DefaultCellStyle.BackColor = a.bgColor;
            dataGridPositions.ForeColor = dataGridPositions.DefaultCellStyle.ForeColor = a.textColor;
            dataGridPositions.Font = a.font;
            dataGridPositions.GridColor = a.gridColor;
            dataGridPositions.Invalidate();
        }

        /// <summary>
        /// Withdraws the orders selected in the orders or stop-orders list by sending their numbers
        /// to the matching delete queue as one batch.
        /// </summary>
        private void dropSelectedOrders(bool stop)
        {
            ListView lv = stop ? listViewStopOrders : listViewOrders;
            OrdersTable ot = stop ? connection.StopOrdersTable : connection.OrdersTable;
            List<long> selectedOrders = null;
            ot.Rwlocker.EnterReadLock();
            try {
                selectedOrders = new List<long>(ot.Count);
                // Selected indices of the virtual list are used directly as table indices, under
                // the read lock, so the table cannot change while they are read.
                foreach (int n in lv.SelectedIndices) {
                    selectedOrders.Add(ot[n].OrderNo);
                }
            } finally {
                ot.Rwlocker.ExitReadLock();
            }
            (stop ? connection.StopOrderDel : connection.OrderDel).Add(new List<long>(selectedOrders));
        }

        /// <summary>
        /// Serves both order lists, with the sender deciding which table supplies the row.
        /// </summary>
        private void listViewOrders_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            int index = e.ItemIndex;
            ListView lv = (ListView)sender;
            bool stop = (lv == listViewStopOrders);
            OrdersTable ot = stop ? connection.StopOrdersTable : connection.OrdersTable;
            // The virtual list can ask for an index the table no longer has, for example after the
            // filter changes. An empty item with one cell per column is returned instead.
            if (ot == null || index < 0 || index >= ot.Count) {
                e.Item = new ListViewItem();
                // new ListViewItem() already has one cell for its own text, so Columns.Count - 1
                // sub-items complete the row. For example, the 10-column orders list gets 9 empty
                // sub-items.
                for (int i = 0, I = lv.Columns.Count - 1; i < I; ++i) {
                    e.Item.SubItems.Add("");
                }
                return;
            }
            // The order record builds its own list item, using the connection's securities for
            // display details.
            e.Item = ot[index].itemForOrdersTable(stop, connection.Securities);
        }

        /// <summary>
        /// On right click, builds a new context menu with a withdraw item when rows are selected
        /// and a submenu for filtering by order status.
        /// </summary>
        private void listViewOrders_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right) {
                ListView list = (ListView)sender;
                bool isStop = (list == listViewStopOrders);
                ContextMenuStrip cm = new ContextMenuStrip();
                if (list.SelectedIndices.Count > 0) {
                    cm.Items.Add(isStop ? "Снять стоп-заявки" : "Снять заявки", null, (s, evt) => {
                        dropSelectedOrders(isStop);
                    });
                    cm.Items.Add(new ToolStripSeparator());
                }

                OrdersTable source = isStop ? connection.StopOrdersTable : connection.OrdersTable;
                ToolStripMenuItem mstatus = ((ToolStripMenuItem)cm.Items.Add("Отображать со статусом"));
                // "" stands for "no filter" and is stored as null. The entry matching the current
                // filter is shown checked.
                foreach (string stateKey in new string[] { "", "A", "O", "M", "W", "N", "R", "C" }) {
                    string fltVal = stateKey == "" ? null : stateKey;
                    ((ToolStripMenuItem)mstatus.DropDownItems.Add(Utils.orderStatusMap[stateKey].textPlural, null, (s, evt) => {
                        // After the filter changes, the list size is re-read under the read lock
                        // so it matches the filtered table, and the list shows it from the top.
                        source.StateFilter = fltVal;
                        source.Rwlocker.EnterReadLock();
                        try {
                            list.VirtualListSize = source.Count;
                            if (source.Count > 0)
                                list.EnsureVisible(0);
                            list.Invalidate();
                        } finally {
                            source.Rwlocker.ExitReadLock();
                        }
                    })).Checked = (stateKey == (source.StateFilter ?? ""));
                }
                if (cm.Items.Count > 0) {
                    cm.Show(list.PointToScreen(new Point(e.X, e.Y)));
                }
            }
        }

        /// <summary>
        /// Shows the about box modally above any topmost orderbook, then disposes it.
        /// </summary>
        private void menuItemAbout_Click(object sender, EventArgs e)
        {
            AboutForm af = new AboutForm();
            af.TopMost = NeedTopMost();
            af.ShowDialog();
            af.Dispose();
        }

        /// <summary>
        /// Builds one holding row: code, current position, planned buy and sell, variation margin
        /// as N2, and buy and sell initial margins from the security info as N2. The margins show
        /// 0.00 when the security is unknown. An out-of-range index gets an empty row.
        /// </summary>
        private void listViewHolding_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            int index = e.ItemIndex;
            if (index < 0 || index >= holding.Count) {
                e.Item = new ListViewItem();
                for (int i = 0, I = listViewHolding.Columns.Count - 1; i < I; ++i) {
                    e.Item.SubItems.Add("");
                }
            } else {
                HoldSecurityInfo i = holding[index];
                SecurityInfo securityInfo = null;
                int secCount = 0;
                int k = 0;
                // Repeats the lookup until three passes have seen the securities dictionary not
                // grow since the previous pass; k goes up only on such a pass. With a steady count
                // of 10, pass 1 gives no increment (10 <= 0 is false) and passes 2 to 4 raise k to
                // 3, so there are four lookups. With no connection the loop runs once and
                // securityInfo stays null.
                do {
                    if (connection != null && connection.Securities.dict.Count <= secCount) {
                        ++k;
                    }
                    securityInfo = (connection == null ? null : (connection.Securities.getSecInfo(i.SecBoard, i.SecCode)));
                    secCount = (connection == null ? 0 : connection.Securities.dict.Count);
                } while (k < 3 && connection != null);
                // The seven cells are in the designer's order of the holding columns.
                e.Item = new ListViewItem(new string[]
                    { i.SecCode, i.CurrentPos.ToString(), 
                      i.PlannedPosBuy.ToString(), i.PlannedPosSell.ToString(), 
                      i.VariationMargin.ToString("N2"), 
                      ((securityInfo == null ? 0.0 : securityInfo.initialMarginBuy)).ToString("N2"),
                      ((securityInfo == null ? 0.0 : securityInfo.initialMarginSell)).ToString("N2")
                    });
            }
        }

        /// <summary>
        /// Brings forward an existing orderbook for the double-clicked row, or opens a new one,
        /// continuous without Shift and classic with Shift. When the list is empty, it opens the
        /// securities selector instead.
        /// </summary>
        private void listViewHolding_DoubleClick(object sender, EventArgs e)
        {
            if (listViewHolding.SelectedIndices.Count > 0) {
                int n = listViewHolding.SelectedIndices[0];
                HoldSecurityInfo hsinfo = holding[n];
                string secCode = hsinfo.SecCode;
                string secBoard = hsinfo.SecBoard;
                // Попробуем найти существующую форму ...
                foreach (OrderbookForm ob in orderbooks) {
                    // An existing orderbook is reused when its selected code matches, whatever its
                    // board.
                    if (ob.selectedSecCode == secCode) {
                        // ... и покажем её, вместо создания новой.
                        ob.BringToFront();
                        correctFormScreenPosition(ob);
                        ob.Select();
                        ob.Focus();
                        return;
                    }
                }
                OrderbookWindowSettings ows = null;
                if (Config.instance.mainWindowSettings.Count > 0) {
                    // Without Shift a continuous orderbook opens, and with Shift a classic one.
                    // Saved settings are looked up under the same flag.
                    ows = Config.instance.mainWindowSettings[0].secWindows.FirstOrDefault(x => x.secUid[0] + ":" + x.secUid[1] == secBoard + ":" + secCode && x.continuous == ((Control.ModifierKeys & Keys.Shift) == Keys.None));
                }
                // Shift is read again at this point, and a new orderbook gets the same kind that
                // was used to look up its saved settings, unless Shift changed in between.
                OrderbookForm newOb = createNewOrderbookForm(ows, (Control.ModifierKeys & Keys.Shift) == Keys.None);
                newOb.assignConnection(connection);
                newOb.switchToSecurity(secCode);
            } else if (holding.Count < 1) {
                showSecuritiesSelectForm();
            }
        }

        /// <summary>
        /// On right click, shows the open-orderbook and chart items only when a row is selected. A
        /// copy of the securities filter item is always added with the same caption, image and
        /// enabled state.
        /// </summary>
        private void listViewHolding_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right) {
                Control list = (Control)sender;
                ContextMenuStrip cm = new ContextMenuStrip();
                if (listViewHolding.SelectedIndices.Count > 0) {
                    // These items reuse the toolbar click handlers, so they act on the selected
                    // holding row exactly as the toolbar buttons do.
                    cm.Items.Add("Открыть непрерывный стакан", Properties.Resources.add_cont_ob, btnAddContinuousOrderbook_Click);
                    cm.Items.Add("Открыть классический стакан", Properties.Resources.add_classic_ob, btnAddOrderbookWindow_Click);
                    cm.Items.Add("Открыть график", Properties.Resources.open_chart, btnOpenChart_Click);
                }
                if (cm.Items.Count > 0) {
                    cm.Items.Add(new ToolStripSeparator());
                }
                ToolStripMenuItem tsi = new ToolStripMenuItem(menuItemSecuritiesFilter.Text, menuItemSecuritiesFilter.Image, menuItemSecuritiesFilter_Click);
                tsi.Enabled = menuItemSecuritiesFilter.Enabled;
                cm.Items.Add(tsi);
                cm.Show(list.PointToScreen(new Point(e.X, e.Y)));
            }
        }

        /// <summary>
        /// The new main window starts with its own connect prompt and gets no settings from this
        /// one.
        /// </summary>
        private void menuItemNewWindow_Click(object sender, EventArgs e)
        {
            // The new main window inherits topmost mode while any orderbook here is topmost.
            if (NeedTopMost()) {
                Program.AppContext.CreateNewMainFormWithConnectPrompt(null, true);
            } else {
                Program.AppContext.CreateNewMainFormWithConnectPrompt(null);
            }
        }

        private void menuItemInteractiveHelp_Click(object sender, EventArgs e)
        {
            try {
                // Any failure to open the help address is ignored.
                System.Diagnostics.Process.Start(Config.instance.helpURL);
            } catch { }
        }

        /// <summary>
        /// The EULA form is disposed when the using block ends.
        /// </summary>
        private void menuItemEula_Click(object sender, EventArgs e)
        {
            using (EulaForm ef = new EulaForm(true)) {
                ef.TopMost = NeedTopMost();
                ef.ShowDialog();
            }
        }

        /// <summary>
        /// Login and server are passed only when both a connection and its slot exist, and
        /// otherwise empty strings are passed.
        /// </summary>
        private void feedbackMenuButton_Click(object sender, EventArgs e)
        {
            using (FeedbackForm ef = new FeedbackForm(
                ((connection == null) || (connection.Slot == null)) ? string.Empty : connection.Slot.Login,
                ((connection == null) || (connection.Slot == null)) ? string.Empty : connection.Slot.Server)) {
                ef.TopMost = NeedTopMost();
                ef.ShowDialog();
            }
        }

        /// <summary>
        /// Asks the update manager for an open update form. When none is open and the update was
        /// not cancelled, it reports that no updates were found.
        /// </summary>
        private void updateMenuButton_Click(object sender, EventArgs e)
        {
            // The "no updates" box is shown only when no update form opened and the update was not
            // cancelled. Its owner is a new topmost form, so the box appears above other windows.
            if (Updating.UpdateManager.CheckOpenUpdateForm() == null && !Updating.UpdateManager.UpdateCancelled) {
                MessageBox.Show(new Form() { TopMost = true }, "Обновлений не найдено.", "Обновление приложения", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Only the extras menu subscription is undone here. Connection teardown happens in
        /// FormPostClosing.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            ExtrasManager.UnsubscribeMenuItem(menuItemExtras);
        }

        /// <summary>
        /// Only one error log window is used, raised if it is already open.
        /// </summary>
        private void menuItemErrorLog_Click(object sender, EventArgs e)
        {
            Errors.ErrorLogForm.Instance.ShowOrBringToFront();
        }

        /// <summary>
        /// The group-operations toolbar is shown while the expand control is collapsed and hidden
        /// while it is expanded.
        /// </summary>
        private void expandButtons_CheckedChanged(object sender, EventArgs e)
        {
            toolStripGroupOps.Visible = !expandButtons.Expanded;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) {
                // Under Mono the tray icon is not in the container, and owned forms (order books,
                // working windows) are not disposed with their owner, as they are on Windows.
                notifyIcon.Dispose();
                foreach (Form f in OwnedForms)
                    f.Dispose();
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds all controls and wires the designer event handlers. The three list views are
        /// virtual and owner-drawn, so their rows come only from the RetrieveVirtualItem handlers
        /// and their sizes only from code. The rate label and currency button start hidden until
        /// setupPositionsDataGrid shows them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.menuStripMain = new MenuStrip();
            this.menuItemFile = new ToolStripMenuItem();
            this.menuItemConnect = new ToolStripMenuItem();
            this.menuItemDisconnect = new ToolStripMenuItem();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.menuItemNewWindow = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.menuItemExit = new ToolStripMenuItem();
            this.menuItemView = new ToolStripMenuItem();
            this.menuItemWindowTrades = new ToolStripMenuItem();
            this.menuItemWindowAllTrades = new ToolStripMenuItem();
            this.menuItemWindowMessages = new ToolStripMenuItem();
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.menuItemErrorLog = new ToolStripMenuItem();
            this.menuItemSettings = new ToolStripMenuItem();
            this.menuItemActions = new ToolStripMenuItem();
            this.menuItemSecuritiesFilter = new ToolStripMenuItem();
            this.updateMenuButton = new ToolStripMenuItem();
            this.feedbackMenuButton = new ToolStripMenuItem();
            this.menuItemExtras = new ToolStripMenuItem();
            this.menuItemHelp = new ToolStripMenuItem();
            this.menuItemInteractiveHelp = new ToolStripMenuItem();
            this.menuItemEula = new ToolStripMenuItem();
            this.menuItemAbout = new ToolStripMenuItem();
            this.statusStrip = new StatusStrip();
            this.statusLabelStatus = new ToolStripStatusLabel();
            this.progressAllTrades = new ToolStripProgressBar();
            this.statusLabelConnState = new ToolStripStatusLabel();
            this.statusLabelDelay = new ToolStripStatusLabel();
            this.statusLabelServerTime = new ToolStripStatusLabel();
            this.panelTablesRoot = new Panel();
            this.panelStopOrders = new Panel();
            this.listViewStopOrders = new ListViewEx();
            this.colStopOrderStateIcon = new ColumnHeader();
            this.colStopOrderNo = new ColumnHeader();
            this.colStopOrderTime = new ColumnHeader();
            this.colStopOrderStatus = new ColumnHeader();
            this.colStopOrderMktLim = new ColumnHeader();
            this.colStopOrderBuySell = new ColumnHeader();
            this.colStopOrderSecCode = new ColumnHeader();
            this.colStopOrderStopType = new ColumnHeader();
            this.colStopOrderPrice = new ColumnHeader();
            this.colStopOrderAlertPrice = new ColumnHeader();
            this.colStopOrderQuantity = new ColumnHeader();
            this.rlabelStopOrders = new RotatedLabel();
            this.splitter3 = new Splitter();
            this.panelOrders = new Panel();
            this.listViewOrders = new ListViewEx();
            this.colOrderStateIcon = new ColumnHeader();
            this.colOrderNo = new ColumnHeader();
            this.colOrderTime = new ColumnHeader();
            this.colStatus = new ColumnHeader();
            this.colMktLimit = new ColumnHeader();
            this.colBuySell = new ColumnHeader();
            this.colSecCode = new ColumnHeader();
            this.colPrice = new ColumnHeader();
            this.colQuantity = new ColumnHeader();
            this.colBalance = new ColumnHeader();
            this.rlabelOrders = new RotatedLabel();
            this.splitter2 = new Splitter();
            this.panelHolding = new Panel();
            this.listViewHolding = new ListViewEx();
            this.colHoldingSecCode = new ColumnHeader();
            this.colHoldingCurPos = new ColumnHeader();
            this.colHoldingPlannedBuy = new ColumnHeader();
            this.colHoldingPlannedSell = new ColumnHeader();
            this.colHoldingVariationMargin = new ColumnHeader();
            this.colHoldingInitialMarginBuy = new ColumnHeader();
            this.colHoldingInitialMarginSell = new ColumnHeader();
            this.rlabelHolding = new RotatedLabel();
            this.splitter1 = new Splitter();
            this.panelPositions = new Panel();
            this.dataGridPositions = new DataGridView();
            this.rlabelAccount = new RotatedLabel();
            this.notifyIcon = new NotifyIcon(this.components);
            this.bt_rubdoll = new Button();
            this.label_usdrate = new Label();
            this.toolStripOrderbooks = new ToolStripEx();
            this.btnAddContinuousOrderbook = new ToolStripButton();
            this.btnAddOrderbookWindow = new ToolStripButton();
            this.btnOpenChart = new ToolStripButton();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.expandButtons = new ExpandCheckBox();
            this.toolStripGroupOps = new ToolStripEx();
            this.btnDropAllOrders = new ToolStripButton();
            this.btnDropAllStopOrders = new ToolStripButton();
            this.btnCloseAllPositions = new ToolStripButton();
            this.btnDropAndCloseAll = new ToolStripButton();
            this.menuStripMain.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.panelTablesRoot.SuspendLayout();
            this.panelStopOrders.SuspendLayout();
            this.panelOrders.SuspendLayout();
            this.panelHolding.SuspendLayout();
            this.panelPositions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridPositions)).BeginInit();
            this.toolStripOrderbooks.SuspendLayout();
            this.toolStripGroupOps.SuspendLayout();
            this.SuspendLayout();
            //
            // menuStripMain
            //
            this.menuStripMain.Items.AddRange(new ToolStripItem[] {
                this.menuItemFile,
                this.menuItemView,
                this.menuItemActions,
                this.menuItemExtras,
                this.menuItemHelp});
            this.menuStripMain.Location = new Point(0, 0);
            this.menuStripMain.Name = "menuStripMain";
            this.menuStripMain.Size = new Size(659, 24);
            this.menuStripMain.TabIndex = 2;
            //
            // menuItemFile
            //
            this.menuItemFile.DropDownItems.AddRange(new ToolStripItem[] {
                this.menuItemConnect,
                this.menuItemDisconnect,
                this.toolStripSeparator2,
                this.menuItemNewWindow,
                this.toolStripSeparator1,
                this.menuItemExit});
            this.menuItemFile.Name = "menuItemFile";
            this.menuItemFile.Size = new Size(48, 20);
            this.menuItemFile.Text = "&Файл";
            //
            // menuItemConnect
            //
            this.menuItemConnect.Image = Properties.Resources.connect;
            this.menuItemConnect.Name = "menuItemConnect";
            this.menuItemConnect.Size = new Size(204, 22);
            this.menuItemConnect.Text = "&Установить соединение";
            this.menuItemConnect.Click += new EventHandler(this.menuItemConnect_Click);
            //
            // menuItemDisconnect
            //
            this.menuItemDisconnect.Image = Properties.Resources.disconnect;
            this.menuItemDisconnect.Name = "menuItemDisconnect";
            this.menuItemDisconnect.Size = new Size(204, 22);
            this.menuItemDisconnect.Text = "&Разорвать соединение";
            this.menuItemDisconnect.Click += new EventHandler(this.menuItemDisconnect_Click);
            //
            // toolStripSeparator2
            //
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(201, 6);
            //
            // menuItemNewWindow
            //
            this.menuItemNewWindow.Name = "menuItemNewWindow";
            this.menuItemNewWindow.Size = new Size(204, 22);
            this.menuItemNewWindow.Text = "&Новое окно";
            this.menuItemNewWindow.Click += new EventHandler(this.menuItemNewWindow_Click);
            //
            // toolStripSeparator1
            //
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(201, 6);
            //
            // menuItemExit
            //
            this.menuItemExit.Name = "menuItemExit";
            this.menuItemExit.Size = new Size(204, 22);
            this.menuItemExit.Text = "&Выход";
            this.menuItemExit.Click += new EventHandler(this.menuItemExit_Click);
            //
            // menuItemView
            //
            this.menuItemView.DropDownItems.AddRange(new ToolStripItem[] {
                this.menuItemWindowTrades,
                this.menuItemWindowAllTrades,
                this.menuItemWindowMessages,
                this.toolStripSeparator4,
                this.menuItemErrorLog,
                this.menuItemSettings});
            this.menuItemView.Name = "menuItemView";
            this.menuItemView.Size = new Size(39, 20);
            this.menuItemView.Text = "&Вид";
            //
            // menuItemWindowTrades
            //
            this.menuItemWindowTrades.Image = Properties.Resources.trades;
            this.menuItemWindowTrades.Name = "menuItemWindowTrades";
            this.menuItemWindowTrades.Size = new Size(166, 22);
            this.menuItemWindowTrades.Text = "&Сделки";
            this.menuItemWindowTrades.Click += new EventHandler(this.menuItemWindowTrades_Click);
            //
            // menuItemWindowAllTrades
            //
            this.menuItemWindowAllTrades.Image = Properties.Resources.alltrades;
            this.menuItemWindowAllTrades.Name = "menuItemWindowAllTrades";
            this.menuItemWindowAllTrades.Size = new Size(166, 22);
            this.menuItemWindowAllTrades.Text = "&Все сделки";
            this.menuItemWindowAllTrades.Click += new EventHandler(this.menuItemWindowAllTrades_Click);
            //
            // menuItemWindowMessages
            //
            this.menuItemWindowMessages.Image = Properties.Resources.messages;
            this.menuItemWindowMessages.Name = "menuItemWindowMessages";
            this.menuItemWindowMessages.Size = new Size(166, 22);
            this.menuItemWindowMessages.Text = "С&ообщения";
            this.menuItemWindowMessages.Click += new EventHandler(this.menuItemMessages_Click);
            //
            // toolStripSeparator4
            //
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new Size(163, 6);
            //
            // menuItemErrorLog
            //
            this.menuItemErrorLog.Image = Properties.Resources.error_log;
            this.menuItemErrorLog.Name = "menuItemErrorLog";
            this.menuItemErrorLog.Size = new Size(166, 22);
            this.menuItemErrorLog.Text = "&Журнал ошибок";
            this.menuItemErrorLog.Click += new EventHandler(this.menuItemErrorLog_Click);
            //
            // menuItemSettings
            //
            this.menuItemSettings.Image = Properties.Resources.properties;
            this.menuItemSettings.Name = "menuItemSettings";
            this.menuItemSettings.Size = new Size(166, 22);
            this.menuItemSettings.Text = "&Настройки";
            this.menuItemSettings.Click += new EventHandler(this.menuItemSettings_Click);
            //
            // menuItemActions
            //
            this.menuItemActions.DropDownItems.AddRange(new ToolStripItem[] {
                this.menuItemSecuritiesFilter,
                this.updateMenuButton,
                this.feedbackMenuButton});
            this.menuItemActions.Name = "menuItemActions";
            this.menuItemActions.Size = new Size(70, 20);
            this.menuItemActions.Text = "&Действия";
            //
            // menuItemSecuritiesFilter
            //
            this.menuItemSecuritiesFilter.Image = Properties.Resources.select_securities;
            this.menuItemSecuritiesFilter.Name = "menuItemSecuritiesFilter";
            this.menuItemSecuritiesFilter.Size = new Size(207, 22);
            this.menuItemSecuritiesFilter.Text = "&Выбрать инструменты...";
            this.menuItemSecuritiesFilter.Click += new EventHandler(this.menuItemSecuritiesFilter_Click);
            //
            // updateMenuButton
            //
            this.updateMenuButton.Name = "updateMenuButton";
            this.updateMenuButton.Size = new Size(207, 22);
            this.updateMenuButton.Text = "Обновить версию...";
            this.updateMenuButton.Click += new EventHandler(this.updateMenuButton_Click);
            //
            // feedbackMenuButton
            //
            this.feedbackMenuButton.Name = "feedbackMenuButton";
            this.feedbackMenuButton.Size = new Size(207, 22);
            this.feedbackMenuButton.Text = "&Обратная связь...";
            this.feedbackMenuButton.Click += new EventHandler(this.feedbackMenuButton_Click);
            //
            // menuItemExtras
            //
            this.menuItemExtras.Name = "menuItemExtras";
            this.menuItemExtras.Size = new Size(165, 20);
            this.menuItemExtras.Text = "Дополнительные ресурсы";
            //
            // menuItemHelp
            //
            this.menuItemHelp.DropDownItems.AddRange(new ToolStripItem[] {
                this.menuItemInteractiveHelp,
                this.menuItemEula,
                this.menuItemAbout});
            this.menuItemHelp.Name = "menuItemHelp";
            this.menuItemHelp.Size = new Size(65, 20);
            this.menuItemHelp.Text = "Сп&равка";
            //
            // menuItemInteractiveHelp
            //
            this.menuItemInteractiveHelp.Name = "menuItemInteractiveHelp";
            this.menuItemInteractiveHelp.Size = new Size(369, 22);
            this.menuItemInteractiveHelp.Text = "&Интерактивная справка";
            this.menuItemInteractiveHelp.Click += new EventHandler(this.menuItemInteractiveHelp_Click);
            //
            // menuItemEula
            //
            this.menuItemEula.Name = "menuItemEula";
            this.menuItemEula.Size = new Size(369, 22);
            this.menuItemEula.Text = "&Соглашение о предоставлении права использования";
            this.menuItemEula.Click += new EventHandler(this.menuItemEula_Click);
            //
            // menuItemAbout
            //
            this.menuItemAbout.Image = Properties.Resources.question;
            this.menuItemAbout.ImageScaling = ToolStripItemImageScaling.None;
            this.menuItemAbout.Name = "menuItemAbout";
            this.menuItemAbout.Size = new Size(369, 22);
            this.menuItemAbout.Text = "&О программе";
            this.menuItemAbout.Click += new EventHandler(this.menuItemAbout_Click);
            //
            // statusStrip
            //
            this.statusStrip.Items.AddRange(new ToolStripItem[] {
                this.statusLabelStatus,
                this.progressAllTrades,
                this.statusLabelConnState,
                this.statusLabelDelay,
                this.statusLabelServerTime});
            this.statusStrip.Location = new Point(0, 524);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new Size(659, 29);
            this.statusStrip.TabIndex = 3;
            //
            // statusLabelStatus
            //
            this.statusLabelStatus.BorderSides = ToolStripStatusLabelBorderSides.All;
            this.statusLabelStatus.BorderStyle = Border3DStyle.SunkenOuter;
            this.statusLabelStatus.Name = "statusLabelStatus";
            this.statusLabelStatus.Size = new Size(337, 24);
            this.statusLabelStatus.Spring = true;
            this.statusLabelStatus.TextAlign = ContentAlignment.MiddleLeft;
            //
            // progressAllTrades
            //
            this.progressAllTrades.AutoSize = false;
            this.progressAllTrades.Name = "progressAllTrades";
            this.progressAllTrades.Size = new Size(80, 23);
            this.progressAllTrades.Style = ProgressBarStyle.Continuous;
            //
            // statusLabelConnState
            //
            this.statusLabelConnState.AutoSize = false;
            this.statusLabelConnState.BorderSides = ToolStripStatusLabelBorderSides.All;
            this.statusLabelConnState.BorderStyle = Border3DStyle.SunkenOuter;
            this.statusLabelConnState.Image = Properties.Resources.state_off;
            this.statusLabelConnState.ImageAlign = ContentAlignment.MiddleLeft;
            this.statusLabelConnState.Name = "statusLabelConnState";
            this.statusLabelConnState.Size = new Size(120, 24);
            //
            // statusLabelDelay
            //
            this.statusLabelDelay.AutoSize = false;
            this.statusLabelDelay.BorderSides = ToolStripStatusLabelBorderSides.All;
            this.statusLabelDelay.BorderStyle = Border3DStyle.SunkenOuter;
            this.statusLabelDelay.Name = "statusLabelDelay";
            this.statusLabelDelay.Size = new Size(52, 24);
            //
            // statusLabelServerTime
            //
            this.statusLabelServerTime.BorderSides = ToolStripStatusLabelBorderSides.All;
            this.statusLabelServerTime.BorderStyle = Border3DStyle.SunkenOuter;
            this.statusLabelServerTime.Name = "statusLabelServerTime";
            this.statusLabelServerTime.Size = new Size(53, 24);
            this.statusLabelServerTime.Text = "00:00:00";
            //
            // panelTablesRoot
            //
            this.panelTablesRoot.Controls.Add(this.panelStopOrders);
            this.panelTablesRoot.Controls.Add(this.splitter3);
            this.panelTablesRoot.Controls.Add(this.panelOrders);
            this.panelTablesRoot.Controls.Add(this.splitter2);
            this.panelTablesRoot.Controls.Add(this.panelHolding);
            this.panelTablesRoot.Controls.Add(this.splitter1);
            this.panelTablesRoot.Controls.Add(this.panelPositions);
            this.panelTablesRoot.Dock = DockStyle.Fill;
            this.panelTablesRoot.Location = new Point(0, 47);
            this.panelTablesRoot.Name = "panelTablesRoot";
            this.panelTablesRoot.Size = new Size(659, 446);
            this.panelTablesRoot.TabIndex = 9;
            //
            // panelStopOrders
            //
            this.panelStopOrders.Controls.Add(this.listViewStopOrders);
            this.panelStopOrders.Controls.Add(this.rlabelStopOrders);
            this.panelStopOrders.Dock = DockStyle.Fill;
            this.panelStopOrders.Location = new Point(0, 322);
            this.panelStopOrders.Name = "panelStopOrders";
            this.panelStopOrders.Size = new Size(659, 124);
            this.panelStopOrders.TabIndex = 16;
            //
            // listViewStopOrders
            //
            this.listViewStopOrders.Columns.AddRange(new ColumnHeader[] {
                this.colStopOrderStateIcon,
                this.colStopOrderNo,
                this.colStopOrderTime,
                this.colStopOrderStatus,
                this.colStopOrderMktLim,
                this.colStopOrderBuySell,
                this.colStopOrderSecCode,
                this.colStopOrderStopType,
                this.colStopOrderPrice,
                this.colStopOrderAlertPrice,
                this.colStopOrderQuantity});
            this.listViewStopOrders.Dock = DockStyle.Fill;
            this.listViewStopOrders.DoubleBuffered = true;
            this.listViewStopOrders.FullRowSelect = true;
            this.listViewStopOrders.GridColor = SystemColors.Control;
            this.listViewStopOrders.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.listViewStopOrders.HideSelection = false;
            this.listViewStopOrders.Location = new Point(16, 0);
            this.listViewStopOrders.Name = "listViewStopOrders";
            this.listViewStopOrders.OwnerDraw = true;
            this.listViewStopOrders.Size = new Size(643, 124);
            this.listViewStopOrders.TabIndex = 14;
            this.listViewStopOrders.UseCompatibleStateImageBehavior = false;
            this.listViewStopOrders.View = View.Details;
            this.listViewStopOrders.VirtualMode = true;
            this.listViewStopOrders.RetrieveVirtualItem += new RetrieveVirtualItemEventHandler(this.listViewOrders_RetrieveVirtualItem);
            this.listViewStopOrders.MouseUp += new MouseEventHandler(this.listViewOrders_MouseUp);
            //
            // stop order columns
            //
            this.colStopOrderStateIcon.Text = "";
            this.colStopOrderStateIcon.Width = 20;
            this.colStopOrderNo.Text = "Номер";
            this.colStopOrderNo.Width = 84;
            this.colStopOrderTime.Text = "Время";
            this.colStopOrderStatus.Text = "Статус";
            this.colStopOrderStatus.Width = 52;
            this.colStopOrderMktLim.Text = "Тип";
            this.colStopOrderMktLim.Width = 47;
            this.colStopOrderBuySell.Text = "К/П";
            this.colStopOrderBuySell.Width = 38;
            this.colStopOrderSecCode.Text = "Инструмент";
            this.colStopOrderSecCode.Width = 94;
            this.colStopOrderStopType.Text = "Выход";
            this.colStopOrderPrice.Text = "Цена";
            this.colStopOrderPrice.Width = 65;
            this.colStopOrderAlertPrice.Text = "Сигн. цена";
            this.colStopOrderQuantity.Text = "Кол-во";
            //
            // rlabelStopOrders
            //
            this.rlabelStopOrders.Dock = DockStyle.Left;
            this.rlabelStopOrders.Location = new Point(0, 0);
            this.rlabelStopOrders.Margin = new Padding(4);
            this.rlabelStopOrders.Name = "rlabelStopOrders";
            this.rlabelStopOrders.Size = new Size(16, 124);
            this.rlabelStopOrders.TabIndex = 0;
            this.rlabelStopOrders.Text = "Стоп-заявки";
            //
            // splitter3
            //
            this.splitter3.Dock = DockStyle.Top;
            this.splitter3.Location = new Point(0, 319);
            this.splitter3.Name = "splitter3";
            this.splitter3.Size = new Size(659, 3);
            this.splitter3.TabIndex = 11;
            this.splitter3.TabStop = false;
            //
            // panelOrders
            //
            this.panelOrders.Controls.Add(this.listViewOrders);
            this.panelOrders.Controls.Add(this.rlabelOrders);
            this.panelOrders.Dock = DockStyle.Top;
            this.panelOrders.Location = new Point(0, 181);
            this.panelOrders.Name = "panelOrders";
            this.panelOrders.Size = new Size(659, 138);
            this.panelOrders.TabIndex = 15;
            //
            // listViewOrders
            //
            this.listViewOrders.Columns.AddRange(new ColumnHeader[] {
                this.colOrderStateIcon,
                this.colOrderNo,
                this.colOrderTime,
                this.colStatus,
                this.colMktLimit,
                this.colBuySell,
                this.colSecCode,
                this.colPrice,
                this.colQuantity,
                this.colBalance});
            this.listViewOrders.Dock = DockStyle.Fill;
            this.listViewOrders.DoubleBuffered = true;
            this.listViewOrders.FullRowSelect = true;
            this.listViewOrders.GridColor = SystemColors.Control;
            this.listViewOrders.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.listViewOrders.HideSelection = false;
            this.listViewOrders.Location = new Point(16, 0);
            this.listViewOrders.Name = "listViewOrders";
            this.listViewOrders.OwnerDraw = true;
            this.listViewOrders.Size = new Size(643, 138);
            this.listViewOrders.TabIndex = 12;
            this.listViewOrders.UseCompatibleStateImageBehavior = false;
            this.listViewOrders.View = View.Details;
            this.listViewOrders.VirtualMode = true;
            this.listViewOrders.RetrieveVirtualItem += new RetrieveVirtualItemEventHandler(this.listViewOrders_RetrieveVirtualItem);
            this.listViewOrders.MouseUp += new MouseEventHandler(this.listViewOrders_MouseUp);
            //
            // order columns
            //
            this.colOrderStateIcon.Text = "";
            this.colOrderStateIcon.Width = 20;
            this.colOrderNo.Text = "Номер";
            this.colOrderNo.Width = 84;
            this.colOrderTime.Text = "Время";
            this.colStatus.Text = "Статус";
            this.colStatus.Width = 52;
            this.colMktLimit.Text = "Тип";
            this.colMktLimit.Width = 47;
            this.colBuySell.Text = "К/П";
            this.colBuySell.Width = 38;
            this.colSecCode.Text = "Инструмент";
            this.colSecCode.Width = 94;
            this.colPrice.Text = "Цена";
            this.colPrice.Width = 65;
            this.colQuantity.Text = "Кол-во";
            this.colQuantity.Width = 56;
            this.colBalance.Text = "Остаток";
            this.colBalance.Width = 56;
            //
            // rlabelOrders
            //
            this.rlabelOrders.Dock = DockStyle.Left;
            this.rlabelOrders.Location = new Point(0, 0);
            this.rlabelOrders.Margin = new Padding(4);
            this.rlabelOrders.Name = "rlabelOrders";
            this.rlabelOrders.Size = new Size(16, 138);
            this.rlabelOrders.TabIndex = 0;
            this.rlabelOrders.Text = "Заявки";
            //
            // splitter2
            //
            this.splitter2.Dock = DockStyle.Top;
            this.splitter2.Location = new Point(0, 178);
            this.splitter2.Name = "splitter2";
            this.splitter2.Size = new Size(659, 3);
            this.splitter2.TabIndex = 9;
            this.splitter2.TabStop = false;
            //
            // panelHolding
            //
            this.panelHolding.Controls.Add(this.listViewHolding);
            this.panelHolding.Controls.Add(this.rlabelHolding);
            this.panelHolding.Dock = DockStyle.Top;
            this.panelHolding.Location = new Point(0, 41);
            this.panelHolding.Name = "panelHolding";
            this.panelHolding.Size = new Size(659, 137);
            this.panelHolding.TabIndex = 14;
            //
            // listViewHolding
            //
            this.listViewHolding.Columns.AddRange(new ColumnHeader[] {
                this.colHoldingSecCode,
                this.colHoldingCurPos,
                this.colHoldingPlannedBuy,
                this.colHoldingPlannedSell,
                this.colHoldingVariationMargin,
                this.colHoldingInitialMarginBuy,
                this.colHoldingInitialMarginSell});
            this.listViewHolding.Dock = DockStyle.Fill;
            this.listViewHolding.DoubleBuffered = true;
            this.listViewHolding.FullRowSelect = true;
            this.listViewHolding.GridColor = SystemColors.Control;
            this.listViewHolding.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.listViewHolding.HideSelection = false;
            this.listViewHolding.Location = new Point(16, 0);
            this.listViewHolding.MultiSelect = false;
            this.listViewHolding.Name = "listViewHolding";
            this.listViewHolding.OwnerDraw = true;
            this.listViewHolding.Size = new Size(643, 137);
            this.listViewHolding.TabIndex = 10;
            this.listViewHolding.UseCompatibleStateImageBehavior = false;
            this.listViewHolding.View = View.Details;
            this.listViewHolding.VirtualMode = true;
            this.listViewHolding.RetrieveVirtualItem += new RetrieveVirtualItemEventHandler(this.listViewHolding_RetrieveVirtualItem);
            this.listViewHolding.DoubleClick += new EventHandler(this.listViewHolding_DoubleClick);
            this.listViewHolding.MouseUp += new MouseEventHandler(this.listViewHolding_MouseUp);
            //
            // holding columns
            //
            this.colHoldingSecCode.Text = "Инструмент";
            this.colHoldingSecCode.Width = 112;
            this.colHoldingCurPos.Text = "Текущий";
            this.colHoldingCurPos.Width = 80;
            this.colHoldingPlannedBuy.Text = "Покупка план.";
            this.colHoldingPlannedBuy.Width = 86;
            this.colHoldingPlannedSell.Text = "Продажа план.";
            this.colHoldingPlannedSell.Width = 88;
            this.colHoldingVariationMargin.Text = "Вар. маржа";
            this.colHoldingVariationMargin.Width = 84;
            this.colHoldingInitialMarginBuy.Text = "ГО покуп.";
            this.colHoldingInitialMarginBuy.Width = 88;
            this.colHoldingInitialMarginSell.Text = "ГО прод.";
            this.colHoldingInitialMarginSell.Width = 100;
            //
            // rlabelHolding
            //
            this.rlabelHolding.Dock = DockStyle.Left;
            this.rlabelHolding.Location = new Point(0, 0);
            this.rlabelHolding.Margin = new Padding(4);
            this.rlabelHolding.Name = "rlabelHolding";
            this.rlabelHolding.Size = new Size(16, 137);
            this.rlabelHolding.TabIndex = 0;
            this.rlabelHolding.Text = "Инструменты";
            //
            // splitter1
            //
            this.splitter1.Dock = DockStyle.Top;
            this.splitter1.Location = new Point(0, 38);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new Size(659, 3);
            this.splitter1.TabIndex = 7;
            this.splitter1.TabStop = false;
            //
            // panelPositions
            //
            this.panelPositions.Controls.Add(this.dataGridPositions);
            this.panelPositions.Controls.Add(this.rlabelAccount);
            this.panelPositions.Dock = DockStyle.Top;
            this.panelPositions.Location = new Point(0, 0);
            this.panelPositions.Name = "panelPositions";
            this.panelPositions.Size = new Size(659, 38);
            this.panelPositions.TabIndex = 13;
            //
            // dataGridPositions
            //
            this.dataGridPositions.AllowUserToAddRows = false;
            this.dataGridPositions.AllowUserToDeleteRows = false;
            this.dataGridPositions.AllowUserToResizeRows = false;
            this.dataGridPositions.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridPositions.BackgroundColor = SystemColors.Window;
            this.dataGridPositions.BorderStyle = BorderStyle.None;
            this.dataGridPositions.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridPositions.Dock = DockStyle.Fill;
            this.dataGridPositions.GridColor = SystemColors.InactiveBorder;
            this.dataGridPositions.Location = new Point(16, 0);
            this.dataGridPositions.MinimumSize = new Size(200, 50);
            this.dataGridPositions.Name = "dataGridPositions";
            this.dataGridPositions.ReadOnly = true;
            this.dataGridPositions.RowHeadersVisible = false;
            this.dataGridPositions.RowTemplate.Height = 20;
            this.dataGridPositions.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridPositions.ShowEditingIcon = false;
            this.dataGridPositions.Size = new Size(643, 50);
            this.dataGridPositions.TabIndex = 7;
            this.dataGridPositions.CellFormatting += new DataGridViewCellFormattingEventHandler(this.dataGridPositions_CellFormatting);
            //
            // rlabelAccount
            //
            this.rlabelAccount.BackColor = SystemColors.Control;
            this.rlabelAccount.Dock = DockStyle.Left;
            this.rlabelAccount.Location = new Point(0, 0);
            this.rlabelAccount.Margin = new Padding(4);
            this.rlabelAccount.Name = "rlabelAccount";
            this.rlabelAccount.Size = new Size(16, 38);
            this.rlabelAccount.TabIndex = 0;
            this.rlabelAccount.Text = "Счёт";
            //
            // notifyIcon
            //
            this.notifyIcon.BalloonTipIcon = ToolTipIcon.Info;
            this.notifyIcon.Icon = ((Icon)(resources.GetObject("notifyIcon.Icon")));
            this.notifyIcon.Text = "Торговый терминал";
            this.notifyIcon.BalloonTipClicked += new EventHandler(this.notifyIconOrBalloonClicked);
            this.notifyIcon.Click += new EventHandler(this.notifyIconOrBalloonClicked);
            //
            // bt_rubdoll
            //
            this.bt_rubdoll.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.bt_rubdoll.Location = new Point(637, 23);
            this.bt_rubdoll.Margin = new Padding(0);
            this.bt_rubdoll.Name = "bt_rubdoll";
            this.bt_rubdoll.Size = new Size(22, 22);
            this.bt_rubdoll.TabIndex = 12;
            this.bt_rubdoll.Text = "$";
            this.bt_rubdoll.UseVisualStyleBackColor = true;
            this.bt_rubdoll.Visible = false;
            this.bt_rubdoll.Click += new EventHandler(this.bt_rubdoll_Click);
            //
            // label_usdrate
            //
            this.label_usdrate.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.label_usdrate.Location = new Point(561, 1);
            this.label_usdrate.Margin = new Padding(0);
            this.label_usdrate.Name = "label_usdrate";
            this.label_usdrate.Size = new Size(98, 22);
            this.label_usdrate.TabIndex = 13;
            this.label_usdrate.Text = "USD: 00.0000 руб.";
            this.label_usdrate.TextAlign = ContentAlignment.MiddleCenter;
            this.label_usdrate.Visible = false;
            //
            // toolStripOrderbooks
            //
            this.toolStripOrderbooks.ClickThrough = true;
            this.toolStripOrderbooks.Items.AddRange(new ToolStripItem[] {
                this.btnAddContinuousOrderbook,
                this.btnAddOrderbookWindow,
                this.btnOpenChart,
                this.toolStripSeparator3});
            this.toolStripOrderbooks.LayoutStyle = ToolStripLayoutStyle.Flow;
            this.toolStripOrderbooks.Location = new Point(0, 24);
            this.toolStripOrderbooks.Name = "toolStripOrderbooks";
            this.toolStripOrderbooks.Size = new Size(659, 23);
            this.toolStripOrderbooks.TabIndex = 0;
            //
            // btnAddContinuousOrderbook
            //
            this.btnAddContinuousOrderbook.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnAddContinuousOrderbook.Image = Properties.Resources.add_cont_ob;
            this.btnAddContinuousOrderbook.ImageScaling = ToolStripItemImageScaling.None;
            this.btnAddContinuousOrderbook.ImageTransparentColor = Color.Magenta;
            this.btnAddContinuousOrderbook.Name = "btnAddContinuousOrderbook";
            this.btnAddContinuousOrderbook.Size = new Size(23, 20);
            this.btnAddContinuousOrderbook.ToolTipText = "Открыть непрерывный стакан";
            this.btnAddContinuousOrderbook.Click += new EventHandler(this.btnAddContinuousOrderbook_Click);
            //
            // btnAddOrderbookWindow
            //
            this.btnAddOrderbookWindow.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnAddOrderbookWindow.Image = Properties.Resources.add_classic_ob;
            this.btnAddOrderbookWindow.ImageScaling = ToolStripItemImageScaling.None;
            this.btnAddOrderbookWindow.ImageTransparentColor = Color.Magenta;
            this.btnAddOrderbookWindow.Name = "btnAddOrderbookWindow";
            this.btnAddOrderbookWindow.Size = new Size(23, 20);
            this.btnAddOrderbookWindow.Text = "Добавить стакан";
            this.btnAddOrderbookWindow.ToolTipText = "Открыть классический стакан";
            this.btnAddOrderbookWindow.Click += new EventHandler(this.btnAddOrderbookWindow_Click);
            //
            // btnOpenChart
            //
            this.btnOpenChart.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnOpenChart.Image = Properties.Resources.open_chart;
            this.btnOpenChart.ImageTransparentColor = Color.Magenta;
            this.btnOpenChart.Name = "btnOpenChart";
            this.btnOpenChart.Size = new Size(23, 20);
            this.btnOpenChart.Text = "Открыть график";
            this.btnOpenChart.Click += new EventHandler(this.btnOpenChart_Click);
            //
            // toolStripSeparator3
            //
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new Size(6, 23);
            //
            // expandButtons
            //
            this.expandButtons.CheckAlign = ContentAlignment.BottomCenter;
            this.expandButtons.Dock = DockStyle.Bottom;
            this.expandButtons.Expanded = false;
            this.expandButtons.Location = new Point(0, 493);
            this.expandButtons.Name = "expandButtons";
            this.expandButtons.Size = new Size(659, 8);
            this.expandButtons.TabIndex = 11;
            this.expandButtons.UseVisualStyleBackColor = true;
            this.expandButtons.CheckedChanged += new EventHandler(this.expandButtons_CheckedChanged);
            //
            // toolStripGroupOps
            //
            this.toolStripGroupOps.ClickThrough = true;
            this.toolStripGroupOps.Dock = DockStyle.Bottom;
            this.toolStripGroupOps.GripMargin = new Padding(0);
            this.toolStripGroupOps.Items.AddRange(new ToolStripItem[] {
                this.btnDropAllOrders,
                this.btnDropAllStopOrders,
                this.btnCloseAllPositions,
                this.btnDropAndCloseAll});
            this.toolStripGroupOps.LayoutStyle = ToolStripLayoutStyle.Flow;
            this.toolStripGroupOps.Location = new Point(0, 501);
            this.toolStripGroupOps.Name = "toolStripGroupOps";
            this.toolStripGroupOps.Padding = new Padding(0);
            this.toolStripGroupOps.Size = new Size(659, 23);
            this.toolStripGroupOps.TabIndex = 10;
            //
            // btnDropAllOrders
            //
            this.btnDropAllOrders.Image = Properties.Resources.delete_all_orders;
            this.btnDropAllOrders.ImageScaling = ToolStripItemImageScaling.None;
            this.btnDropAllOrders.ImageTransparentColor = Color.Magenta;
            this.btnDropAllOrders.Name = "btnDropAllOrders";
            this.btnDropAllOrders.Size = new Size(119, 20);
            this.btnDropAllOrders.Text = "Снять все заявки";
            this.btnDropAllOrders.Click += new EventHandler(this.btnDropAllOrders_Click);
            //
            // btnDropAllStopOrders
            //
            this.btnDropAllStopOrders.Image = Properties.Resources.delete_all_stop_orders;
            this.btnDropAllStopOrders.ImageScaling = ToolStripItemImageScaling.None;
            this.btnDropAllStopOrders.ImageTransparentColor = Color.Magenta;
            this.btnDropAllStopOrders.Name = "btnDropAllStopOrders";
            this.btnDropAllStopOrders.Size = new Size(149, 20);
            this.btnDropAllStopOrders.Text = "Снять все стоп-заявки";
            this.btnDropAllStopOrders.Click += new EventHandler(this.btnDropAllStopOrders_Click);
            //
            // btnCloseAllPositions
            //
            this.btnCloseAllPositions.Image = Properties.Resources.close_all_positions;
            this.btnCloseAllPositions.ImageScaling = ToolStripItemImageScaling.None;
            this.btnCloseAllPositions.ImageTransparentColor = Color.Magenta;
            this.btnCloseAllPositions.Name = "btnCloseAllPositions";
            this.btnCloseAllPositions.Size = new Size(144, 20);
            this.btnCloseAllPositions.Text = "Закрыть все позиции";
            this.btnCloseAllPositions.Click += new EventHandler(this.btnCloseAllPositions_Click);
            //
            // btnDropAndCloseAll
            //
            this.btnDropAndCloseAll.Image = Properties.Resources.delete_orders_and_clear_positions;
            this.btnDropAndCloseAll.ImageTransparentColor = Color.Magenta;
            this.btnDropAndCloseAll.Name = "btnDropAndCloseAll";
            this.btnDropAndCloseAll.Size = new Size(247, 20);
            this.btnDropAndCloseAll.Text = "Снять все заявки и закрыть все позиции";
            this.btnDropAndCloseAll.Click += new EventHandler(this.btnDropAndCloseAll_Click);
            //
            // MainForm
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(659, 553);
            this.Controls.Add(this.label_usdrate);
            this.Controls.Add(this.bt_rubdoll);
            this.Controls.Add(this.panelTablesRoot);
            this.Controls.Add(this.toolStripOrderbooks);
            this.Controls.Add(this.expandButtons);
            this.Controls.Add(this.menuStripMain);
            this.Controls.Add(this.toolStripGroupOps);
            this.Controls.Add(this.statusStrip);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStripMain;
            this.MinimumSize = new Size(320, 239);
            this.Name = "MainForm";
            this.FormClosing += new FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new EventHandler(this.MainForm_Load);
            this.menuStripMain.ResumeLayout(false);
            this.menuStripMain.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.panelTablesRoot.ResumeLayout(false);
            this.panelStopOrders.ResumeLayout(false);
            this.panelOrders.ResumeLayout(false);
            this.panelHolding.ResumeLayout(false);
            this.panelPositions.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridPositions)).EndInit();
            this.toolStripOrderbooks.ResumeLayout(false);
            this.toolStripOrderbooks.PerformLayout();
            this.toolStripGroupOps.ResumeLayout(false);
            this.toolStripGroupOps.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
