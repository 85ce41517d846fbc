/*
 * Builds the stochastic indicator from two series: %K computed from the parent, and %D, a moving
 * average of the chosen type computed from %K's output. Series holds %K at position 0 and %D at
 * position 1, and SetParentToAll and OverrideOptionts depend on that order.
 */
using System.Collections.Generic;
using TradingCoreLib;

namespace PelleTo.Series
{
    class StochasticWrapper : Wrapper
    {
        int SPeriod;
        int FPeriod;
        MovingAvaregeType maType;
        ISeriesNode maSeries;
        K_StochasticSeries KStoch;
        public override void ReloadOption()
        {
            Series.Clear();
             maType = Param.GetParametr("Тип скользящей %D").GetMAType();
		    SPeriod=Param.GetParametr("%D Период").GetInt();
		    FPeriod=Param.GetParametr("%K Период").GetInt();

            // A new %D of the current type is made each time; ReloadOption does not link it, which
            // happens in SetParentToAll.
            maSeries = MovingAvaregeFactory.Get(maType);
            KStoch.Param.SetValue("Период", FPeriod.ToString());
            KStoch.OHLC = OHLC;
            KStoch.ReloadOption();
            maSeries.Param.SetValue("Период", SPeriod.ToString());
            maSeries.ReloadOption();
            Series.Add(KStoch);
            Series.Add(maSeries);

        }
        public override void OverrideOptionts()
        {
            // The live %D is read by position; removing it leaves only %K, so the Add at the end
            // puts the new %D back at index 1.
            maSeries = Series[1];
            Series.Remove(maSeries);
             maType = Param.GetParametr("Тип скользящей %D").GetMAType();
            SPeriod = Param.GetParametr("%D Период").GetInt();
            FPeriod = Param.GetParametr("%K Период").GetInt();
            var newMA = MovingAvaregeFactory.Get(maType);

            KStoch.Param.SetValue("Период", FPeriod.ToString());
            KStoch.OHLC = OHLC;
            KStoch.ReloadOption();
            newMA.Param.SetValue("Период", SPeriod.ToString());
            newMA.ReloadOption();
            
            // Children that were under the old %D move under the new one, and SetParent appends
            // the new node's ID to their names.
            foreach (var child in maSeries.Children)
            {
                child.SetParent(newMA);
            }
            // The old %D is unlinked from %K before the new one takes its place as %K's child.
            KStoch.Children.Remove(maSeries);
            newMA.SetParent(KStoch);

            Series.Add(newMA);
            
        }

        public override void SetParentToAll(ISeriesNode parent)
        {
            Series[0].SetParent(parent);
            Series[1].SetParent(Series[0]);
        }
        public StochasticWrapper()
        {
            OHLC = OHLCFromType.Close;
            Name = "Stochastic";
            IndicatorID = "Stochastic";
            DrawInArea = AvailableDrawInAreaType.RelativeArea;
            SingleSeries = false;
            NumberOfSeries = 2;
            IsOHLCEnabled = false;
            Param = new SeriesParametrList();
            Param.Add("%K Период", SeriesParametrType.Int);
            Param.SetValue("%K Период", "10");
            Param.Add("%D Период", SeriesParametrType.Int);
            Param.SetValue("%D Период", "20");
            Param.Add("Тип скользящей %D", SeriesParametrType.MAType);
            // Built with the field's default type, because no parameter has been read yet.
            maSeries = MovingAvaregeFactory.Get(maType);
            KStoch = new K_StochasticSeries();
            maSeries.Name = "%D";
            Series = new List<ISeriesNode>();
            Series.Add(KStoch);
            Series.Add(maSeries);

        }

        


    }
    
}
