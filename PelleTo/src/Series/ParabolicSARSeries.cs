/*
 * Computes a stop-and-reverse point per candle. In a rising trend the point moves toward the
 * latest high, and in a falling trend toward the latest low. Each new extreme raises the
 * acceleration by Step, up to the maximum step, and the trend flips when price crosses the point.
 * The trend, acceleration and extremes live in fields, so F must be called once per index in
 * increasing order.
 */
using System;
using System.Collections.Generic;
using TradingCoreLib;
using BrokerClient;

namespace PelleTo.Series
{
	class ParabolicSARSeries: ISeriesNode
	{
		private double Min = 1e12;
		private double Step;
		private double MaxPeriodsStep;
		private double Acceleration;
		private bool RisingTrend;
		private double Max;
		
		public ParabolicSARSeries()
		{
			OHLC = OHLCFromType.Close;
			Name = "PSAR";
			IndicatorID = "PSAR";
			
			RisingTrend = true;
			
			SingleSeries = true;
			IsOHLCEnabled = false;
			
			BasedOn = BasedOnSeriesType.OHLCSeries;
			
			Param = new SeriesParametrList();
			Param.Add("Шаг", SeriesParametrType.Double);
			// The default values are written with a comma as the decimal separator.
			Param.SetValue("Шаг", "0,02");
			
			Param.Add("Максимальный шаг периода", SeriesParametrType.Double);
			Param.SetValue("Максимальный шаг периода", "0,2");
		}		
		
		public override Candle F(List<Candle> parentdata, int index)
		{
			
			double SarPoint = 0;
			double PrevSarPoint = 0;
			Candle res = new Candle(parentdata[index]);
			
			if (index > 0)
			{
				// The previous point comes from the data member, not from parentdata.
				PrevSarPoint = data[index-1].Close;
			}
			else
			{
				res.ToClose(parentdata[0].Low);
				
				return res;
			}
			
			if (RisingTrend)
			{
				// Example: a previous point of 100, a high of 110 and acceleration 0.02 give
				// 100.2.
				SarPoint = PrevSarPoint + Acceleration * (parentdata[index].High - PrevSarPoint);
				if (parentdata[index].High > Max)
				{
					Max = parentdata[index].High;
					Acceleration += Step;
					if (Acceleration > MaxPeriodsStep)
					{
						Acceleration = MaxPeriodsStep;
					}
				}
				
				// On a flip, the point jumps to the extreme of the finished trend, and tracking
				// for the new trend starts from the current candle.
				if (SarPoint > parentdata[index].Low)
				{
					RisingTrend = false;
					Acceleration = Step;
					SarPoint = Max;
					Min = parentdata[index].Low;
				}
			}
			else
			{
				SarPoint = PrevSarPoint + Acceleration * (parentdata[index].Low - PrevSarPoint);
				if (parentdata[index].Low < Min)
				{
					Min = parentdata[index].Low;
					Acceleration += Step;
					if (Acceleration > MaxPeriodsStep)
					{
						Acceleration = MaxPeriodsStep;
					}
				}
				
				if (SarPoint < parentdata[index].High)
				{
					RisingTrend = true;
					Acceleration = Step;
					SarPoint = Min;
					Max = parentdata[index].High;
				}
			}
			
			
			res.ToClose(SarPoint);
			
			return res;
		}
		
		
		public override void ReloadOption()
		{
			Step = Param.GetParametr("Шаг").GetDouble();
			MaxPeriodsStep = Param.GetParametr("Максимальный шаг периода").GetDouble();
			// Only the acceleration is reset here; the trend and extremes keep their values.
			Acceleration = Step;
		}
	}
}
