/*
 * Drives either a take-profit or a stop-loss exit for one open position, chosen by the Mode given
 * at construction. A holding update puts Level at an offset from the position price: on the profit
 * side for TakeProfit and on the loss side for StopLoss. Each trade record or timer tick compares
 * a price with Level. Once the price has stayed at or beyond Level for the configured timeout, an
 * exit order is sent. Automatics makes these calls under the position's UpdateLocker, and a
 * stop-loss exit can be held back by the trailing processor's level.
 */
using SysaNo.Sound;

using System;
using System.Threading;

using NLog;

namespace SysaNo {
    internal class AutoProcessorTpSl : AutomaticsModeProcessor {
        public enum Mode { TakeProfit, StopLoss }

        //---- CTOR ---------------------------------------------------------------------
        private Mode mode;
        /// <summary>
        /// Counts in-range calls that have not yet timed out. Each 20th count (20 × 50 ms = 1000)
        /// plays a tick sound, and the count restarts at zero after an exit is sent.
        /// </summary>
        private int timerTicksAfterStart;

        public AutoProcessorTpSl(Connection conn, AutomaticsModeParams mode_params, Mode mode_) : base(conn, mode_params) {
            mode = mode_;
            Logger = NLog.LogManager.GetLogger(mode.ToString());
        }

        //---- OVERRIDE METHODS ---------------------------------------------------------
        public override void onHoldingUpdate(AutomaticsStatus st, long orderno) {
            if (!Param.enabled || st.LastPosQuantity == 0) {
                return;
            }

            //---- delete exit order if emerged unexpectedly -----
            if (ExitOrderNo != 0 && orderno != ExitOrderNo) {
                // An exit order exists but another order changed the holding. The old exit is
                // queued for deletion and the wait and flags are cleared, so the rebuilt level is
                // watched afresh.
                RangeEnterTime = new DateTime(0);
                Logger.Debug("deleting order onHoldingUpdate, exitOrderNo = #{0}, orderno = #{1}", ExitOrderNo, orderno);
                Connection.OrderDel.Add(ExitOrderNo);
                ExitOrderNo = 0;
                ExitOrderSent = false;
            }

            //--------------------------------------------------
            double apos = calcAbsValue(Param.priceMode, st.LastTradePrice, st.CachedPriceStep, Param.percent, Param.priceSteps);

            if (mode == Mode.StopLoss) {
                apos = -apos;
            }

            // Example with percent 2 and price 100: a long take profit lands at 102 and its stop
            // loss at 98. For a short the signs swap, giving 98 and 102.
            Level = alignPriceToPriceStep(st.LastTradePrice + (st.LastPosQuantity > 0 ? apos : -apos), st.CachedPriceStep);
        }

        public override bool onTimerTick(AutomaticsStatus st) {
            // LastTradePrice is refreshed by each trade record, so ticks re-check the latest trade
            // and let the timeout expire even when no new trades arrive.
            return updateForPrice(st, st.LastTradePrice);
        }

        public override bool onAddAllTradesRecord(AutomaticsStatus st, AllTradesRecord rec) {
            DateTime old_entertime = RangeEnterTime;
            updateForPrice(st, rec.Price);
            // Asks for a UI refresh only when the price entered or left the range, which shows as
            // a change of RangeEnterTime.
            return RangeEnterTime != old_entertime;
        }

        //---- PRIVATE METHODS ----------------------------------------------------------
        private bool updateForPrice(AutomaticsStatus st, double price) {
            if (!Param.enabled || ExitOrderSent) {
                return false;
            }

            //---- safeguard for memory model trap ---------------
            if (st.LastPosQuantity == 0 || Level == 0) {
                Thread.Sleep(100);
            }

            //---- position matters ------------------------------
            if (st.LastPosQuantity == 0 || Level == 0) {
                return false;
            }

            int cp = Utils.comparePrices(price, Level, st.CachedPriceStep);

            // Negating cp for StopLoss flips the direction, so the single test below covers both
            // modes and both sides: a long triggers on cp >= 0 and a short on cp <= 0.
            if (mode == Mode.StopLoss) {
                cp = -cp;
            }

            bool level_reached = (st.LastPosQuantity > 0 && cp >= 0) || (st.LastPosQuantity < 0 && cp <= 0);
            bool do_update = true;
            if (level_reached) {
                DateTime now = DateTime.Now;
                // The first call that finds the level reached stamps the start of the wait. Later
                // calls measure the time in range from that stamp.
                if (RangeEnterTime.Ticks == 0) {
                    RangeEnterTime = now;
                }
                Logger.Trace("{0} time in range = {1} sec", mode, (now - RangeEnterTime).TotalSeconds);
                // With timeoutSec 3, the exit goes out on the first call at least 3 s after entry.
                // If allowOrders refuses, nothing is sent and the wait runs on past the timeout.
                if ((now - RangeEnterTime).TotalSeconds >= Param.timeoutSec) {
                    if (allowOrders(st)) {
                        Logger.Debug("{0}: exiting - qty = {1}, price = {2}, level = {3}", mode, st.LastPosQuantity, price, Level);
                        setExitOrder(st, Param.exitIndent, Param.exitMode, mode.ToString());
                        T_SoundedEvent se;
                        if (mode == Mode.StopLoss) {
                            se = T_SoundedEvent.SE_StopLossExecuted;
                        } else if (mode == Mode.TakeProfit) {
                            se = T_SoundedEvent.SE_TakeProfitExecuted;
                        } else {
                            throw new ArgumentException("Wrong auto mode");
                        }
                        SoundEngine.PlayEventSound(se);

                        timerTicksAfterStart = 0;
                    }					
                } else if (++timerTicksAfterStart * Automatics.TimerPeriod % 1000 == 0) {                    
                    SoundEngine.PlayEventSound(T_SoundedEvent.SE_AutomaticsTimerTick);
                }
            } else {
                // Leaving the range clears the wait and asks for a UI refresh. If the wait was
                // already clear nothing changed, so false is returned.
                if (RangeEnterTime.Ticks != 0) {
                    RangeEnterTime = new DateTime(0);
                } else {
                    do_update = false;
                }
            }

            return do_update;
        }

        /// <summary>
        /// Take profit may always exit. A stop loss may exit when the trailing processor has no
        /// level, or when the signed quantity times the level comparison is zero or more, so on
        /// equal levels the stop fires while the trailing processor's strict test refuses.
        /// </summary>
        private bool allowOrders(AutomaticsStatus st) {
            //---- safeguard for memory model trap ---------------
            if (st.LastPosQuantity == 0 || Level == 0) {
                Thread.Sleep(100);
            }
            if (mode == Mode.TakeProfit) {
                return true;
            }

            //---- if there is no trailing, return true ----------
            if (st.ProcTrailing.Level == 0) {
                return true;
            }

            int cp = Utils.comparePrices(Level, st.ProcTrailing.Level, st.CachedPriceStep);
            return st.LastPosQuantity * cp >= 0;
        }
    }
}
