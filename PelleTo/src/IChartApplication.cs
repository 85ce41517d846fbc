/*
 * Two enums whose first members, Open and Line, are their default values.
 */
namespace PelleTo
{
    public enum OHLCFromType
    {
         Open,High,Low,Close
    }

    public enum ViewSeriesStyle
    {
        Line,Candle,OHLC,Mountain,Column, Scatter, Band
    }

}
