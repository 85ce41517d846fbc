/*
 * Keeps an upper and a lower envelope band as two children, in step with the wrapper's own
 * settings: average type, period, deviation and OHLC source. Both reload paths copy these into
 * each band as strings, then have each band rebuild its average. ReloadOption also rebuilds the
 * child list with the upper band first, the order SetParentToAll relies on.
 */
using TradingCoreLib;

namespace PelleTo.Series
{
    class EnvelopesWrapper : Wrapper
    {
        private int SMaPeriod;
        private MovingAvaregeType maType;
        private double Deviation;
        private EnvelopesSeries UpSeries;
        private EnvelopesSeries DownSeries;

        public override void ReloadOption()
        {
            // Clearing first and re-adding at the end leaves exactly two entries: the upper band
            // at 0 and the lower at 1.
            Series.Clear();

            maType = Param.GetParametr("Тип скользящей").GetMAType();
            SMaPeriod = Param.GetParametr("Период скользящей").GetInt();
            Deviation = Param.GetParametr("Отклонение").GetDouble();

            UpSeries.Param.SetValue("Период скользящей", SMaPeriod.ToString());
            // Values travel as strings, so each band parses them back when its own ReloadOption
            // reads its parameters.
            UpSeries.Param.SetValue("Отклонение", Deviation.ToString());
            UpSeries.Param.SetValue("Тип скользящей", maType.ToString());
            UpSeries.OHLC = OHLC;

            DownSeries.Param.SetValue("Период скользящей", SMaPeriod.ToString());
            DownSeries.Param.SetValue("Отклонение", Deviation.ToString());
            DownSeries.Param.SetValue("Тип скользящей", maType.ToString());
            DownSeries.OHLC = OHLC;

            // Bands reload only after all their values are set, because each band reads its
            // parameters and builds its average there.
            UpSeries.ReloadOption();
            DownSeries.ReloadOption();

            Series.Add(UpSeries);
            Series.Add(DownSeries);
        }

        public override void OverrideOptionts()
        {
            // Copies the same values into both bands as ReloadOption does, but leaves the Series
            // list unchanged.
            maType = Param.GetParametr("Тип скользящей").GetMAType();
            SMaPeriod = Param.GetParametr("Период скользящей").GetInt();
            Deviation = Param.GetParametr("Отклонение").GetDouble();

            UpSeries.Param.SetValue("Период скользящей", SMaPeriod.ToString());
            UpSeries.Param.SetValue("Отклонение", Deviation.ToString());
            UpSeries.Param.SetValue("Тип скользящей", maType.ToString());
            UpSeries.OHLC = OHLC;

            DownSeries.Param.SetValue("Период скользящей", SMaPeriod.ToString());
            DownSeries.Param.SetValue("Отклонение", Deviation.ToString());
            DownSeries.Param.SetValue("Тип скользящей", maType.ToString());
            DownSeries.OHLC = OHLC;

            UpSeries.ReloadOption();
            DownSeries.ReloadOption();
        }

        public override void SetParentToAll(ISeriesNode parent)
        {
            // Expects both bands in Series, as the constructor and ReloadOption leave them.
            Series[0].SetParent(parent);
            Series[1].SetParent(parent);
        }

        public EnvelopesWrapper()
        {
            OHLC = OHLCFromType.Close;

            Name = "Envelopes";
            IndicatorID = "Envelopes";
            DrawInArea = AvailableDrawInAreaType.ParentOrPrivateArea;

            NumberOfSeries = 2;
            SingleSeries = false;
            IsOHLCEnabled = false;

            Param = new SeriesParametrList();

            Param.Add("Период скользящей", SeriesParametrType.Int);
            Param.SetValue("Период скользящей", "10");
            Param.Add("Тип скользящей", SeriesParametrType.MAType);
            Param.Add("Отклонение", SeriesParametrType.Double);
            Param.SetValue("Отклонение", "3");

            UpSeries = new EnvelopesSeries();
            UpSeries.Name = "U Band";
            DownSeries = new EnvelopesSeries();
            // Only the lower band sets up to false, so the two instances differ only in side and
            // name.
            DownSeries.up = false;
            DownSeries.Name = "L Band";

            Series = new System.Collections.Generic.List<ISeriesNode>();

            Series.Add(UpSeries);
            Series.Add(DownSeries);
        }

    }
}
