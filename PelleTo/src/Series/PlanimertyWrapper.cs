/*
 * Builds a set of moving averages of one type over a range of periods, set by the wrapper's
 * parameters. ReloadOption reads the type and range, clears Series, and creates, configures and
 * reloads one average per period. SetParentToAll then attaches each average to the given parent
 * node. The constructor registers the four parameters with their defaults but leaves Series empty,
 * so SetParentToAll has nothing to attach until ReloadOption has run.
 */
using System.Collections.Generic;
using TradingCoreLib;

namespace PelleTo.Series
{
    class PlanimertyWrapper : Wrapper
    {
        int StartPeriod;
        int EndPeriod;
        int Step;
        MovingAvaregeType maType;
        public override void ReloadOption()
        {
            // Clearing first makes each reload rebuild the set instead of appending to the
            // previous averages.
            Series.Clear();
            maType = Param.GetParametr("Тип скользящей").GetMAType();
			StartPeriod=Param.GetParametr("Начальный период").GetInt();
			EndPeriod=Param.GetParametr("Конечный период").GetInt();
			Step=Param.GetParametr("Шаг периода").GetInt();
            // One average per period from StartPeriod up to, but not including, EndPeriod.
            // Defaults 10, 30, step 5 give periods 10, 15, 20, 25. A Step of zero or less adds
            // no averages.
            if (Step <= 0)
                return;
            // If StartPeriod is not below EndPeriod, the loop never runs and Series stays empty.
            for (int i = StartPeriod; i < EndPeriod; i += Step)
            {
                ISeriesNode sma = MovingAvaregeFactory.Get(maType);
                sma.Param.SetValue("Период", i.ToString());
                Series.Add(sma);
                sma.ReloadOption();
            }
        }
        public override void SetParentToAll(ISeriesNode parent)
        {
            // The wrapper's own Children list is emptied before the averages are attached to the
            // parent.
            Children.Clear();
            foreach (var child in Series)
            {
                // Every average gets the same parent, unlike MACD, where the signal is chained to
                // the line.
                child.SetParent(parent);
            }
        }
        public PlanimertyWrapper()
		{
            OHLC = OHLCFromType.Close;
			Name="Планиметрия";
            IndicatorID = "Планиметрия"; 
            
            DrawInArea = AvailableDrawInAreaType.ParentOrPrivateArea;
            Series= new List<ISeriesNode>();
            SingleSeries = false;
            IsOHLCEnabled = false;
			Param=new SeriesParametrList();
			Param.Add("Начальный период",SeriesParametrType.Int);
            Param.SetValue("Начальный период", "10");
			Param.Add("Конечный период",SeriesParametrType.Int);
            Param.SetValue("Конечный период", "30");
			Param.Add("Шаг периода",SeriesParametrType.Int);
            Param.SetValue("Шаг периода", "5");
			// No value is stored for the type, so ReloadOption gets the default average type until
			// one is set.
			Param.Add("Тип скользящей",SeriesParametrType.MAType);
		}
    }
}
