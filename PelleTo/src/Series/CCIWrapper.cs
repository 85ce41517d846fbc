/*
 * Wraps a single CCI series as the wrapper's only child and forwards this wrapper's period
 * parameter to it.
 */
using TradingCoreLib;

namespace PelleTo.Series
{
    class CCIWrapper : Wrapper
    {
        private CCISeries cci;
        int Period;

        public override void ReloadOption()
        {
            // The list is cleared and the same CCI instance is re-added after it gets the new
            // period, so the child never appears twice.
            Series.Clear();

            Period = Param.GetParametr("Период").GetInt();

            cci.Param.SetValue("Период", Period.ToString());
            cci.ReloadOption();

            Series.Add(cci);
        }

        public override void OverrideOptionts()
        {            
            // Takes the child from Series, which may hold a different instance than the one built
            // in the constructor. It then copies the period into that child and resets the list to
            // it alone.
            cci = Series[0] as CCISeries;

            Period = Param.GetParametr("Период").GetInt();

            cci.Param.SetValue("Период", Period.ToString());
            cci.ReloadOption();

            Series.Clear();
            Series.Add(cci);
        }

        public override void SetParentToAll(ISeriesNode parent)
        {
            // There is only one child, so it alone receives the parent.
            Series[0].SetParent(parent);
        }
        
        public CCIWrapper()
        {
            OHLC = OHLCFromType.Close;

            Name = "CCI";
            IndicatorID = "CCI";
            DrawInArea = AvailableDrawInAreaType.PrivateArea;

            SingleSeries = false;
            NumberOfSeries = 1;
            IsOHLCEnabled = false;

            Param = new SeriesParametrList();
            Param.Add("Период", SeriesParametrType.Int);
            Param.SetValue("Период", "10");

            cci = new CCISeries();
            cci.Name = "CCI";
            Series = new System.Collections.Generic.List<ISeriesNode>();
            Series.Add(cci);
        }

    }
}
