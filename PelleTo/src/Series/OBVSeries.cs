/*
 * Builds an on-balance volume total. Each candle's volume is added when its close rises above the
 * previous close, subtracted when it falls, and ignored when equal. The running total lives in
 * fields, so results depend on the order of calls.
 */
using System.Collections.Generic;
using TradingCoreLib;

namespace PelleTo.Series
{
    class OBVSeries : ISeriesNode
    {
        /// <summary>
        /// prevOB holds the last value saved, baseOB the total before the current index, and
        /// OBIndex the index of the previous call.
        /// </summary>
        private double prevOB;
        private double baseOB;
        private int OBIndex;
        
        public override Candle F(List<Candle> parentdata, int index)
        {
            // The base total advances only when index moves forward, so recomputing the same
            // index does not count its volume twice. A run from index 0 starts from zero.
            if (index == 0)
                baseOB = prevOB = 0;
            else if (index > OBIndex) baseOB = prevOB;
            var value = baseOB;
            if (index > 0)
            {
                if (parentdata[index].Close > parentdata[index - 1].Close)
                {
                    value = baseOB + parentdata[index].Volume;
                }

                else if (parentdata[index].Close < parentdata[index - 1].Close)
                {
                    value = baseOB - parentdata[index].Volume;
                }
            }

            // Only a call at the same or a later index saves its value, so computing an earlier
            // candle again leaves the running total alone.
            if (index >= OBIndex) prevOB = value;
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
