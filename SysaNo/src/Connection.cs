/*
 * Wraps two trading-server slots: a main slot that streams the market, account, order and trade
 * tables, and an optional transactional slot that is preferred for sending orders once it is
 * connected. The constructor builds both slots, subscribes the table and socket handlers, and
 * starts a background replay of cached all-trades ticks. connect() then starts the main slot, and
 * the LoggedIn handler opens the transactional one from a UI-thread timer. Table events arrive on
 * background threads, wait until the server time-zone offset is known, and then feed the holdings,
 * orders, trades and market-data collections that are exposed as properties. Once the server
 * reports synchronization, work moves to the UI thread to reconcile holdings and enable
 * linked-order cancellation; orders, position closing and flipping all go through addOrder.
 */
using Atentis.Connection;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using TradingCoreLib;
using NLog;
using System.Windows.Forms;
using System.Diagnostics;
using SysaNo.Errors;
using System.ComponentModel;
using SysaNo.Sound;
using NAudio.Wave;

namespace SysaNo
{
    /// <summary>
    /// This class is used at once from the UI thread and from slot callback threads. Methods that
    /// call Utils.assertMainThread must run on the UI thread, while the table handlers run in the
    /// background.
    /// </summary>
    class Connection
    {
        private static readonly Logger logger = LogManager.GetLogger("Slot");

        public const int DefPort = 7800;

        private static readonly List<String> validBuySellParameters = new List<string> { "B", "S" };
        private static readonly List<String> validMktLimParameters = new List<string> { "M", "L" };
        /// <summary>
        /// Holds per-instrument trade lists plus ListAll. tblTrades_evhAddRow fills both from
        /// TRADES rows.
        /// </summary>
        private readonly TradesListsCollection trades = new TradesListsCollection();
        /// <summary>
        /// ordersList and stopOrdersList hold per-instrument order info, and ordersTable and
        /// stopOrdersTable hold a flat view. Each list/table pair is updated together by
        /// tblOrders_evhAddOrUpdateRow and cleared together by tblOrders_evhClearData, and the stop
        /// flag chooses the pair.
        /// </summary>
        private readonly OrdersInfoList ordersList = new OrdersInfoList();
        private readonly OrdersInfoList stopOrdersList = new OrdersInfoList();
        private readonly OrdersTable ordersTable = new OrdersTable();
        private readonly OrdersTable stopOrdersTable = new OrdersTable();
        private readonly HoldingList holdingList;
        /// <summary>
        /// Tracks the quantity still unfilled on orders placed by CloseAllPositions and
        /// FlipPosition. Trade and order events decrease it, and its AreAllOrdersExecuted result
        /// decides whether a new close or flip run may start.
        /// </summary>
        private readonly ClosingOrdersList closingOrders;
        private readonly Automatics automatics;
        /// <summary>
        /// These receive the order numbers collected by CheckLinkedOrdersOnOrderTableEvent. The
        /// second instance, built with true, takes the stop orders.
        /// </summary>
        private readonly OrderDeletionMgr orderDel;
        private readonly OrderDeletionMgr stopOrderDel;
        // Менеджер данных маркета
        public MarketDataManager marketDataManager = new MarketDataManager();
        private readonly SecurityInfoList securities = new SecurityInfoList();
        private readonly List<BoardInfo> boards = new List<BoardInfo>();
        private readonly OrderbookSnapshotCollection orderbookSnapshots = new OrderbookSnapshotCollection();
        private readonly InfoMessages messages = new InfoMessages();
        private ChartManager chartManager;

        private String server;
        private int port;
        private String login;
        private String password;

        public static readonly ConcurrentDictionary<string, string> SecUIDtoTicker = new ConcurrentDictionary<string, string>();


        private Slot slot;
        private Slot transSlot;
        /// <summary>
        /// Stays null until the first TRDACC row arrives. addOrder and addStopOrder refuse to run
        /// while it is null.
        /// </summary>
        private String accountId = null;
        /// <summary>
        /// The difference in whole hours between the server's time zone and the local one, set in
        /// RQS_evhDatasetInitialized.
        /// </summary>
        private int serverTimeZoneOffset = 0;
        /// <summary>
        /// Starts unsignaled and is set once the offset is known. It is never reset here, so after
        /// the first dataset initialization the waits in the trade, order and all-trades handlers
        /// pass at once.
        /// </summary>
        private readonly ManualResetEvent serverTimeZoneOffsetInitialized = new ManualResetEvent(false);
        /// <summary>
        /// Both start signaled. This class only exposes them through properties and never sets or
        /// resets them itself.
        /// </summary>
        private readonly ManualResetEvent ordersDeleted = new ManualResetEvent(true);
        private readonly ManualResetEvent stopOrdersDeleted = new ManualResetEvent(true);
        /// <summary>
        /// Starts unsignaled. The queued close and flip jobs block on it and then reset it, so each
        /// run waits for a fresh signal.
        /// </summary>
        private readonly ManualResetEvent positionsChanged = new ManualResetEvent(false);
        public List<SelectedSecurityInfo> selectedSecurities;
        /// <summary>
        /// Time of the newest cached all-trades record, read in InitSlots. It is null when the
        /// cache holds none.
        /// </summary>
        public DateTime? lastAllTradesTime = null;

        // Hints of broken connection
        public bool ICB = false;
        /// <summary>
        /// The latest non-zero TIME among securities, computed after synchronization. It stays
        /// default(DateTime) if no security has a time.
        /// </summary>
        DateTime lastHistoryQuoteTime;

        /// <summary>
        /// Set when connect() starts the slot. Only orders with an ORDERTIME after it play sounds,
        /// so rows replayed at login stay silent.
        /// </summary>
        DateTime connectTime;
        /// <summary>
        /// False until the posted part of RQS_Synchronized runs on the UI thread. While it is
        /// false, linked-order cancellation is skipped and automatics receive no all-trades ticks.
        /// </summary>
        bool synchronized = false;
        /// <summary>
        /// Set by the first addOrder or addStopOrder call that gets past the slot and account
        /// checks, whether or not the order then succeeds. It is never cleared here.
        /// </summary>
        bool addOrderIssued = false;
        /// <summary>
        /// Fires every 20 s while the transactional slot is connected and refreshes that slot's
        /// tables. addOrder and addStopOrder restart it, so the forced refresh comes 20 s after the
        /// last order sent through that slot.
        /// </summary>
        private System.Timers.Timer transSlotActivityTimer = new System.Timers.Timer()
        {
            Enabled = false,
            Interval = 20000,
            AutoReset = true
        };

        private MainForm owner;
        /// <summary>
        /// Each semaphore lets only one close run or one flip run exist at a time. Wait(0) claims
        /// it without blocking, and safeReleaseSemaphore frees it when the queued job ends.
        /// </summary>
        private SemaphoreSlim closeAllPositionsExecutedSemaphore = new SemaphoreSlim(1, 1);
        private SemaphoreSlim flipPositionsExecutedSemaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Server types that take no market orders. For these, addOrder turns a market order into a
        /// limit order priced from the orderbook snapshot.
        /// </summary>
        private static readonly string[] noMarketOrderServerTypes = new string[] { "RTS" };
        /// <summary>
        /// Created on the UI thread after login. It keeps trying to open the transactional slot
        /// until an attempt does not fail.
        /// </summary>
        private System.Windows.Forms.Timer transSlotCreateTimer;

