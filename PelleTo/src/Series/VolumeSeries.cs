/*
 * Derives a single series from parent OHLC candles by passing each bar's Volume to ToClose on a
 * new Candle built from that bar.
 */
using PelleTo.ChartPanels;
using PelleTo.Series;
using System.Collections.Generic;
using TradingCoreLib;

namespace PelleTo.Series
{
    class VolumeSeries : ISeriesNode
    {
        public override Candle F(List<Candle> parentdata, int index)
        {
            // An index outside parentdata throws from the List indexer before any candle is built.
            var val = parentdata[index].Volume;
            var c = new Candle(parentdata[index]);
            c.ToClose(val);
            return c;
        }
        public VolumeSeries()
        {
            this.Name = "Объем";
            this.IndicatorID = "Объем";
            this.IsOHLCEnabled = false;
            this.SingleSeries = true;
            this.BasedOn = BasedOnSeriesType.OHLCSeries;
            this.DrawInArea = AvailableDrawInAreaType.PrivateArea;
        }
    }
}
