/*
 * Stochastic %K: shows where the chosen price sits between the lowest low and the highest high of
 * a recent window, on a scale of 0 to 100.
 */
using System.Collections.Generic;
using TradingCoreLib;

namespace PelleTo.Series
{
    class K_StochasticSeries : ISeriesNode
    {
        int Period;
        public override Candle F(List<Candle> parentdata, int index)
        {
            double value = 0;
            double max = 0;
            double min = 1e11;
            // Once index exceeds Period, the window covers Period+1 bars ending at index; before
            // that it covers every bar from 0.
            for (int i = index > Period ? index - Period : 0; i <= index; i++)
            {
                if (max < parentdata[i].High)
                    max = parentdata[i].High;
                if (min > parentdata[i].Low)
                    min = parentdata[i].Low;
            }
            value = GetOHLC(parentdata[index]);
            // High 12, low 8 and close 11 give 75; the tiny added term keeps a flat window from
            // dividing by zero, and the result is then 0.
            value = 100 * (value - min) / (max - min + 1e-14);
            Candle result = new Candle(parentdata[index]);
            result.ToClose(value);
            return result;
        }
        public override void ReloadOption()
        {
            Period = Param.GetParametr("Период").GetInt();
        }
        public K_StochasticSeries()
        {
            OHLC = OHLCFromType.Close;
            DrawInArea = AvailableDrawInAreaType.RelativeArea;
            Name = "%K";
            IndicatorID = "%K";
            SingleSeries = true;
            IsOHLCEnabled = false;
            Param = new SeriesParametrList();
            Param.Add("Период", SeriesParametrType.Int);
            Param.SetValue("Период", "10");
        }
    }
}
