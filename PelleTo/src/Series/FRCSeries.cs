/*
 * Builds a force-index series on top of a moving average chosen by the "Тип скользящей" parameter.
 * ReloadOption creates that average and hands it this series' OHLC setting and period. F then
 * multiplies each candle's volume by the step in the average since the previous candle.
 * ReloadOption must run before F or Clear, because it creates the average they use.
 */
using System.Collections.Generic;
using TradingCoreLib;
using BrokerClient;

namespace PelleTo.Series
{
    /// <summary>
    /// Computes the force index as volume times the change in the moving average between
    /// consecutive candles.
    /// </summary>
    class FRCSeries : ISeriesNode
    {
        private ISeriesNode MA;
        MovingAvaregeType type;
        int period;

        public FRCSeries()
        {
            IsOHLCEnabled = false;
            DrawInArea = AvailableDrawInAreaType.PrivateArea;
            Name = "FRC";
            IndicatorID = "FRC";
            Param = new SeriesParametrList();
            Param.Add("Период", SeriesParametrType.Int);
            Param.SetValue("Период", "10");
            Param.Add("Тип скользящей", SeriesParametrType.MAType);
            SingleSeries = true;
        }

        public override Candle F(List<Candle> parentdata, int index)
        {
            Candle res = new Candle(parentdata[index]);
            double fr = 0;

            // The average is recalculated over the whole parent list on each call, before its
            // values at index and index-1 are read.
            MA.CalculateData(parentdata);

            if (index > 0)
            {
                // Example: with volume 1000 and an average that moves from 50.0 to 50.5, the
                // result is 500.
                fr = res.Volume * (GetOHLC(MA.F(parentdata, index)) - MA.F(parentdata, index - 1).Close);
            }

            // At index 0 there is no previous average, so the close stays 0.
            res.ToClose(fr);
            return res;

        }

        public override void ReloadOption()
        {
            type = Param.GetParametr("Тип скользящей").GetMAType();
            period = Param.GetParametr("Период").GetInt();
            MA = MovingAvaregeFactory.Get(type);
            MA.OHLC = OHLC;
            // The period is copied into the average's own parameter before its ReloadOption reads
            // it.
            MA.Param.SetValue("Период", period.ToString());
            MA.ReloadOption();
        }

        public override void Clear()
        {
            MA.Clear();
            base.Clear();
        }
    }
}
