/*
 * Groups six pivot-level nodes, S1 to R3, that share one Period; the wrapper pushes its period
 * into each node and reloads it. ReloadOption also rebuilds Series in PPs order, while
 * OverrideOptionts only updates the nodes.
 */
using System.Collections.Generic;
using TradingCoreLib;
using BrokerClient;

namespace PelleTo.Series
{
    class PivotWrapper : Wrapper
    {
        public PivotWrapper()
        {
            OHLC = OHLCFromType.Close;
            Name = "Pivot";
            IndicatorID = "Pivot";
            DrawInArea = AvailableDrawInAreaType.ParentOrPrivateArea;
            NumberOfSeries = 6;
            SingleSeries = false;
            IsOHLCEnabled = false;


            Param = new SeriesParametrList();
            Param.Add("Период", SeriesParametrType.Int);
            Param.SetValue("Период", "10");

            // PPs is assigned by its field initializer, which runs before this constructor body,
            // so the array already exists here. Each ID initializer sets the level that node
            // returns.
            PPs[0] = new PPoint() { ID = "S1" };
            PPs[1] = new PPoint() { ID = "S2" };
            PPs[2] = new PPoint() { ID = "S3" };
            PPs[3] = new PPoint() { ID = "R1" };
            PPs[4] = new PPoint() { ID = "R2" };
            PPs[5] = new PPoint() { ID = "R3" };

            Series = new List<ISeriesNode>();
            foreach (PPoint pp in PPs) 
            {
                Series.Add(pp);
            }
        }



        int Period;
        private PPoint[] PPs = new PPoint[6];

        public override void ReloadOption()
        {
            // The same six objects are re-added, so Series keeps its order and its references.
            Series.Clear();
            Period = Param.GetParametr("Период").GetInt();
            foreach (PPoint pp in PPs)
            {
                pp.Param.SetValue("Период", Period.ToString());
                pp.ReloadOption();
                Series.Add(pp);
            }
        }

        public override void OverrideOptionts()
        {
            Period = Param.GetParametr("Период").GetInt();
            foreach (PPoint pp in PPs)
            {
                pp.Param.SetValue("Период", Period.ToString());
                pp.ReloadOption();
            }
        }

        public override void SetParentToAll(ISeriesNode parent)
        {
            // Gives every node in Series the same parent.
            foreach (var item in Series)
            {
                item.SetParent(parent);
            }
        }
    }
}
