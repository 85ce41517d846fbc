using System.Collections.Generic;
using TradingCoreLib;

namespace PelleTo.Series
{
    /// <summary>
    /// On-balance volume: adds the volume on a higher close, subtracts it on a lower close, and
    /// carries the total on an equal close or at index 0.
    /// </summary>
    class OBVSeries : ISeriesNode
    {
        private double prevOB;
        private int OBIndex;
        
        public override Candle F(List<Candle> parentdata, int index)
        {
            var value = prevOB;
            if (index > 0)
            {
                if (parentdata[index].Close > parentdata[index - 1].Close)
                {
                    value = prevOB + parentdata[index].Volume;
                }

                else if (parentdata[index].Close < parentdata[index - 1].Close)
                {
                    value = prevOB - parentdata[index].Volume;
                }
            }

            // The stored total advances only when index moves forward, so recomputing the same
            // index does not count its volume twice.
            if (index > OBIndex) prevOB = value;
            OBIndex = index;

            var ret = new Candle(parentdata[index]);
            ret.ToClose(value);
            return ret;
        }

        public OBVSeries()
        {
            OHLC = OHLCFromType.Close;
            DrawInArea = AvailableDrawInAreaType.PrivateArea;
            
            Name = "OBV";
            IndicatorID = "OBV";
            SingleSeries = true;
        }
    }
}
