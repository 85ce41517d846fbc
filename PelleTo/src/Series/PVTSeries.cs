using System.Collections.Generic;
using TradingCoreLib;

namespace PelleTo.Series
{
    /// <summary>
    /// Price-volume trend. Each value adds to the one stored for the candle before, so a candle
    /// computed again, or a run from the start, counts each candle once.
    /// </summary>
    class PVTSeries : ISeriesNode
    {
        double PVTValue;

        public override Candle F(List<Candle> parentdata, int index)
        {
            Candle ret = new Candle(parentdata[index]);

            if (index > 0)
                PVTValue = (parentdata[index].Close - parentdata[index - 1].Close) / parentdata[index - 1].Close * ret.Volume + data[index - 1].Close;
            else
                PVTValue = 0;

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
