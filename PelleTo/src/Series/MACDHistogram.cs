/*
 * MACD histogram: the fast average minus the slow average minus the signal line's value at the
 * same index. The signal series and its input list come from outside through SignalMA and
 * SignalParent, and ReloadOption must run after maType has been set.
 */
using System.Collections.Generic;
using TradingCoreLib;

namespace PelleTo.Series
{
    class MACDHistogram : ISeriesNode
    {
        int FPeriod;
        int SPeriod;
        public MovingAvaregeType maType;
        ISeriesNode FMA;
        ISeriesNode SMA;
        public ISeriesNode SignalMA;
        public List<Candle> SignalParent;
        public override Candle F(List<Candle> parentdata, int index)
        {
           double res=0;
			// Brings both averages' own Data up to date, which an EMA needs because its F reads
			// its previous stored value.
			FMA.CalculateData(parentdata);
			SMA.CalculateData(parentdata);
            // SignalParent must hold at least index+1 candles, because the signal is evaluated on
            // it at the same index.
            res = FMA.F(parentdata, index).Close - SMA.F(parentdata, index).Close - SignalMA.F(SignalParent, index).Close;
            var candle = new Candle(parentdata[index]);
            candle.ToClose(res);
            return candle;
		}
		public override void Clear()
        {
            SMA.Clear();
            FMA.Clear();
            base.Clear();
        }
        public override void ReloadOption()
        {
           
			// Each reload makes fresh averages of maType; their periods are set before their own
			// ReloadOption reads them.
			FMA=MovingAvaregeFactory.Get(maType);
			SMA=MovingAvaregeFactory.Get(maType);
			FPeriod=	Param.GetParametr("Период быстрой скользящей").GetInt();
			SPeriod=Param.GetParametr("Период медленной скользящей").GetInt();
            FMA.OHLC = OHLC;
            SMA.OHLC = OHLC;
            SMA.Param.SetValue("Период", SPeriod.ToString());
            SMA.ReloadOption();
            FMA.Param.SetValue("Период", FPeriod.ToString());
            FMA.ReloadOption();
        }

		public MACDHistogram()
		{
            OHLC = OHLCFromType.Close;
            DrawInArea = AvailableDrawInAreaType.PrivateArea;
			 Name="MACD Histogram"; IndicatorID="MACD Histogram";
             SingleSeries = true;
            IsOHLCEnabled = false;
			
			Param=new SeriesParametrList();
			// No defaults are set here; the periods are filled in by the code that owns this
			// series.
			Param.Add("Период быстрой скользящей",SeriesParametrType.Int);
			Param.Add("Период медленной скользящей",SeriesParametrType.Int);
		}
    }
}
