/*
 * Keeps the chart windows opened for one connection: it opens them, feeds them historic candles
 * and live trades, and saves and restores them between sessions. Windows are grouped under a
 * "board:code" key; each window's chart parameters use trimmed board and code, and static maps
 * turn these back into the original strings for market data requests. A window asks for history
 * through its events, and the load runs on a background task that ends by marking the window
 * initialized. Live ticks wait for that flag and are then added in trade-time order. Restoring
 * saved windows and opening new ones both start the blocking dispatcher loop, which Shutdown ends
 * after saving and closing every window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using TradingCoreLib;
using BrataTia.ApplicationMessaging;
using System.Windows.Threading;
using System.Threading;

namespace SysaNo
{
    class ChartManager
    {
        /// <summary>
        /// Earliest date a candle request may start from; LoadCandlesToWindow raises any earlier
        /// start to this.
        /// </summary>
        private static readonly DateTime startDate = new DateTime(2000, 1, 1);

        private Connection owner;

        /// <summary>
        /// Static, so shared by every ChartManager. They map trimmed names back to the untrimmed
        /// ones, e.g. "SBER  " is stored under "SBER". The first long form seen for a short name is
        /// kept.
        /// </summary>
        private static readonly Dictionary<string, string> shortToLongSecBoard = new Dictionary<string, string>();
        private static readonly Dictionary<string, string> shortToLongSecCode = new Dictionary<string, string>();

        /// <summary>
        /// Set once the dispatcher loop has been started, so it is started only once per process.
        /// </summary>
        private static bool dispatcherStarted = false;
        private static bool windowsDeserializationEnded = false;

        /// <summary>
        /// Open windows by "board:code" key built from the untrimmed names; each key can hold
        /// several windows.
        /// </summary>
        private Dictionary<string, List<PelleTo.PelleToWindow>> windows = new Dictionary<string, List<PelleTo.PelleToWindow>>();
        private HashSet<PelleTo.PelleToWindow> loadedDataWindows = new HashSet<PelleTo.PelleToWindow>();
        /// <summary>
        /// Time of the last tick added to each window. A window has an entry only between opening
        /// and closing, so a missing entry also makes incoming ticks be skipped.
        /// </summary>
        private Dictionary<PelleTo.PelleToWindow, DateTime> lastTickTime = new Dictionary<PelleTo.PelleToWindow, DateTime>();
        /// <summary>
        /// Tokens of the candle loads started for each window, so that a new request can cancel the
        /// ones still pending.
        /// </summary>
        private Dictionary<PelleTo.PelleToWindow, List<CancellationTokenSource>> windowDataLoadCancellationTokenSources = new Dictionary<PelleTo.PelleToWindow,List<CancellationTokenSource>>();

        public ChartManager(Connection _owner) 
        {
            this.owner = _owner;
            owner.MarketDataManager.TickAdded += new MarketDataManager.TickAddedDelegate(MarketDataManager_TickAdded);
        }

        /// <summary>
        /// Moves the tick subscription and each window's trade list to the new connection before it
        /// becomes the owner.
        /// </summary>
        public void ChangeOwner(Connection newOwner)
        {
            owner.MarketDataManager.TickAdded -= new MarketDataManager.TickAddedDelegate(MarketDataManager_TickAdded);
            newOwner.MarketDataManager.TickAdded += new MarketDataManager.TickAddedDelegate(MarketDataManager_TickAdded);

            foreach (var ch in windows)
            {
                foreach (var w in ch.Value)
                {
                    w.Manager.DataManager.Trades.ListChanged -= w.Manager.DataManager.trades_ListChanged;
                    // Splits the key on ':', e.g. "TQBR:SBER" gives board "TQBR" and code "SBER".
                    w.Manager.DataManager.Trades = (System.ComponentModel.BindingList<TradesRecord>)newOwner.Trades.getList(ch.Key.Split(':')[0], ch.Key.Split(':')[1], true);
                }
            }

            this.owner = newOwner;
        }

        /// <summary>
        /// Reopens every chart saved for this broker and restores its saved state into the new
        /// window. The dispatcher is started here, once, only if at least one window was restored.
        /// </summary>
        public void DeserializeWindows()
        {
            int cnt = 0;
            foreach (var c in new Dictionary<string, List<string>>(ChartConfig.instance.GetSerializedOpenCharts(owner.Slot.BrokerRef)))
                    {
                         foreach (var charts in c.Value)
                         {
                             // Splits at the first ':' only. The window opens with a daily time
                             // frame, and then Deserialize loads the saved state.
                             var window = OpenChart(c.Key.Substring(0, c.Key.IndexOf(":")), c.Key.Substring(c.Key.IndexOf(":") + 1), TimeFrameType.d1, false, true);
                             if (window != null)
                             {
                                 window.Deserialize(charts);
                                 cnt++;
                             }
                         }
                    }

            if (cnt > 0 && !dispatcherStarted)
            {
                dispatcherStarted = true;
                // Dispatcher.Run blocks this thread and runs the message loop until the frames are
                // exited, so the flag below is set only after that.
                Dispatcher.Run();
            }

            windowsDeserializationEnded = true;
        }

        /// <summary>
        /// Receives each live trade and adds it to every window open for that security. The list is
        /// copied under the lock so that windows can open or close while ticks are being added.
        /// </summary>
        void MarketDataManager_TickAdded(AllTradesRecord record, string secBoard, string secCode)
        {
            List<PelleTo.PelleToWindow> l;
            lock (windows)
                if (windows.TryGetValue(secBoard + ":" + secCode, out l))
                    l = l.ToList();
            if (l != null)
            {
                // Each window is handled in parallel, and each waits until its history load has
                // finished or failed.
                l.AsParallel().ForAll(
                window =>
                {
                    while (!window.initialized)
                        Thread.Sleep(100);

                    // Holding the window's lock keeps a tick from being added while
                    // LoadCandlesToWindow clears and reloads the window, since the load takes the
                    // same lock.
                    lock (window)
                    {
                        DateTime last;
                        bool take;
                        lock (lastTickTime)
                            take = lastTickTime.TryGetValue(window, out last) && last <= record.TradeTime;
                        if (take)
                        {
                            window.AddTick(record.TradeTime, record.Price, record.Quantity, 0);
                            lock (lastTickTime)
                                if (lastTickTime.ContainsKey(window))
                                    lastTickTime[window] = record.TradeTime;
                        }
                    };
                });
            }
        }

        public PelleTo.PelleToWindow OpenChart(string secBoard, string secCode, TimeFrameType timeFrame, bool synchronized, bool hasSerializedData)
        {
            // Returns null if the connection does not know the security, so no window is created.
            if (owner.Securities.getSecInfo(secBoard, secCode) != null)
            {
                return OpenChartWithPriceStep(secBoard, secCode, timeFrame,
                Math.Min(owner.Securities.getSecInfo(secBoard, secCode).priceStep, 1),
                synchronized, hasSerializedData);
            }
            else return null;
        }

        private PelleTo.PelleToWindow OpenChartWithPriceStep(string secBoard, string secCode, TimeFrameType timeFrame, double priceStep, bool synchronized, bool hasSerializedData)
        {
            // Records the untrimmed names so that the event handlers can turn the window's trimmed
            // parameters back into them.
            if (!shortToLongSecCode.ContainsKey(secCode.Trim()))
            {
                shortToLongSecCode.Add(secCode.Trim(), secCode);
            }

            if (!shortToLongSecBoard.ContainsKey(secBoard.Trim()))
            {
                shortToLongSecBoard.Add(secBoard.Trim(), secBoard);
            }

            var window = new PelleTo.PelleToWindow(
                new PelleTo.ChartCreateParams(
                    secBoard.Trim(),
                    secCode.Trim(),
                    timeFrame,
                    Math.Min(owner.Securities.getSecInfo(secBoard, secCode).priceStep, 1))
                );
            
            window.hasSerializedData = hasSerializedData;
            lock (windows)
            {
                if (!windows.ContainsKey(secBoard + ":" + secCode))
                {
                    windows.Add(secBoard + ":" + secCode, new List<PelleTo.PelleToWindow>());
                }
                windows[secBoard + ":" + secCode].Add(window);
            }
            lock (lastTickTime)
                lastTickTime.Add(window, new DateTime());
            window.NeedHistoryData += window_NeedHistoryData;
            window.OnSecuritySubscribe += window_OnSecuritySubscribe;
            window.Closed += window_Closed;
            window.Initialize();
            // The window gets the connection's trade list for this security. ChangeOwner swaps
            // this list when the connection changes.
            window.Manager.DataManager.Trades = (System.ComponentModel.BindingList<TradesRecord>)owner.Trades.getList(secBoard, secCode, true);
            window.Show(); 
            //window.Initialize needs dispatcher to run, so run it if it is not running yet
            if (!dispatcherStarted && windowsDeserializationEnded)
            {
                dispatcherStarted = true;
                Dispatcher.Run();
            }

            return window;
        }

        /// <summary>
        /// Current candles are fetched at once on the calling thread. Historic candles are fetched
        /// on a task, joined after the current ones, and loaded into the window on its UI thread.
        /// </summary>
        private void LoadCandlesToWindow(PelleTo.PelleToWindow window,
            string server, string serverInfo,
            string secBoard, string secCode, DateTime from, DateTime till, TimeFrameType timeFrame)
        {
            from = from > startDate ? from : startDate;
            List<Candle> currentCandles = owner.MarketDataManager.getCurrentCandles(secBoard, secCode, from, till, timeFrame);
            // Any load still pending for this window is cancelled, so only the newest request
            // fills the chart.
            if (windowDataLoadCancellationTokenSources.ContainsKey(window))
            {
                windowDataLoadCancellationTokenSources[window].ForEach(cts=>cts.Cancel());
                windowDataLoadCancellationTokenSources[window].Clear();
            }
            else
            {
                windowDataLoadCancellationTokenSources.Add(window, new List<CancellationTokenSource>());
            }
            
            var cts = new CancellationTokenSource();
            windowDataLoadCancellationTokenSources[window].Add(cts);
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // A load cancelled before it gets here stops without touching the window.
                    cts.Token.ThrowIfCancellationRequested();
                    
                    if (!loadedDataWindows.Contains(window))
                    {
                        loadedDataWindows.Add(window);
                    }
                    
                    window.Dispatcher.BeginInvoke(new Action(() => window.Label_info.Content = "Идет загрузка данных...") );
                    // History runs from ten minutes before the start up to ten minutes before
                    // today's midnight, e.g. from 09:50 on the start day to 23:50 of the previous
                    // day.
                    List<Candle> candles = owner.MarketDataManager.getHistoricCandles(server, serverInfo, secBoard, secCode, from.AddMinutes(-10), DateTime.Now.Date.AddMinutes(-10), timeFrame);
                    List<Candle> totalCandles = new List<Candle>();
                    totalCandles.AddRange(candles);
                    totalCandles.AddRange(currentCandles);
                    lock (window)
                    {
                        // Invoke waits until the UI thread has cleared and reloaded the chart, so
                        // the lock is held for the whole reload. Setting the flag here lets
                        // waiting ticks go on.
                        window.Dispatcher.Invoke(new Action(() =>
                        {
                            window.Manager.ClearData();
                            window.initialized = true;
                            window.LoadData(totalCandles);
                            window.Label_info.Content = "";
                        }));
                    }
                }
                catch (Exception ex)
                {
                    window.Dispatcher.BeginInvoke(new Action(() => window.Label_info.Content = "Ошибка: " + ex.Message));
                    string paramString = "";
                    // A cancelled load is tagged in the report and leaves the window not
                    // initialized.
                    if (ex is OperationCanceledException || ex.InnerException is OperationCanceledException)
                    {
                        paramString = "OperationCanceledException";
                    }
                    else
                    {
                        // A failed load still releases ticks waiting on this window.
                        window.initialized = true;
                    }
                    new ApplicationExceptionMessage("PelleTo", "ChartManager exception while loading candles to window.\n "
                        + ex.ToString() + "\nParamString: " + paramString).Send();
                }
            }, cts.Token);
        }

        /// <summary>
        /// Subscribing and asking for more history both reload the window from the requested start
        /// up to now.
        /// </summary>
        private void window_OnSecuritySubscribe(object sender, PelleTo.ChartCreateParams p)
        {
            LoadCandlesToWindow((PelleTo.PelleToWindow)sender,
                owner.Slot.Server + ":" + owner.Slot.Port, owner.Slot.ServerDescription,
                shortToLongSecBoard[p.SecBoard], shortToLongSecCode[p.SecCode], p.From, DateTime.Now, p.TimeFrame);
        }

        void window_NeedHistoryData(object sender, PelleTo.ChartCreateParams p)
        {
            LoadCandlesToWindow((PelleTo.PelleToWindow)sender,
                owner.Slot.Server + ":" + owner.Slot.Port, owner.Slot.ServerDescription,
                shortToLongSecBoard[p.SecBoard], shortToLongSecCode[p.SecCode], p.From, DateTime.Now, p.TimeFrame);
        }

        /// <summary>
        /// Detaches the handlers and removes the window. An emptied list stays under its key.
        /// </summary>
        void window_Closed(object sender, EventArgs e)
        {
            PelleTo.PelleToWindow window = (PelleTo.PelleToWindow)sender;
            window.Closed -= window_Closed;
            window.NeedHistoryData -= window_NeedHistoryData;
            window.OnSecuritySubscribe -= window_OnSecuritySubscribe;
            lock (windows)
            {
                foreach (var c in windows.Values)
                {
                    if (c.Contains(window))
                    {
                        c.Remove(window);
                        break;
                    }
                }
            }
            lock (lastTickTime)
                lastTickTime.Remove(window);
        }

        /// <summary>
        /// Runs only for a non-empty broker reference. It replaces the stored chart map in place
        /// with the current state of every window, grouped by key, and then saves the config.
        /// </summary>
        public void SaveCharts()
        {
            if (owner.Slot.BrokerRef != null && owner.Slot.BrokerRef != "")
            {
                var l = ChartConfig.instance.GetSerializedOpenCharts(owner.Slot.BrokerRef);
                l.Clear();
                foreach (var c in windows)
                {
                    if (!l.ContainsKey(c.Key))
                        l.Add(c.Key, new List<string>());
                    foreach (var chart in c.Value)
                    {
                        l[c.Key].Add(chart.Serialize());
                    }
                }
                ChartConfig.instance.save();
            }
        }

        public void Shutdown()
        {
            // Saving comes first, because closing a window removes it from the map.
            SaveCharts();
            foreach (var l in windows.Values.ToList())
            {
                // Copies are iterated because each Close raises window_Closed, which changes these
                // lists.
                foreach (var ch in l.ToList())
                {
                    ch.Close();
                }
            }
            // Ends the loop started by Dispatcher.Run.
            Dispatcher.ExitAllFrames();
        }
    }
}
