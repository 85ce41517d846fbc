/*
 * Computes a linearly weighted moving average of closes over Period candles, with the newest
 * candle weighted highest.
 */
using System;
using System.Collections.Generic;
using TradingCoreLib;

namespace PelleTo.Series
{
    class WMASeries : ISeriesNode
    {
        int Period;
        double prevClose;

        public override Candle F(List<Candle> parentdata, int index)
        {
            var value = 0.0;
            // The window shrinks near the start. Weights run from _index down to 1 and norma is
            // their sum, so _index 3 gives (3·current + 2·previous + 1·the one before) / 6.
            var _index = Math.Min(Period, index);

            // Index 0 has no window and returns its own close.
            if (index != 0)
            {
                double norma = _index * (_index + 1) / 2;
                for (var i = 0; i < _index; i++)
                {
                    value += (_index - i) * parentdata[index - i].Close / norma;
                }
            }
            else value = parentdata[0].Close;

            prevClose = value;

            var ret = new Candle(parentdata[index]);
            ret.ToClose(value);
            return ret;
        }

        public override void ReloadOption()
        {
            Period = Param.GetParametr("Период").GetInt();
        }

        public WMASeries()
        {
            OHLC = OHLCFromType.Close;

            Name = "WMA";
            IndicatorID = "WMA";
            SingleSeries = true;
            IsOHLCEnabled = false;
            Param = new SeriesParametrList();
            Param.Add("Период", SeriesParametrType.Int);
            Param.SetValue("Период", "10");
        }
    }
}
