using System;
namespace TradingCoreLib
{
    /// <summary>
    /// Candle class
    /// </summary>
    public class Candle
    {
        private int numberOfPoints;
        private bool initialized;
        /// <summary>
        /// Get the BeginTime of candle
        /// </summary>
        public DateTime BeginTime { get; private set; }
        public double Close { get; private set; }
        public double Volume { get; private set; }
        public double OpenInterest { get; private set; }
        /// <summary>
        /// Get the EndTime of current candle
        /// </summary>
        public DateTime EndTime
        {
            get
            {
                return BeginTime + TimeFrame;
            }
        }
        /// <summary>
        /// Gets a TimeFrame object of current candle 
        /// </summary>
        protected TimeSpan TimeFrame { get; private set; }
        /// <summary>
        /// Specifies a predefined time frame for given candle 
        /// </summary>
        public TimeFrameType TimeFrameType { get; private set; }
        /// <summary>
        /// Get the first value of candle
        /// </summary>
        public double Open { get; private set; }
        /// <summary>
        /// High price
        /// </summary>
        public double High { get; private set; }
        /// <summary>
        /// Low price
        /// </summary>
        public double Low { get; private set; }
        /// <summary>
        /// Get the BeginTime of a candle containing given time
        /// </summary>
        public DateTime GetTime(DateTime time)
        {
            // Drops the part of the time past a multiple of the frame length. For s5,
            // 12:00:07.300 gives 12:00:05. Longer frames align to their own interval start.
            return time.AddTicks(-(time.Ticks % TimeFrame.Ticks));
        }
        /// <summary>
        /// Set a new value to current candle 
        /// </summary>
        /// <param name="time">Time of value</param>
        /// <param name="value">Candle value</param>
        public bool AddTick(DateTime time, double value, double volume, double openInterest)
        {
            // The first tick opens the candle. It fixes BeginTime and sets all four prices to the
            // tick price.
            if (!initialized)
            {
                BeginTime = GetTime(time);
                High = value;
                Open = value;
                Close = value;
                Low = value;
                // Adds to whatever Volume held before, which is zero for a candle built from the
                // frame type alone.
                Volume += volume;
                initialized = true;
                OpenInterest = openInterest;
                return true;
            }
            else
            {
                // Later ticks only widen High and Low. Close and OpenInterest take the latest
                // value, while volume accumulates.
                if (High < value) { High = value; }
                if (Low > value) { Low = value; }
                OpenInterest = openInterest;
                Volume += volume;

                Close = value;
                // Both branches return true.
                return true;
            }
        }
        /// <summary>
        /// Set all prices the same value
        /// </summary>
        public void ToClose(double close)
        {
            Close = close;
            // Collapses the candle to a flat bar at the given price. Volume and OpenInterest are
            // left unchanged.
            High = close; Low = close; Open = close;
        }
        /// <summary>
        /// Whether the time range of candle includes given time
        /// </summary>
        public bool Contains(DateTime time)
        {
            // BeginTime is inclusive and EndTime exclusive, so a time equal to EndTime falls
            // at the BeginTime of the next candle only.
            return (time >= BeginTime) && (time < EndTime);
        }
        public Candle(TimeFrameType timeFrame)
        {
            this.TimeFrameType = timeFrame;
            // Throws KeyNotFoundException for a value missing from the converter table, such as an
            // integer cast to TimeFrameType.
            this.TimeFrame = TimeFrameConverter.Convert(timeFrame);
            initialized = false;
        }
        public Candle(DateTime beginTime, TimeFrameType timeFrame, double open, double high, double low, double close, double volume, double openInterest)
        {
            this.TimeFrameType = timeFrame;
            this.TimeFrame = TimeFrameConverter.Convert(timeFrame);
            this.BeginTime = beginTime;
            this.Open = open;
            this.High = high;
            this.Low = low;
            this.Close = close;
            this.Volume = volume;
            this.OpenInterest = openInterest;
            // A fully specified candle counts as initialized, so the next AddTick extends it
            // rather than restarting it.
            this.initialized = true;
        }
        public Candle(Candle other)
        {
            this.High = other.High;
            this.TimeFrameType = other.TimeFrameType;
            this.Low = other.Low;
            this.Close = other.Close;
            this.BeginTime = other.BeginTime;
            this.TimeFrame = other.TimeFrame;
            this.Volume = other.Volume;
            this.Open = other.Open;
            this.OpenInterest = other.OpenInterest;
            // The flag is copied too, so a copy of an empty candle still treats its first tick as
            // the open.
            this.initialized = other.initialized;
        }  
    }
}
