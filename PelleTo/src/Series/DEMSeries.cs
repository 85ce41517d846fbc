/*
 * For each candle, measures how far the high rose and the low fell against the previous candle and
 * keeps these values per index in two dictionaries. It smooths each dictionary with a moving
 * average of the configured type and period and returns up-average / (up-average + down-average).
 * ReloadOption creates both averages, so it must run before F or Clear. Each F call recalculates
 * both averages over every stored value.
 */
using System.Collections.Generic;
using TradingCoreLib;
using System.Linq;
using BrokerClient;

namespace PelleTo.Series
{
    class DEMSeries : ISeriesNode
    {
        private ISeriesNode DeMaxMA;
        private ISeriesNode DeMinMA;

        MovingAvaregeType type;
        int period;

        public DEMSeries()
        {
            IsOHLCEnabled = false;
            DrawInArea = AvailableDrawInAreaType.PrivateArea;
            Name = "DEM";
            IndicatorID = "DEM";
            Param = new SeriesParametrList();
            Param.Add("Период", SeriesParametrType.Int);
            Param.SetValue("Период", "10");
            Param.Add("Тип скользящей", SeriesParametrType.MAType);
            SingleSeries = true;
        }

        Dictionary<int, Candle> DeMax=new Dictionary<int, Candle>();
        Dictionary<int, Candle> DeMin=new Dictionary<int, Candle>();
        public override Candle F(List<Candle> parentdata, int index)
        {
            Candle res = new Candle(parentdata[index]);
            double max = 0;
            double min = 0;

            // The first candle has no predecessor, so both moves stay 0. Example: a high going
            // from 10 to 12 gives max 2, and a low going from 8 to 9 gives min 0.
            if (index > 0)
            {
                if (parentdata[index].High > parentdata[index - 1].High)
                {
                    max = parentdata[index].High - parentdata[index - 1].High;
                }
                if (parentdata[index].Low < parentdata[index - 1].Low)
                {
                    min = parentdata[index - 1].Low - parentdata[index].Low;
                }
            }

            res.ToClose(max);
            // res is copied before it is stored because the next ToClose changes it. Running F
            // again for the same index replaces that entry instead of adding a second one.
            if (DeMax.ContainsKey(index))
            {
                DeMax[index] = new Candle(res);
            }
            else
            {
                DeMax.Add(index, new Candle(res));
            }

            res.ToClose(min);
            if (DeMin.ContainsKey(index))
            {
                DeMin[index] = new Candle(res);
            }
            else
            {
                DeMin.Add(index, new Candle(res));
            }

            // The averages receive the dictionary values as a list and are then read at the candle
            // index, so the values must hold one entry per candle from index 0 upward for the
            // positions to line up.
            DeMaxMA.CalculateData (DeMax.Values.ToList());
            DeMinMA.CalculateData (DeMin.Values.ToList());

            // If both averages are 0, the ratio is 0/0, which is NaN in double arithmetic.
            var dp = GetOHLC(DeMaxMA.F(DeMax.Values.ToList(), index)) / (GetOHLC(DeMaxMA.F(DeMax.Values.ToList(), index)) + GetOHLC(DeMinMA.F(DeMin.Values.ToList(), index)));
            res.ToClose(dp);
            return res;
        }

        public override void ReloadOption()
        {
            type = Param.GetParametr("Тип скользящей").GetMAType();
            period = Param.GetParametr("Период").GetInt();
            DeMaxMA = MovingAvaregeFactory.Get(type);
            DeMinMA = MovingAvaregeFactory.Get(type);

            DeMaxMA.OHLC = OHLC;
            DeMaxMA.Param.SetValue("Период", period.ToString());
            DeMaxMA.ReloadOption();

            DeMinMA.OHLC = OHLC;
            DeMinMA.Param.SetValue("Период", period.ToString());
            DeMinMA.ReloadOption();
        }

        public override void Clear()
        {
            DeMaxMA.Clear();
            DeMinMA.Clear();
            base.Clear();
        }
    }
}
