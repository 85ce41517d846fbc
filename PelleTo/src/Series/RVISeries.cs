/*
 * Defines a relative vigour index pair. One series gives each candle's (close − open) / (high −
 * low); a second averages that ratio over the last four candles; a wrapper holds both as children,
 * index first and signal second. Neither series keeps state between calls, so each value depends
 * only on the candles passed in.
 */
using TradingCoreLib;
using System.Collections.Generic;

namespace PelleTo.Series
{
    class RVISeries : ISeriesNode
    {
        public override Candle F(List<Candle> parentdata, int index)
        {
            var ret = new Candle(parentdata[index]);
            var range = parentdata[index].High - parentdata[index].Low;
            // A zero range gives 0. For example, open 10, close 11, high 12, low 8 gives 1 / 4 =
            // 0.25.
            ret.ToClose(range == 0 ? 0 : (parentdata[index].Close - parentdata[index].Open) / range);
            return ret;
        }

        public override void Clear()
        {
            base.Clear();
        }

        public RVISeries()
        {
            IsOHLCEnabled = false;
            DrawInArea = AvailableDrawInAreaType.PrivateArea;

            Name = "RVI1";
            IndicatorID = "RVI1";
            Param = new SeriesParametrList();

            SingleSeries = true;
        }
    }

    class RVIMA : ISeriesNode
    {
        public override Candle F(List<Candle> parentdata, int index)
        {
            var ret = new Candle(parentdata[index]);

            var value = 0.0;

            // Candles index−3..index are summed only from index 4 on; before that the value stays
            // 0. A zero-range candle adds nothing but the sum is still divided by four, so ratios
            // 0.5, 0.25, 0 and 0.25 give 0.25.
            if (index > 3)
                for (var i = index; i > index-4; i--)
                {
                    var range = parentdata[i].High - parentdata[i].Low;
                    if (range != 0)
                        value += (parentdata[i].Close - parentdata[i].Open) / range;
                }
            
            value /= 4;
            ret.ToClose(value);
            return ret;
        }

        public override void Clear()
        {
            base.Clear();
        }

        public RVIMA()
        {
            IsOHLCEnabled = false;
            DrawInArea = AvailableDrawInAreaType.PrivateArea;

            Name = "RVIMA";
            IndicatorID = "RVIMA";
            Param = new SeriesParametrList();

            SingleSeries = true;
        }
    }

    class RVIWrapper : Wrapper
    {
        private RVISeries rvi;
        private RVIMA rviMA;

        public override void ReloadOption()
        {
            // Clearing and re-adding keeps the index at 0 and the signal at 1, the order
            // SetParentToAll expects.
            Series.Clear();

            rvi.ReloadOption();
            rviMA.ReloadOption();
            
            Series.Add(rvi);
            Series.Add(rviMA);
        }

        /// <summary>
        /// Reloads both children without changing the list.
        /// </summary>
        public override void OverrideOptionts()
        {
            rvi.ReloadOption();
            rviMA.ReloadOption();
        }

        public override void SetParentToAll(ISeriesNode parent)
        {
            Series[0].SetParent(parent);
            Series[1].SetParent(parent);
        }

        public RVIWrapper()
        {
            OHLC = OHLCFromType.Close;

            Name = "RVI";
            IndicatorID = "RVI";
            DrawInArea = AvailableDrawInAreaType.PrivateArea;

            NumberOfSeries = 2;
            SingleSeries = false;
            IsOHLCEnabled = false;

            Param = new SeriesParametrList();

            rvi = new RVISeries();
            rvi.Name = "RVI";
            rviMA = new RVIMA();
            rviMA.Name = "RVISignal";

            Series = new System.Collections.Generic.List<ISeriesNode>();

            Series.Add(rvi);
            Series.Add(rviMA);
        }

    }
}
