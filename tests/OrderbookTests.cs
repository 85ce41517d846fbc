/*
 * Drives the terminal's order book window the way mouse and keyboard would. Window opens a
 * continuous book for one security through the fixture and waits for its best ask. It then finds
 * rows by price and presses cells by scrolling the row up and calling the control's protected
 * OnMouseDown through reflection. Everything that touches controls runs on the terminal's UI
 * thread through OnUi, and the tests poll with Until for the connection's order and position
 * tables to change. Orders are read by security code only, so the SBER tests see each other's
 * earlier orders and pick theirs by price; the first test builds the two book models alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SysaNo;
using SysaNo.Errors;
using Xunit;

namespace SuiteTests
{
    // The order book window (OrderbookForm) of the running terminal, opened from its main window;
    // each test trades its own security of the shared market.
    [Collection("Terminal")]
    public class OrderbookTests
    {
        readonly Terminal terminal;

        public OrderbookTests(Terminal terminal)
        {
            this.terminal = terminal;
        }

        /// <summary>
        /// Owns one open order book form for the length of a using block; Dispose closes it on the
        /// UI thread.
        /// </summary>
        sealed class Window : IDisposable
        {
            readonly Terminal terminal;
            public readonly OrderbookForm Form;
            public readonly Connection Conn;
            public readonly OrderbookControl Book;
            readonly string code;

            public Window(Terminal terminal, string code, double bestAsk)
            {
                this.terminal = terminal;
                this.code = code;
                Form = terminal.OpenOrderbook(code);
                Conn = terminal.MainForm.Connection;
                Book = terminal.OnUi(() => (OrderbookControl)Form.Controls.Find("orderbookControl", true)[0]);
                // Waiting until the best ask matches within 1e-6 (polled every 50 ms for up to 10
                // s) means the market's quotes have reached the book before any row is looked up
                // by price.
                Terminal.Until(() => terminal.OnUi(() => Math.Abs(Book.source.bestAskValue - bestAsk) < 1e-6));
            }

            public OrderbookRow Row(double price)
            {
                return terminal.OnUi(() =>
                {
                    var row = new OrderbookRow();
                    Book.source.fillRow(rowOf(price), ref row);
                    return row;
                });
            }

            /// <summary>
            /// Scans the rows top to bottom and returns the first index whose price lies within
            /// 0.001, since prices are doubles, or -1 when none does. It reads the control's data,
            /// so it is called only from code already on the UI thread.
            /// </summary>
            int rowOf(double price)
            {
                var row = new OrderbookRow();
                for (int i = 0; i < Book.source.numRows; i++)
                {
                    Book.source.fillRow(i, ref row);
                    if (Math.Abs(row.Price - price) < 0.001)
                        return i;
                }
                return -1;
            }

            // The price's row scrolled to the top, then a mouse press in the middle of its cell.
            public void Click(double price, OrderbookColumnType column, MouseButtons button)
            {
                terminal.OnUi(() => Press(price, column, button));
            }

            // The same on the UI thread, so that several presses follow each other at once.
            public void Press(double price, OrderbookColumnType column, MouseButtons button)
            {
                // Scrolling by row index × itemHeight brings the row to the top. The press then
                // goes to y = h + h/2 and to the column's middle x: with h = 16 and a column from
                // 40 to 100, that is the point (70, 24).
                int h = (int)typeof(OrderbookControl).GetField("itemHeight", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Book);
                ((VScrollBarDOM)Form.Controls.Find("scrollBar", true)[0]).Value = rowOf(price) * h;
                OrderbookColumn col = Book.layout[column];
                // OnMouseDown is protected on Control, so it is invoked through reflection with
                // one click and no wheel delta.
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Book, new object[] {
                    new MouseEventArgs(button, 1, (col.x0 + col.x1) / 2, h + h / 2, 0) });
            }

            public NumericUpDown Field(string name)
            {
                return (NumericUpDown)typeof(OrderbookForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
            }

            // Text typed into a number field of the window (quantity, price), as into its edit box.
            public void Type(string field, string text)
            {
                terminal.OnUi(() => Terminal.type(Field(field), text));
            }

            public int Position { get { return Conn.HoldingList.getHolding("TQBR", code).curQuantity; } }

            /// <summary>
            /// Stop orders and ordinary ones come from separate connection tables. Either list is
            /// filtered by code only, so it also holds earlier tests' orders on the same security.
            /// </summary>
            public List<OrderRecord> Orders(bool stop)
            {
                return (stop ? Conn.StopOrdersTable : Conn.OrdersTable).getAllOrders().Where(o => o.SecCode == code).ToList();
            }

            public void Dispose()
            {
                terminal.OnUi(() => Form.Close());
            }
        }

        [Fact]
        public void ClassicAndContinuousModels_FillRowsFromBookFrameAndOwnOrders()
        {
            // One own buy order for 3 at 99.7, below the best bid, added after the quote frame is
            // complete.
            var order = new OrderRecord { OrderNo = 1, Status = "O", BuySell = "B", SecBoard = "B", SecCode = "C", Price = 99.7, Quantity = 3, Balance = 3, ExtRef = "" };
            var types = new Dictionary<IOrderbook, string>();
            foreach (IOrderbook book in new IOrderbook[] { new ClassicOrderbook(), new ContinuousOrderbook() })
            {
                // The expected continuous rows run from 100.5 down to 99.5 in steps of 0.1, the
                // values given here.
                book.setSecurityInfo(0.1, 99.5, 100.5);
                book.clearData();
                book.addRow(1, OrderbookRowType.Bid, 99.8, 20);
                book.addRow(2, OrderbookRowType.Bid, 99.9, 10);
                book.addRow(3, OrderbookRowType.Ask, 100.1, 5);
                book.addRow(4, OrderbookRowType.Ask, 100.3, 7);
                book.endFrame();
                bool recalc;
                // This first update for the order is expected to return true.
                Assert.True(book.addOrUpdateOrderRow(order, true, false, out recalc));

                var row = new OrderbookRow();
                string s = "";
                for (int i = 0; i < book.numRows; i++)
                {
                    book.fillRow(i, ref row);
                    // Each row becomes its type's first letter, its price with one decimal in
                    // invariant culture, its volume and its own orders count. For example,
                    // "B99.7x0/3" is the own order's row, which has no quoted volume.
                    s += string.Format(" {0}{1}x{2}/{3}", row.RowType.ToString()[0], row.Price.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture), row.Volume, row.OrdersCount);
                }
                // Recorded before orders 2 and 3 below, so the expected strings show the book with
                // order 1 only.
                types[book] = s.Trim();
                Assert.Equal(new[] { 99.9, 100.1 }, new[] { Math.Round(book.bestBidValue, 2), Math.Round(book.bestAskValue, 2) });

                // An own order inside the spread gets a row at the first ask; the next order
                // update removes that row and adds it again, and the best bid stays.
                book.addOrUpdateOrderRow(new OrderRecord { OrderNo = 2, Status = "O", BuySell = "S", SecBoard = "B", SecCode = "C", Price = 100.0, Quantity = 1, Balance = 1, ExtRef = "" }, true, false, out recalc);
                book.addOrUpdateOrderRow(new OrderRecord { OrderNo = 3, Status = "O", BuySell = "B", SecBoard = "B", SecCode = "C", Price = 99.6, Quantity = 1, Balance = 1, ExtRef = "" }, true, false, out recalc);
                Assert.Equal(99.9, Math.Round(book.bestBidValue, 2));
            }
            // The classic book shows quoted prices plus the own order's; the continuous one every
            // price step, gaps taking the type of their side and Spread between the best quotes.
            Assert.Equal(new[] {
                "A100.3x7/0 A100.1x5/0 B99.9x10/0 B99.8x20/0 B99.7x0/3",
                "A100.5x0/0 A100.4x0/0 A100.3x7/0 A100.2x0/0 A100.1x5/0 S100.0x0/0 B99.9x10/0 B99.8x20/0 B99.7x0/3 B99.6x0/0 B99.5x0/0" },
                types.Values.ToArray());
        }

        [Fact]
        public void ClicksInOrderColumns_PlaceLimitAndStopOrders_RightClicksCancelThem()
        {
            using (var w = new Window(terminal, "SBER", 300.10))
            {
                // A left press in the Orders column, below the ask of 300.10, is expected to place
                // a buy limit for 1 at that price.
                w.Click(299.85, OrderbookColumnType.Orders, MouseButtons.Left);
                Terminal.Until(() => w.Row(299.85).OrdersCount == 1);
                OrderRecord limit = w.Orders(false).Single(o => o.Price == 299.85);
                Assert.Equal(new object[] { "B", "L", 299.85, 1 }, new object[] { limit.BuySell, limit.MktLimit, limit.Price, limit.Quantity });

                // In the stop column, below the market, the press is expected to give a sell stop
                // with that alert price and status "O".
                w.Click(299.50, OrderbookColumnType.StopOrders, MouseButtons.Left);
                Terminal.Until(() => w.Row(299.50).StopOrdersCount == 1);
                // Single expects the connection to hold exactly one SBER stop order at this point.
                OrderRecord stop = w.Orders(true).Single();
                Assert.Equal(new object[] { "S", 299.50, "O" }, new object[] { stop.BuySell, stop.AlertPrice, stop.Status });
                w.Click(299.80, OrderbookColumnType.Orders, MouseButtons.Left);
                Terminal.Until(() => w.Row(299.80).OrdersCount == 1);

                // The second cancel comes while the first is still being sent.
                terminal.OnUi(() =>
                {
                    // Both right presses run in one UI callback, so the second press is handled
                    // without the UI thread returning to its message loop in between.
                    w.Press(299.85, OrderbookColumnType.Orders, MouseButtons.Right);
                    w.Press(299.80, OrderbookColumnType.Orders, MouseButtons.Right);
                });
                w.Click(299.50, OrderbookColumnType.StopOrders, MouseButtons.Right);
                Terminal.Until(() => w.Row(299.85).OrdersCount == 0 && w.Row(299.80).OrdersCount == 0 && w.Row(299.50).StopOrdersCount == 0);
                Assert.Equal("W", w.Orders(false).Single(o => o.Price == 299.85).Status);
                Assert.Equal("W", w.Orders(false).Single(o => o.Price == 299.80).Status);
                Assert.Equal("W", w.Orders(true).Single().Status);
            }
        }

        // A click in the price column takes the price into «Цена»; with Shift held on the display
        // it trades the opposite side at that price (OrderbookControl reads Shift through Utils.isKeyDown).
        [Fact]
        public void PriceClickFillsTheLimitPrice_WithShiftItTradesTheOppositeSide()
        {
            using (var w = new Window(terminal, "SBER", 300.10))
            {
                w.Click(299.90, OrderbookColumnType.Price, MouseButtons.Left);
                Assert.Equal(299.90m, terminal.OnUi(() => w.Field("numLimitPrice").Value));

                // Position and the count of SBER orders are taken first, so only this test's
                // trades are compared.
                int position = w.Position, before = w.Orders(false).Count;
                Win32HostTests.xdotool("keydown shift");
                try
                {
                    // With Shift held, a click at the bid 299.90 sells 1 and the click at the ask
                    // 300.10 buys it back; each step is confirmed by the position moving by one.
                    w.Click(299.90, OrderbookColumnType.Price, MouseButtons.Left);
                    Terminal.Until(() => w.Position == position - 1);
                    w.Click(300.10, OrderbookColumnType.Price, MouseButtons.Left);
                    Terminal.Until(() => w.Position == position);
                }
                finally
                {
                    // Released in finally so that a failure here does not leave Shift down for the
                    // tests that follow.
                    Win32HostTests.xdotool("keyup shift");
                }
                // Skip(before) keeps just the two new orders, in the order the table lists them.
                Assert.Equal(new[] { "S299.9", "B300.1" }, w.Orders(false).Skip(before).Select(o => o.BuySell + o.Price.ToString(System.Globalization.CultureInfo.InvariantCulture)));
            }
        }

        [Fact]
        public void MarketBuyFills_HotkeyFlipsOnActiveBook_ClosePositionFlattens()
        {
            // The main window's positions grid is repainted on its own thread only (under Mono a repaint
            // from the connection's thread breaks a paint under way).
            int offThread = 0;
            // An Invalidated event raised where InvokeRequired is true came from a thread other
            // than the grid's; the count must show that this never happens during the test.
            InvalidateEventHandler count = (s, e) => { if (((Control)s).InvokeRequired) offThread++; };
            var positions = terminal.OnUi(() => terminal.MainForm.Controls.Find("dataGridPositions", true)[0]);
            positions.Invalidated += count;
            using (var w = new Window(terminal, "GAZP", 150.05))
            {
                // The market buy fills at the ask, so the position becomes 1 at an average of
                // 150.05.
                terminal.OnUi(() => Terminal.click(w.Form, "btnBuyAtMarket"));
                Terminal.Until(() => w.Position == 1 && Math.Abs(w.Book.avgPosPrice - 150.05) < 1e-6);

                // The hotkey commands act on Program.ActiveOrderbook, which MainForm sets on activation
                // (raised here: Xvfb has no window manager to activate windows).
                terminal.OnUi(() => typeof(Form).GetMethod("OnActivated", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(w.Form, new object[] { EventArgs.Empty }));
                Assert.Same(w.Form, Program.ActiveOrderbook);
                Assert.True(terminal.OnUi(() => KbHookHandler.kbCommands.Single(c => c.id == "reversePosition").action()));
                // After the reversal the book shows the short of 1 with an average price of
                // -149.95, hence the sum close to zero.
                Terminal.Until(() => w.Position == -1 && Math.Abs(w.Book.avgPosPrice + 149.95) < 1e-6);

                // The close button is pressed only after the reversal's closing orders have all
                // executed, so it acts on the settled short.
                Terminal.Until(() => w.Conn.ClosingOrders.AreAllOrdersExecuted());
                terminal.OnUi(() => Terminal.click(w.Form, "btnClosePositions"));
                Terminal.Until(() => w.Position == 0);
                // Reversing from +1 to -1 takes a sell of 2; the close then buys 1 back.
                Assert.Equal(new[] { "B1", "S2", "B1" }, w.Orders(false).Select(o => o.BuySell + o.Quantity));
            }
            positions.Invalidated -= count;
            Assert.Equal(0, offThread);
        }

        [Fact]
        public void TypedQuantityAndPrice_AreTheOnesSent()
        {
            using (var w = new Window(terminal, "SBER", 300.10))
            {
                // Text goes into the fields' edit boxes without leaving them, and the buy limit
                // still sends 3 at 299.
                w.Type("numQuantity", "3");
                w.Type("numLimitPrice", "299");
                terminal.OnUi(() => Terminal.click(w.Form, "btnBuyLim"));
                Terminal.Until(() => w.Orders(false).Any(o => o.Price == 299.00));
                Assert.Equal(3, w.Orders(false).Single(o => o.Price == 299.00).Quantity);
                terminal.OnUi(() => w.Field("numQuantity").Value = 1);  // the quantity the other tests' SBER windows take
                // Drop orders cancels the window's orders; the test waits until this one shows
                // status "W".
                terminal.OnUi(() => Terminal.click(w.Form, "btnDropOrders"));
                Terminal.Until(() => w.Orders(false).Single(o => o.Price == 299.00).Status == "W");
            }
        }

        // SBER trades within 270.00..330.00 (PRICEMIN..PRICEMAX of securities.csv).
        [Fact]
        public void OrderOutsideThePriceLimits_IsRefused_ItsMessageShowsInTheErrorLog()
        {
            using (var w = new Window(terminal, "SBER", 300.10))
            {
                w.Type("numLimitPrice", "400");
                // The error count before the attempt is also the index at which the new error's
                // row shows in the log's list.
                int errors = terminal.OnUi(() => ErrorManager.Errors.Count);
                terminal.OnUi(() => Terminal.click(w.Form, "btnSellLim"));
                Terminal.Until(() => terminal.OnUi(() => ErrorManager.Errors.Count > errors));
                Assert.Equal("Не удалось выставить заявку: Цена вне допустимого диапазона", terminal.OnUi(() =>
                    ((ListView)ErrorLogForm.Instance.Controls.Find("listViewErrors", true)[0]).Items[errors].SubItems[1].Text));
                Assert.DoesNotContain(w.Orders(false), o => o.Price == 400.00);
                // The error log form is closed so that it does not stay open for later tests.
                terminal.OnUi(() => ErrorLogForm.Instance.Close());
            }
        }
    }
}
