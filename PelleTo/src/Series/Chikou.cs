/*
 * Each point is a copy of the candle MPeriod positions later, so the series shows later prices at
 * earlier points. Where no such candle exists, the current candle is returned with its close set
 * to NaN. ReloadOption loads the period and must run before F.
 */
using System;
using System.Collections.Generic;
using TradingCoreLib;
using System.Linq;
using BrokerClient;

namespace PelleTo.Series
{
    class Chikou : ISeriesNode
    {
        public Chikou()
        {
            OHLC = OHLCFromType.Close;

            DrawInArea = AvailableDrawInAreaType.ParentOrPrivateArea;

            Name = "Chikou";
            IndicatorID = "Chikou";
            SingleSeries = true;
            IsOHLCEnabled = false;

            Param = new SeriesParametrList();
            Param.Add("Средний период", SeriesParametrType.Int);
        }

        int MPeriod;
        public override Candle F(List<Candle> parentdata, int index)
        {
            // Example with MPeriod 26 and 100 candles: index 10 returns candle 36, and index 80
            // gets the NaN close because 106 is past the end.
            if (index + MPeriod < parentdata.Count)
            {
                return new Candle(parentdata[index + MPeriod]);
            }

            Candle res = new Candle(parentdata[index]);
            res.ToClose(double.NaN);
            return res;
        }

        public override void Clear()
        {
            base.Clear();
        }

        public override void ReloadOption()
        {
            MPeriod = Param.GetParametr("Средний период").GetInt();

            trailing = true;
            futureOffset = -MPeriod;
        }
    }
}
