/*
 * Base for indicators made of several series: F passes parent candles through unchanged, Series
 * lists the parts, and the two hooks do nothing unless a subclass overrides them.
 */
using System.Collections.Generic;
using TradingCoreLib;

namespace PelleTo.Series
{
    abstract class Wrapper : ISeriesNode
    {
        public int NumberOfSeries { get; set; }
        
        public override Candle F(List<Candle> parentdata, int index)
        {
            return parentdata[index];
        }
        public List<ISeriesNode> Series { get; set; }
        public virtual void OverrideOptionts()
        {
            
        }
        public virtual void SetParentToAll(ISeriesNode parent)
        {
        }
    }
}
