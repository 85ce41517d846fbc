namespace PelleTo.Series
{
    /// <summary>
    /// Moving-average kinds: simple, exponential and weighted. SMA is first, so it is the default
    /// of an MA-type parameter that is never set.
    /// </summary>
    public enum MovingAvaregeType
    {
        SMA,
        EMA,
        WMA
    }
}
