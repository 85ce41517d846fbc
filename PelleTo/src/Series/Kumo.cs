/*
 * Computes both cloud lines for each candle from the highest highs and lowest lows over trailing
 * windows. senkouA averages the midpoints of the short and middle windows, and senkouB is the
 * midpoint of the long window. The result candle is dated MPeriod timeframes ahead and carries
 * both lines in the two slots between Open and Close. It keeps the source Open, Close, Volume and
 * open interest. ReloadOption loads the three periods and must run before F.
 */
using System;
using System.Collections.Generic;
using TradingCoreLib;
using System.Linq;
using BrokerClient;

namespace PelleTo.Series
{
    class Kumo : ISeriesNode
    {
        public Kumo()
        {
            OHLC = OHLCFromType.Close;
            DrawInArea = AvailableDrawInAreaType.ParentOrPrivateArea;

            Name = "Kumo";
            IndicatorID = "Kumo";
            SingleSeries = true;
            IsOHLCEnabled = false;

            band = true;
            leading = true;
            // MPeriod is still 0 here, so this offset is only a starting value; ReloadOption sets
            // it again after reading the period.
            futureOffset = MPeriod;

            Param = new SeriesParametrList();
            Param.Add("Короткий период", SeriesParametrType.Int);
            Param.Add("Средний период", SeriesParametrType.Int);
            Param.Add("Длинный период", SeriesParametrType.Int);
        }

        int SPeriod;
        int MPeriod;
        int LPeriod;
        public override Candle F(List<Candle> parentdata, int index)
        {
            double senkouA, senkouB;

            // Each window runs from index minus the period, clamped to 0, through index, so it
            // spans period+1 candles once enough history exists. Example: index 20 with SPeriod 9
            // scans candles 11 to 20.
            int s = Math.Max(index - SPeriod, 0);
            int m = Math.Max(index - MPeriod, 0);
            double low = parentdata[s].Low;
            double high = parentdata[s].High;
            for (int i = s + 1; i <= index; i++)
            {
                if (parentdata[i].Low < low)
                {
                    low = parentdata[i].Low;
                }
                if (parentdata[i].High > high)
                {
                    high = parentdata[i].High;
                }
            }

            double m_low = parentdata[m].Low;
            double m_high = parentdata[m].High;
            for (int i = m + 1; i <= index; i++)
            {
                if (parentdata[i].Low < m_low)
                {
                    m_low = parentdata[i].Low;
                }
                if (parentdata[i].High > m_high)
                {
                    m_high = parentdata[i].High;
                }
            }

            // This is the same as averaging the two midpoints (low+high)/2 and (m_low+m_high)/2.
            // Example: a short range of 10 to 14 and a middle range of 8 to 16 give (12+12)/2 =
            // 12.
            senkouA = (low + high + m_low + m_high) / 4;

            int l = Math.Max(index - LPeriod, 0);
            double l_low = parentdata[l].Low;
            double l_high = parentdata[l].High;
            for (int i = l + 1; i <= index; i++)
            {
                if (parentdata[i].Low < l_low)
                {
                    l_low = parentdata[i].Low;
                }
                if (parentdata[i].High > l_high)
                {
                    l_high = parentdata[i].High;
                }
            }

            senkouB = (l_low + l_high) / 2;
            // The begin time moves forward by the TimeFrameType value, taken as an int and counted
            // in seconds, times MPeriod. Example: a value of 60 with MPeriod 26 adds 1560 seconds.
            Candle res = new Candle(
                parentdata[index].BeginTime.AddSeconds((int)parentdata[index].TimeFrameType*MPeriod), 
                parentdata[index].TimeFrameType, 
                parentdata[index].Open,
                senkouA,
                senkouB,
                parentdata[index].Close,
                parentdata[index].Volume,
                parentdata[index].OpenInterest);
            return res;
        }


        public override void Clear()
        {
            base.Clear();
        }

        public override void ReloadOption()
        {
            SPeriod = Param.GetParametr("Короткий период").GetInt();
            MPeriod = Param.GetParametr("Средний период").GetInt();
            LPeriod = Param.GetParametr("Длинный период").GetInt();
            leading = true;
            futureOffset = MPeriod;
        }
    }
}
