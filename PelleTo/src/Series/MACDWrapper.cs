/*
 * Builds MACD from three series: the line, a signal average computed from the line's Data, and the
 * histogram. The wrapper copies its periods, average type and OHLC field into each part. The
 * histogram gets the same signal object and the line's Data list so it can subtract the signal.
 * Series keeps line, signal and histogram at positions 0, 1 and 2, and SetParentToAll and
 * OverrideOptionts depend on that order.
 */
using System.Collections.Generic;
using TradingCoreLib;

namespace PelleTo.Series
{
    class MACDWrapper : Wrapper
    {
        int SPeriod;
        int FPeriod;
        int SignalPeriod;
        /// <summary>
        /// Replaced on every reload or override, because its type may change; the histogram is
        /// pointed at the current one each time.
        /// </summary>
        ISeriesNode MACDSignal;
        MovingAvaregeType maType;
        MACDLine MACDLine;
        MACDHistogram MACDHistogram;
        public override void ReloadOption()
        {

            // Series is rebuilt from the same line and histogram objects and a new signal, which
            // is not linked to any parent here.
            Series.Clear();

            maType = Param.GetParametr("Тип сигнала").GetMAType();
            SPeriod = Param.GetParametr("Период медленной скользящей").GetInt();
            FPeriod = Param.GetParametr("Период быстрой скользящей").GetInt();
            SignalPeriod = Param.GetParametr("Период сигнала").GetInt();
            MACDLine.maType = maType;
            MACDLine.Param.SetValue("Период быстрой скользящей", FPeriod.ToString());
            MACDLine.Param.SetValue("Период медленной скользящей", SPeriod.ToString());
            MACDLine.OHLC = OHLC;

            // The factory returns null for a type it does not know, and the next line would then
            // fail.
            MACDSignal = MovingAvaregeFactory.Get(maType);
            MACDSignal.Param.SetValue("Период", SignalPeriod.ToString());
            MACDSignal.OHLC = OHLC;

            MACDHistogram.maType = maType;
            MACDHistogram.SignalMA = MACDSignal;
            // This is the same list object as the line's Data, so later updates to the line reach
            // the histogram without another assignment.
            MACDHistogram.SignalParent = MACDLine.Data;
            MACDHistogram.Param.SetValue("Период быстрой скользящей", FPeriod.ToString());
            MACDHistogram.Param.SetValue("Период медленной скользящей", SPeriod.ToString());
            MACDHistogram.OHLC = OHLC;

            
			MACDHistogram.ReloadOption();
			MACDSignal.ReloadOption();
			MACDLine.ReloadOption();

            Series.Add(MACDLine);
            Series.Add(MACDSignal);
            Series.Add(MACDHistogram);
        }
        public override void OverrideOptionts()
        {
            // Takes the live objects from Series by position rather than from the fields.
            MACDLine = Series[0] as MACDLine;
            MACDSignal = Series[1];
            MACDHistogram = Series[2] as MACDHistogram;

            maType = Param.GetParametr("Тип сигнала").GetMAType();
            SPeriod = Param.GetParametr("Период медленной скользящей").GetInt();
            FPeriod = Param.GetParametr("Период быстрой скользящей").GetInt();
            SignalPeriod = Param.GetParametr("Период сигнала").GetInt();
            MACDLine.maType = maType;
            MACDLine.Param.SetValue("Период быстрой скользящей", FPeriod.ToString());
            MACDLine.Param.SetValue("Период медленной скользящей", SPeriod.ToString());
            MACDLine.OHLC = OHLC;

            // As in ReloadOption, a new signal average of the current type replaces the old one,
            // in the same position of Series and with the line as its parent. The line drops the
            // old one from its children.
            MACDLine.Children.Remove(MACDSignal);
            MACDSignal = MovingAvaregeFactory.Get(maType);
            Series[1] = MACDSignal;
            MACDSignal.SetParent(MACDLine);
            MACDSignal.Param.SetValue("Период", SignalPeriod.ToString());
            MACDSignal.OHLC = OHLC;

            MACDHistogram.maType = maType;
            MACDHistogram.SignalMA = MACDSignal;
            MACDHistogram.SignalParent = MACDLine.Data;
            MACDHistogram.Param.SetValue("Период быстрой скользящей", FPeriod.ToString());
            MACDHistogram.Param.SetValue("Период медленной скользящей", SPeriod.ToString());
            MACDHistogram.OHLC = OHLC;


            // Each part reads its periods from Param, so the reloads come after all values are
            // set.
            MACDLine.ReloadOption();
            MACDSignal.ReloadOption();
            MACDHistogram.ReloadOption();

           
        }

        /// <summary>
        /// Line and histogram are both computed from the parent; the signal is computed from the
        /// line's output.
        /// </summary>
        public override void SetParentToAll(ISeriesNode parent)
        {
            Series[0].SetParent(parent);
            Series[1].SetParent(Series[0]);
            Series[2].SetParent(parent);
        }

        public MACDWrapper()
		{
            OHLC = OHLCFromType.Close;
			Name="MACD"; IndicatorID="MACD";
            DrawInArea = AvailableDrawInAreaType.PrivateArea;
            SingleSeries = false;
            NumberOfSeries = 2;
            IsOHLCEnabled = false;
			
			Param=new SeriesParametrList();
			Param.Add("Период быстрой скользящей",SeriesParametrType.Int);
            Param.SetValue("Период быстрой скользящей", "10");
			Param.Add("Период медленной скользящей",SeriesParametrType.Int);
            Param.SetValue("Период медленной скользящей", "20");
			Param.Add("Период сигнала",SeriesParametrType.Int);
            Param.SetValue("Период сигнала", "10");
			Param.Add("Тип сигнала",SeriesParametrType.MAType);
			
			MACDLine=new MACDLine();
            // Created with the field's default maType, because no type has been read yet.
            MACDSignal = MovingAvaregeFactory.Get(maType);
			MACDHistogram=new MACDHistogram();
            Series = new List<ISeriesNode>();
			Series.Add(MACDLine);
			Series.Add(MACDSignal);
			Series.Add(MACDHistogram);
		}
    }
}
