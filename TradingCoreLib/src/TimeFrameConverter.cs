using System;
using System.Collections.Generic;

namespace TradingCoreLib
{
    /// <summary>
    /// A class which converts enumeration of time frame to a TimeFrame and a string objects
    /// </summary>
    public static class TimeFrameConverter
    {
        private static Dictionary<TimeFrameType, TimeSpan> TimeFrameDictionary = new Dictionary<TimeFrameType, TimeSpan>();
        /// <summary>
        /// Converts enumeration of time frame to a TimeFrame object
        /// </summary>
        public static TimeSpan Convert(TimeFrameType timeFrame)
        {
            // An indexer lookup, which throws KeyNotFoundException for any value not added below.
            return TimeFrameDictionary[timeFrame];
        }

        /// <summary>
        /// Build the dictionary between enumeration of time frame and a TimeFrame object
        /// </summary>
        static TimeFrameConverter()
        {
            // Each enum member must be added exactly once. A duplicate Add throws inside the
            // static constructor, and that would make the whole class unusable.
            TimeFrameDictionary.Add(TimeFrameType.s1, new TimeSpan(0, 0, 1));
            TimeFrameDictionary.Add(TimeFrameType.s2, new TimeSpan(0, 0, 2));
            TimeFrameDictionary.Add(TimeFrameType.s5, new TimeSpan(0, 0, 5));
            TimeFrameDictionary.Add(TimeFrameType.s10, new TimeSpan(0, 0, 10));
            TimeFrameDictionary.Add(TimeFrameType.s30, new TimeSpan(0, 0, 30));
            TimeFrameDictionary.Add(TimeFrameType.h1, new TimeSpan(1, 0, 0));
            TimeFrameDictionary.Add(TimeFrameType.h2, new TimeSpan(2, 0, 0));
            TimeFrameDictionary.Add(TimeFrameType.h3, new TimeSpan(3, 0, 0));
            TimeFrameDictionary.Add(TimeFrameType.h6, new TimeSpan(6, 0, 0));
            TimeFrameDictionary.Add(TimeFrameType.m1, new TimeSpan(0, 1, 0));
            TimeFrameDictionary.Add(TimeFrameType.m2, new TimeSpan(0, 2, 0));
            TimeFrameDictionary.Add(TimeFrameType.m3, new TimeSpan(0, 3, 0));
            TimeFrameDictionary.Add(TimeFrameType.m5, new TimeSpan(0, 5, 0));
            TimeFrameDictionary.Add(TimeFrameType.m10, new TimeSpan(0, 10, 0));
            TimeFrameDictionary.Add(TimeFrameType.m15, new TimeSpan(0, 15, 0));
            TimeFrameDictionary.Add(TimeFrameType.m20, new TimeSpan(0, 20, 0));
            TimeFrameDictionary.Add(TimeFrameType.m30, new TimeSpan(0, 30, 0));
            TimeFrameDictionary.Add(TimeFrameType.d1, new TimeSpan(24, 0, 0));
            TimeFrameDictionary.Add(TimeFrameType.W1, new TimeSpan(7, 0, 0, 0));
            // M1 maps to a fixed 30 days. Its enum number is not a count of seconds, so only this
            // table gives its length.
            TimeFrameDictionary.Add(TimeFrameType.M1, new TimeSpan(30, 0, 0, 0));
        }
        /// <summary>
        /// Converts enumeration of time frame to a string
        /// </summary>
        public static string ConvertToString(TimeFrameType timeFrame)
        {
            var res = timeFrame.ToString();
            // Moves the first character to the end, so "m5" becomes "5m", "s30" becomes "30s" and
            // "W1" becomes "1W". An enum value with no named member yields a number string, and
            // this rotates its digits in the same way.
            return (res + res[0]).Remove(0, 1);
        }
    }
}
