/*
 * Pins down how a Candle places ticks in time frames and aggregates them, how a HistoryRequest
 * renders as one pipe-separated line, and how HistoryProvider maps a server description to a
 * history board.
 */
using System;
using System.Globalization;
using System.Threading;
using JALNEREX.History;
using TradingCoreLib;
using Xunit;

namespace SuiteTests
{
    // The rules candles and history requests rest on (TradingCoreLib, JALNEREX).
    public class TradingCoreTests
    {
        [Fact]
        public void CandleOpensOnTheFrameStartAndLaterTicksExtendIt()
        {
            var candle = new Candle(TimeFrameType.s5);
            candle.AddTick(new DateTime(2024, 2, 1, 12, 0, 7, 300), 100, 2, 10);
            candle.AddTick(new DateTime(2024, 2, 1, 12, 0, 8), 103, 1, 11);
            candle.AddTick(new DateTime(2024, 2, 1, 12, 0, 9), 99, 4, 12);

            Assert.Equal(new DateTime(2024, 2, 1, 12, 0, 5), candle.BeginTime);
            Assert.Equal(new DateTime(2024, 2, 1, 12, 0, 10), candle.EndTime);
            // The tick at 12:00:07.3 is floored to the 5 s frame, giving 12:00:05. Open is the
            // first price, 100, high and low are the extremes 103 and 99, close is the last 99,
            // volume sums 2+1+4=7, and open interest is the last 12.
            Assert.Equal(new[] { 100.0, 103, 99, 99, 7, 12 }, new[] { candle.Open, candle.High, candle.Low, candle.Close, candle.Volume, candle.OpenInterest });

            // A five-minute candle opened at minute 3 starts at its frame's start and ends where
            // the next frame starts.
            var m5 = new Candle(TimeFrameType.m5);
            m5.AddTick(new DateTime(2024, 2, 1, 12, 3, 20), 100, 1, 0);
            Assert.Equal(new DateTime(2024, 2, 1, 12, 0, 0), m5.BeginTime);
            // The frame is half-open, so its end time belongs to the next frame.
            Assert.False(m5.Contains(m5.EndTime));
        }

        [Fact]
        public void HistoryRequestLineKeepsTheClientFromSplittingIt()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // Invariant culture fixes the date text as 02/01/2024 09:50:00, and finally restores
            // the thread's culture for later tests.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                var request = new HistoryRequest(BoardType.FORTSF, "RIH4", 60, new DateTime(2024, 2, 1, 9, 50, 0), new DateTime(2024, 2, 1, 23, 50, 0), "af|trader1");
                // The '|' inside the last argument comes out as '/', since '|' separates the
                // fields.
                Assert.Equal("FORTSF|RIH4|60|02/01/2024 09:50:00|02/01/2024 23:50:00|True|False|af/trader1", request.ToString());
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Theory]
        [InlineData("УБ Срочный рынок", BoardType.UXFO)]
        [InlineData("ПФТС Фондовый рынок", BoardType.PFTS)]
        [InlineData("МБ Основной рынок (локальный сервер)", BoardType.MICEX)]
        [InlineData("МБ Валютный рынок", BoardType.CURRENCY)]
        [InlineData("FORTS Опционы", BoardType.FORTSO)]
        [InlineData("ПФТС Срочный рынок", null)]
        public void ServerDescriptionNamesTheHistoryBoard(string serverInfo, BoardType? board)
        {
            // The unrecognized description yields null rather than a board.
            Assert.Equal(board, new HistoryProvider("127.0.0.1").GetBoard(serverInfo));
        }
    }
}
