/*
 * Computes a MACD line for each candle: a fast moving average minus a slow one, both of the chosen
 * type, over the parent's candles. The difference goes into the copy's close.
 */
using System.Collections.Generic;
using TradingCoreLib;
using System.Windows;

namespace PelleTo.Series
{
    class MACDLine : ISeriesNode
    {
        private int FPeriod;
        private int SPeriod;
        private int SignalPeriod;

        /// <summary>
        /// maType is set from outside and only read when ReloadOption builds the averages, so a
        /// change takes effect after a reload.
        /// </summary>
        public MovingAvaregeType maType;

        private ISeriesNode FMA;
        private ISeriesNode SMA;

        public override Candle F(List<Candle> parentdata, int index)
        {
            // Both averages get the parent data before their values at this index are read; for
            // example, fast 105.2 and slow 103.7 give 1.5.
            FMA.CalculateData(parentdata);
            SMA.CalculateData(parentdata);

            double value = FMA.F(parentdata, index).Close - SMA.F(parentdata, index).Close;
            var ret = new Candle(parentdata[index]);
            ret.ToClose(value);
            return ret;
        }

        public override void Clear()
        {
            // Clear relies on ReloadOption having created both averages.
            SMA.Clear();
            FMA.Clear();

            base.Clear();
        }

        public override void ReloadOption()
        {
            // Fresh averages replace any earlier ones. Each takes this series' OHLC choice and its
            // own period before its ReloadOption reads them.
            FMA = MovingAvaregeFactory.Get(maType);
            SMA = MovingAvaregeFactory.Get(maType);
            FPeriod = Param.GetParametr("Период быстрой скользящей").GetInt();
            SPeriod = Param.GetParametr("Период медленной скользящей").GetInt();

            FMA.OHLC = OHLC;
            SMA.OHLC = OHLC;

            SMA.Param.SetValue("Период", SPeriod.ToString());
            SMA.ReloadOption();

            FMA.Param.SetValue("Период", FPeriod.ToString());
            FMA.ReloadOption();
        }

        public MACDLine()
        {
            OHLC = OHLCFromType.Close;
            DrawInArea = AvailableDrawInAreaType.PrivateArea;

            Name = "MACD Line";
            IndicatorID = "MACD Line";
            SingleSeries = true;
            IsOHLCEnabled = false;
            Param = new SeriesParametrList();

            Param.Add("Период быстрой скользящей", SeriesParametrType.Int);
            Param.Add("Период медленной скользящей", SeriesParametrType.Int);
        }
    }
}
