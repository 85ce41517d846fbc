/*
 * Runs a trailing stop for one open position. A holding update sets Level one offset away from the
 * position price, on the loss side. Each later trade either ratchets Level toward the price, never
 * backward, or, when the trade reaches Level, sends an exit order at once with no timeout. Timer
 * ticks do nothing here.
 */
using SysaNo.Sound;
using NLog;
using System.Threading;

namespace SysaNo {
    internal class AutoProcessorTrailingStop : AutomaticsModeProcessor {

        //---- CTOR ---------------------------------------------------------------------
        public AutoProcessorTrailingStop(Connection conn, AutomaticsModeParams mode_params) : base(conn, mode_params) {
            Logger = NLog.LogManager.GetLogger("Trailing");
        }

        //---- OVERRIDE METHODS ---------------------------------------------------------
        public override void onHoldingUpdate(AutomaticsStatus st, long orderno) {
            if (!Param.enabled || st.LastPosQuantity == 0) {
                return;
            }

            //---- delete exit order if emerged unexpectedly -----
            if (ExitOrderNo != 0 && orderno != ExitOrderNo) {
                Logger.Debug("deleting order onHoldingUpdate, exitOrderNo = #{0}, orderno = #{1}", ExitOrderNo, orderno);
                Connection.OrderDel.Add(ExitOrderNo);
                ExitOrderNo = 0;
                ExitOrderSent = false;
            }

            //--------------------------------------------------
            double apos = calcAbsValue(Param.priceMode, st.LastTradePrice, st.CachedPriceStep, Param.percent, Param.priceSteps);

            //---- reinit level value ----------------------------
            if (st.LastPosQuantity > 0) {
                Level = alignPriceToPriceStep(st.LastTradePrice - apos, st.CachedPriceStep);
            } else {
                Level = alignPriceToPriceStep(st.LastTradePrice + apos, st.CachedPriceStep);
            }
            Logger.Debug("new level = {0}", Level);
        }

        /// <summary>
        /// The trailing stop has no wait, so ticks never change state or ask for a UI refresh.
        /// </summary>
        public override bool onTimerTick(AutomaticsStatus st) {
            return false;
        }

        public override bool onAddAllTradesRecord(AutomaticsStatus st, AllTradesRecord rec) {
            if (ExitOrderSent || !Param.enabled || st.LastPosQuantity == 0) {
                return false;
            }

            //---- safeguard for memory model trap ---------------
            if (Level == 0) {
                Thread.Sleep(100);
            }

            //---- position matters ------------------------------
            if (Level == 0) {
                return false;
            }

            bool do_update = false;
            int cp = Utils.comparePrices(rec.Price, Level, st.CachedPriceStep);
            // Multiplying by the signed quantity makes one test serve long and short positions. A
            // product of zero or less is taken as the trade reaching or passing Level.
            if (st.LastPosQuantity * cp <= 0) {
                if (allowOrders(st)) {
                    Logger.Debug("Automatics: Level = {0}, cp = {1}, st.CachedPriceStep = {2}, rec.Price = {3}, st.LastPosQuantity = {4}",
                        Level, cp, st.CachedPriceStep, rec.Price, st.LastPosQuantity);
                    setExitOrder(st, Param.exitIndent, Param.exitMode, "Trailing");
                    SoundEngine.PlayEventSound(T_SoundedEvent.SE_TrailingStopExecuted);
                    SoundEngine.PlayEventSound(T_SoundedEvent.SE_TrailingStopExecuted);
                }
            } else {
                //---- adjust level ------------------------------
                var apos = calcAbsValue(Param.priceMode, st.LastTradePrice, st.CachedPriceStep, Param.percent, Param.priceSteps);
                // apos comes from LastTradePrice, which Automatics sets to this trade's price just
                // before the call.
                var new_level = alignPriceToPriceStep(st.LastPosQuantity > 0 ? rec.Price - apos : rec.Price + apos, st.CachedPriceStep);

                // Example for a long with a 1.5 offset and Level 98.5: a trade at 101 gives 99.5
                // and raises Level, while a trade at 99.8 gives 98.3 and leaves Level as it is.
                if (st.LastPosQuantity > 0 && new_level > Level) {
                    Level = new_level;
                    do_update = true;
                } else if (st.LastPosQuantity < 0 && new_level < Level) {
                    Level = new_level;
                    do_update = true;
                }
            }

            // True only when Level moved. Firing the exit returns false.
            return do_update;
        }

        //---- PRIVATE METHODS ----------------------------------------------------------
        private bool allowOrders(AutomaticsStatus st) {
            // A trailing exit is allowed when the stop loss has no level, or when the signed
            // quantity times the level comparison is strictly positive, so equal levels leave the
            // exit to the stop loss.
            if (st.ProcStopLoss.Level == 0) {
                return true;
            }
            int cp = Utils.comparePrices(Level, st.ProcStopLoss.Level, st.CachedPriceStep);
            return st.LastPosQuantity * cp > 0;
        }
    }
}
