using System;
using System.Linq;
using TradingCoreLib;

namespace PelleTo
{
    /// <summary>
    /// Describes the instrument and time frame a chart is built for.
    /// </summary>
    public class ChartCreateParams
    {
        string secCode;
        string secBoard;
        string ticker;
        string textFormat;
        double step;
        DateTime from;
        TimeFrameType timeFrame;

        public DateTime From
        {
            get { return from; }
            set { from = value; }
        }

        /// <summary>
        /// Derives the price label format from Step when no format has been set. The loop adds one
        /// decimal zero per tenfold until Step becomes a whole number. Example: step 0.01 gives
        /// "0.00", step 0.25 gives "0.00". The result is cached, so a later change to Step does not
        /// update it.
        /// </summary>
        public string TextFormat
        {
            get
            {
                if (textFormat != null)
                    return textFormat;
                string format = "0.";
                // A whole step, or a step of 0 or less, adds no zeros and gives "0.".
                for (double d = step; d > 0 && Math.Abs(d - Math.Round(d)) > 1e-9; d *= 10)
                    format += "0";
                textFormat = format;
                return format;
            }

            set
            {
                textFormat = value;
            }
        }

        public double Step
        {
            get { return step; }
            set { step = value; }
        }

        public string SecCode
        {
            get { return secCode; }
            set { secCode = value; }
        }

        public string SecBoard
        {
            get { return secBoard; }
            set { secBoard = value; }
        }

        public TimeFrameType TimeFrame
        {
            get { return timeFrame; }
            set { timeFrame = value; }
        }

        public ChartCreateParams(string secBoard, string secCode,
            TradingCoreLib.TimeFrameType t, double _step)
        {
            From = DefaultFrom(t);
            step = _step;
            SecCode = secCode;
            SecBoard = secBoard;
            TimeFrame = t;
        }
        public ChartCreateParams() { }

        /// <summary>
        /// Start of the history a chart of this time frame asks for: 1000 candles back, but at
        /// least 5 days, so that short time frames still reach the previous session.
        /// </summary>
        internal static DateTime DefaultFrom(TimeFrameType t)
        {
            var span = TimeSpan.FromTicks(TimeFrameConverter.Convert(t).Ticks * 1000);
            return DateTime.Now - (span > TimeSpan.FromDays(5) ? span : TimeSpan.FromDays(5));
        }
    }
}