        public Connection(MainForm owner_, String _server, int _port, String _login, String _password,
            string _publicKeyFileName)
        {
            owner = owner_;
            // Must be created before InitSlots, because setEventHandlers (called from InitSlots)
            // subscribes holdingList's TRADES handler and would hit a null field otherwise.
            holdingList = new HoldingList(this);
            server = _server;
            port = _port;
            login = _login;
            password = _password;
            InitSlots(_publicKeyFileName);
            orderDel = new OrderDeletionMgr(this, false);
            stopOrderDel = new OrderDeletionMgr(this, true);
            // If the chart types cannot load, the TypeLoadException is logged and chartManager
            // stays null. Every later use goes through ?., so everything else runs without charts.
            try { chartManager = newChartManager(); }
            catch (TypeLoadException ex) { logger.Warn("Charts are off (no WPF here): {0}", ex.Message); }
            closingOrders = new ClosingOrdersList(this);
            automatics = new Automatics(this);
            // Handlers run in subscription order, so automatics.onHoldingUpdate runs before
            // holdingList_onUpdate. clearEventHandlers removes both.
            holdingList.onUpdate += automatics.onHoldingUpdate;
            holdingList.onUpdate += holdingList_onUpdate;
            // The cache replay runs on a thread-pool thread so construction returns at once. It
            // holds tradesDataLock for the whole replay, so all-trades events that arrive
            // meanwhile wait in tblAllTrades_evhAddRow until it finishes.
            BackgroundWorker cacheLoader = new BackgroundWorker();
            cacheLoader.DoWork += cacheLoader_DoWork;
            cacheLoader.RunWorkerAsync();
        }

        private void cacheLoader_DoWork (object sender, DoWorkEventArgs e)
        {
            downloadAllCachedRecords();
        }

        // Должна выполняться в фоне
        // На входе ключ состоит из secBoard + secCode

        private void downloadAllCachedRecords()
        {
            // Replays every cached record into marketDataManager while holding the shared trades
            // lock, passing along the synchronized value current at that moment.
            lock (MarketDataManager.tradesDataLock)
            {
                Stopwatch watch = new System.Diagnostics.Stopwatch();

                Dictionary<String, List<AllTradesRecord>> allTrades = CachingManager.GetAllTradesRecords(server, port);
                foreach (var key_value in allTrades)
                {
                    foreach (var rec in key_value.Value)
                    {
                        watch.Restart();

                        // The cache key is split on ':' into board and code; for example, "B1:C1"
                        // gives board B1 and code C1.
                        marketDataManager.AddTick(rec, key_value.Key.Split(':')[0], key_value.Key.Split(':')[1], synchronized);
                        watch.Stop();
                    }

                }
                // Clearing the dictionary and forcing a collection drop this method's references
                // to the replayed records and reclaim their memory right away.
                allTrades.Clear();
            }
            GC.Collect();
        }



        public MarketDataManager MarketDataManager
        {
            get { return this.marketDataManager; }
        }
        public Slot Slot { get { return slot; } }
        public Slot TransSlot { get { return transSlot; } }
        public String AccountId { get { return accountId; } }
        public HoldingList HoldingList { get { return holdingList; } }
        public TradesListsCollection Trades { get { return trades; } }
        public AllTradesListsCollection  AllTrades { get { return marketDataManager.CurrentData; } }
        public OrdersInfoList OrdersList { get { return ordersList; } }
        public OrdersInfoList StopOrdersList { get { return stopOrdersList; } }
        public OrdersTable OrdersTable { get { return ordersTable; } }
        public OrdersTable StopOrdersTable { get { return stopOrdersTable; } }
        public ClosingOrdersList ClosingOrders { get { return closingOrders; } }
        public Automatics Automatics { get { return automatics; } }
        public OrderDeletionMgr OrderDel { get { return orderDel; } }
        public OrderDeletionMgr StopOrderDel { get { return stopOrderDel; } }
        public List<SelectedSecurityInfo> SelectedSecurities { get { return selectedSecurities; } }
        public SecurityInfoList Securities { get { return securities; } }
        public List<BoardInfo> Boards { get { return boards; } }
        public OrderbookSnapshotCollection OrderbookSnapshots { get { return orderbookSnapshots; } }
        public InfoMessages Messages { get { return messages; } }
        public DateTime LastHistoryQuoteTime { get { return lastHistoryQuoteTime; } }
        public Boolean Synchronized { get { return synchronized; } }
        public bool AddOrderIssued { get { return addOrderIssued; } }

        public ManualResetEvent OrdersDeleted { get { return ordersDeleted; } }
        public ManualResetEvent StopOrdersDeleted { get { return stopOrdersDeleted; } }
        public ManualResetEvent PositionsChanged { get { return positionsChanged; } }

        #region events
        /// <summary>
        /// Raised on the UI thread from the posted part of RQS_Synchronized, after holdings are
        /// loaded and synchronized is set to true.
        /// </summary>
        public event TableEventHandler evhSynchronizedSync;
        /// <summary>
        /// Raised on the UI thread after the first TRDACC row sets accountId and
        /// selectedSecurities.
        /// </summary>
        public event Action evhAccountAssigned;
        #endregion
        
        // Kept apart so that a missing WPF fails only this call, not the compilation of the constructor.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private ChartManager newChartManager() { return new ChartManager(this); }

        public ChartManager ChartManager
        {
            get { return chartManager; }
            // Setting a manager also calls its ChangeOwner with this connection. A null value is
            // accepted and skips that call.
            set { chartManager = value; chartManager?.ChangeOwner(this); }
        }
        public int ServerTimeZoneOffset { get { return serverTimeZoneOffset; } }

        /// <summary>
        /// True while the main slot is neither disconnected nor disconnecting. disconnect() uses it
        /// to avoid a second Disconnect call.
        /// </summary>
        public bool IsDisconnectPossible { get { return slot.State != SlotState.Disconnected && slot.State != SlotState.Disconnecting; } }

        #region public methods
        /// <summary>
        /// Gives both slots the configured refresh period (100 when tradingSettings is absent) and
        /// 30 s timeouts, and registers the tables on the main slot only. The transactional slot
        /// gets no tables here and shares just the key file.
        /// </summary>
        private void InitSlots(String pubkey_fn)
        {
            var asm_ver = System.Reflection.Assembly.GetEntryAssembly().GetName().Version;
            int rp = Config.instance.tradingSettings != null ? Config.instance.tradingSettings.refreshPeriod : 100;
            slot = new Slot()
            {
                SlotID= "AFSlot",
                RefreshPeriod = rp,
                Description = string.Format("APAF {0}.{1}", asm_ver.Major, asm_ver.Minor),
                Language = ATELanguage.Russian,
                SendTimeout = 30, // сек
                ReceiveTimeout = 30
            };
            transSlot = new Slot()
            {
                SlotID = "AFTransSlot",
                RefreshPeriod = rp,
                SendTimeout = 30, // сек
                ReceiveTimeout = 30
            };

            slot.PublicKeyFile = transSlot.PublicKeyFile = pubkey_fn;
            lastAllTradesTime = CachingManager.GetLastAllTradesTime(this.server, this.port);
            DateTime allTradesStart;
            // ALL_TRADES is requested from 10 s before the newest cached trade; for example, a
            // cached 12:00:10 gives 12:00:00, so trades at the cache edge are not lost. The
            // overlap is removed by the trade-number check in tblAllTrades_evhAddRow. Without a
            // cache, the window starts at midnight of the previous day.
            if (lastAllTradesTime != null)
            {

                allTradesStart = ((DateTime)lastAllTradesTime).AddSeconds(-10);
            }
            else
            {
                allTradesStart = DateTime.Now.Date.AddDays(-1);
            }

            // All tables needed for full operation of application.

            Table[] tables = new Table[]
            {
                new Table("BOARDS", "BOARDS", "", "", "", ""),
                new Table("TRDACC", "TRDACC", "", "", "", ""),
                new Table("SECURITIES", "SECURITIES", "", "",
                    "SECBOARD, SECCODE, SHORTNAME, SECNAME, DECIMALS, MINSTEP, PRICEMAX, PRICEMIN, LOW, HIGH, LAST, TIME, BUYDEPOSIT, SELLDEPOSIT",
                    ""),
                new Table("POSITIONS", "POSITIONS", "", "", "", ""),
                new Table("RISK_INFO", "RISK_INFO", "", "", "", ""),
                new Table("FIRM_HOLDING_TOTAL", "FIRM_HOLDING_TOTAL", "", "", "", ""),
                new Table("ORDERS", "ORDERS", "", "", "", ""),
                new Table("STOPORDERS", "STOPORDERS", "", "", "", ""),
                new Table("TRADES", "TRADES", "", "",
                    "TradeNo, OrderNo, TradeTime, SecBoard, SecCode, BuySell, Quantity, Price, Account, ExtRef",
                    ""),
                new Table("ALL_TRADES", "ALL_TRADES","","","TradeNo, TradeTime, SecBoard, SecCode, Quantity, Price, TradeType, RowState, Period","", String.Empty, String.Empty, String.Empty, String.Empty, allTradesStart, DateTime.Now.AddYears(1)),
                new Table("TESYSTIME", "TESYSTIME", "", "", "TIME", ""),
                new Table("BCMESSAGES", "MESSAGES", "", "", "", "")
            };

            // setEventHandlers looks these tables up by name, so they are added first.
            foreach (Table t in tables)
                slot.AddTable(t);

            // The socket is assigned before setEventHandlers because that method reads slot.rqs to
            // subscribe the socket events.
            slot.rqs = new RequestSocket(slot);
            
            setEventHandlers();
            slot.rqs.Init();
        }

