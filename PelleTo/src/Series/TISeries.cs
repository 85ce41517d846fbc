/*
 * Difference between the chosen price and a moving average of the chosen type and period.
 * ReloadOption builds that average, so it must run before F or Clear.
 */
using System.Collections.Generic;
using TradingCoreLib;

namespace PelleTo.Series
{
    class TISeries : ISeriesNode
    {
        ISeriesNode MA;
        private MovingAvaregeType type;
        private int period;

        public override Candle F(List<Candle> parentdata, int index)
        {
            var result = new Candle(parentdata[index]);
            // Updates the average's own Data first, which an EMA needs because its F reads its
            // previous result.
            MA.CalculateData(parentdata);
            // The same OHLC field is read from the average's candle; with the default Close field,
            // a price of 105 and an average of 100 give 5.
            double ti = GetOHLC(parentdata[index]) - GetOHLC(MA.F(parentdata, index));
            result.ToClose(ti);
            return result;
        }

        public override void ReloadOption()
        {
            type = Param.GetParametr("Тип скользящей").GetMAType();
            period = Param.GetParametr("Период").GetInt();
            MA = MovingAvaregeFactory.Get(type);
            MA.OHLC = OHLC;
            MA.Param.SetValue("Период", period.ToString());
            MA.ReloadOption();
        }

        public override void Clear()
        {
            MA.Clear();
            base.Clear();
        }
        

        public TISeries()
		{


            IsOHLCEnabled = false;
            DrawInArea = AvailableDrawInAreaType.PrivateArea;
			 Name="TI";
             IndicatorID = "TI";

			Param=new SeriesParametrList();
			Param.Add("Период",SeriesParametrType.Int);
            Param.SetValue("Период", "10");
            Param.Add("Тип скользящей", SeriesParametrType.MAType);
            SingleSeries = true;
		}
    }
}
