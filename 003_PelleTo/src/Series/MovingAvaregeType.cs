namespace PelleTo.Series
{
    /// <summary>
    /// Moving-average kinds: exponential, simple and weighted.
    /// </summary>
    public enum MovingAvaregeType
    {
        EMA,
        SMA,
        WMA
    }
}
