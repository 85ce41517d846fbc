/*
 * Plain snapshot passed to the UI event for one position. It carries the three levels in price
 * units, the remaining take-profit and stop-loss waits in seconds, and progress values, all filled
 * by AutomaticsStatus.updateUiInfo; nothing is computed here.
 */
namespace SysaNo {
    internal class AutomaticsUiInfo {
        private double take_profit_level;
        private double stop_loss_level;
        private double trailing_level;
        private double take_profit_timer;
        private double take_profit_progress;
        private double stop_loss_timer;
        private double stop_loss_progress;
        private double trailing_progress;

        /// <summary>
        /// 1 once the trailing exit was sent, 0 otherwise.
        /// </summary>
        public double Trailing_progress {
            get { return trailing_progress; }
            set { trailing_progress = value; }
        }

        public double Stop_loss_progress {
            get { return stop_loss_progress; }
            set { stop_loss_progress = value; }
        }

        public double Stop_loss_timer {
            get { return stop_loss_timer; }
            set { stop_loss_timer = value; }
        }

        /// <summary>
        /// Share of the take-profit timeout already spent, or 1 after the exit was sent.
        /// </summary>
        public double Take_profit_progress {
            get { return take_profit_progress; }
            set { take_profit_progress = value; }
        }

        public double Take_profit_timer {
            get { return take_profit_timer; }
            set { take_profit_timer = value; }
        }

        /// <summary>
        /// 0 while the trailing processor has no level.
        /// </summary>
        public double Trailing_level {
            get { return trailing_level; }
            set { trailing_level = value; }
        }

        public double Stop_loss_level {
            get { return stop_loss_level; }
            set { stop_loss_level = value; }
        }

        public double Take_profit_level {
            get { return take_profit_level; }
            set { take_profit_level = value; }
        }
    }
}
