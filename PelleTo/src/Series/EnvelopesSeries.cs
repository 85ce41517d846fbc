/*
 * Produces one band of an envelope: a moving average of the parent's candles, shifted up or down
 * by a deviation. The average comes from a factory using the chosen type and period, and the up
 * flag picks the side.
 */
using TradingCoreLib;
using System.Collections.Generic;

namespace PelleTo.Series
{
    class EnvelopesSeries : ISeriesNode
    {
        private ISeriesNode MA;
        private MovingAvaregeType maType;
        private int SmaPeriod;
        private double Deviation;
        public bool up = true;

        public override Candle F(List<Candle> parentdata, int index)
        {
            var ret = new Candle(parentdata[index]);
            // The inner average is handed the parent data on every call before its value at this
            // index is read.
            MA.CalculateData(parentdata);
            var MAValue = MA.F(parentdata, index).Close;
            var value = 0.0;

            // Deviation is in thousandths of the average. With average 200 and deviation 3, the
            // upper band is 200 × 1.003 = 200.6 and the lower band is 199.4.
            if (up) value = MAValue * (1 + (Deviation / 1000.0));
            else value = MAValue * (1 - (Deviation / 1000.0));

            ret.ToClose(value);
            return ret;
        }

        public override void ReloadOption()
        {
            maType = Param.GetParametr("Тип скользящей").GetMAType();
            SmaPeriod = Param.GetParametr("Период скользящей").GetInt();
            Deviation = Param.GetParametr("Отклонение").GetDouble();

            // Each reload replaces the average with a new one that takes this series' OHLC choice
            // and period. F and Clear rely on this having run at least once.
            MA = MovingAvaregeFactory.Get(maType);
            MA.OHLC = OHLC;
            MA.Param.SetValue("Период", SmaPeriod.ToString());
            MA.ReloadOption();
        }

        public override void Clear()
        {
            MA.Clear();
            base.Clear();
        }

        public EnvelopesSeries()
        {
            IsOHLCEnabled = false;
            DrawInArea = AvailableDrawInAreaType.ParentOrPrivateArea;

            Name = "Envelopes";
            IndicatorID = "Envelop";
            Param = new SeriesParametrList();
            Param.Add("Период скользящей", SeriesParametrType.Int);
            Param.SetValue("Период скользящей", "10");
            Param.Add("Тип скользящей", SeriesParametrType.MAType);
            Param.Add("Отклонение", SeriesParametrType.Double);
            Param.SetValue("Отклонение", "3");

            SingleSeries = true;
        }
    }
}
