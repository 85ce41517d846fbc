/*
 * Turns each candle into a copy whose close holds a base plus volume × (close − open) / (high −
 * low). The base sits in fields and carries over between days, so calls must come in rising index
 * order.
 */
using TradingCoreLib;
using System.Collections.Generic;

namespace PelleTo.Series
{
    class ADSeries : ISeriesNode
    {
        private double ADValue;
        private double ADYesterday;

        public override Candle F(List<Candle> parentdata, int index)
        {
            Candle ret = new Candle(parentdata[index]);

            if (index == 0)
                ADYesterday = 0;

            // When a candle starts on a later date than the previous one ended, the last computed
            // value becomes the new base.
            if (index > 0)
                if (parentdata[index].BeginTime.Date > parentdata[index - 1].EndTime.Date)
                {
                    ADYesterday = ADValue;
                }

            // A zero range keeps the base and avoids dividing by zero. For example, volume 900,
            // open 10, close 11, high 12, low 9 gives base + 300.
            ADValue = ret.High == ret.Low
                ? ADYesterday
                : ADYesterday + ret.Volume * (ret.Close - ret.Open) / (ret.High - ret.Low);

            ret.ToClose(ADValue);
            return ret;
        }

        public ADSeries()
        {
            IsOHLCEnabled = false;
            OHLC = OHLCFromType.Close;
            SingleSeries = true;
            Name = "A/D";
            IndicatorID = "A/D";
            DrawInArea = AvailableDrawInAreaType.PrivateArea;
            Param = new SeriesParametrList();
        }
    }
}
