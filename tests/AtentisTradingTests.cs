using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Atentis.Connection;
using SysaNo;
using SysaNo.Errors;
using TradingCoreLib;
using Xunit;

namespace SuiteTests
{
    // The terminal's Connection on the trading-server stand-in: the running terminal's own (trader1,
    // transactional as by default) and, where a second account is needed, a Connection of trader2.
    // Each test trades its own security of the shared market.
    [Collection("Terminal")]
    public class AtentisTradingTests
    {
        readonly Terminal terminal;
        readonly Connection own;

        public AtentisTradingTests(Terminal terminal)
        {
            this.terminal = terminal;
            own = terminal.MainForm.Connection;
        }

        /// <summary>
        /// Creates and connects a Connection for another account on the UI thread; callers still
        /// wait for Synchronized before relying on its tables.
        /// </summary>
        Connection connect(string login, string password)
        {
            return terminal.OnUi(() =>
            {
                var c = new Connection(null, "127.0.0.1", 7800, login, password, "");
                c.connect();
                return c;
            });
        }

        // Sends an order from the UI thread, as the terminal's windows do; returns its number.
        long send(Connection c, string code, string side, string type, double price, int qty, string extRef = null)
        {
            return terminal.OnUi(() =>
            {
                long no;
                string err;
                // A rejected order fails the test at once with the server's error text as the
                // message, instead of surfacing later as a timeout in Until.
                Assert.True(c.addOrder("TQBR", code, side, type, price, qty, extRef, out no, out err), err);
                return no;
            });
        }

        static OrderRecord order(Connection c, long no)
        {
            // Null until the order's number reaches the table; ToList materialises the orders
            // before the search.
            return c.OrdersTable.getAllOrders().ToList().FirstOrDefault(o => o.OrderNo == no);
        }

        static int position(Connection c, string code) { return c.HoldingList.getHolding("TQBR", code).curQuantity; }

        [Fact]
        public void WrongPasswordInANewWindowsConnectDialogIsLoggedAsAccessDenied()
        {
            // Answer is called for the forms the terminal opens: the new window's connect dialog
            // gets a wrong password, and a form titled «Выход» is answered Yes.
            terminal.Answer = f =>
            {
                if (f is ConnectForm)
                    Terminal.connect(f, "wrong");
                else if (f.Text == "Выход")
                    f.DialogResult = DialogResult.Yes;  // «Закрыть окно»
            };
            try
            {
                terminal.OnUi(() => Terminal.click(terminal.MainForm, "menuItemNewWindow"));
                // The window just opened is the last MainForm of the application context, while
                // the original stays first.
                MainForm denied = terminal.OnUi(() => Program.AppContext.MainForms.Last());
                // The denial reaches ErrorManager asynchronously, so the test polls for its exact
                // message.
                Terminal.Until(() => terminal.OnUi(() => ErrorManager.Errors.Any(e => e.Message == "Доступ запрещен: 'Неверный логин или пароль'")));
                Assert.False(denied.Connection.Synchronized);
                terminal.OnUi(() => denied.Close());
                // After the denied window closes, only the original window is left in MainForms.
                Assert.Equal(new[] { terminal.MainForm }, terminal.OnUi(() => Program.AppContext.MainForms.ToArray()));
            }
            finally
            {
                // Reset so that forms opened by later tests are not answered by this handler.
                terminal.Answer = null;
            }
        }

        [Fact]
        public void LimitOrderRestsInBook_SecondAccountFillsPart_RemainderIsCancelled()
        {
            Connection seller = connect("trader2", "pass2");
            // Waits for the seller's tables and for both transactional slots before any order goes
            // out.
            Terminal.Until(() => seller.Synchronized && seller.TransSlot.State == SlotState.Connected && own.TransSlot.State == SlotState.Connected);
            TableDataEventHandler none = (s, e) => { };
            // Opening the book with no-op handlers makes the SBER orderbook snapshot available,
            // and the next wait reads its best bid.
            terminal.OnUi(() => own.openOrderbook("TQBR", "SBER", none, none, none, false));
            long no = send(own, "SBER", "B", "L", 300.00, 10);
            // The bid is resting once its status is O and its 300.00 is the best buy price in the
            // book.
            Terminal.Until(() => order(own, no)?.Status == "O" && own.OrderbookSnapshots.getSnapshot("TQBR", "SBER").getBestPrice(true) == 300.00);

            // A sell of 7 at 299.00 crosses the resting bid. The trade goes at the bid's 300.00,
            // leaving 10 − 7 = 3 on the buy order and positions of +7 and −7.
            send(seller, "SBER", "S", "L", 299.00, 7);
            Terminal.Until(() => order(own, no).Balance == 3 && position(own, "SBER") == 7 && position(seller, "SBER") == -7);
            TradesRecord trade = own.Trades.ListAll.ToList().Single(t => t.OrderNo == no);
            Assert.Equal(new object[] { "B", 300.00, 7 }, new object[] { trade.Buysell, trade.Price, trade.Quantity });
            Assert.Equal("S", seller.Trades.ListAll.ToList().Single(t => t.SecCode == "SBER").Buysell);
            // The trade number also has to reach the seller's all-trades list for SBER.
            Terminal.Until(() => seller.AllTrades.getList("TQBR", "SBER", true).TradeNumbers.Contains(trade.TradeNo));

            // Cancelling through OrderDel turns the order to W, and its unfilled balance stays at
            // 3.
            own.OrderDel.Add(no);
            Terminal.Until(() => order(own, no).Status == "W");
            Assert.Equal(3, order(own, no).Balance);
            seller.Slot.Dispose();
        }

