/*
 * Bundles an upper and a lower band series that share one set of parameters. The wrapper's period,
 * deviation and average type are copied as strings into both children, which then rebuild their
 * inner averages; the two children differ only in Sign. Series keeps the upper band at position 0
 * and the lower band at position 1.
 */
using System.Collections.Generic;
using TradingCoreLib;

namespace PelleTo.Series
{
    class BBandsWrapper : Wrapper
    {
        int SMaPeriod;
        int DeviationPeriod;
        MovingAvaregeType maType;
        /// <summary>
        /// The +1 and -1 band objects are made once and kept, so reloads reuse the same objects
        /// along with their links in the tree.
        /// </summary>
        BBandSeries UpSeries;
        BBandSeries DownSeries;
        public override void ReloadOption()
        {
            // Series is emptied and then refilled with the same two objects, so its order stays
            // upper, then lower.
            Series.Clear();
            maType = Param.GetParametr("Тип скользящей").GetMAType();
            SMaPeriod = Param.GetParametr("Период скользящей").GetInt();
            DeviationPeriod = Param.GetParametr("Отклонение").GetInt();
            UpSeries.Param.SetValue("Период скользящей", SMaPeriod.ToString());
            UpSeries.Param.SetValue("Отклонение", DeviationPeriod.ToString());
            // The enum's ToString gives the member name, which the child's MAType parameter parses
            // back into a type.
            UpSeries.Param.SetValue("Тип скользящей", maType.ToString());
            UpSeries.OHLC = OHLC;

            DownSeries.Param.SetValue("Период скользящей", SMaPeriod.ToString());
            DownSeries.Param.SetValue("Отклонение", DeviationPeriod.ToString());
            DownSeries.Param.SetValue("Тип скользящей", maType.ToString());
            DownSeries.OHLC = OHLC;

            // The children reload only after all three values are set, because their ReloadOption
            // reads those values from Param.
            UpSeries.ReloadOption();
            DownSeries.ReloadOption();
            Series.Add(UpSeries);
            Series.Add(DownSeries);
        }
        /// <summary>
        /// Copies the values the same way as ReloadOption but leaves Series alone, so the children
        /// keep their positions and parents.
        /// </summary>
        public override void OverrideOptionts()
        {
            maType = Param.GetParametr("Тип скользящей").GetMAType();
            SMaPeriod = Param.GetParametr("Период скользящей").GetInt();
            DeviationPeriod = Param.GetParametr("Отклонение").GetInt();
            UpSeries.Param.SetValue("Период скользящей", SMaPeriod.ToString());
            UpSeries.Param.SetValue("Отклонение", DeviationPeriod.ToString());
            UpSeries.Param.SetValue("Тип скользящей", maType.ToString());
            UpSeries.OHLC = OHLC;

            DownSeries.Param.SetValue("Период скользящей", SMaPeriod.ToString());
            DownSeries.Param.SetValue("Отклонение", DeviationPeriod.ToString());
            DownSeries.Param.SetValue("Тип скользящей", maType.ToString());
            DownSeries.OHLC = OHLC;

            UpSeries.ReloadOption();
            DownSeries.ReloadOption();


            
        }

        /// <summary>
        /// Both bands hang under the same parent, so both are computed from the same data; this
        /// needs both entries present in Series.
        /// </summary>
        public override void SetParentToAll(ISeriesNode parent)
        {
            Series[0].SetParent(parent);
            Series[1].SetParent(parent);
        }
        public BBandsWrapper()
        {
            OHLC = OHLCFromType.Close;
            Name = "BBands";
            IndicatorID = "BBands";
            DrawInArea = AvailableDrawInAreaType.ParentOrPrivateArea;
            NumberOfSeries = 2;
            SingleSeries = false;
            IsOHLCEnabled = false;
            Param = new SeriesParametrList();
            Param.Add("Период скользящей", SeriesParametrType.Int);
            Param.SetValue("Период скользящей", "10");
            Param.Add("Тип скользящей", SeriesParametrType.MAType);
            Param.Add("Отклонение", SeriesParametrType.Int);
            Param.SetValue("Отклонение", "3");

            // Names are set before SetParent, which appends the parent's ID or name in brackets,
            // for example "U BBand(Price)".
            UpSeries = new BBandSeries(); UpSeries.Sign = 1; UpSeries.Name = "U BBand";
            DownSeries = new BBandSeries(); DownSeries.Sign = -1; DownSeries.Name = "D BBand";
            Series = new List<ISeriesNode>();
            Series.Add(UpSeries);
            Series.Add(DownSeries);
        }

    }
}
