/*
 * Builds a copy of each candle whose close is the midpoint of its high and low. For example, high
 * 12 and low 8 give 10.
 */
using TradingCoreLib;
using System.Collections.Generic;

namespace PelleTo.Series
{
    class MedianPrice : ISeriesNode
    {
        public override Candle F(List<Candle> parentdata, int index)
        {
            Candle ret = new Candle(parentdata[index]);
            ret.ToClose((ret.High + ret.Low) / 2);
            return ret;
        }

        public MedianPrice()
        {
            IsOHLCEnabled = false;
            OHLC = OHLCFromType.Close;
            SingleSeries = true;
            Name = "Median Price";
            IndicatorID = "Median Price";
            DrawInArea = AvailableDrawInAreaType.ParentOrPrivateArea;
            Param = new SeriesParametrList();
        }
    }
}