        [Fact]
        public void SellStopTriggersOnLastPrice_ItsOrderFills_LinkedOrderIsCancelled()
        {
            Connection other = connect("trader2", "pass2");
            Terminal.Until(() => other.Synchronized);
            // Counted first, so the wait below recognises the new stop order however many the
            // table already holds.
            int stops = own.StopOrdersTable.getAllOrders().Count;
            terminal.OnUi(() =>
            {
                string err;
                // Sell stop for 5 lots with extRef 7. The child order asserted below shows that
                // 6985.00 is the price of the order it places. The buy sent next with the same
                // extRef 7 is linked to it.
                Assert.True(own.addStopOrder("TQBR", "LKOH", "S", "L", 6985.00, 6995.00, 5, "7", out err), err);
            });
            long linked = send(own, "LKOH", "B", "L", 6900.00, 1, "7");
            Terminal.Until(() => own.StopOrdersTable.getAllOrders().Count == stops + 1 && order(own, linked)?.Status == "O");

            // trader2's market sell trades at 6995.00, the stop's other price, which sets the stop
            // off. Its child sells 5, taking the position to −5, and the linked buy is cancelled
            // (W).
            send(other, "LKOH", "S", "M", 0, 5);  // 6995.00 x5
            Terminal.Until(() => position(own, "LKOH") == -5 && order(own, linked).Status == "W");
            OrderRecord stop = own.StopOrdersTable.getAllOrders().ToList().Single(o => o.SecCode == "LKOH");
            // The stop and the child it placed both end with status M. The child is a limit sell
            // at 6985.00 and does not carry the extRef.
            Assert.Equal("M", stop.Status);
            OrderRecord child = own.OrdersTable.getAllOrders().ToList().Single(o => o.SecCode == "LKOH" && o.OrderNo != linked);
            Assert.Equal(new object[] { "S", "M", 6985.00, "" }, new object[] { child.BuySell, child.Status, child.Price, child.ExtRef });
            // The child fills at 6990.00, above its 6985.00 limit, so the trade price comes from
            // the book rather than from the order.
            Assert.Equal(6990.00, own.Trades.ListAll.ToList().Single(t => t.OrderNo == child.OrderNo).Price);
            other.Slot.Dispose();
        }

        // Take profit and stop loss 5 steps from the average price of a long SBER position, which
        // the terminal enters from trader3's offer at 300.00; trader3 then trades at 300.05 (the
        // take profit), whose market exit fills at the best bid of 299.90, below the stop loss.
        [Fact]
        public void TakeProfitFill_DoesNotSetOffTheStopLossOfTheSamePosition()
        {
            // trader3 trades through a bare Slot with no Connection tables. AddOrderEx returning 0
            // is taken as success, and each order is for one lot.
            var other = new Slot { Server = "127.0.0.1", Port = 7800, Login = "trader3", Password = "pass3" };
            string msg;
            long no;
            long[] numbers;
            other.OpenConnection(out msg);
            Action<string, string, double> trade = (side, type, price) => Assert.Equal(0,
                other.AddOrderEx(null, side, type, "", "", "", "", "TQBR", "SBER", "", price, 1, "", "", null, out no, out msg, out numbers));
            AutomaticsParams auto = Config.instance.getAutomaticsParams("TQBR", "SBER", true);
            // Both exits are set 5 price steps from the entry. With the entry at 300.00, the take
            // profit is 300.05 and the stop loss 299.95, so one step is 0.01.
            foreach (AutomaticsModeParams p in new[] { auto.stopLoss, auto.takeProfit })
            {
                p.priceMode = AutomaticsModeParams.PriceChangeMode.PriceStep;
                p.priceSteps = 5;
                p.enabled = true;
            }
            try
            {
                // Automatics pick up the changed settings only after onParamsChanged, which is
                // called on the UI thread.
                terminal.OnUi(() => own.Automatics.onParamsChanged(new[] { "TQBR", "SBER" }));
                int start = position(own, "SBER");
                trade("S", "L", 300.00);
                // The market buy takes trader3's offer at 300.00, so the terminal enters at that
                // price.
                long entry = send(own, "SBER", "B", "M", 0, 1);
                Terminal.Until(() => position(own, "SBER") == start + 1);
                // trader3 offers at 300.05 and then buys at market against it, so the last price
                // reaches the take profit. The terminal's market exit fills at the best bid of
                // 299.90, which is below the 299.95 stop loss.
                trade("S", "L", 300.05);
                trade("B", "M", 0);
                Terminal.Until(() => position(own, "SBER") == 0);
                // The second's pause gives a stop loss set off by that exit fill time to send an
                // order, which the next two asserts would catch.
                Thread.Sleep(1000);
                Assert.Equal(0, position(own, "SBER"));
                // Exactly one order follows the entry: the take profit's sell of the whole
                // position, start + 1 lots.
                Assert.Equal(new[] { "S" + (start + 1) }, own.OrdersTable.getAllOrders().ToList().Where(o => o.SecCode == "SBER" && o.OrderNo > entry).Select(o => o.BuySell + o.Quantity));
            }
            finally
            {
                // Disabled and re-applied even when the test fails, because Config.instance is
                // shared with later tests.
                auto.stopLoss.enabled = auto.takeProfit.enabled = false;
                terminal.OnUi(() => own.Automatics.onParamsChanged(new[] { "TQBR", "SBER" }));
                other.Dispose();
            }
        }
    }
}