        /// <summary>
        /// Returns false and does nothing unless the main slot is fully disconnected. Only the main
        /// slot is started here; the transactional slot gets the same credentials but is opened
        /// later by the timer set up in RQS_LoggedIn.
        /// </summary>
        public bool connect()
        {
            logger.Debug("connect(), states = {0} / {1}", slot.State, transSlot.State);

            if (slot.State != SlotState.Disconnected)
                return false;

            slot.Server = transSlot.Server = server;
            slot.Login = transSlot.Login = login;
            slot.Password = transSlot.Password = password;
            slot.Port = transSlot.Port = port;
            // Applies only to the main slot, which serves the orderbooks opened by openOrderbook.
            slot.MaxOrderbookSize = 100;
            
            slot.Start();
            connectTime = DateTime.Now;
            return true;
        }

        /// <summary>
        /// Shuts the charts down and disconnects the main slot only if it is not already going
        /// down. With transactional mode off it stops there. Otherwise it closes the transactional
        /// connection if it is still up and only logs the result.
        /// </summary>
        public void disconnect()
        {
            logger.Debug("disconnect(), states = {0} / {1}", slot.State, transSlot.State);


            if (IsDisconnectPossible)
            {
                chartManager?.Shutdown();
                slot.Disconnect();
            }

            if (!Config.instance.tradingSettings.useTransactionalConnection)
                return;

            if (transSlot != null && transSlot.State != SlotState.Disconnected && transSlot.State != SlotState.Disconnecting)
            {
                String msg;
                int res = transSlot.CloseConnection(out msg);
                logger.Debug("CloseConnection() result = {0}:'{1}'", res, msg);
            }
        }

        /// <summary>
        /// Stops both deletion managers, detaches handlers, disconnects, then disposes the main
        /// slot, clears market data and disposes the transactional slot, nulling each one. The
        /// slot-state handler is removed before disconnect, so teardown plays no disconnect sound.
        /// </summary>
        public void shutdown(Boolean saveState)
        {
            if (orderDel != null)
                orderDel.Shutdown();

            if (stopOrderDel != null)
                stopOrderDel.Shutdown();

            clearEventHandlers();
            disconnect();
            
            if (slot != null)
            {
                slot.Dispose();
                slot = null;
            }

            if (marketDataManager != null)
            {
                marketDataManager.Clear();
                marketDataManager = null;
            }

            if (Config.instance.tradingSettings.useTransactionalConnection && transSlot != null)
            {
                transSlot.Dispose();
                transSlot = null;
            }
            GC.Collect();
        }

        /// <summary>
        /// Runs on the UI thread after synchronization. For each selected security it loads the
        /// holding from that security's trade list. If the resulting quantity differs from the
        /// server's CURRENTPOS, it takes the server value and warns the user. It does nothing
        /// before an account has supplied the selected securities.
        /// </summary>
        public void loadHoldingInfo(List<SelectedSecurityInfo> nonzero)
        {
            Utils.assertMainThread();

            if (selectedSecurities == null)
                return;

            DataRow[] curPos = Utils.SafeSelect(slot, slot.GetTable("FIRM_HOLDING_TOTAL"), "CURRENTPOS<>0 OR OPENBAL<>0");

            foreach (SelectedSecurityInfo ssi in selectedSecurities)
            {
                HoldingInfo hi = holdingList.getHolding(ssi.SecBoard, ssi.SecCode);
                // Matches on trimmed SECCODE only, so if two boards share a code the first row
                // found is used. No matching row means both CURRENTPOS and OPENBAL count as 0.
                DataRow curPosRow = curPos.FirstOrDefault(r => ((String)r["SECCODE"]).Trim() == ssi.SecCode.Trim());
                // The value goes through Int64 before the int cast, so any numeric column type
                // converts; for example, a CURRENTPOS of 15 gives 15.
                int computedCurrentPosition = curPosRow != null ? (int)Convert.ToInt64(curPosRow["CURRENTPOS"]) : 0;
                hi.openPos = curPosRow != null ? (int)Convert.ToInt64(curPosRow["OPENBAL"]) : 0;

                hi.load(trades.getList(ssi.SecBoard, ssi.SecCode, true));

                if (hi.curQuantity != computedCurrentPosition)
                {
                    hi.curQuantity = computedCurrentPosition;
                    MessageBox.Show("Возможно, вы подключены к игровому серверу.\nСредняя цена может быть вычислена неверно.");
                }

                // Collects only securities whose server position is not 0, for
                // checkAutomaticsStartupStatus.
                if (nonzero != null && computedCurrentPosition != 0)
                    nonzero.Add(ssi);
            }
        }


        /// <summary>
        /// Returns null without requesting anything when the security is missing from SECURITIES.
        /// Otherwise it requests the book, registers the table in orderbookSnapshots and subscribes
        /// the caller's three handlers. The same delegate instances must later go to closeOrderbook
        /// to unsubscribe them.
        /// </summary>
        public Table openOrderbook(String secBoard, String secCode,
            TableDataEventHandler onAddRow, TableDataEventHandler onClearData, TableDataEventHandler onEndFrame, bool from_event_handler)
        {
            if (securities.getSecInfo(secBoard, secCode) == null)
            {
                logger.Warn("No security '{0}':'{1}' in SECURITIES table in openOrderbook()", secBoard, secCode);
                return null; // Security not in table, so we can't open orderbook (ALRD will crash !)
            }

            // true selects GetOrderbook and false selects GetOrderbookMT; the rest of the method
            // is the same for both.
            if (from_event_handler)
                slot.GetOrderbook(secBoard, secCode);
            else
                slot.GetOrderbookMT(secBoard, secCode);

            Table tbl = slot.LookupOrderbook(secBoard, secCode);
            orderbookSnapshots.addTable(secBoard, secCode, tbl);
            logger.Debug("openOrderbook('{0}', '{1}') table = '{2}', baseless = {3}",
                secBoard, secCode, tbl, tbl.Baseless);


            tbl.evhAddRow += onAddRow;
            tbl.evhClearData += onClearData;
            tbl.evhEndFrame += onEndFrame;
            
            tbl.evhUpdateRow += (s, e) => { };
            tbl.evhDeleteRow += (s, e) => { };

            return tbl;
        }

        /// <summary>
        /// Only detaches the three handlers; the table stays in orderbookSnapshots. It returns
        /// silently after shutdown, when slot is null, or when the book was never opened.
        /// </summary>
        public void closeOrderbook(String secBoard, String secCode,
            TableDataEventHandler onAddRow, TableDataEventHandler onClearData, TableDataEventHandler onEndFrame)
        {
            if (slot == null)
                return;

            Table table = slot.LookupOrderbook(secBoard, secCode);

            if(logger!=null)
                logger.Debug("closeOrderbook('{0}', '{1}') table = '{2}'", secBoard, secCode, table);

            if (table == null)
                return;

            table.evhAddRow -= onAddRow;
            table.evhClearData -= onClearData;
            table.evhEndFrame -= onEndFrame;
        }
        
