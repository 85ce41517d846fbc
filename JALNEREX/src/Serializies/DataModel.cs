/*
 * Defines the candle record carried in history replies and the binder that limits deserialization
 * to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JALNEREX.History;

namespace Serializies
{
    [Serializable]
    public struct RawCandle
    {
        public DateTime BeginTime;

        public double Open, High, Low, Close, Volume;

        public RawCandle(DateTime beginTime, double open, double high, double low, double close, double volume)
        {
            BeginTime = beginTime;
            Open = open;
            High = high;
            Low = low;
            Close = close;
            Volume = volume;
        }

    }
    
    public sealed class Format : System.Runtime.Serialization.SerializationBinder
    {
        /// <summary>
        /// Any type name containing "List" binds to List&lt;RawCandle&gt; and any containing
        /// "RawCandle" binds to RawCandle; every other name throws and stops deserialization.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName.Contains("List"))
                return typeof(List<RawCandle>);
            if (typeName.Contains("RawCandle"))
                return typeof(RawCandle);
            throw new System.Runtime.Serialization.SerializationException("Unexpected type: " + typeName);
        }
    }
}
