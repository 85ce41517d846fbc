/*
 * Computes one Bollinger-style band line: a moving average of the chosen type, plus or minus a
 * multiple of the spread of prices around that average. ReloadOption builds the inner average from
 * the parameters, so it must run before F or Clear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TradingCoreLib;

namespace PelleTo.Series
{
    class BBandSeries : ISeriesNode
    {

        int SmaPeriod;
        int DeviationPeriod;
        /// <summary>
        /// Inner average, rebuilt on each ReloadOption and cleared together with this node.
        /// </summary>
        ISeriesNode MA;
        public int Sign = 1;
        private MovingAvaregeType maType;

        public override Candle F(List<Candle> parentdata, int index)
        {
            Candle result = new Candle(parentdata[index]);
            MA.CalculateData(parentdata);
		    // The window starts Period bars back and stops before index, so the bar at index is
		    // left out; near the start of the data it is clipped at 0.
		    int k=Math.Max(index-SmaPeriod,0);
			double value=0;
			double dispersion=0;
			for (int i = k; i < index; i++)
			{
				// Every bar in the window is measured against the average taken at the current
				// index.
				dispersion+=Math.Pow(GetOHLC(parentdata[i])-MA.F(parentdata,index).Close,2);
			}
			// The sum is always divided by the full period: with period 10 and index 3, three
			// squared terms are summed and then divided by 10.
			dispersion=dispersion/SmaPeriod;
			dispersion=Math.Sqrt(dispersion);
			// A Sign of +1 gives the upper band and -1 the lower one; for example, average 100,
			// root 2 and deviation 3 give 106 or 94.
			dispersion=dispersion*Sign;
			dispersion=dispersion*DeviationPeriod;
            value = MA.F(parentdata, index).Close + dispersion;

            result.ToClose(value);
            return result;
        }

        public override void ReloadOption()
        {
            maType = Param.GetParametr("Тип скользящей").GetMAType();
			SmaPeriod=Param.GetParametr("Период скользящей").GetInt();
			DeviationPeriod=Param.GetParametr("Отклонение").GetInt();
            MA = MovingAvaregeFactory.Get(maType);
            MA.OHLC = OHLC;
            MA.Param.SetValue("Период", SmaPeriod.ToString());
            MA.ReloadOption();
        }

        public override void Clear()
        {
            MA.Clear();
            base.Clear();
        }
        public BBandSeries()
		{
            IsOHLCEnabled = false;
            DrawInArea = AvailableDrawInAreaType.ParentOrPrivateArea;
			 Name="BBand";
            IndicatorID = "BBand";

			Param=new SeriesParametrList();
			Param.Add("Период скользящей",SeriesParametrType.Int);
            Param.SetValue("Период скользящей", "10");

			Param.Add("Тип скользящей",SeriesParametrType.MAType);
			Param.Add("Отклонение",SeriesParametrType.Int);
            Param.SetValue("Отклонение", "3");
            SingleSeries = true;
            

		}
    }
}