        private static void RQS_LogLine(object sender, TableEventArgs e)
        {
            logger.Debug("> {0}", e.Message);
        }

        /// <summary>
        /// The offset is the server zone hours minus the local UTC offset in whole hours; for
        /// example, server zone 3 and local UTC+5 give -2. Setting the event releases every table
        /// handler blocked on it.
        /// </summary>
        private void RQS_evhDatasetInitialized(object sender, TableEventArgs e)
        {
            logger.Debug("DatasetInitialized()");
            DateTime now = DateTime.Now;
            TimeZone curTZ = System.TimeZone.CurrentTimeZone;

            DateTime ct = curTZ.ToUniversalTime(now);
            TimeSpan cd = curTZ.GetUtcOffset(now);

            serverTimeZoneOffset = slot.ServerTimeZone - (int)cd.TotalHours;

            serverTimeZoneOffsetInitialized.Set();
        }

        private static void RQS_NewSession(object sender, TableEventArgs e)
        {
            logger.Debug("NewSession: '{0}' (thread id = {1})", e.Message, Thread.CurrentThread.ManagedThreadId);
        }

        /// <summary>
        /// Scans all securities under their read lock and keeps the latest TIME. Zero ticks mean no
        /// time was set and are skipped. The value is only ever raised, never lowered, across
        /// calls.
        /// </summary>
        private void initLastHistoryQuoteTime()
        {
            securities.rwLocker.EnterReadLock();
            try
            {
                foreach (KeyValuePair<String, SecurityInfo> kv in securities.dict)
                {
                    DateTime t = kv.Value.time;
                    if (t.Ticks != 0 && t > lastHistoryQuoteTime)
                        lastHistoryQuoteTime = t;
                }
            }
            finally
            {
                securities.rwLocker.ExitReadLock();
            }

            logger.Debug("lastHistoryQuoteTime = {0}", lastHistoryQuoteTime.ToString("HH:mm:ss"));
        }

