/*
 * Computes a commodity channel index for each candle. The typical price (high + low + close) / 3
 * is compared with its average over recent candles and scaled by 0.015 times their mean absolute
 * deviation; the result goes into the copy's close.
 */
using TradingCoreLib;
using System.Collections.Generic;

namespace PelleTo.Series
{
    class CCISeries : ISeriesNode
    {
        int Period;

        public override Candle F(List<Candle> parentdata, int index)
        {
            var ret = new Candle(parentdata[index]);
            double value = 0.0;

            double mean = 0;
            double tp = 0;
            double tpavs = 0;
            double meandev = 0;

            // The window runs from begin + 1 to index, so candle 0 is never summed. Early on it
            // holds fewer than Period candles but is still divided by Period: with Period 10 and
            // index 3, candles 1..3 are summed and divided by 10.
            var begin = index - Period < 0 ? 0 : index - Period;

            for (var i = begin + 1; i <= index; i++)
            {
                tp = (parentdata[i].High + parentdata[i].Low + parentdata[i].Close) / 3.0;
                tpavs += tp;
            }

            tpavs /= Period;

            for (var i = begin + 1; i <= index; i++)
            {
                tp = (parentdata[i].High + parentdata[i].Low + parentdata[i].Close) / 3.0;
                meandev += System.Math.Abs(tpavs - tp);
            }

            meandev /= Period;
            mean = (ret.High + ret.Close + ret.Low) / 3.0;
            // When all typical prices in the window are equal, the deviation is zero and the
            // result is 0 instead of a division by zero.
            value = meandev == 0 ? 0.0 : (mean - tpavs) / (0.015 * meandev);

            ret.ToClose(value);
            return ret;
        }

        public override void ReloadOption()
        {
            // F divides by Period, so this must run before any calculation; the constructor's
            // default is 10.
            Period = Param.GetParametr("Период").GetInt();
        }

        public override void Clear()
        {
            base.Clear();
        }

        public CCISeries()
        {
            IsOHLCEnabled = false;
            DrawInArea = AvailableDrawInAreaType.PrivateArea;

            Name = "CCI";
            IndicatorID = "CCI";
            Param = new SeriesParametrList();
            Param.Add("Период", SeriesParametrType.Int);
            Param.SetValue("Период", "10");

            SingleSeries = true;
        }
    }
}
