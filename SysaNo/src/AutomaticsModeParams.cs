/*
 * Holds settings for the stop-loss, take-profit and trailing-stop modes, each an
 * AutomaticsModeParams with an enable flag, price values, a timeout and an exit mode with an
 * indent. AutomaticsParams groups the three. Both types render to a one-line string and clone into
 * copies that share no mutable state with the original.
 */
using System;
using System.Linq;
using System.Text;

namespace SysaNo
{
    public class AutomaticsModeParams : ICloneable
    {
        #region Enums
        public enum PriceChangeMode
        {
            Percent = 0,
            PriceStep = 1
        }

        public enum T_ExitMode
        {            
            Market = 0,           
            BidForLong = 1,
            AskForLong = 2,
            SignalPrice = 3
        }

        #endregion

        #region Constants

        /// <summary>
        /// Display names in the same order as the T_ExitMode values 0 to 3, so a mode's integer
        /// value can index its name.
        /// </summary>
        public static readonly String[] ExitModeNames = 
            new string[] {"По рынку", "Лонг по Bid / Шорт по Ask", "Лонг по Ask / Шорт по Bid", "По сигнальной цене"};

        #endregion
        


        #region Public fields

        /// <summary>
        /// Defaults are disabled, percent 1.0, 10 price steps, timeout 0 and market exit.
        /// </summary>
        public Boolean enabled = false;

        public PriceChangeMode priceMode = PriceChangeMode.Percent;

        public double percent = 1.0;

        public int priceSteps = 10;

        public int timeoutSec = 0;

        public T_ExitMode exitMode = T_ExitMode.Market;

        public int exitIndent = 0;

        #endregion

        #region Public methods

        /// <summary>
        /// With defaults this gives "enable=False priceMode=Percent percent=1 priceSteps=10
        /// timeoutSec=0 exitMode=Market exitIndent=0". Enums print by name, and the double is
        /// formatted with the current culture.
        /// </summary>
        public override String ToString()
        {
            StringBuilder builder = new StringBuilder();

            builder.Append("enable=" + enabled.ToString() + " ");
            builder.Append("priceMode=" + priceMode + " ");
            builder.Append("percent=" + percent + " ");
            builder.Append("priceSteps=" + priceSteps + " ");
            builder.Append("timeoutSec=" + timeoutSec + " ");
            builder.Append("exitMode=" + exitMode + " ");
            builder.Append("exitIndent=" + exitIndent);

            return builder.ToString();
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// A shallow copy is enough because every field is a bool, number or enum.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
        #endregion
    }

    public class AutomaticsParams : ICloneable
    {

        #region Public fields

        public AutomaticsModeParams stopLoss = new AutomaticsModeParams();

        public AutomaticsModeParams takeProfit = new AutomaticsModeParams();

        public AutomaticsModeParams trailingStop = new AutomaticsModeParams();
        #endregion

        #region Public methods

        public override String ToString()
        {
            StringBuilder builder = new StringBuilder();

            builder.Append("StopLoss: " + stopLoss.ToString() + ",");
            builder.Append("TakeProfit: " + takeProfit.ToString() + ",");
            builder.Append("TrailingStop: " + trailingStop.ToString());

            return builder.ToString();
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // Each nested mode is cloned rather than shared, so editing the copy's stopLoss leaves
            // the original untouched. A plain MemberwiseClone would share all three objects.
            return new AutomaticsParams()
            {
                stopLoss = (AutomaticsModeParams)this.stopLoss.Clone(),
                takeProfit = (AutomaticsModeParams)this.takeProfit.Clone(),
                trailingStop = (AutomaticsModeParams)this.trailingStop.Clone()
            };
        }
        #endregion
    }


}
