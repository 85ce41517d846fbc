/*
 * Feeds the terminal's data classes directly with hand-made ticks, trade rows and message rows.
 * Only the message test reads the live connection of the shared Terminal fixture; the others build
 * their own manager or list. rowArgs and table build a DataTable holding just the columns a
 * handler reads, and wrap each added row in a TableDataEventArgs. Tests that change
 * Config.instance settings put them back in finally blocks, because the fixture and its config
 * live across the whole collection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using Atentis.Connection;
using LocalServers;
using SysaNo;
using TradingCoreLib;
using Xunit;

namespace SuiteTests
{
    // Ticks to candles and history (MarketDataManager), positions from own trades (HoldingList,
    // HoldingInfo), fed with rows shaped like the trading stand-in's tables, under the running
    // terminal's settings; the server's messages (InfoMessages) of the terminal's connection.
    [Collection("Terminal")]
    public class MarketDataTests
    {
        readonly Terminal terminal;

        public MarketDataTests(Terminal terminal)
        {
            this.terminal = terminal;
        }

        /// <summary>
        /// Read once when the class is first used. Ticks and trades are timed from it, so 10:00
        /// plus whole minutes falls on exact 5-minute boundaries.
        /// </summary>
        static readonly DateTime day = DateTime.Today;

        /// <summary>
        /// The row is added to the table first, so the values must match the table's columns in
        /// number, order and type. The event args are then built through reflection, with
        /// non-public constructors allowed, taking null and the row as constructor arguments.
        /// </summary>
        static TableDataEventArgs rowArgs(DataTable table, params object[] values)
        {
            DataRow row = table.Rows.Add(values);
            return (TableDataEventArgs)Activator.CreateInstance(typeof(TableDataEventArgs),
                BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new object[] { null, row }, null);
        }

        /// <summary>
        /// Columns come as alternating name and type, so table("A", typeof(int), "B",
        /// typeof(string)) gives two columns; an odd count throws on the missing type.
        /// </summary>
        static DataTable table(params object[] columns)
        {
            var t = new DataTable();
            for (int i = 0; i < columns.Length; i += 2)
                t.Columns.Add((string)columns[i], (Type)columns[i + 1]);
            return t;
        }

        [Fact]
        public void Ticks_GiveCandlesOfTheFrame_BoundaryTickOpensNextCandle()
        {
            var mdm = new MarketDataManager();
            int added = 0;
            mdm.TickAdded += (rec, board, code) => added++;
            // Each tick is at 10:00 today plus min:sec, on board "B" and code "C".
            Action<int, double, int, int, int> tick = (no, price, qty, min, sec) =>
                mdm.AddTick(new AllTradesRecord(no, day.AddHours(10).AddMinutes(min).AddSeconds(sec), price, qty, 64), "B", "C", true);
            tick(1, 100, 1, 0, 10);
            tick(2, 105, 2, 4, 59);
            // Exactly 10:05:00 opens the second 5-minute candle, so ticks 1 and 2 make candle one:
            // open 100, high 105, low 100, close 105, volume 1 + 2 = 3.
            tick(3, 99, 3, 5, 0);
            tick(4, 101, 1, 7, 0);
            // 10:20 lies past the requested 10:00–10:10 range and the next tick has another code,
            // so neither reaches the candles, though both still raise TickAdded and count in
            // CurrentData.
            tick(5, 500, 1, 20, 0);
            mdm.AddTick(new AllTradesRecord(6, day.AddHours(10), 7, 1, 64), "B", "OTHER", true);

            List<Candle> candles = mdm.getCurrentCandles("B", "C", day.AddHours(10), day.AddHours(10).AddMinutes(10), TimeFrameType.m5);

            Assert.Equal(6, added);
            // With empty board and code the list holds all six ticks, those of both codes.
            Assert.Equal(6, mdm.CurrentData.getList("", "", false).Count);
            Assert.Equal(2, candles.Count);
            Assert.Equal(new object[] { day.AddHours(10), 100.0, 105.0, 100.0, 105.0, 3.0, TimeFrameType.m5 },
                new object[] { candles[0].BeginTime, candles[0].Open, candles[0].High, candles[0].Low, candles[0].Close, candles[0].Volume, candles[0].TimeFrameType });
            // Ticks 3 and 4 make candle two: open 99, high and close 101, low 99, volume 3 + 1 =
            // 4.
            Assert.Equal(new object[] { day.AddHours(10).AddMinutes(5), 99.0, 101.0, 99.0, 101.0, 4.0 },
                new object[] { candles[1].BeginTime, candles[1].Open, candles[1].High, candles[1].Low, candles[1].Close, candles[1].Volume });
        }

        [Fact]
        public void History_LoadsFromTheServerInSettingsAndConverts()
        {
            string data = Path.GetTempFileName();
            File.WriteAllLines(data, new[] {
                "FORTSF;RIH4;2024-02-01 10:00;100;102;99;101;10",
                "FORTSF;RIH4;2024-02-01 10:04;101;106;98;104;5",
                "FORTSF;RIH4;2024-02-01 10:05;104;105;103;103;7" });
            var server = new HistoryStandIn(data, 0);
            server.Start();
            string historyServer = Config.instance.dataSettings.historyServer;
            Config.instance.dataSettings.historyServer = "127.0.0.1:" + server.Port;
            List<Candle> candles;
            try
            {
                // The 10:00 and 10:04 rows merge into the 10:00 candle: open 100, high max(102,
                // 106) = 106, low min(99, 98) = 98, close 104, volume 10 + 5 = 15; the 10:05 row
                // opens the second.
                candles = new MarketDataManager().getHistoricCandles("127.0.0.1:7800", "FORTS: Фьючерсы", "B", "RIH4",
                    new DateTime(2024, 2, 1, 9, 50, 0), new DateTime(2024, 2, 1, 11, 0, 0), TimeFrameType.m5);
            }
            finally
            {
                Config.instance.dataSettings.historyServer = historyServer;
            }

            Assert.Equal(2, candles.Count);
            Assert.Equal(new object[] { new DateTime(2024, 2, 1, 10, 0, 0), 100.0, 106.0, 98.0, 104.0, 15.0, TimeFrameType.m5 },
                new object[] { candles[0].BeginTime, candles[0].Open, candles[0].High, candles[0].Low, candles[0].Close, candles[0].Volume, candles[0].TimeFrameType });
            // A market name the manager does not know yields an empty list, not an exception.
            Assert.Empty(new MarketDataManager().getHistoricCandles("127.0.0.1:7800", "Неизвестный рынок", "B", "RIH4",
                new DateTime(2024, 2, 1, 9, 50, 0), new DateTime(2024, 2, 1, 11, 0, 0), TimeFrameType.m5));
            File.Delete(data);
        }

        // Buy 10 @ 100, buy 10 @ 110, sell 5 @ 120 (partial close), sell 25 @ 90 (reverse to short 10).
        [Theory]
        [InlineData(false, 105.0)]
        [InlineData(true, 100.0)]
        public void Holdings_FollowTradesUnderBothAveragePriceRules(bool realAvgPrice, double avgAfterPartialClose)
        {
            // Config.instance is shared with the rest of the collection, so the rule is set only
            // for this case and restored in finally.
            bool realAvgPriceWas = Config.instance.tradingSettings.realAvgPrice;
            Config.instance.tradingSettings.realAvgPrice = realAvgPrice;
            try
            {
                followTrades(avgAfterPartialClose);
            }
            finally
            {
                Config.instance.tradingSettings.realAvgPrice = realAvgPriceWas;
            }
        }

        /// <summary>
        /// Buying 10 @ 100 and 10 @ 110 gives 20 at 105. Selling 5 @ 120 keeps 105 under the plain
        /// rule, while the real rule takes the proceeds out: (20 × 105 − 5 × 120) / 15 = 100.
        /// Selling 25 @ 90 then reverses to a short of 10 at 90.
        /// </summary>
        static void followTrades(double avgAfterPartialClose)
        {
            DataTable trades = table("TRADENO", typeof(long), "ORDERNO", typeof(long), "TRADETIME", typeof(DateTime), "SECBOARD", typeof(string),
                "SECCODE", typeof(string), "BUYSELL", typeof(string), "QUANTITY", typeof(int), "PRICE", typeof(double));
            var holdings = new HoldingList(null);
            var updates = new List<string>();
            holdings.onUpdate += (board, code, hi, tradeno, orderno) =>
                updates.Add(string.Format("{0}:{1} {2} {3} #{4}/{5}", board, code, hi.curQuantity, hi.avgCurPosPrice, tradeno, orderno));
            var list = new TradesList();
            // The order number is the trade number plus 100. Each trade goes both to HoldingList's
            // row handler and to a TradesList, so the same history can be replayed into a fresh
            // HoldingInfo at the end.
            Action<long, string, int, double> trade = (no, side, qty, price) =>
            {
                TableDataEventArgs e = rowArgs(trades, no, no + 100, day, "B", "C", side, qty, price);
                holdings.tblTrades_evhAddRow(null, e);
                list.addRecord(TradesRecord.fromDataRow(e.DataRow), true);
            };

            trade(1, "B", 10, 100);
            trade(2, "B", 10, 110);
            trade(3, "S", 5, 120);
            HoldingInfo holding = holdings.getHolding("B", "C");
            Assert.Equal(15, holding.curQuantity);
            Assert.Equal(avgAfterPartialClose, holding.avgCurPosPrice, 9);
            trade(4, "S", 25, 90);

            // The average is concatenated in the current culture, which leaves 105 and 100 without
            // a decimal separator.
            Assert.Equal(new[] { "B:C 10 100 #1/101", "B:C 20 105 #2/102", "B:C 15 " + avgAfterPartialClose + " #3/103", "B:C -10 90 #4/104" }, updates);
            Assert.Single(holdings);
            var loaded = new HoldingInfo();
            loaded.load(list);
            // Loading the whole trades list at once must reach the same short of 10 at 90 that the
            // step-by-step updates reached.
            Assert.Equal(new object[] { -10, 90.0 }, new object[] { loaded.curQuantity, loaded.avgCurPosPrice });
        }

        // The stand-in's broker message reaches the terminal unread; opening the messages window
        // marks it read, the mark is saved with the config, and the message delivered again stays read.
        [Fact]
        public void Message_ArrivesUnread_OpeningTheWindowMarksItRead_MarkIsSaved()
        {
            InfoMessages messages = terminal.MainForm.Connection.Messages;
            InfoMessage message = Assert.Single(messages.getMessages());
            Assert.Equal("Брокер", message.FromUser);
            Assert.True(messages.HaveUnread());

            // The click runs on the UI thread, and the message is read as soon as it returns.
            terminal.OnUi(() => Terminal.click(terminal.MainForm, "menuItemWindowMessages"));
            Assert.False(messages.HaveUnread());
            terminal.OnUi(() => Terminal.click(terminal.MainForm, "menuItemWindowMessages"));

            // Saving writes the read mark to disk, and Config.load reads it back, matched by time
            // and text.
            Config.instance.save();
            Assert.Contains(Config.load().readMessages, m => m.MsgTime == message.MsgTime && m.MsgText == message.MsgText);
            DataTable table = MarketDataTests.table("MSGTIME", typeof(DateTime), "FROMUSER", typeof(string), "MSGTEXT", typeof(string));
            // A fresh InfoMessages gets the message again as a row. Same time and text arrive
            // read, while the same time with other text arrives unread, so the mark matches on
            // both.
            var again = new InfoMessages();
            again.OnAddRow(null, rowArgs(table, message.MsgTime, message.FromUser, message.MsgText));
            Assert.False(again.HaveUnread());
            again.OnAddRow(null, rowArgs(table, message.MsgTime, message.FromUser, "Другое"));
            Assert.True(again.HaveUnread());
        }
    }
}
