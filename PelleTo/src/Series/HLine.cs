/*
 * Draws a flat line. Every candle's copy gets the close level × up, 100 by default; setting up to
 * -1 puts the line at -100.
 */
using TradingCoreLib;
using System.Collections.Generic;

namespace PelleTo.Series
{
    internal class HLine : ISeriesNode
    {
        public int up = 1;
        public int level = 100;

        public override Candle F(List<Candle> parentdata, int index)
        {
            Candle ret = new Candle(parentdata[index]);

            ret.ToClose(level * up);

            return ret;
        }

        public HLine()
        {
            IsOHLCEnabled = false;
            DrawInArea = AvailableDrawInAreaType.PrivateArea;

            Name = "HLine";
            IndicatorID = "HLine";
            SingleSeries = true;
        }
    }
}
