/*
 * Computes a money flow index over the Period candles before index. Each candle's typical price
 * times its volume counts as positive flow when the typical price rose from the previous candle,
 * and as negative flow otherwise. The ratio of the two flows is then mapped into the range 0 to
 * 100. ReloadOption loads the period.
 */
using System.Collections.Generic;
using TradingCoreLib;
using BrokerClient;

namespace PelleTo.Series
{
	class MFISeries : ISeriesNode
	{
		private int Period;
		
		private double lastTypicalPrice;
		
		public MFISeries ()
		{
			SingleSeries = true;
			IsOHLCEnabled = false;
			BasedOn = BasedOnSeriesType.OHLCSeries;
			Name = "MFI";
			IndicatorID = "MFI";
			
			DrawInArea = AvailableDrawInAreaType.RelativeArea;
			
			Param = new SeriesParametrList();
			Param.Add("Период", SeriesParametrType.Int);
            Param.SetValue("Период", "10");
		}
		
		public override Candle F(List<Candle> parentdata, int index)
		{
			double mfi = 0;
			double typicalPrice = 0;
			
			double positiveFlow = 0;
			double negativeFlow = 0;
			
			double x;
			
			// Example: Period 10 and index 15 give candles 5 to 14, with candle 4 seeding the
			// previous typical price. The candle at index itself is not counted.
			int first = index > Period ? index - Period : 0;
			if (first > 0)
				typicalPrice = (parentdata[first - 1].High + parentdata[first - 1].Low + parentdata[first - 1].Close) * 0.33333333;
			
			for(int i = first;  i < index; i++)
			{
				
				Candle candle = parentdata[i];
				
				// The first candle in the window is compared with the candle before it; the very
				// first candle of the series has none and adds no flow.
				lastTypicalPrice = typicalPrice;
				typicalPrice = candle.High + candle.Low + candle.Close;
				typicalPrice = typicalPrice * 0.33333333;
				double volume = candle.Volume;
				
				if (i == 0)
					continue;
				
				// An unchanged typical price counts as negative flow.
				if (typicalPrice > lastTypicalPrice)
				{
					positiveFlow += typicalPrice * volume;
				}
				else
				{
					negativeFlow += typicalPrice * volume;
				}
			}
			
			// The tiny addend keeps the division finite when there is no negative flow. Example:
			// positive flow 300 and negative flow 100 give x = 3 and an index of 75. At index 0
			// there is no flow, so the index is 0.
			x = positiveFlow / (negativeFlow + 0.00000000000001);
			
			mfi = 100.0 - (100.0 / (1.0 + x));
			
			Candle res = new Candle(parentdata[index]);
            res.ToClose(mfi);
            return res;
		}

		public override void ReloadOption ()
		{
			Period = Param.GetParametr("Период").GetInt();
		}

	}
}
