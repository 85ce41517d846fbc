/*
 * Simple moving average of the chosen field over the last Period bars.
 */
using System.Collections.Generic;
using TradingCoreLib;

namespace PelleTo.Series
{
    class SMASeries : ISeriesNode
    {
		int Period;
        public override Candle F(List<Candle> parentdata, int index)
        {
			int k=Period;
			int poistion=index-k;
			if(poistion<0)
			poistion=0;
			int n=0;
			double sma=0;
			// Sums the bars after position up to and including index: with Period 10 and index 20
			// that is bars 11 to 20, so n is 10; at index 3 it is bars 1 to 3, so n is 3.
			for (int i = poistion+1; i <= index; i++)
			{
				sma+=GetOHLC(parentdata[i]);n++;
			}
			if(n!=0)
			sma=sma/n;
			else
			return parentdata[index];
            Candle result = new Candle(parentdata[index]);
            result.ToClose(sma);
            return result;
		}
		 public override void ReloadOption()
        {
			Period=Param.GetParametr("Период").GetInt();
		}
        //Конструктор
        public SMASeries()
		{
            IsOHLCEnabled = false;
            OHLC = OHLCFromType.Close;
            SingleSeries = true;
			 Name="SMA";
            IndicatorID = "SMA";
            DrawInArea = AvailableDrawInAreaType.ParentOrPrivateArea;
			Param=new SeriesParametrList();
			Param.Add("Период",SeriesParametrType.Int);
            Param.SetValue("Период", "10");
		}
    }
}
