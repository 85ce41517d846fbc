/*
 * Two input kinds for a series; SingleSeries, being zero, is the default.
 */
namespace PelleTo.Series
{
    public enum BasedOnSeriesType
    {
        SingleSeries,
        OHLCSeries
    }
}
