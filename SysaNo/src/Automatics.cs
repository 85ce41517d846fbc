/*
 * Routes position changes, the all-trades feed and a 50 ms timer to per-position AutomaticsStatus
 * objects, each holding stop-loss, take-profit and trailing processors. The status dictionary is
 * guarded by locking it, and each status by its UpdateLocker, and processors are called only under
 * that inner lock. Holding updates create, refresh or drop a status and let processors recompute
 * levels, while trades and ticks let processors check levels and send exits. After a change, the
 * onUpdateUiInfo event passes the status's UI snapshot, or null once the position is gone.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using NLog;

namespace SysaNo {
    internal class Automatics {
        //---- delegate -----------------------------------------------------------------
        public delegate void UpdateUiInfoDelegate(string sec_board, string sec_code, AutomaticsUiInfo ui_info);
        private readonly Connection connection;
        /// <summary>
        /// A Windows Forms timer, so Tick runs on the thread running the message loop. It starts as
        /// soon as the constructor enables it.
        /// </summary>
        private readonly Timer timer;
        /// <summary>
        /// Keyed by HoldingInfo. Lookups by board and code elsewhere scan the values and take the
        /// first match.
        /// </summary>
        private readonly Dictionary<HoldingInfo, AutomaticsStatus> status = new Dictionary<HoldingInfo, AutomaticsStatus>();
        public const int TimerPeriod = 50; //msec
        private static readonly Logger logger = LogManager.GetLogger("Auto");

        //---- events -------------------------------------------------------------------
        public event UpdateUiInfoDelegate onUpdateUiInfo;

        //---- CTOR ---------------------------------------------------------------------
        public Automatics(Connection connection_) {
            connection = connection_;
            timer = new Timer {
                Interval = TimerPeriod,
                Enabled = true
            };
            timer.Tick += timer_Tick;
            logger.Debug("Initial parameters:");
            foreach (var kv in Config.instance.automaticsParamsDict) {
                logger.Debug(kv.Key + " --- " + kv.Value.ToString());
            }
        }

        //---- METHODS ------------------------------------------------------------------

        //---- on updating holding ------------------------------
        public void onHoldingUpdate(string secBoard, string secCode, HoldingInfo hi, long tradeno, long orderno) {
            // Nothing is managed until the connection is synchronized and has issued an order, so
            // positions seen before that are ignored.
            if (!connection.Synchronized) {
                return;
            }
            if (!connection.AddOrderIssued) {
                return;
            }

            logger.Debug("onHoldingUpdate({0}:{1}, curQuantity = {2}, tradeno = {3}, orderno = #{4})",
                secBoard, secCode.Trim(), hi.curQuantity, tradeno, orderno);
            AutomaticsStatus st = null;
            lock (status) {
                if (status.ContainsKey(hi)) {
                    st = status[hi];

                    //---- processors cleanup
                    if (hi.curQuantity == 0) {
                        // The closing order number is passed to onClose, so each processor leaves
                        // that order alone and deletes only its other live exit order.
                        lock (st.UpdateLocker) {
                            logger.Debug("Closing processors");
                            foreach (AutomaticsModeProcessor proc in st.Processors) {
                                proc.onClose(orderno);
                            }
                        }
                        status.Remove(hi);
                        st = null;
                    }

                    //---- update processors
                    else if (st.LastPosQuantity != hi.curQuantity) {
                        // Levels are rebuilt from the average position price only when the
                        // quantity changed. An update with the same quantity leaves them
                        // untouched.
                        lock (st.UpdateLocker) {
                            logger.Debug("Updating processors, quantity {0} -> {1}", st.LastPosQuantity, hi.curQuantity);
                            st.LastTradePrice = hi.avgCurPosPrice;
                            st.LastPosQuantity = hi.curQuantity;
                            foreach (AutomaticsModeProcessor proc in st.Processors) {
                                proc.onHoldingUpdate(st, orderno);
                            }
                        }
                    }
                } else {
                    if (hi.curQuantity != 0) {
                        SecurityInfo secInfo = connection.Securities.getSecInfo(secBoard, secCode);
                        // A status is created only for a known security with a positive price
                        // step, since levels are divided by the step when aligned. Otherwise the
                        // position stays unmanaged.
                        if (secInfo != null && secInfo.priceStep > 0) {
                            st = new AutomaticsStatus(connection, Config.instance.getAutomaticsParams(secBoard, secCode, true)) {
                                CachedSecBoard = secBoard,
                                CachedSecCode = secCode,
                                CachedPriceStep = secInfo.priceStep,
                                LastTradePrice = hi.avgCurPosPrice,
                                LastPosQuantity = hi.curQuantity
                            };
                            status.Add(hi, st);
                            lock (st.UpdateLocker) {
                                logger.Debug("Updating new processors");
                                foreach (AutomaticsModeProcessor proc in st.Processors) {
                                    proc.onHoldingUpdate(st, orderno);
                                }
                            }
                        }
                    }
                }
            }
            // st is null when the position closed or was never managed, and the UI then gets null
            // for that security.
            if (st != null) {
                st.updateUiInfo();
            }

            //---- update UI ----------------------------------
            UpdateUiInfoDelegate dlg = onUpdateUiInfo;
            if (dlg != null) {
                dlg(secBoard, secCode, st != null ? st.UiInfo : null);
            }
            logger.Debug("/onHoldingUpdate");
        }

        //---- get info for UI ----------------------------------
        public AutomaticsUiInfo getInfo(string sec_board, string sec_code) {
            lock (status) {
                // KeyValuePair is a struct, so no match returns the default pair, which is
                // detected by comparing with default.
                var found = System.Linq.Enumerable.FirstOrDefault(status, kv => kv.Value.CachedSecBoard == sec_board && kv.Value.CachedSecCode == sec_code);
                if (!found.Equals(default(KeyValuePair<HoldingInfo, AutomaticsStatus>))) {
                    return found.Value.UiInfo;
                }
            }
            return null;
        }

        //---- changing parameters -------------------------------------------------------
        public void onParamsChanged(string[] secUid) {
            if (secUid == null) {
                return;
            }
            logger.Debug("onParamsChanged({0}:{1})", secUid[0], secUid[1]);
            logger.Debug("new params: " + Config.instance.getAutomaticsParams(secUid[0], secUid[1], false));

            HoldingInfo hi = null;
            AutomaticsStatus st = null;
            lock (status) {
                foreach (var entry in status) {
                    // Removing inside the foreach is followed at once by break, so the enumeration
                    // never advances after the dictionary changed.
                    if (secUid[0] == entry.Value.CachedSecBoard && secUid[1] == entry.Value.CachedSecCode) {
                        status.Remove(entry.Key);
                        hi = entry.Key;
                        st = entry.Value;
                        break;
                    }
                }
            }
            if (st != null) {
                logger.Debug("Deleting orders on params change");
                lock (st.UpdateLocker) {
                    foreach (AutomaticsModeProcessor proc in st.Processors) {
                        // Passing 0 as the instigator makes each processor delete any exit order
                        // it holds.
                        proc.onClose(0);
                    }
                }
            }
            if (hi != null) {
                // The same HoldingInfo is fed back in. With its entry removed, it takes the
                // new-status path and gets processors built from the changed parameters.
                onHoldingUpdate(secUid[0], secUid[1], hi, 0, 0);
            } else {
                UpdateUiInfoDelegate dlg = onUpdateUiInfo;
                if (dlg != null){
                    dlg(secUid[0], secUid[1], null);
                }
            }
        }

        //---- notification about new records in AllTrades stream ------------------------
        public void onAddAllTradesRecord(string secBoard, string secCode, AllTradesRecord rec) {
            double price = rec.Price;
            HoldingInfo hi = null;
            AutomaticsStatus st = null;
            lock (status) {
                foreach (var entry in status) {
                    if (entry.Value.CachedSecBoard == secBoard && entry.Value.CachedSecCode == secCode) {
                        hi = entry.Key;
                        st = entry.Value;
                        break;
                    }
                }
            }
            // Trades for securities without a status, or whose holding reads zero, are skipped.
            if (hi == null || hi.curQuantity == 0) {
                return;
            }

            lock (st.UpdateLocker) {
                // Stored before the processors run, so later stop-loss and take-profit ticks
                // compare against this latest trade.
                st.LastTradePrice = price;
                bool do_update = false;
                foreach (AutomaticsModeProcessor proc in st.Processors) {
					// Every processor is called even after one returns true; the results are only
					// combined.
					if (proc.onAddAllTradesRecord(st, rec)) {
						do_update = true;
					}
                }

                UpdateUiInfoDelegate dlg = onUpdateUiInfo;
                if (do_update && dlg != null) {
                    st.updateUiInfo();
                    dlg(st.CachedSecBoard, st.CachedSecCode, st.UiInfo);
                }
            }
        }

        private void timer_Tick(object sender, System.EventArgs e) {
            // TryEnter keeps the timer from blocking its thread. The whole tick is skipped when
            // the dictionary is busy, and a single status is skipped for this tick when its lock
            // is held.
            if (!System.Threading.Monitor.TryEnter(status)) {
                return;
            }
            try {
                foreach (var kv in status) {
                    AutomaticsStatus st = kv.Value;
                    bool do_update = false;
                    if (System.Threading.Monitor.TryEnter(st.UpdateLocker)) {
                        try {
                            foreach (AutomaticsModeProcessor proc in st.Processors) {
                                if (proc.onTimerTick(st)) {
                                    do_update = true;
                                }
                            }
                        } finally {
                            System.Threading.Monitor.Exit(st.UpdateLocker);
                        }

                        // The UI event fires after the status lock is released but while the
                        // dictionary lock is still held.
                        UpdateUiInfoDelegate dlg = onUpdateUiInfo;
                        if (do_update && dlg != null) {
                            st.updateUiInfo();
                            dlg(st.CachedSecBoard, st.CachedSecCode, st.UiInfo);
                        }
                    }
                }
            } finally {
                System.Threading.Monitor.Exit(status);
            }
        }
    }
}
