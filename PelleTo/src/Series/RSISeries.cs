/*
 * Relative strength index of the chosen price. Each F call splits the change from the previous bar
 * into a gain candle and a loss candle, stores them in two private lists, and runs a moving
 * average of the chosen type over each list. RSI is 100 - 100/(1 + gain average / loss average).
 * ReloadOption creates the lists and averages, so it must run before F or Clear.
 */
using System.Collections.Generic;
using System.Linq;
using TradingCoreLib;

namespace PelleTo.Series
{
    class RSISeries : ISeriesNode
    {
        private ISeriesNode DMA;
        private ISeriesNode UMA;
        /// <summary>
        /// Holds one entry per parent bar from index 1 on, so parent index i sits at position i-1
        /// here.
        /// </summary>
        private List<Candle> DData;
        private List<Candle> UData;
        private MovingAvaregeType maType;
        int period;
        /// <summary>
        /// An entry with the same BeginTime as the last one replaces it instead of being added, so
        /// recomputing the newest bar does not grow the list.
        /// </summary>
        private void Fill(List<Candle> To,Candle candle)
        {
            if(To.Count>0)
            {
                if(To.Last().BeginTime==candle.BeginTime)
                {
                    To[To.Count - 1] = new Candle(candle);
                }
                else
                To.Add(new Candle(candle));
            }
            else
            To.Add(new Candle(candle));
        }
        public override Candle F(List<Candle> parentdata, int index)
        {
           
            var result = new Candle(parentdata[index]);
           double rsi=0;
            if (index > 0)
            {
                // A positive change goes to the gain candle, and a negative change goes to the
                // loss candle as a positive number; the other candle gets 0. A close of 10
                // followed by 12 gives gain 2 and loss 0.
                double dif = GetOHLC(parentdata[index]) - GetOHLC(parentdata[index - 1]);
                double neg = -dif;
                var candle = new Candle(parentdata[index]);
                var candleU = new Candle(parentdata[index]);
                if (dif > 0)
                {
                    neg = 0;
                }
                else
                    dif = 0;
                candle.ToClose(neg);
                candleU.ToClose(dif);




                Fill(DData, candle);
                Fill(UData, candleU);
                
              
                DMA.CalculateData(DData);
                UMA.CalculateData(UData);
                // Index-1 matches the offset of the private lists. Gains averaging 2 and losses
                // averaging 1 give a ratio of 2 and an RSI of about 66.7; the tiny term avoids
                // division by zero when there were no losses, giving nearly 100.
                double res = UMA.F(UData, index -1).Close / (DMA.F(DData, index - 1).Close+1e-15);
                rsi = 100 - 100 / (1 + res);
            }
            else
            {
                // The first bar has no previous price, so it reports 0.
                rsi = 0;
            }
            result.ToClose(rsi);

            return result;
        }

        public override void ReloadOption()
        {
            
            
            DData = new List<Candle>();
            UData = new List<Candle>();
            maType = Param.GetParametr("Тип скользящей").GetMAType();
            period = Param.GetParametr("Период").GetInt();
            DMA = MovingAvaregeFactory.Get(maType);
            UMA = MovingAvaregeFactory.Get(maType);
            DMA.OHLC = OHLC;
            DMA.Param.SetValue("Период", period.ToString());
            DMA.ReloadOption();
            UMA.OHLC = OHLC;
            UMA.Param.SetValue("Период", period.ToString());
            UMA.ReloadOption();
        }

        /// <summary>
        /// Also clears the averages and the private lists, so the next run rebuilds them from the
        /// first bar.
        /// </summary>
        public override void Clear()
        {
            UMA.Clear();
            DMA.Clear();
            DData.Clear();
            UData.Clear();
            base.Clear();
           
        }

        public RSISeries()
		{
            IsOHLCEnabled = false;
            SingleSeries = true;
            OHLC = OHLCFromType.Close;
            DrawInArea = AvailableDrawInAreaType.RelativeArea;
			 Name="RSI";
            IndicatorID = "RSI";

            Param = new SeriesParametrList();
			Param.Add("Период",SeriesParametrType.Int);
            Param.SetValue("Период", "10");

			Param.Add("Тип скользящей",SeriesParametrType.MAType);
            
        }
    }
}
