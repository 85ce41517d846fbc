namespace TradingCoreLib
{
    /// <summary>
    /// A term of the candle to plot 
    /// </summary>
    public enum TimeFrameType
    {
        /// <summary>
        /// 1 second
        /// </summary>
        s1 = 1,
        /// <summary>
        /// 2 seconds
        /// </summary>
        s2 = 2,
        /// <summary>
        /// 5 seconds
        /// </summary>
        s5 = 5,
        /// <summary>
        /// 10 seconds
        /// </summary>
        s10 = 10,
        /// <summary>
        /// 30 seconds
        /// </summary>
        s30 = 30,
        /// <summary>
        /// 1 minute
        /// </summary>
        m1 = 60,
        /// <summary>
        /// 2 minutes
        /// </summary>
        m2 = 120,
        /// <summary>
        /// 3 minutes
        /// </summary>
        m3 = 180,
        /// <summary>
        /// 5 minutes
        /// </summary>
        m5 = 300,
        /// <summary>
        /// 10 minutes
        /// </summary>
        m10 = 600,
        /// <summary>
        /// 15 minutes
        /// </summary>
        m15 = 900,
        /// <summary>
        /// 20 minutes
        /// </summary>
        m20 = 1200,
        /// <summary>
        /// 30 minutes
        /// </summary>
        m30 = 1800,
        /// <summary>
        /// 1 hour
        /// </summary>
        h1 = 3600,
        /// <summary>
        /// 2 hours
        /// </summary>
        h2 = 7200,
        /// <summary>
        /// 3 hours
        /// </summary>
        h3 = 10800,
        /// <summary>
        /// 6 hours
        /// </summary>
        h6 = 21600,
        /// <summary>
        /// 1 day
        /// </summary>
        d1 = 86400,
        /// <summary>
        /// 1 week
        /// </summary>
        W1 = 604800,
        /// <summary>
        /// 1 month
        /// </summary>
        M1 = 604801,
    }
}
