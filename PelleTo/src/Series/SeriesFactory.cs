/*
 * Maps an indicator name to a new instance of its series node. Names are checked in order using
 * exact, case-sensitive string comparison, and null is returned for unknown names. Trade-based
 * series receive the static trades list, so that list must be set before those series are
 * requested.
 */
using System;
using TradingCoreLib;
using System.ComponentModel;

namespace PelleTo.Series
{
    static class SeriesFactory
    {
        /// <summary>
        /// Read at the moment each trade-based series is created.
        /// </summary>
        public static BindingList<TradesRecord> trades;

        public static ISeriesNode MakeSeries(String ser)
        {
            // Every call builds a fresh object, so two calls with the same name never share state.
            if (ser == "EMA")
            {
                return new EMASeries();
            }
            if (ser == "WMA")
            {
                return new WMASeries();
            }
            if (ser == "Объем")
            {
                return new VolumeSeries();
            }
            // The session yield, gain and loss series are built around trades; if trades is still
            // null, they receive null.
            if (ser == "Доходность за сессию")
            {
                return new YieldWrapper(trades);
            }
            if (ser == "Доход")
            {
                return new GainSeries(trades);
            }
            if (ser == "Убыток")
            {
                return new LossSeries(trades);
            }
            if (ser == "SMA")
            {
                return new SMASeries();
            }
			// "Trendless Indicator" and "TI" both map to TISeries.
			if (ser == "Trendless Indicator")
			{
				return new TISeries();
			}
			if (ser == "RSI")
			{
				return new RSISeries();
			}
			
			if (ser == "Планиметрия")
			{
				return new PlanimertyWrapper();
			}
			
			if (ser == "MACD")
			{
				return new MACDWrapper();
			}
			if (ser == "MACD Line")
			{
				return new MACDLine();
			}
			if (ser == "MACD Histogram")
			{
				return new MACDHistogram();
			}
			
			
			if (ser == "Stochastic")
			{
				return new StochasticWrapper();
			}
			if (ser == "%K")
			{
				return new K_StochasticSeries();
			}
			
			
			if (ser == "ROC")
			{
				return new RocSeries();
			}
			
			if (ser == "OBV")
			{
				return new OBVSeries();
			}
			
			if (ser == "CCI")
			{
				return new CCISeries();
			}
			
			if (ser == "HLine")
			{
				return new HLine();
			}
			
			if (ser == "PVT")
			{
				return new PVTSeries();
			}
			
			if (ser == "DEM")
			{
				return new DEMSeries();
			}
			if (ser == "FRC")
			{
				return new FRCSeries();
			}
			if (ser == "A/D")
			{
				return new ADSeries();
			}
			if (ser == "Momentum")
			{
				return new MomentumSeries();
			}
			if (ser == "BBands")
			{
				return new BBandsWrapper ();
			}
			if (ser == "BBand")
			{
				return new BBandSeries ();
			}
			
			if (ser == "Ichimoku")
			{
				return new IchimokuWrapper();
			}
			if (ser == "Tenkan")
			{
				return new Tenkan();
			}
			if (ser == "Kijun")
			{
				return new Kijun();
			}
			if (ser == "Kumo")
			{
				return new Kumo();
			}
			if (ser == "Chikou")
			{
				return new Chikou();
			}
			if (ser == "Pivot")
			{
				return new PivotWrapper();
			}
			// All six level names give a plain PPoint. The level it reports is chosen through its
			// ID property, which this method does not set.
			if (ser == "S1" || ser == "S2" || ser == "S3" || ser == "R1" || ser == "R2" || ser == "R3")
			{
				return new PPoint();
			}
			
			if (ser == "Envelopes") 
			{
				return new EnvelopesWrapper();
			}
			if (ser == "Envelop")
			{
				return new EnvelopesSeries();
			}
			
			if (ser == "RVI") 
			{
				return new RVIWrapper ();
			}
			if (ser == "RVI1") 
			{
				return new RVISeries ();
			}
			if (ser == "RVIMA") 
			{
				return new RVIMA ();
			}
			
			
			if (ser == "PSAR") 
			{
				return new ParabolicSARSeries();
			}
			if (ser == "TI")
			{
				return new TISeries();
			}
			
			if(ser == "MFI")
			{
				return new MFISeries();
			}
			
			if(ser == "Median Price")
			{
				return new MedianPrice();
			}
			
            // Callers get null for any name not listed above.
            return null;
        }
    }
}
