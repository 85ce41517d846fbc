using System;
using System.Collections.Generic;
using JALNEREX.History;
using Serializies;
using TradingCoreLib;

namespace SysaNo
{
    /// <summary>
    /// Менеджер рыночных данных соединения: обезличенные сделки текущего дня и свечи для графиков.
    /// </summary>
    class MarketDataManager
    {
        public delegate void TickAddedDelegate(AllTradesRecord record, string secBoard, string secCode);

        /// <summary>
        /// Raised after the tick is in the lists, on the thread that added it.
        /// </summary>
        public event TickAddedDelegate TickAdded;

        /// <summary>
        /// Shared by the cache loader and the ALL_TRADES handler of every connection, so cached and
        /// live ticks are never added at the same time.
        /// </summary>
        public static readonly object tradesDataLock = new object();

        private readonly AllTradesListsCollection currentData = new AllTradesListsCollection();

        public AllTradesListsCollection CurrentData
        {
            get { return currentData; }
        }

        /// <summary>
        /// The tick goes to its security's list and to the ":" list of all ticks, which the main
        /// window reads for the loading progress. Callers hold tradesDataLock.
        /// </summary>
        public void AddTick(AllTradesRecord rec, string secBoard, string secCode, bool synchronized)
        {
            AllTradesList list = currentData.getList(secBoard, secCode, true);
            list.addRecord(rec, synchronized);
            AllTradesList all = currentData.getList("", "", true);
            if (all != list)
                all.addRecord(rec, synchronized);

            TickAddedDelegate handler = TickAdded;
            if (handler != null)
                handler(rec, secBoard, secCode);
        }

        public void Clear()
        {
            currentData.Clear();
        }

        /// <summary>
        /// Candles of the time frame built from the ticks in memory with from &lt;= TradeTime &lt;= till.
        /// A candle begins at a multiple of the frame counted from midnight (frames of a day and
        /// longer begin at midnight), so a tick exactly on a boundary opens the next candle.
        /// </summary>
        public List<Candle> getCurrentCandles(string secBoard, string secCode, DateTime from, DateTime till, TimeFrameType tf)
        {
            SortedDictionary<DateTime, Candle> candles = new SortedDictionary<DateTime, Candle>();
            AllTradesList list = currentData.getList(secBoard, secCode, false);
            if (list == null)
                return new List<Candle>();

            long frameTicks = Math.Min(TimeFrameConverter.Convert(tf).Ticks, TimeSpan.TicksPerDay);
            list.Rwlocker.EnterReadLock();
            try
            {
                foreach (AllTradesRecord rec in list)
                {
                    if (rec.TradeTime < from || rec.TradeTime > till)
                        continue;

                    DateTime day = rec.TradeTime.Date;
                    DateTime begin = day.AddTicks((rec.TradeTime - day).Ticks / frameTicks * frameTicks);
                    Candle candle;
                    if (candles.TryGetValue(begin, out candle))
                        candle.AddTick(rec.TradeTime, rec.Price, rec.Quantity, 0);
                    else
                        candles.Add(begin, new Candle(begin, tf, rec.Price, rec.Price, rec.Price, rec.Price, rec.Quantity, 0));
                }
            }
            finally
            {
                list.Rwlocker.ExitReadLock();
            }
            return new List<Candle>(candles.Values);
        }

        /// <summary>
        /// Loads candles of the security code from the history server named in the Data settings
        /// ("host" or "host:port"). Runs off the UI thread. A market the history server does not
        /// know gives an empty list.
        /// </summary>
        /// <param name="server">trading server as "host:port"; sent as the request's client</param>
        /// <param name="serverInfo">server description, which selects the history board</param>
        public List<Candle> getHistoricCandles(string server, string serverInfo, string secBoard, string secCode, DateTime from, DateTime till, TimeFrameType tf)
        {
            List<Candle> candles = new List<Candle>();
            DataSettings settings = Config.instance.dataSettings;
            string[] hostPort = settings.historyServer.Trim().Split(':');
            HistoryProvider provider = hostPort.Length > 1
                ? new HistoryProvider(hostPort[0], int.Parse(hostPort[1]))
                : new HistoryProvider(hostPort[0]);

            BoardType? board = provider.GetBoard(serverInfo);
            if (board == null)
                return candles;

            HistoryRequest request = new HistoryRequest(board.Value, secCode.Trim(), (int)tf, from, till, server)
            {
                compressed = settings.historyCompression
            };
            foreach (RawCandle rc in provider.LoadHistory(request))
                candles.Add(new Candle(rc.BeginTime, tf, rc.Open, rc.High, rc.Low, rc.Close, rc.Volume, 0));
            return candles;
        }
    }
}
