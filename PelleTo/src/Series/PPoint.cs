/*
 * Computes one classic pivot level per candle from the high, low and close of a block of Period
 * candles. IndicatorID selects which of S1 to S3 or R1 to R3 is returned, and the ID setter
 * changes both the ID and the Name. Until Period candles exist, or for any other ID, the candle's
 * own close is returned.
 */
using System.Collections.Generic;
using TradingCoreLib;
using BrokerClient;

namespace PelleTo.Series
{
    class PPoint : ISeriesNode
    {
        public PPoint()
        {
            IsOHLCEnabled = false;
            DrawInArea = AvailableDrawInAreaType.ParentOrPrivateArea;
            Name = "SR";
            IndicatorID = "SR";
            Param = new SeriesParametrList();
            Param.Add("Период", SeriesParametrType.Int);
            Param.SetValue("Период", "10");
            SingleSeries = true;
        }

        int Period;

        public string ID
        {
            set
            {
                IndicatorID = value;
                Name = value;
            }
        }

        public override Candle F(List<Candle> parentdata, int index)
        {
            Candle res = new Candle(parentdata[index]);
            double sr = res.Close;

            // Period must be loaded by ReloadOption and must be positive, because the index is
            // divided by it below.
            if (index + 1 >= Period)
            {
                double highestHigh;
                double lowestLow;
                double priceClose;

                // This rounds index+1 down to a multiple of Period and steps back one block.
                // Example with Period 10: index 25 uses the block of candles 10 to 19, while index
                // 29 uses candles 20 to 29, a block that includes the current candle.
                int Period_temp = ((index + 1) / Period);
                Period_temp = Period_temp * Period - Period ;
                highestHigh = parentdata[Period_temp].High;
                lowestLow = parentdata[Period_temp].Low;
                for (int i = Period_temp + 1; i < Period_temp + Period; i++)
                {
                    if (parentdata[i].High > highestHigh)
                        highestHigh = parentdata[i].High;
                    if (parentdata[i].Low < lowestLow)
                        lowestLow = parentdata[i].Low;
                }

                priceClose = parentdata[Period_temp + Period - 1].Close;
                // Example: high 12, low 8 and close 10 give pivot 10, so S1 = 8, S2 = 6, S3 = 4,
                // R1 = 12, R2 = 14 and R3 = 16.
                double pivot = (highestHigh + lowestLow + priceClose) / 3;

                switch (IndicatorID)
                {
                    case "S1":
                        sr = (2 * pivot) - highestHigh;
                        break;
                    case "S2":
                        sr = pivot + lowestLow - highestHigh;
                        break;
                    case "S3":
                        sr = 2 * pivot + lowestLow - 2 * highestHigh;
                        break;
                    case "R1":
                        sr = (2 * pivot) - lowestLow;
                        break;
                    case "R2":
                        sr = pivot + highestHigh - lowestLow;
                        break;
                    case "R3":
                        sr = 2 * pivot + highestHigh - 2 * lowestLow;
                        break;
                }
            }

            res.ToClose(sr);

            return res;
        }

        public override void ReloadOption()
        {
            Period = Param.GetParametr("Период").GetInt();
        }
    }
}
