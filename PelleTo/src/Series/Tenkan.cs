/*
 * Returns, for each candle, the midpoint between the highest high and the lowest low over the last
 * SPeriod candles ending at index. ReloadOption loads the period and must run before F.
 */
using System;
using System.Collections.Generic;
using TradingCoreLib;
using System.Linq;
using BrokerClient;

namespace PelleTo.Series
{
    class Tenkan : ISeriesNode
    {
        public Tenkan()
        {
            OHLC = OHLCFromType.Close;
            DrawInArea = AvailableDrawInAreaType.ParentOrPrivateArea;

            Name = "Tenkan";
            IndicatorID = "Tenkan";
            SingleSeries = true;
            IsOHLCEnabled = false;
            Param = new SeriesParametrList();
            Param.Add("Короткий период", SeriesParametrType.Int);
        }

        int SPeriod;
        public override Candle F(List<Candle> parentdata, int index)
        {
            Candle res = new Candle(parentdata[index]);

            // The window starts at index-SPeriod+1 and is clamped to 0. It ends at index, so the
            // current candle is included.
            int s = index - SPeriod + 1 >= 0 ? index - SPeriod + 1 : 0;
            // The window never reaches past index.
            int max = Math.Min(index + 1, parentdata.Count);

            // Example with SPeriod 9: index 20 scans candles 12 to 20, and a high of 15 with a low
            // of 11 gives 13. At index 3, only candles 0 to 3 are used.
            double low = parentdata[s].Low;
            double high = parentdata[s].High;
            for (int i = s + 1; i < max; i++)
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

            // The midpoint replaces the close of the copied candle.
            res.ToClose((low + high) / 2);
            return res;
        }


        public override void Clear()
        {
            base.Clear();
        }

        public override void ReloadOption()
        {
            SPeriod = Param.GetParametr("Короткий период").GetInt();
        }
    }
}
