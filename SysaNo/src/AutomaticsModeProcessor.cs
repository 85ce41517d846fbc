/*
 * Base for the exit processors. It holds a price Level, the exit-order state and the time the
 * price entered the trigger range. calcAbsValue and alignPriceToPriceStep turn parameters into
 * aligned levels. setExitOrder sends the closing order through the outgoing async queue and later
 * records its number, and onClose deletes a live exit order and clears all state. Level 0 means no
 * level, and both the derived processors and each other's checks treat it as inactive.
 */
using SysaNo.Errors;

using System;
using System.Windows.Forms;

using NLog;

namespace SysaNo {
    internal abstract class AutomaticsModeProcessor {
        private Connection connection;
        private AutomaticsModeParams param;
        private double level;
        /// <summary>
        /// Set as soon as an exit triggers, before the order is placed, so later ticks and trades
        /// do not trigger a second exit.
        /// </summary>
        private bool exitOrderSent;
        /// <summary>
        /// Number of a placed limit exit order, or 0 when none is known. Market exits never set it.
        /// </summary>
        private long exitOrderNo;
        private NLog.Logger logger;
        /// <summary>
        /// A zero-tick value means the price is not in the trigger range.
        /// </summary>
        private DateTime rangeEnterTime;

        //---- PROPERTIES ---------------------------------------------------------------
        public double Level { get { return level; } protected set { level = value; } }
        public bool ExitOrderSent { get { return exitOrderSent; } set { exitOrderSent = value; } }
        public long ExitOrderNo { get { return exitOrderNo; } set { exitOrderNo = value; } }
        public DateTime RangeEnterTime { get { return rangeEnterTime; } set { rangeEnterTime = value; } }
        protected Logger Logger { get { return logger; } set { logger = value; } }
        protected Connection Connection { get { return connection; } set { connection = value; } }
        protected AutomaticsModeParams Param { get { return param; } set { param = value; } }

        //---- CTOR ---------------------------------------------------------------------
        public AutomaticsModeProcessor(Connection conn, AutomaticsModeParams mode_params) {
            connection = conn;
            param = mode_params;
        }


        public abstract void onHoldingUpdate(AutomaticsStatus st, long orderno);
        public abstract bool onTimerTick(AutomaticsStatus st);
        public abstract bool onAddAllTradesRecord(AutomaticsStatus st, AllTradesRecord rec);

        //---- METHODS ------------------------------------------------------------------
        public static double calcAbsValue(AutomaticsModeParams.PriceChangeMode mode, double price, double price_step, double par_percent, double par_price_steps) {
            switch (mode) {
                case AutomaticsModeParams.PriceChangeMode.Percent:
                    // Example: price 250 with percent 1.5 gives 3.75, and PriceStep with step 0.01
                    // and 25 steps gives 0.25. Any other mode gives 0, which puts Level on the
                    // price itself.
                    return price * par_percent * 0.01;

                case AutomaticsModeParams.PriceChangeMode.PriceStep:
                    return price_step * par_price_steps;

                default:
                    return 0;
            }
        }

        public static double alignPriceToPriceStep(double price, double step) {
            // Rounds to the nearest whole number of steps, halves away from zero. For example,
            // 100.37 with step 0.05 is 2007.4 steps, which rounds to 2007 and gives 100.35.
            return Math.Round(price / step, MidpointRounding.AwayFromZero) * step;
        }

        public void onClose(long instigator_orderno) {

            //---- delete exit order if still working ------------
            if (exitOrderNo != 0 && exitOrderNo != instigator_orderno) {
                // The order that caused the close is kept. With instigator 0, any held exit order
                // is deleted.
                logger.Debug("Deleting order on close {0}", exitOrderNo);
                connection.OrderDel.Add(exitOrderNo);
            }

            //--------------------------------------------------
            exitOrderNo = 0;
            exitOrderSent = false;
            level = 0;
            rangeEnterTime = new DateTime(0);
        }

        protected void setExitOrder(AutomaticsStatus st, int indent, AutomaticsModeParams.T_ExitMode exitMode, string reason) {
            exitOrderSent = true;
            string sec_board = st.CachedSecBoard;
            string sec_code = st.CachedSecCode;
            // The exit trades against the position: it sells the whole long quantity or buys back
            // the whole short.
            string bs = st.LastPosQuantity > 0 ? "S" : "B";
            int quantity = Math.Abs(st.LastPosQuantity);
            string mkt_lim = exitMode == AutomaticsModeParams.T_ExitMode.Market ? "M" : "L";
            // AskForLong passes bid = true only for a short position, and BidForLong only for a
            // long one. In AskForLong and SignalPrice a buy adds indent steps and a sell subtracts
            // them, while BidForLong does the reverse. A zero price turns the order into a market
            // order. For example, SignalPrice on a long with Level 98, step 0.5 and indent 2 gives
            // a sell limit at 97.
            double price = 0;

            //---- calculate price -----------------------------
            if (exitMode == AutomaticsModeParams.T_ExitMode.AskForLong) {
                price = getBestPrice(st.LastPosQuantity < 0, sec_board, sec_code);
                if (price == 0) {
                    mkt_lim = "M";
                } else if (bs == "B") {
                    price += st.CachedPriceStep * indent;
                } else {
                    price -= st.CachedPriceStep * indent;
                }
            } else if (exitMode == AutomaticsModeParams.T_ExitMode.BidForLong) {
                price = getBestPrice(st.LastPosQuantity > 0, sec_board, sec_code);
                if (price == 0) {
                    mkt_lim = "M";
                } else if (bs == "B") {
                    price -= st.CachedPriceStep * indent;
                } else {
                    price += st.CachedPriceStep * indent;
                }
            } else if (exitMode == AutomaticsModeParams.T_ExitMode.SignalPrice) {
                price = Level;
                if (price == 0) {
                    mkt_lim = "M";
                } else if (bs == "B") {
                    price += st.CachedPriceStep * indent;
                } else {
                    price -= st.CachedPriceStep * indent;
                }
            }

            //---- add async order -----------------------------
            AsyncProcQueue.Outgoing.enqueue(() => {
                string info;
                long orderno;
                bool res = connection.addOrder(sec_board, sec_code, bs, mkt_lim, price, quantity, null, out orderno, out info);
                logger.Debug("Added automatics {0} exit {1}:{2} order {3}:{4} {5}x{6}, res={7}, orderno=#{8}, msg={9}",
                    reason, sec_board, sec_code, bs, mkt_lim, quantity, price, res, orderno, info);
                // Only limit orders keep their number, and only while exitOrderSent is still set
                // under the lock, so an exit cleared meanwhile by onClose or a holding update is
                // not revived.
                if (res && mkt_lim == "L") {
                    lock (st.UpdateLocker) {
                        if (exitOrderSent) {
                            exitOrderNo = orderno;
                            logger.Debug("{0} orderno = #{1}", reason, orderno);
                        }
                    }
                }


                if (!res && info != null) {
                    ErrorManager.AddError(new ApplicationError(info));
                }				
            }, "auto_exit_order");
        }

        private double getBestPrice(bool bid, string secBoard, string secCode) {
            OrderbookSnapshot snap = connection.OrderbookSnapshots.getSnapshot(secBoard, secCode);
            // A missing snapshot gives 0, which setExitOrder turns into a market order.
            return snap == null ? 0 : snap.getBestPrice(bid);
        }
    }
}
