/*
 * Keeps the candle list for one time frame and turns a list of trade records into chart marks.
 * AddTick feeds each tick into the current candle and opens a new candle when the tick falls
 * outside it. ReloadHistoryData, ClearTillDate and EraseData replace or trim the list and reset
 * the index of the current candle. Assigning Trades groups the records by bar number and rebuilds
 * markInfos. After that, each appended record rebuilds only the marks of its own bar through the
 * ListChanged handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using System.Xaml;

using TradingCoreLib;
using System.ComponentModel;

namespace PelleTo
{
    /// <summary>
    /// One chart mark: the price, time and side of the first trade that created it, its bar number,
    /// and DataContext, the tooltip text to which later trades with the same bar, price and side
    /// are appended.
    /// </summary>
    public class MarkInfo
    {
        public DateTime tradeTime;
        public double price;
        public string buySell;
        public string DataContext;
        public int barNum;
    }
    public class MainDataManager
    {
        List<Candle> MainData;
        /// <summary>
        /// Index of the candle AddTick writes into, normally MainData.Count - 1; ClearTillDate and
        /// EraseData set 0 for an empty list, ReloadHistoryData sets -1, and AddTick resets it to 0
        /// whenever the list is empty.
        /// </summary>
        int last;
        TimeFrameType timeFrame;
        FunctionalityMaster Manager;
        /// <summary>
        /// Trades grouped by bar number; RecountMarks rebuilds it from scratch and
        /// trades_ListChanged extends it one record at a time.
        /// </summary>
        Dictionary<int, List<TradesRecord>> bars = new Dictionary<int, List<TradesRecord>>();
        /// <summary>
        /// Keyed by TradePosition (bar number, price, side), so all trades that match on those
        /// three share one mark.
        /// </summary>
        public Dictionary<TradePosition, MarkInfo> markInfos = new Dictionary<TradePosition, MarkInfo>();
        BindingList<TradesRecord> trades;

        public MainDataManager(TimeFrameType timeFrame, FunctionalityMaster Manager)
        {
            this.timeFrame = timeFrame;
            MainData = new List<Candle>();
            this.Manager = Manager;
        }

        public List<Candle> Data
        {
            get
            {
                return MainData;
            }
        }
        public TimeFrameType TimeFrame
        {
            get
            {
                return timeFrame;
            }
            set
            {
                timeFrame = value;
            }
        }
        /// <summary>
        /// RecountMarks sets this to true; nothing in this class sets it back.
        /// </summary>
        public bool recount = false;
        public BindingList<TradesRecord> Trades
        {
            get
            {
                return trades;
            }
            // The value must not be null, because RecountMarks queries it with LINQ at once; marks
            // are rebuilt before the handler is attached, so only items added later go through
            // trades_ListChanged.
            set
            {
                trades = value;
                RecountMarks();
                trades.ListChanged += new ListChangedEventHandler(trades_ListChanged);
            }
        }

        public void RecountMarks()
        {
            // Sorting by time keeps each bar's list in time order, so the first trade of a merged
            // mark is the earliest one.
            TradesRecord[] tradearr = (from t in trades orderby t.TradeTime select t).ToArray();
            bars.Clear();
            markInfos.Clear();
            recount = true;
            foreach (TradesRecord t in tradearr)
            {
                // Bar number is the seconds since 10:00 of the trade's day divided by
                // (int)TimeFrame, truncated toward zero: with 300, a trade at 10:12:30 gives 750 /
                // 300 = 2.5, so bar 2.
                int barNum = (int)((t.TradeTime - t.TradeTime.Date.AddHours(10)).TotalSeconds / (int)TimeFrame);
                if (!bars.Keys.Contains(barNum))
                {
                    bars.Add(barNum, new List<TradesRecord>());
                }
                bars[barNum].Add(t);
            }
            foreach (KeyValuePair<int, List<TradesRecord>> keyvalue in bars)
            {
                RecountMarks(keyvalue.Key, keyvalue.Value);
            }
        }
        /// <summary>
        /// Drops every mark of the given bar and then rebuilds them from the bar's trades in order;
        /// the removal lets the handler call this again for the same bar without duplicating
        /// tooltip text.
        /// </summary>
        private void RecountMarks(int barNum, List<TradesRecord> trades)
        {
            foreach (TradePosition k in (from k in markInfos.Keys where k.barNum == barNum select k).ToList())
            {
                markInfos.Remove(k);
            }
            foreach (TradesRecord t in trades)
            {
                TradePosition pos = new TradePosition() { barNum = barNum, price = t.Price, type = t.Buysell };
                // A matching key means an earlier trade in this bar had the same price and side,
                // so this trade's details are appended after a blank line instead of adding a
                // mark.
                if (markInfos.Keys.Contains(pos))
                {
                    MarkInfo mark = (from m in markInfos where m.Key.Equals(pos) select m).First().Value;
                    mark.DataContext += "\n\n" + (t.Buysell == "B" ? "Покупка" : "Продажа") + "\nЦена: " + t.Price.ToString() +
                        "\nОбъем: " + t.Quantity.ToString() + "\nВремя: " + t.TradeTime.ToLongTimeString() +
                        "\n№ заявки: " + t.TradeNo.ToString();
                }
                else
                {
                    MarkInfo mark = new MarkInfo();
                    mark.price = t.Price;
                    mark.tradeTime = t.TradeTime;
                    mark.barNum = barNum;
                    mark.buySell = t.Buysell;
                    mark.DataContext = (t.Buysell == "B" ? "Покупка" : "Продажа") + "\nЦена: " + t.Price.ToString() +
                        "\nОбъем: " + t.Quantity.ToString() + "\nВремя: " + t.TradeTime.ToLongTimeString() +
                        "\n№ заявки: " + t.TradeNo.ToString();
                    markInfos.Add(pos, mark);
                }
            }
        }
        /// <summary>
        /// Handles only additions and takes the list's last element as the new record, then
        /// rebuilds the marks of that record's bar alone.
        /// </summary>
        public void trades_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemAdded)
            {
                TradesRecord t = trades.Last();
                int barNum = (int)((t.TradeTime - t.TradeTime.Date.AddHours(10)).TotalSeconds / (int)TimeFrame);
                if (!bars.Keys.Contains(barNum))
                {
                    bars.Add(barNum, new List<TradesRecord>());
                }
                bars[barNum].Add(t);
                RecountMarks(barNum, bars[barNum]);
            }
        }

        /// <summary>
        /// Keeps only candles that begin strictly after till, refilling the same list object.
        /// </summary>
        public void ClearTillDate(DateTime till)
        {
            List<Candle> newData = new List<Candle>();
            foreach (Candle c in MainData)
            {
                if (c.BeginTime > till)
                {
                    newData.Add(c);
                }
            }
            MainData.Clear();
            MainData.AddRange(newData);
            last = MainData.Count > 0 ? MainData.Count - 1 : 0;
        }

        /// <summary>
        /// Copies the given candles into the existing list object, so references obtained through
        /// Data stay valid.
        /// </summary>
        public void ReloadHistoryData(List<Candle> price)
        {
            MainData.Clear();
            last = price.Count - 1;
            foreach (Candle c in price)
            {
                MainData.Add(c);
            }
        }
        public void EraseData()
        {
            MainData.Clear();
            last = 0;
        }

        /// <summary>
        /// Returns true when the tick opened a new candle, either because the list was empty or
        /// because the current candle does not contain Time; the tick is then added to the current
        /// candle.
        /// </summary>
        public bool AddTick(DateTime Time, double price, double volume, double oi)
        {
            bool flag = false;
            if (MainData.Count <= 0)
            {
                MainData.Add(new Candle(timeFrame));
                last = 0;
                flag = true;
            }
            else if (!MainData[last].Contains(Time))
            {
                // Before a new candle starts, every trailing series on the price chart and the
                // secondary charts is emptied, both the chart's data series and its data node; the
                // cast throws if a renderable series is not a DateTime/double XY series.
                foreach (ChartArea area in new[] { Manager.PriceChart }.Concat(Manager.SecondaryCharts))
                    foreach (ChartSeries s in area.Series.Where(s => s.DataNode.trailing))
                    {
                        ((Abt.Controls.SciChart.Model.DataSeries.XyDataSeries<System.DateTime, double>)area.chartControl.RenderableSeries[s.index].DataSeries).Clear();
                        s.DataNode.Clear();
                    }
                MainData.Add(new Candle(timeFrame));
                last++;
                flag = true;
            }
            MainData[last].AddTick(Time, price, volume, oi);
            return flag;
        }
    }
}
