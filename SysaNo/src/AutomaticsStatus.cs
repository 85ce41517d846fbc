/*
 * Holds the state Automatics keeps for one open position: the security and its price step, the
 * last price, the signed quantity, and three processors built from the position's parameters.
 * Processors read these fields through the status passed to them, and the stop-loss and trailing
 * processors consult each other's Level here. updateUiInfo copies levels and remaining wait times
 * into a UI snapshot.
 */
using System.Linq;

namespace SysaNo {
    internal class AutomaticsStatus {
        private AutomaticsParams automaticsParams;
        private string cachedSecBoard;
        private string cachedSecCode;
        private double cachedPriceStep;
        private double lastTradePrice;
        /// <summary>
        /// Signed: positive for a long position and negative for a short. 0 is treated as no
        /// position.
        /// </summary>
        private int lastPosQuantity;
        private AutomaticsModeProcessor[] processors;

        //---- processors ---------------------------------------------------------------
        private AutomaticsModeProcessor procStopLoss;
        private AutomaticsModeProcessor procTakeProfit;
        private AutomaticsModeProcessor procTrailing;

        private AutomaticsUiInfo uiInfo = new AutomaticsUiInfo();

        //---- CTOR ---------------------------------------------------------------------
        public AutomaticsStatus(Connection conn, AutomaticsParams param_) {
            automaticsParams = param_;
            procStopLoss = new AutoProcessorTpSl(conn, AutomaticsParams.stopLoss, AutoProcessorTpSl.Mode.StopLoss);
            procTakeProfit = new AutoProcessorTpSl(conn, AutomaticsParams.takeProfit, AutoProcessorTpSl.Mode.TakeProfit);
            procTrailing = new AutoProcessorTrailingStop(conn, AutomaticsParams.trailingStop);
            // This array order fixes the order in which Automatics calls the processors: stop
            // loss, take profit, then trailing.
            processors = new AutomaticsModeProcessor[] { ProcStopLoss, ProcTakeProfit, ProcTrailing };
        }

        //---- PROPERTIES ---------------------------------------------------------------
        public AutomaticsParams AutomaticsParams { get { return automaticsParams; } }
        public string CachedSecBoard { get { return cachedSecBoard; } set { cachedSecBoard = value; } }
        public string CachedSecCode { get { return cachedSecCode; } set { cachedSecCode = value; } }
        public double CachedPriceStep { get { return cachedPriceStep; } set { cachedPriceStep = value; } }
        public double LastTradePrice { get { return lastTradePrice; } set { lastTradePrice = value; } }
        public int LastPosQuantity { get { return lastPosQuantity; } set { lastPosQuantity = value; } }

        public AutomaticsUiInfo UiInfo { get { return uiInfo; } }

        public AutomaticsModeProcessor[] Processors { get { return processors; } }

        public AutomaticsModeProcessor ProcStopLoss { get { return procStopLoss; } }
        public AutomaticsModeProcessor ProcTakeProfit { get { return procTakeProfit; } }
        public AutomaticsModeProcessor ProcTrailing { get { return procTrailing; } }

        //---- THREAD SYNCH -------------------------------------------------------------
        private object updateLocker = new object();
        /// <summary>
        /// Locked by Automatics around processor calls and by the exit-order callback when it
        /// records an order number.
        /// </summary>
        public object UpdateLocker { get { return updateLocker; } }

        //---- METHODS ------------------------------------------------------------------
        public void updateUiInfo() {
            UiInfo.Stop_loss_level = ProcStopLoss.Level;
            UiInfo.Take_profit_level = ProcTakeProfit.Level;
            UiInfo.Trailing_level = ProcTrailing.Level;

            var now = System.DateTime.Now;
            // Remaining wait in seconds, shown only while the price is in range and no exit was
            // sent. For example, a timeout of 10 after 4 s in range gives 6.
            UiInfo.Stop_loss_timer = !ProcStopLoss.ExitOrderSent && ProcStopLoss.RangeEnterTime.Ticks != 0 ? System.Math.Max(0, AutomaticsParams.stopLoss.timeoutSec - (now - ProcStopLoss.RangeEnterTime).TotalSeconds) : 0;
            UiInfo.Take_profit_timer = !ProcTakeProfit.ExitOrderSent && ProcTakeProfit.RangeEnterTime.Ticks != 0 ? System.Math.Max(0, AutomaticsParams.takeProfit.timeoutSec - (now - ProcTakeProfit.RangeEnterTime).TotalSeconds) : 0;
            if (ProcStopLoss.ExitOrderSent) {
                UiInfo.Stop_loss_progress = 1;
            } else {
                // Progress is the used share of the timeout, so the 6 s example gives 0.4. Any
                // remaining time under 0.1 s, including the idle 0, shows 0, and a sent exit shows
                // 1.
                UiInfo.Stop_loss_progress = UiInfo.Stop_loss_timer < 0.1 ? 0 : 1 - UiInfo.Stop_loss_timer / AutomaticsParams.stopLoss.timeoutSec;
            }
            if (ProcTakeProfit.ExitOrderSent) {
                UiInfo.Take_profit_progress = 1;
            } else {
                UiInfo.Take_profit_progress = UiInfo.Take_profit_timer < 0.1 ? 0 : 1 - UiInfo.Take_profit_timer / AutomaticsParams.takeProfit.timeoutSec;
            }

            // The trailing stop has no wait, so its progress is only 0 or 1.
            UiInfo.Trailing_progress = ProcTrailing.ExitOrderSent ? 1 : 0;
        }
    }
}
