/*
 * Exponential moving average of the chosen OHLC field, where each value blends the current price
 * with the previous result.
 */
using System.Collections.Generic;
using TradingCoreLib;

namespace PelleTo.Series
{
    class EMASeries : ISeriesNode
    {
		int Period;
        double Percentage;
        public override Candle F(List<Candle> parentdata, int index)
        {
            double value=0;
			// Reads this node's own Data at index-1, so values must be computed in order, as
			// CalculateData does; the first bar seeds the average with the raw price.
			if(index!=0)
			value=GetOHLC(parentdata[index])*Percentage + data[index-1].Close*(1-Percentage);
			else
			value=GetOHLC(parentdata[0]);
            Candle result = new Candle(parentdata[index]);
            result.ToClose(value);
            return result;
		}
		 public override void ReloadOption()
        {
			Period=Param.GetParametr("Период").GetInt();
			// Smoothing factor: a period of 10 gives 2/11, about 0.18.
			Percentage=2d/(Period+1);
		}
        //Конструктор
        public EMASeries()
		{
            OHLC = OHLCFromType.Close;
			 Name="EMA";
             IndicatorID = "EMA";
            SingleSeries = true;
            IsOHLCEnabled = false;
			Param=new SeriesParametrList();
			Param.Add("Период",SeriesParametrType.Int);
            Param.SetValue("Период", "10");
		}
    }
}
