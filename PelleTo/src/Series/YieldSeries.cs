/*
 * Plots session profit and loss from a shared list of trades. A wrapper holds two children built
 * on the same list: one keeps the positive part of the running result, the other the negative.
 * Both compute the same sum for each candle, valuing every trade from the first candle's start up
 * to the current candle's end at the current close; they differ only in which sign they keep.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TradingCoreLib;

namespace PelleTo.Series
{
    internal class YieldWrapper : Wrapper
    {
        BindingList<TradesRecord> trades;
        GainSeries gain;
        LossSeries loss;

        public override void SetParentToAll(ISeriesNode parent)
        {
            // Expects both children in Series, gain first.
            Series[0].SetParent(parent);
            Series[1].SetParent(parent);
        }

        List<TradesRecord> counted = new List<TradesRecord>();

        /// <summary>
        /// The wrapper and both children hold the same list reference, so trades added to it later
        /// count in the next calculation.
        /// </summary>
        public YieldWrapper(BindingList<TradesRecord> trades)
        {
            Name = "Доходность за сессию";
            IndicatorID = "Доходность за сессию";
            IsOHLCEnabled = false;
            SingleSeries = false;
            NumberOfSeries = 2;
            BasedOn = BasedOnSeriesType.OHLCSeries;
            DrawInArea = AvailableDrawInAreaType.PrivateArea;

            this.trades = trades;

            gain = new GainSeries(this.trades);
            loss = new LossSeries(this.trades);
            Series = new List<ISeriesNode>();

            Series.Add(gain);
            Series.Add(loss);
        }
    }

    class GainSeries : ISeriesNode
    {
        BindingList<TradesRecord> trades;
        double _yield;

        public override Candle F(List<Candle> parentdata, int index)
        {
            _yield = 0.0;
            // A trade marked "B" adds (close − price) × quantity and any other side subtracts it.
            // For example, a buy of 10 at 100 with close 103 gives +30, a sell of 5 at 100 gives
            // −15, and the total is 15.
            foreach (TradesRecord t in trades.Where(t => t.TradeTime >= parentdata.First().BeginTime && t.TradeTime < parentdata[index].EndTime))
            {
                var profit = (parentdata[index].Close - t.Price) * t.Quantity;
                _yield += t.Buysell == "B" ? profit : -profit;
            }

            var ret = new Candle(parentdata[index]);
            // Only a positive total shows here, otherwise 0, so at any candle at most one of gain
            // and loss is non-zero.
            ret.ToClose(_yield > 0.0 ? _yield : 0.0);
            return ret;
        }

        List<TradesRecord> counted = new List<TradesRecord>();

        public GainSeries(BindingList<TradesRecord> trades)
        {
            Name = "Доход";
            IndicatorID = "Доход";
            IsOHLCEnabled = false;
            SingleSeries = true;
            BasedOn = BasedOnSeriesType.OHLCSeries;
            DrawInArea = AvailableDrawInAreaType.PrivateArea;

            this.trades = trades;
        }
    }

    class LossSeries : ISeriesNode
    {
        BindingList<TradesRecord> trades;
        double _yield;

        public override Candle F(List<Candle> parentdata, int index)
        {
            _yield = 0.0;
            foreach (TradesRecord t in trades.Where(t => t.TradeTime >= parentdata.First().BeginTime && t.TradeTime < parentdata[index].EndTime))
            {
                var profit = (parentdata[index].Close - t.Price) * t.Quantity;
                _yield += t.Buysell == "B" ? profit : -profit;
            }

            var ret = new Candle(parentdata[index]);
            // A negative total is kept as it is, so this series plots at or below zero.
            ret.ToClose(_yield < 0.0 ? _yield : 0.0);
            return ret;
        }

        List<TradesRecord> counted = new List<TradesRecord>();

        public LossSeries(BindingList<TradesRecord> trades)
        {
            Name = "Убыток";
            IndicatorID = "Убыток";
            IsOHLCEnabled = false;
            SingleSeries = true;
            BasedOn = BasedOnSeriesType.OHLCSeries;
            DrawInArea = AvailableDrawInAreaType.PrivateArea;

            this.trades = trades;
        }
    }
}
