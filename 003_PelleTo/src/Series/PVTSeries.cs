using System.Collections.Generic;
using TradingCoreLib;

namespace PelleTo.Series
{
    /// <summary>
    /// Price-volume trend. The total lives in this field, so candles must be computed in order from
    /// the start.
    /// </summary>
    class PVTSeries : ISeriesNode
    {
        double PVTValue;

        public override Candle F(List<Candle> parentdata, int index)
        {
            Candle ret = new Candle(parentdata[index]);

            if (index > 0)
                PVTValue = (parentdata[index].Close - parentdata[index - 1].Close) / parentdata[index - 1].Close * ret.Volume + PVTValue;

            ret.ToClose(PVTValue);
            return ret;
        }

        public PVTSeries()
        {
            OHLC = OHLCFromType.Close;
            DrawInArea = AvailableDrawInAreaType.PrivateArea;

            Name = "PVT";
            IndicatorID = "PVT";
            SingleSeries = true;
        }
    }
}