        /// <summary>
        /// For each security with an open position, it reads the automatics settings with false and
        /// lists those with stop-loss, take-profit or trailing stop enabled. If any are listed and
        /// the user answers Yes, it fetches the settings again with true and turns all three off.
        /// The form is made topmost as needed for the dialog and reset afterwards.
        /// </summary>
        private void checkAutomaticsStartupStatus(List<SelectedSecurityInfo> nonzeroSec)
        {
            Utils.assertMainThread();

            if (nonzeroSec.Count > 0)
            {
                List<SelectedSecurityInfo> autoEnabled = new List<SelectedSecurityInfo>();

                foreach (SelectedSecurityInfo ssi in nonzeroSec)
                {
                    AutomaticsParams p = Config.instance.getAutomaticsParams(ssi.SecBoard, ssi.SecCode, false);
                    if (p != null)
                        if (p.stopLoss.enabled || p.takeProfit.enabled || p.trailingStop.enabled)
                            autoEnabled.Add(ssi);
                }

                if (autoEnabled.Count > 0)
                {
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();

                    foreach (SelectedSecurityInfo ssi in autoEnabled)
                        sb.AppendFormat("  * {0} ({1})\n", ssi.ShortName, ssi.SecName);

                    string s = "У вас есть открытые позиции по следующим инструментам:\n" + sb.ToString() + "\nПо этим инструментам включена автоматика и при первой сделке она будет активирована. Это может привести к закрытию позиции, поэтому автоматику рекомендуется сейчас отключить.\n\nОтключить автоматику по этим иструментам сейчас?";

                    owner.TopMost = owner.NeedTopMost();
                    if (MessageBox.Show(owner, s, "Внимание!", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                    {
                        foreach (SelectedSecurityInfo ssi in autoEnabled)
                        {
                            AutomaticsParams p = Config.instance.getAutomaticsParams(ssi.SecBoard, ssi.SecCode, true);
                            p.stopLoss.enabled = false;
                            p.takeProfit.enabled = false;
                            p.trailingStop.enabled = false;
                        }
                    }
                    owner.TopMost = false;
                }
            }
        }
        
        /// <summary>
        /// Called on a socket thread. All the work is posted to the UI thread, because
        /// loadHoldingInfo and checkAutomaticsStartupStatus assert the main thread and show
        /// dialogs.
        /// </summary>
        private void RQS_Synchronized(object sender, TableEventArgs e)
        {
            logger.Debug("Synchronized: '{0}' (thread id = {1})", e.Message, Thread.CurrentThread.ManagedThreadId);

            Program.SyncCtx.Post((state) =>
            {
                initLastHistoryQuoteTime();

                List<SelectedSecurityInfo> nonzeroSec = new List<SelectedSecurityInfo>();
                loadHoldingInfo(nonzeroSec);

                // Set only after holdings are reconciled, so linked-order cancellation and
                // automatics ticks start after positions have been loaded from the server.
                synchronized = true;
                SoundEngine.PlayEventSound(T_SoundedEvent.SE_SynchronizedWithServer);
                // ICB is set when the server description contains this literal and is never
                // cleared here.
                if (e.RequestSocket.slot.ServerDescription.Contains("ИЦБ"))
                    ICB = true;

                if (evhSynchronizedSync != null)
                    evhSynchronizedSync(sender, e);

                checkAutomaticsStartupStatus(nonzeroSec);
                chartManager?.DeserializeWindows();
            }, null);
        }

        /// <summary>
        /// When the server type takes no market orders, it warns once per server and records the
        /// server in Config.noMarketOrderReportedServers. With transactional mode on, it posts
        /// creation of a WinForms timer to the UI thread, because such a timer ticks on the thread
        /// that created it.
        /// </summary>
        private void RQS_LoggedIn(object sender, TableEventArgs e)
        {
            logger.Debug("LoggedIn: '{0}' (thread id = {1})", e.Message, Thread.CurrentThread.ManagedThreadId);
            logger.Debug("Server info: '{0}' / '{1}' / {2}", slot.Server, slot.ServerDescription, slot.ServerType);

            if (noMarketOrderServerTypes.Contains(slot.ServerType))
            {
                if (!Config.instance.noMarketOrderReportedServers.Contains(slot.Server))
                {
                    Config.instance.noMarketOrderReportedServers.Add(slot.Server);
                    Utils.messageBox(owner,
                        "Сервер не поддерживает рыночные заявки.\nВместо рыночных будут выставляться лимитные заявки в дальнюю строку стакана.",
                        "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }

            if (!Config.instance.tradingSettings.useTransactionalConnection)
                return;

            Program.SyncCtx.Post((state) =>
            {
                transSlotCreateTimer = new System.Windows.Forms.Timer()
                {
                    Enabled = false,
                    Interval = 3000
                };

                transSlotCreateTimer.Tick += (s, ea) =>
                {
                    logger.Debug("Trans slot timer tick, slot = {0}", slot);

                    int res = 0;
                    if (slot != null)
                    {
                        if (slot.State == SlotState.Connected)
                        {
                            String msg;
                            res = transSlot.OpenConnection(out msg);
                            logger.Debug("OpenConnection() result = {0}:'{1}'", res, msg);
                        }
                    }

                    // res starts at 0, so a tick with no slot, or with the main slot not yet
                    // connected, also counts as done and stops the timer. Only a negative
                    // OpenConnection result keeps the timer running, and later attempts come every
                    // 1000 ms after the first 3000 ms wait.
                    if (res >= 0)
                    {
                        transSlotCreateTimer.Stop();
                        // Disposed and nulled so that each login builds a fresh timer.
                        transSlotCreateTimer.Dispose();
                        transSlotCreateTimer = null;
                    }
                    else
                        transSlotCreateTimer.Interval = 1000;
                };

                transSlotCreateTimer.Start();
                logger.Debug("Started trans slot timer");
            }, null);
        }

        // не по регламенту: сделки падают сюда из разных слотов
        private void tblTrades_evhAddRow(object sender, TableDataEventArgs e)
        {
            serverTimeZoneOffsetInitialized.WaitOne(); // wait until RQS_evhDatasetInitialized() is called

            DataRow row = e.DataRow;

            TradesRecord r = TradesRecord.fromDataRow(row);
            String secBoard = (String)row["SECBOARD"];
            String secCode = (String)row["SECCODE"];

            // Each TRADES row goes both to its instrument's list and to ListAll, tagged with the
            // current synchronized value. Its quantity is then subtracted from the closing order
            // with the same OrderNo, so a close run sees fills as they arrive.
            trades.getList(secBoard, secCode, true).addRecord(r, this.synchronized);
            trades.ListAll.addRecord(r, this.synchronized);

            // fill DataFeed clh_linkedorders logic
            closingOrders.DecreaseActiveQuantity((long)e.DataRow["OrderNo"], (int)e.DataRow["Quantity"]);

        }

        // Звонается в фоновом потоке вне основного цикла
        // upd - Обновить! Или добавить, если записи нет?
        // stop = stop flag, see below
        private void CheckLinkedOrdersOnOrderTableEvent(TableDataEventArgs e, bool stop, bool upd)
        {
            if (!synchronized)
            {
                // Пока не дождались окончания синхронизации, не
                // пытаемся отменить заявки, считая их по коду клиента как "чужие собственные"
                // иначе есть риск отменить заявки робота по этой записи.
                return;
            }
            logger.Debug("{0} {1} event, #{2} status = {3}, extref = {4}",
                    stop ? "Stop order" : "Order",
                    upd ? "update" : "add",
                    e.DataRow["ORDERNO"],
                    e.DataRow["STATUS"],
                    e.DataRow["EXTREF"]);

            // Only a row with status M (the status that plays the executed sound) and an EXTREF
            // that is neither blank nor "0" triggers cancellation: every other active order and
            // stop order with that exact EXTREF is queued for deletion. For example, order 100
            // with EXTREF "7" reaching M queues the other orders and stops that carry "7", but not
            // order 100 itself.
            if ((String)e.DataRow["STATUS"] == "M")
            {
                String ext_ref = ((String)e.DataRow["EXTREF"]);

                if (ext_ref == null)
                    return;

                String trimmed_ref = ext_ref.Trim();
                if (trimmed_ref == "0" || trimmed_ref.Length == 0)
                    return;
                
                if (slot != null)
                {
                    // For a regular order the stop source is 0, and for a stop order the regular
                    // source is 0. This way only the triggering row is left out, and only from its
                    // own table.
                    long source_orderno = !stop ? (long)e.DataRow["ORDERNO"] : 0;
                    long source_stop_orderno = stop ? (long)e.DataRow["ORDERNO"] : 0;

                    List<long> order_ids, stop_ids;
                    CollectLinkedOrderIds(ordersTable, stopOrdersTable, ext_ref, source_orderno, source_stop_orderno,
                        out order_ids, out stop_ids);

                    orderDel.Add(new List<long>(order_ids));
                    stopOrderDel.Add(new List<long>(stop_ids));
                }
            }
        }

        // Звонается в фоновом потоке вне основного цикла
        // stop = TRUE, when order is a stop order
        private void tblOrders_evhAddOrUpdateRow(TableDataEventArgs e, bool stop, bool upd)
        {
            serverTimeZoneOffsetInitialized.WaitOne(); // wait until RQS_evhDatasetInitialized() is called

            (stop ? stopOrdersList : ordersList).getOrdersInfo(
                (String)e.DataRow["SECBOARD"], (String)e.DataRow["SECCODE"]).onAddOrUpdateDataRow(e.DataRow);

            // fill DataFeed clh_linkedorders logic
            if ((String)e.DataRow["STATUS"] != "A" && (String)e.DataRow["STATUS"] != "O" && (String)e.DataRow["STATUS"] != "M" && !stop) // not an active order
            {
                // For a regular order whose status is not A, O or M, its remaining BALANCE is
                // subtracted from the closing order with that number. Stop orders are never
                // counted there.
                closingOrders.DecreaseActiveQuantity((long)e.DataRow["ORDERNO"], (int)e.DataRow["BALANCE"]);
            }

            // Sounds play only for orders placed after connect(). A status without a case plays
            // nothing.
            if ((DateTime)e.DataRow["ORDERTIME"] > connectTime)
            {
                if (stop)
                {
                    switch ((String)e.DataRow["STATUS"])
                    {
                        case "M": SoundEngine.PlayEventSound(T_SoundedEvent.SE_StopOrderExecuted); break;
                        case "R": SoundEngine.PlayEventSound(T_SoundedEvent.SE_StopOrderRejectedBySystem); break;
                        case "E": SoundEngine.PlayEventSound(T_SoundedEvent.SE_StopOrderWithdrawnBySystem); break;
                    }
                }
                else
                {
                    switch ((String)e.DataRow["STATUS"])
                    {
                        case "M": SoundEngine.PlayEventSound(T_SoundedEvent.SE_OrderExecuted); break;
                        case "N": SoundEngine.PlayEventSound(T_SoundedEvent.SE_OrderRejectedByCounterpart); break;
                        case "R": SoundEngine.PlayEventSound(T_SoundedEvent.SE_OrderRejectedBySystem); break;
                        case "C": SoundEngine.PlayEventSound(T_SoundedEvent.SE_OrderWithdrawnBySystem); break;
                    }
                }
            }

            // The flat table is updated after the per-instrument list, and the linked-order check
            // runs last, so CollectLinkedOrderIds reads the table with this row already applied.
            OrdersTable tbl = stop ? stopOrdersTable : ordersTable;
            if (upd)
                tbl.updateRow(e.DataRow, stop);
            else
                tbl.addRow(e.DataRow, stop);

            CheckLinkedOrdersOnOrderTableEvent(e, stop, upd);
        }

        // Звонается в фоновом потоке вне основного цикла
        private void tblOrders_evhClearData(TableDataEventArgs e, bool stop)
        {
            logger.Debug("{0} ClearData", stop ? "STOPORDERS" : "ORDERS");

            // There will be only one "ClearData" event after synchronize().
            // See table.cpp for detail
            (stop ? stopOrdersList : ordersList).clearData();
            (stop ? stopOrdersTable : ordersTable).clearData();
        }

        /// <summary>
        /// Empty. It is subscribed in the constructor and removed in clearEventHandlers.
        /// </summary>
        void holdingList_onUpdate(string secBoard, string secCode, HoldingInfo hi, long tradeno, long orderno)
        {
        }

        // Звонается в фоновом потоке вне основного цикла
        private void tblAllTrades_evhAddRow(object sender, TableDataEventArgs e)
        {
            serverTimeZoneOffsetInitialized.WaitOne(); // wait until RQS_evhDatasetInitialized() is called
            // Rows with PERIOD O or C are dropped, as are trades dated before today's local
            // midnight.
            if (e.DataRow["PERIOD"].ToString() == "O" || e.DataRow["PERIOD"].ToString() == "C") return;
            if ((DateTime)e.DataRow["TRADETIME"] < DateTime.Now.Date) return;

            DataRow row = e.DataRow;
            // для FORTS учитываем только сделки
            String serverType = e.RequestSocket.slot.ServerType.Trim();
            if (serverType == "SPBEX_FUT" || serverType == "SPBEX_OPT")
                if ((String)row["TradeType"] != "T") return;
            String secBoard = (String)row["SECBOARD"];
            String secCode = (String)row["SECCODE"];

            // Trade numbers already in memory are skipped. This avoids duplicates when the request
            // window overlaps the cached history by 10 s.
            // The check runs under tradesDataLock, so it cannot interleave with the cache loader.
            lock (MarketDataManager.tradesDataLock)
            {
            if (!marketDataManager.CurrentData.getList(row["SECBOARD"].ToString(), row["SECCODE"].ToString(), true).TradeNumbers.Contains((long)row["TRADENO"]))
            {
                var atrec = AllTradesRecord.fromDataRow(row);
                // The record is written to the cache for this server and port before it goes into
                // memory, so the next start can replay it in downloadAllCachedRecords.
                CachingManager.AddAllTradesRecord(AllTradesRecordExt.fromAllTradesRecord(atrec, secBoard, secCode), this.server, this.port.ToString());

                lock (MarketDataManager.tradesDataLock)
                {
                    marketDataManager.AddTick(atrec, secBoard, secCode, this.synchronized);
                }
                // Automatics get ticks only after synchronization, so rows streamed before it
                // cannot trigger them.
                if (synchronized)
                    automatics.onAddAllTradesRecord(secBoard, secCode, atrec);
            }
            }
        }

        /// <summary>
        /// Only the first TRDACC row sets the account; later rows are logged and ignored. The
        /// account's selected securities are loaded right here on the table thread, while
        /// evhAccountAssigned is raised later on the UI thread.
        /// </summary>
        private void onAddTrdAccRow(DataRow row)
        {
            if (accountId != null)
            {
                logger.Debug("tblTrdAcc_evhAddRow({0}), cur accoundId = '{1}'", row["TRDACCID"], accountId);
                return;
            }

            accountId = (String)row["TRDACCID"];
            String conn_id = String.Format("{0}@{1}:{2}", this.login, this.server, this.port);
            selectedSecurities = Config.instance.getSelectedSecurities(accountId);
            logger.Debug("tblTrdAcc_evhAddRow, accountId = '{0}'", accountId);

            Program.SyncCtx.Post((param) =>
            {
                logger.Debug("Calling posted onAccountAssigned() handler");
                onAccountAssigned();
            }, null);
        }

        private void tblTrdAcc_evhAddRow(object sender, TableDataEventArgs e)
        {
            onAddTrdAccRow(e.DataRow);
        }

        private void onAccountAssigned()
        {
            Utils.assertMainThread();

            if (evhAccountAssigned != null)
                evhAccountAssigned();
        }

        private void tblBoards_evhAddRow(object sender, TableDataEventArgs e)
        {
            // Locks the list because rows arrive on a slot thread.
            lock (boards)
            {
                DataRow row = e.DataRow;
                boards.Add(new BoardInfo() { boardId = (String)row["BoardID"], boardName = (String)row["BoardName"] });
            }
        }
        #endregion

        /// <summary>
        /// Wires the request socket events and each table's row events to this class and its
        /// collections. ORDERS and STOPORDERS share one handler set, with the stop flag telling
        /// them apart. ALL_TRADES and TESYSTIME are marked Baseless. The transactional slot gets
        /// only a state handler, and only in transactional mode.
        /// </summary>
        private void setEventHandlers()
        {
            RequestSocket rqs = slot.rqs;
            rqs.evhLogLine += new TableEventHandler(RQS_LogLine);
            rqs.evhDatasetInitialized += new TableEventHandler(RQS_evhDatasetInitialized);
            rqs.evhSynchronized += new TableEventHandler(RQS_Synchronized);
            rqs.evhLoggedIn += new TableEventHandler(RQS_LoggedIn);
            rqs.evhNewSession += new TableEventHandler(RQS_NewSession);
            rqs.evhNeedNewPassword += new TableEventHandler(rqs_evhNeedNewPassword);

            slot.LookupTable("TRDACC", null).evhAddRow += tblTrdAcc_evhAddRow;
            slot.LookupTable("ALL_TRADES", null).Baseless = true;
            slot.LookupTable("ALL_TRADES", null).evhAddRow += tblAllTrades_evhAddRow;
            slot.LookupTable("TESYSTIME", null).Baseless = true;

            Table tblTrades = slot.LookupTable("TRADES", null);
            // holdingList's handler is added first, so for each TRADES row it runs before
            // tblTrades_evhAddRow.
            tblTrades.evhAddRow += holdingList.tblTrades_evhAddRow;
            tblTrades.evhAddRow += tblTrades_evhAddRow;
            tblTrades.evhClearData += (s, e) => { logger.Debug("TRADES: clear data"); };
            tblTrades.evhDeleteRow += (s, e) => { };
            tblTrades.evhUpdateRow += (s, e) => { };

            Table tblOrders = slot.LookupTable("ORDERS", null);
            tblOrders.evhAddRow += (s, e) => { tblOrders_evhAddOrUpdateRow(e, false, false); };
            tblOrders.evhUpdateRow += (s, e) => { tblOrders_evhAddOrUpdateRow(e, false, true); };
            tblOrders.evhClearData += (s, e) => { tblOrders_evhClearData(e, false); };
            tblOrders.evhDeleteRow += (s, e) => { };

            Table tblStopOrders = slot.LookupTable("STOPORDERS", null);
            tblStopOrders.evhAddRow += (s, e) => { tblOrders_evhAddOrUpdateRow(e, true, false); };
            tblStopOrders.evhUpdateRow += (s, e) => { tblOrders_evhAddOrUpdateRow(e, true, true); };
            tblStopOrders.evhClearData += (s, e) => { tblOrders_evhClearData(e, true); };
            tblStopOrders.evhDeleteRow += (s, e) => { };

            Table tblSecurities = slot.LookupTable("SECURITIES", null);
            tblSecurities.evhAddRow += securities.onAddOrUpdateSecuritiesRow;
            tblSecurities.evhUpdateRow += securities.onAddOrUpdateSecuritiesRow;
            
            slot.LookupTable("BOARDS", null).evhAddRow += tblBoards_evhAddRow;

            Table tblMessages = slot.LookupTable("BCMESSAGES", null);
            tblMessages.evhAddRow += messages.OnAddRow;
            tblMessages.evhUpdateRow += (sender, e) => { logger.Warn("messages: update row"); };
            tblMessages.evhDeleteRow += (sender, e) => { logger.Warn("messages: delete row"); };
            tblMessages.evhClearData += messages.OnClearData;

            slot.evhSlotState += slot_evhSlotState;
            
            if (!Config.instance.tradingSettings.useTransactionalConnection)
                return;

            transSlot.evhSlotState += transSlot_evhSlotState;
        }

        /// <summary>
        /// Removes the slot-state, holding-update and socket handlers. Unsubscribing freshly built
        /// delegates works because delegates over the same method and target compare equal. Table
        /// row handlers stay attached.
        /// </summary>
        private void clearEventHandlers()
        {
            if (slot != null)
            {
                slot.evhSlotState -= slot_evhSlotState;
                holdingList.onUpdate -= automatics.onHoldingUpdate;
                holdingList.onUpdate -= holdingList_onUpdate;

                if (slot.rqs != null)
                {
                    RequestSocket rqs = slot.rqs;
                    rqs.evhLogLine -= new TableEventHandler(RQS_LogLine);
                    rqs.evhDatasetInitialized -= new TableEventHandler(RQS_evhDatasetInitialized);
                    rqs.evhSynchronized -= new TableEventHandler(RQS_Synchronized);
                    rqs.evhLoggedIn -= new TableEventHandler(RQS_LoggedIn);
                    rqs.evhNewSession -= new TableEventHandler(RQS_NewSession);
                }
            }

            if (!Config.instance.tradingSettings.useTransactionalConnection)
                return;

            if (transSlot != null)
                transSlot.evhSlotState -= transSlot_evhSlotState;
        }

        /// <summary>
        /// Plays the connect or disconnect sound; every other state is only logged.
        /// </summary>
        private void slot_evhSlotState(object sender, SlotEventArgs e)
        {
            logger.Debug("Slot state -> {0}", e.State);

            if (e.State == SlotState.Connected)
                SoundEngine.PlayEventSound(T_SoundedEvent.SE_ConnectionEstablished);
            else
            if (e.State == SlotState.Disconnected)
                SoundEngine.PlayEventSound(T_SoundedEvent.SE_DisconnectionOccurred);

        } // slot_evhSlotState()

        /// <summary>
        /// Subscribes the activity timer's handler on each Connected and unsubscribes it on
        /// Disconnected, so refreshes run only while the transactional slot is up.
        /// </summary>
        private void transSlot_evhSlotState(object sender, SlotEventArgs e)
        {
            logger.Debug("Trans slot state -> {0}", e.State);

            if (e.State == SlotState.Connected)
            {
                transSlotActivityTimer.Elapsed += transSlotActivityTimer_Elapsed;
                transSlotActivityTimer.Start();
            }
            else
            if (e.State == SlotState.Disconnected)
            {
                transSlotActivityTimer.Stop();
                transSlotActivityTimer.Elapsed -= transSlotActivityTimer_Elapsed;
            }

        }

        /// <summary>
        /// Runs on a thread-pool thread and refreshes the transactional slot only while
        /// transactional mode is on and the slot still exists.
        /// </summary>
        private void transSlotActivityTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (Config.instance.tradingSettings.useTransactionalConnection)
            {
                if (transSlot != null)
                    // including trades and orders tables:
                    transSlot.RefreshAllTables();
            }
        }

        /// <summary>
        /// The expiry is the last second of the day that lies orderLifeTimeDays days ahead; for
        /// example, 2 days from 10:15 on the 5th gives the 7th at 23:59:59. A count of zero or less
        /// returns null.
        /// </summary>
        private DateTime? calcOrderEndTime()
        {
            int day_count = Config.instance.tradingSettings.orderLifeTimeDays;
            if (day_count > 0)
            {
                DateTime t = DateTime.Now, et = t.AddDays(day_count);
                return new DateTime(et.Year, et.Month, et.Day, 23, 59, 59);
            }
            else
                return null;
        }

        /// <summary>
        /// Same as the overload below, with the order number discarded.
        /// </summary>
        public bool addOrder(String secBoard, String secCode, String buySell, String mktLim, double price,
            int quantity, string ext_ref, out String err_msg)
        {
            long orderNo;
            return addOrder(secBoard, secCode, buySell, mktLim, price, quantity, ext_ref, out orderNo, out err_msg);
        }

        /// <summary>
        /// Needs a slot and an account, swaps market orders for limit orders where the server
        /// requires it, and sends through the transactional slot when that slot is connected, else
        /// through the main one. The main slot's BrokerRef is used either way. A non-negative
        /// result means success; on failure order_no goes back to 0 and err_msg carries the
        /// server's message.
        /// </summary>
        public bool addOrder(String secBoard, String secCode, String buySell, String mktLim, double price, 
            int quantity, string ext_ref, out long order_no, out String err_msg)
        {
            err_msg = null;
            order_no = 0L;

            if (slot == null)
            {
                logger.Error("addOrder: no slot");
                err_msg = "Нет подключенного слота";
                return false;
            }

            if (accountId == null)
            {
                logger.Error("No active account");
                err_msg = "Не выбран счёт";
                return false;
            }

            addOrderIssued = true;

            // The swap happens only when both the security and a snapshot are known; otherwise the
            // market order goes out unchanged. A buy calls getLastPrice(false) and a sell calls
            // getLastPrice(true). A zero price refuses the order with the message about missing
            // opposing orders.
            if (mktLim == "M" && Connection.noMarketOrderServerTypes.Contains(slot.ServerType))
            {
                SecurityInfo secInfo = securities.getSecInfo(secBoard, secCode);
                OrderbookSnapshot orderBook = orderbookSnapshots.getSnapshot(secBoard, secCode);
                if (secInfo != null && orderBook != null)
                {
                    bool isBuyAction = buySell == "B";
                    double lastPrice = orderBook.getLastPrice(!isBuyAction);
                    if (lastPrice != 0)
                    {
                        mktLim = "L";
                        price = lastPrice;
                    }
                    else
                    {
                        err_msg = $"Невозможно выставить рыночную заявку {(isBuyAction ? "покупку" : "продажу")} - отсутствуют заявки на {(isBuyAction ? "продажу" : "покупку")}";
                        return false;
                    }
                }
            }

            Slot work_slot = transSlot.State == SlotState.Connected ? transSlot : slot;
            logger.Trace("before slot.AddOrder, using {0}", work_slot == transSlot ? "transSlot" : "slot");
            string c; long[] numbers;
            int res = work_slot.AddOrderEx(accountId, buySell, mktLim, "S", " ", "P", " ",
                secBoard, secCode, "", price, quantity, slot.BrokerRef, ext_ref ?? "", calcOrderEndTime(),
                out order_no, out c, out numbers);
            logger.Trace("after slot.AddOrder, out numbers count = {0}", numbers == null ? -1 : numbers.Count());
            logger.Debug("Order {0} {1}x{2} {3}: result={4}, orderNo={5}, msg='{6}'",
                buySell, quantity, price, res >= 0 ? "created" : "failed", res, order_no, c);

            // Restarting the activity timer pushes the next forced refresh a full 20 s away.
            if (work_slot == transSlot)
            {
                transSlotActivityTimer.Stop();
                transSlotActivityTimer.Start();
            }

            if (res >= 0)
                return true;
            else
            {
                order_no = 0L;
                err_msg = c;
                return false;
            }
        }

        /// <summary>
        /// Performs the same checks and slot choice as addOrder but without the market-order swap.
        /// The computed end time is passed for both time arguments, and the order number is not
        /// returned to the caller.
        /// </summary>
        public bool addStopOrder(String secBoard, String secCode, String buySell, String mktLim,
            double price, double alert_price, int quantity, string ext_ref, out String err_msg)
        {
            err_msg = null;

            if (slot == null)
            {
                logger.Error("addStopOrder: no slot");
                err_msg = "Нет подключенного слота";
                return false;
            }

            if (accountId == null)
            {
                logger.Error("No active account");
                err_msg = "Не выбран счёт";
                return false;
            }

            addOrderIssued = true;

            long order_no; string msg;
            DateTime? o_end_time = calcOrderEndTime();
            Slot work_slot = transSlot.State == SlotState.Connected ? transSlot : slot;
            logger.Trace("before slot.AddStopOrder, using {0}", work_slot == transSlot ? "transSlot" : "slot");
            int res = work_slot.AddStopOrder(accountId, buySell, mktLim, "S", " ", "P", " ",
                secBoard, secCode, "", price, quantity, alert_price, "L",
                slot.BrokerRef, ext_ref ?? "", o_end_time, o_end_time, out order_no, out msg);

            logger.Debug("StopOrder {0} {1}x{2} {3}: result={4}, orderNo={5}, alert_price={6}, msg='{7}'",
                buySell, quantity, price, res >= 0 ? "created" : "failed", res, order_no, alert_price, msg);

            if (work_slot == transSlot)
            {
                transSlotActivityTimer.Stop();
                transSlotActivityTimer.Start();
            }

            if (res >= 0)
            {
                return true;
            }
            else
            {
                err_msg = msg;
                return false;
            }
        }

        /// <summary>
        /// Under each table's read lock in turn, it returns the numbers of orders with status A, O
        /// or a blank and an exactly equal, untrimmed EXTREF, leaving out the source number in each
        /// table. For example, orders 1 (A, "7"), 2 (M, "7") and 3 (O, "8") with ext_ref "7" and
        /// source 5 give [1].
        /// </summary>
        public static void CollectLinkedOrderIds(OrdersTable tblOrders, OrdersTable tblStops, 
            String ext_ref, long source_orderno, long source_stop_orderno, out List<long> order_ids, out List<long> stop_ids)
        {
            String[] statuses = new String[] { "A", "O", " " };
            
            order_ids = new List<long>();
            stop_ids = new List<long>();

            try
            {
                tblOrders.Rwlocker.EnterReadLock();
                order_ids.AddRange(
                    tblOrders.getAllOrders().Where(
                    o => Array.IndexOf(statuses, o.Status) >= 0 && o.ExtRef == ext_ref && o.OrderNo != source_orderno).Select(
                    o => o.OrderNo));
            }
            finally
            {
                tblOrders.Rwlocker.ExitReadLock();
            }

            try
            {
                tblStops.Rwlocker.EnterReadLock();
                stop_ids.AddRange(
                    tblStops.getAllOrders().Where(
                    o => Array.IndexOf(statuses, o.Status) >= 0 && o.ExtRef == ext_ref && o.OrderNo != source_stop_orderno).Select(
                    o => o.OrderNo));
            }
            finally
            {
                tblStops.Rwlocker.ExitReadLock();
            }

            logger.Debug("Collected {0} orders and {1} stop-orders", order_ids.Count(), stop_ids.Count());
        }

        /// <summary>
        /// Returns at once if earlier close or flip orders are still unfilled, or if another close
        /// run holds the semaphore. It gathers nonzero holdings: all of them when both arguments
        /// are null, else the one keyed "board:code". It then queues one job that sends an opposite
        /// order for each, blocks the outgoing queue on PositionsChanged, and finally resets the
        /// event and frees the semaphore.
        /// </summary>
        public void CloseAllPositions (string secCode, string secBoard, double price, AutomaticsModeParams.T_ExitMode exitMode)
        {
            if (!this.closingOrders.AreAllOrdersExecuted()) return;
            if (this.closeAllPositionsExecutedSemaphore.Wait(0))
                {
                char[] sep = new char[] { ':' };
                List<Tuple<string, string, int>> orders = this.holdingList.Where(
                    kv => kv.Value.curQuantity != 0 && (
                       (secCode == null && secBoard == null) ||
                       (kv.Key == $"{secBoard}:{secCode}"))).Select(
                    kv => new { kv = kv, secUid = kv.Key.Split(sep) }).
                    Select(a => new Tuple<string, string, int>(a.secUid[0], a.secUid[1], a.kv.Value.curQuantity))
                    .ToList();
                

                // The list was materialized with ToList, so the queued job works on the holdings
                // as they stood at the call.
                if (orders.Any())
                {
                    Connection conn = this;

                    AsyncProcQueue.Outgoing.enqueue(() =>
                    {
                        // Checked again inside the job, because another run may have placed orders
                        // between the call and this job's turn in the queue.
                        if (!this.closingOrders.AreAllOrdersExecuted())
                        {
                            this.PositionsChanged.Set();
                            safeReleaseSemaphore(closeAllPositionsExecutedSemaphore);
                            return;
                        }
                        List<string> errors = new List<string>();
                        foreach (Tuple<string, string, int> order in orders)
                        {
                            long orderNo;
                            string errMsg;
                            string _mktLim;
                            if(exitMode == AutomaticsModeParams.T_ExitMode.Market)
                                { _mktLim = "M"; }
                            else
                                { _mktLim = "L"; }
                            // The side opposes the holding: +5 sends a sell of 5 and -3 a buy of
                            // 3, priced at the given price when the exit mode is limit.
                            if (!conn.addOrder(order.Item1, order.Item2, order.Item3 > 0 ? "S" : "B", _mktLim,
                                price, Math.Abs(order.Item3), null, out orderNo, out errMsg))
                            {
                                if (errMsg != null)
                                {
                                    errors.Add(errMsg);
                                }
                            }
                            else
                            {
                                // Only accepted orders are tracked, with their absolute quantity,
                                // so later fills can count them down.
                                this.closingOrders.AddActive(orderNo, Math.Abs(order.Item3));
                            }
                        }

                        if (this.closingOrders.AreAllOrdersExecuted())
                        {
                            this.PositionsChanged.Set();
                        }
                        if (errors.Any())
                            ErrorManager.AddError(new Errors.ApplicationError(String.Join("\r\n", errors.ToArray())));

                        // If an order is still open this blocks the queue until PositionsChanged
                        // is set. Reset afterwards prepares the event for the next run.
                        this.PositionsChanged.WaitOne();
                        this.PositionsChanged.Reset();
                        safeReleaseSemaphore(closeAllPositionsExecutedSemaphore);
                    }, "close_positions");
                }
                else
                {
                    // With nothing to close, the event is set at once and stays signaled until a
                    // later job resets it.
                    this.PositionsChanged.Set();
                    safeReleaseSemaphore(closeAllPositionsExecutedSemaphore);
                }
            }
        }

        public void FlipPosition(string secBoard, string secCode, double price)
        {
            // Same single-run guard as CloseAllPositions. A rejected Wait(0) here only logs and
            // leaves PositionsChanged and the semaphore to the running flip.
            if (!this.closingOrders.AreAllOrdersExecuted()) return;
            if (this.flipPositionsExecutedSemaphore.Wait(0))
            {
                char[] sep = new char[] { ':' };
                // This query is not materialized, so it is evaluated again by Any and by the loop
                // inside the job.
                var orders = this.holdingList.Where(
                    kv => kv.Value.curQuantity != 0 && (
                       (secCode == null && secBoard == null) ||
                       (kv.Key == $"{secBoard}:{secCode}"))).Select(
                    kv => new { kv = kv, secUid = kv.Key.Split(sep) }).
                    Select(a => new Tuple<string, string, int>(a.secUid[0], a.secUid[1], a.kv.Value.curQuantity));

                if (orders.Any())
                {
                    Connection conn = this;
                    AsyncProcQueue.Outgoing.enqueue(() =>
                    {
                        if (!this.closingOrders.AreAllOrdersExecuted())
                        {
                            this.PositionsChanged.Set();
                            safeReleaseSemaphore(flipPositionsExecutedSemaphore);
                            return;
                        }
                        List<string> errors = new List<string>();
                        foreach (Tuple<string, string, int> order in orders)
                        {
                            long orderNo;
                            string errMsg;
                            // A flip always sends a market order for twice the holding; for
                            // example, +4 becomes a sell of 8, which leaves -4.
                            if (!conn.addOrder(order.Item1, order.Item2, order.Item3 > 0 ? "S" : "B", "M",
                                price, 2 * Math.Abs(order.Item3), null, out orderNo, out errMsg))
                            {
                                if (errMsg != null)
                                {
                                    errors.Add(errMsg);
                                }
                            }
                            else
                            {
                                this.closingOrders.AddActive(orderNo, 2 * Math.Abs(order.Item3));
                            }
                        }

                        if (this.closingOrders.AreAllOrdersExecuted())
                        {
                            this.PositionsChanged.Set();
                        }
                        if (errors.Any())
                            ErrorManager.AddError(new Errors.ApplicationError(String.Join("\r\n", errors.ToArray())));

                        this.PositionsChanged.WaitOne();
                        this.PositionsChanged.Reset();
                        safeReleaseSemaphore(flipPositionsExecutedSemaphore);
                    }, "flip_position");
                }
                else
                {
                    this.PositionsChanged.Set();
                    safeReleaseSemaphore(flipPositionsExecutedSemaphore);
                }

            }
            else
            {
                logger.Debug("FlipPosition skipped: a previous flip is still running");
            }
        }

        /// <summary>
        /// Releases only when the count is 0. This way an extra release after an early return
        /// cannot push it past its maximum of 1, which SemaphoreSlim would reject with
        /// SemaphoreFullException.
        /// </summary>
        static void safeReleaseSemaphore(SemaphoreSlim semaphore)
        {
            if (semaphore.CurrentCount == 0)
                semaphore.Release();
        }

        /// <summary>
        /// Only shows the message, with no owner window; nothing else happens here.
        /// </summary>
        private void rqs_evhNeedNewPassword(object sender, TableEventArgs e)
        {
            Utils.messageBox(null, 
                "При первом подключении необходимо сменить пароль. Для этого воспользуйтесь терминалом Меридиан.", 
                "Внимание", 
                MessageBoxButtons.OK, 
                MessageBoxIcon.Asterisk);
        }
    }
}
