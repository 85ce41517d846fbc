/*
 * Computes momentum: the price chosen by OHLC for the current candle minus the same price for the
 * candle Period steps back.
 */
using System.Collections.Generic;
using TradingCoreLib;

namespace PelleTo.Series
{
    class MomentumSeries : ISeriesNode
    {
        int Period;

        public override Candle F(List<Candle> parentdata, int index)
        {
            double value = 0.0;

            // Until index passes Period, the first candle is the reference. With Period 10, index
            // 4 and index 10 compare with candle 0, and index 15 compares with candle 5.
            var _index = index > Period ? index - Period : 0;
            var end = GetOHLC(parentdata[_index]);
            value = GetOHLC(parentdata[index]) - end;

            var ret = new Candle(parentdata[index]);
            ret.ToClose(value);
            return ret;
        }

        public override void ReloadOption()
        {
            Period = Param.GetParametr("Период").GetInt();
        }

        public MomentumSeries()
        {
            OHLC = OHLCFromType.Close;
            DrawInArea = AvailableDrawInAreaType.PrivateArea;

            Name = "Momentum";
            IndicatorID = "Momentum";
            SingleSeries = true;
            IsOHLCEnabled = false;
            Param = new SeriesParametrList();
            Param.Add("Период", SeriesParametrType.Int);
            Param.SetValue("Период", "10");
        }
    }
}
