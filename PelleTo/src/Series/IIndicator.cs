/*
 * Base class holding an indicator's identifier and where it is drawn. The constructor defaults to
 * a single-series input drawn in the parent or a private area, and subclasses can change both
 * through the protected setters.
 */
using System;
using TradingCoreLib;
using BrokerClient;

namespace PelleTo.Series
{
    public class IIndicator
    {
        public BasedOnSeriesType BasedOn { get; protected set; }
        public AvailableDrawInAreaType DrawInArea { get; protected set; }
        public ChartArea Area { get; set; }
        public bool SingleSeries { get; set; }
        
        public String IndicatorID { get; set; }

        public IIndicator()
        {
            BasedOn = BasedOnSeriesType.SingleSeries;
            DrawInArea = AvailableDrawInAreaType.ParentOrPrivateArea;
        }
        
    }
}
