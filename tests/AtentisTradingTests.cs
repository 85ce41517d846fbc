using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Atentis.Connection;
using SysaNo;
using TradingCoreLib;
using Xunit;

namespace SuiteTests
{
    // The terminal's Connection on the trading-server stand-in (stubs/Atentis.Connection): login and
    // synchronisation, orders, fills between two accounts of one market, cancels and stop orders.
    // The test thread is the UI thread (Program.SyncCtx) and pumps its messages while waiting.
    public class AtentisTradingTests
    {
        static void waitFor(Func<bool> condition)
        {
            DateTime until = DateTime.Now.AddSeconds(15);
            while (!condition())
            {
                Assert.True(DateTime.Now < until, "timed out");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        static void setUp(bool transactional)
        {
            Config.instance = new Config();
            Config.instance.tradingSettings.useTransactionalConnection = transactional;
            ChartConfig.instance = new ChartConfig();
            var ctx = new WindowsFormsSynchronizationContext();
            SynchronizationContext.SetSynchronizationContext(ctx);
            typeof(Program).GetField("syncCtx", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, ctx);
        }

        static Connection connect(int port, string login, string password)
        {
            var c = new Connection(null, "127.0.0.1", port, login, password, "");
            c.connect();
            return c;
        }

        static OrderRecord order(Connection c, long no, bool stop = false)
        {
            return (stop ? c.StopOrdersTable : c.OrdersTable).getAllOrders().ToList().FirstOrDefault(o => o.OrderNo == no);
        }

        static int position(Connection c) { return c.HoldingList.getHolding("TQBR", "SBER").curQuantity; }

        [Fact]
        public void Connect_SynchronisesSecuritiesAndAccount_WrongPasswordIsDenied()
        {
            setUp(false);
            Connection c = connect(17811, "trader1", "pass1");
            waitFor(() => c.Synchronized);
            Assert.Equal("L01-00000F01", c.AccountId);
            Assert.Equal(300.0, c.Securities.getSecInfo("TQBR", "SBER").lastPrice);
            Assert.Contains(c.Boards, b => b.boardId == "TQBR" && b.boardName == "Т+: Акции");

            var states = new List<string>();
            var denied = new Connection(null, "127.0.0.1", 17811, "trader1", "wrong", "");
            denied.Slot.evhSlotStateChanged += (s, e) => { lock (states) states.Add((e.State + " " + e.Message).Trim()); };
            denied.connect();
            waitFor(() => { lock (states) return states.Count == 3; });
            Assert.Equal(new[] { "Connecting", "AccessDenied Неверный логин или пароль", "Disconnected" }, states);
            Assert.False(denied.Synchronized);
            c.Slot.Dispose();
        }

        [Fact]
        public void LimitOrderRestsInBook_SecondAccountFillsPart_RemainderIsCancelled()
        {
            setUp(true);
            Connection buyer = connect(17812, "trader1", "pass1"), seller = connect(17812, "trader2", "pass2");
            waitFor(() => buyer.Synchronized && seller.Synchronized
                && buyer.TransSlot.State == SlotState.Connected && seller.TransSlot.State == SlotState.Connected);
            TableDataEventHandler none = (s, e) => { };
            buyer.openOrderbook("TQBR", "SBER", none, none, none, false);
            string err;
            long no;
            Assert.True(buyer.addOrder("TQBR", "SBER", "B", "L", 300.00, 10, null, out no, out err), err);
            waitFor(() => order(buyer, no)?.Status == "O" && buyer.OrderbookSnapshots.getSnapshot("TQBR", "SBER").getBestPrice(true) == 300.00);

            Assert.True(seller.addOrder("TQBR", "SBER", "S", "L", 299.00, 7, null, out err), err);
            waitFor(() => order(buyer, no).Balance == 3 && position(buyer) == 7 && position(seller) == -7);
            TradesRecord trade = buyer.Trades.ListAll.ToList().Single();
            Assert.Equal(new object[] { no, "B", 300.00, 7 }, new object[] { trade.OrderNo, trade.Buysell, trade.Price, trade.Quantity });
            Assert.Equal("S", seller.Trades.ListAll.ToList().Single().Buysell);
            waitFor(() => seller.AllTrades.getList("TQBR", "SBER", true).TradeNumbers.Contains(trade.TradeNo));

            buyer.OrderDel.Add(no);
            waitFor(() => order(buyer, no).Status == "W");
            Assert.Equal(3, order(buyer, no).Balance);
            string msg = null;
            Assert.True(buyer.Slot.DeleteOrder(no, ref msg) < 0);
            Assert.Equal("Заявка уже исполнена/снята", msg);
            buyer.Slot.Dispose();
            seller.Slot.Dispose();
        }

        [Fact]
        public void SellStopTriggersOnLastPrice_ItsOrderFills_LinkedOrderIsCancelled()
        {
            setUp(false);
            Connection owner = connect(17813, "trader1", "pass1"), other = connect(17813, "trader2", "pass2");
            waitFor(() => owner.Synchronized && other.Synchronized);
            string err;
            long linked;
            Assert.True(owner.addStopOrder("TQBR", "SBER", "S", "L", 299.50, 299.80, 5, "7", out err), err);
            Assert.True(owner.addOrder("TQBR", "SBER", "B", "L", 290.00, 1, "7", out linked, out err), err);
            waitFor(() => owner.StopOrdersTable.getAllOrders().Count == 1 && order(owner, linked)?.Status == "O");

            Assert.True(other.addOrder("TQBR", "SBER", "S", "M", 0, 30, null, out err), err);  // 299.90 x10, 299.80 x20
            waitFor(() => position(owner) == -5 && order(owner, linked).Status == "W");
            Assert.Equal("M", owner.StopOrdersTable.getAllOrders().Single().Status);
            OrderRecord child = owner.OrdersTable.getAllOrders().ToList().Single(o => o.OrderNo != linked);
            Assert.Equal(new object[] { "S", "M", 299.50, "" }, new object[] { child.BuySell, child.Status, child.Price, child.ExtRef });
            Assert.Equal(299.70, owner.Trades.ListAll.ToList().Single().Price);
            owner.Slot.Dispose();
            other.Slot.Dispose();
        }
    }
}
