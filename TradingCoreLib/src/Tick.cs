using System;
namespace TradingCoreLib
{
    /// <summary>
    /// Tick class
    /// </summary>
    public class Tick
    {
        /// <summary>
        /// Get or set a time object
        /// </summary>
        public DateTime Time { get; set; }
        /// <summary>
        /// Get or set a price of tick
        /// </summary>
        public double Price { get; set; }
        /// <summary>
        /// Get or set a number of contracts deal with
        /// </summary>
        public double Volume { get; set; }
        /// <summary>
        /// Get or set a number of open interest
        /// </summary>
        public double OpenInterest { get; set; }
    } 
}
