/*
 * Groups four series nodes, Tenkan, Kijun, Kumo and Chikou, under one indicator with three shared
 * periods (defaults 9, 26 and 52). The wrapper copies its own parameters into each child, and then
 * each child reloads its options. Series keeps the children in a fixed order that SetParentToAll
 * relies on. ReloadOption rebuilds that list, while OverrideOptionts also passes the wrapper's
 * OHLC choice down without touching the list.
 */
using System.Collections.Generic;
using TradingCoreLib;
using BrokerClient;

namespace PelleTo.Series
{
    class IchimokuWrapper : Wrapper
    {
        public IchimokuWrapper()
        {
            OHLC = OHLCFromType.Close;
            Name = "Ichimoku";
            IndicatorID = "Ichimoku";
            DrawInArea = AvailableDrawInAreaType.ParentOrPrivateArea;
            SingleSeries = false;
            NumberOfSeries = 5;
            IsOHLCEnabled = false;


            Param = new SeriesParametrList();
            Param.Add("Короткий период", SeriesParametrType.Int);
            Param.SetValue("Короткий период", "9");
            Param.Add("Средний период", SeriesParametrType.Int);
            Param.SetValue("Средний период", "26");
            Param.Add("Длинный период", SeriesParametrType.Int);
            Param.SetValue("Длинный период", "52");

            // The children are created once here and reused; later reloads only change their
            // parameters.
            tenkan = new Tenkan();
            

            kijun = new Kijun();
            
            kumo = new Kumo();
            

            chikou = new Chikou();
            

            Series = new List<ISeriesNode>();
            Series.Add(tenkan);
            Series.Add(kijun);
            Series.Add(kumo);
            Series.Add(chikou);
        }

        int SPeriod;
        int MPeriod;
        int LPeriod;

        Tenkan tenkan;
        Kijun kijun;
        Kumo kumo;
        Chikou chikou;

        public override void ReloadOption()
        {

            // Series is emptied and refilled with the same four objects in the same order, so
            // positions 0 to 3 stay tenkan, kijun, kumo, chikou.
            Series.Clear();
            SPeriod = Param.GetParametr("Короткий период").GetInt();
            MPeriod = Param.GetParametr("Средний период").GetInt();
            LPeriod = Param.GetParametr("Длинный период").GetInt();

            // Kumo gets all three periods, Tenkan gets the short one, and Kijun and Chikou get the
            // middle one.
            tenkan.Param.SetValue("Короткий период", SPeriod.ToString());

            kijun.Param.SetValue("Средний период", MPeriod.ToString());

            kumo.Param.SetValue("Короткий период", SPeriod.ToString());
            kumo.Param.SetValue("Средний период", MPeriod.ToString());
            kumo.Param.SetValue("Длинный период", LPeriod.ToString());

            chikou.Param.SetValue("Средний период", MPeriod.ToString());

            // The children reload only after their parameters are set, so they read the new
            // values.
            tenkan.ReloadOption();
            kijun.ReloadOption();
            kumo.ReloadOption();
            chikou.ReloadOption();


            Series.Add(tenkan);
            Series.Add(kijun);
            Series.Add(kumo);
            Series.Add(chikou);
        }

        public override void OverrideOptionts()
        {
            SPeriod = Param.GetParametr("Короткий период").GetInt();
            MPeriod = Param.GetParametr("Средний период").GetInt();
            LPeriod = Param.GetParametr("Длинный период").GetInt();

            tenkan.Param.SetValue("Короткий период", SPeriod.ToString());

            kijun.Param.SetValue("Средний период", MPeriod.ToString());

            kumo.Param.SetValue("Короткий период", SPeriod.ToString());
            kumo.Param.SetValue("Средний период", MPeriod.ToString());
            kumo.Param.SetValue("Длинный период", LPeriod.ToString());

            chikou.Param.SetValue("Средний период", MPeriod.ToString());

            // Unlike ReloadOption, this also hands the wrapper's OHLC setting to every child.
            tenkan.OHLC = OHLC;
            kijun.OHLC = OHLC;
            kumo.OHLC = OHLC;
            chikou.OHLC = OHLC;

            tenkan.ReloadOption();
            kijun.ReloadOption();
            kumo.ReloadOption();
            chikou.ReloadOption();
        }

        public override void SetParentToAll(ISeriesNode parent)
        {
            // Positions 0 to 3 are indexed directly, so Series must hold the four children in this
            // order when this runs.
            Series[0].SetParent(parent);
            Series[1].SetParent(parent);
            Series[2].SetParent(parent);
            Series[3].SetParent(parent);
        }
    }
}
