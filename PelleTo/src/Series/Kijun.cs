/*
 * Computes the Kijun line: for each candle, the midpoint between the highest high and the lowest
 * low over the last MPeriod candles, up to and including that candle. The midpoint is written as
 * the result's close. ReloadOption reads MPeriod from the "Средний период" parameter and must run
 * before F.
 */
using System;
using System.Collections.Generic;
using TradingCoreLib;
using System.Linq;
using BrokerClient;

namespace PelleTo.Series
{
    /// <summary>
    /// Kijun line: the same midpoint as Tenkan, but over MPeriod candles.
    /// </summary>
    class Kijun : ISeriesNode
    {
        public Kijun()
        {
            OHLC = OHLCFromType.Close;
            DrawInArea = AvailableDrawInAreaType.ParentOrPrivateArea;

            Name = "Kijun";
            IndicatorID = "Kijun";
            SingleSeries = true;
            IsOHLCEnabled = false;
            Param = new SeriesParametrList();
            Param.Add("Средний период", SeriesParametrType.Int);
        }

        int MPeriod;
        public override Candle F(List<Candle> parentdata, int index)
        {
            Candle res = new Candle(parentdata[index]);

            // The window starts at index-MPeriod+1, clamped to 0, and ends at index, as in
            // Tenkan.
            int m = index - MPeriod + 1 >= 0 ? index - MPeriod + 1 : 0;
            int max = Math.Min(index + 1, parentdata.Count);

            // The extremes start from the window's first candle, so the loop begins one candle
            // past it.
            double low = parentdata[m].Low;
            double high = parentdata[m].High;
            for (int i = m + 1; i < max; i++)
            {
                if (parentdata[i].Low < low)
                {
                    low = parentdata[i].Low;
                }
                if (parentdata[i].High > high)
                {
                    high = parentdata[i].High;
                }
            }

            // Example: with MPeriod 3 at index 5, candles 3 to 5 are scanned; highs 12, 15 and 14
            // with lows 9, 10 and 8 give (8 + 15) / 2 = 11.5.
            res.ToClose((low + high) / 2);
            return res;
        }

        public override void Clear()
        {
            base.Clear();
        }

        public override void ReloadOption()
        {
            MPeriod = Param.GetParametr("Средний период").GetInt();
        }
    }
}
