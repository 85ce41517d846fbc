using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SysaNo;
using Xunit;

namespace SuiteTests
{
    // The main window of the running terminal.
    [Collection("Terminal")]
    public class MainFormTests
    {
        readonly Terminal terminal;

        public MainFormTests(Terminal terminal)
        {
            this.terminal = terminal;
        }

        // Picks the shortcut menu a list shows from the window messages the menu gets.
        sealed class MenuCatcher : IMessageFilter
        {
            public ContextMenuStrip Menu;

            public bool PreFilterMessage(ref Message m)
            {
                Menu = Menu ?? Control.FromHandle(m.HWnd) as ContextMenuStrip;
                return false;
            }
        }

        // Twelve SBER bids far below the book, nine of them cancelled; the order list, which each
        // update scrolls to its last row, is filtered to the active ones from its shortcut menu.
        [Fact]
        public void OrderListFilteredByStatus_ShowsItsRowsFromTheTop()
        {
            Connection conn = terminal.MainForm.Connection;
            ListView list = terminal.OnUi(() => (ListView)terminal.MainForm.Controls.Find("listViewOrders", true)[0]);
            List<long> nos = terminal.OnUi(() => Enumerable.Range(280, 12).Select(price =>
            {
                long no;
                string err;
                Assert.True(conn.addOrder("TQBR", "SBER", "B", "L", price, 1, null, out no, out err), err);
                return no;
            }).ToList());
            conn.OrderDel.Add(nos.Take(9).ToList());
            Terminal.Until(() => conn.OrdersTable.getAllOrders().ToList().Count(o => nos.Contains(o.OrderNo) && o.Status == (nos.IndexOf(o.OrderNo) < 9 ? "W" : "O")) == 12);
            var catcher = new MenuCatcher();
            terminal.OnUi(() =>
            {
                Application.AddMessageFilter(catcher);
                typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] {
                    new MouseEventArgs(MouseButtons.Right, 1, 10, 10, 0) });
            });
            Terminal.Until(() => catcher.Menu != null);
            terminal.OnUi(() =>
            {
                Application.RemoveMessageFilter(catcher);
                ((ToolStripMenuItem)catcher.Menu.Items[catcher.Menu.Items.Count - 1]).DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Активные").PerformClick();
                catcher.Menu.Close();
            });
            Assert.Equal(0, terminal.OnUi(() => list.TopItem.Index));
            conn.OrderDel.Add(nos.Skip(9).ToList());
            terminal.OnUi(() => conn.OrdersTable.StateFilter = null);
        }
    }
}
