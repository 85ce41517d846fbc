/*
 * Returns the percent change of the chosen price between index and the candle Period positions
 * earlier. Early candles are compared against candle 0. ReloadOption loads the period.
 */
using System.Collections.Generic;
using TradingCoreLib;
using BrokerClient;

namespace PelleTo.Series
{
	class RocSeries: ISeriesNode
	{
		public RocSeries ()
		{
			OHLC = OHLCFromType.Close;
			
			DrawInArea = AvailableDrawInAreaType.PrivateArea;
			
			Name = "ROC";
			IndicatorID = "ROC";
			
			SingleSeries = true;
			IsOHLCEnabled = false;
			
			Param = new SeriesParametrList();
			Param.Add("Период", SeriesParametrType.Int);
			Param.SetValue("Период", "10");
		}
		
		private int Period;
		
		public override Candle F(List<Candle> parentdata, int index)
		{
			double roc = 0;
			
			int i = index > Period ? index - Period : 0;
			
			double price = GetOHLC(parentdata[i]);
			
			// Example: a price of 50 Period candles back and 55 now gives 10.
			roc = 100.0 * (GetOHLC(parentdata[index]) - price)/price;
			
			Candle res = new Candle(parentdata[index]);
			res.ToClose(roc);
			
			return res;
		}

		public override void ReloadOption()
		{
			Period = Param.GetParametr("Период").GetInt();
		}
	}
}
