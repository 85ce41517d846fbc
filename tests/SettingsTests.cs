/*
 * Drives the settings and automatics dialogs through Terminal.Answer, which the fixture's Idle
 * handler calls once for each newly visible window it does not handle itself. Work that must
 * happen inside a dialog is posted with BeginInvoke, so it runs once the dialog's own message loop
 * is going. Results are read back from config.xml or Config.load, and each test restores Answer
 * and the settings it changed in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SysaNo;
using Xunit;

namespace SuiteTests
{
    // The settings dialog (Вид → Настройки) and an order book's automatics dialog in the running
    // terminal, answered as a user answers them; what they keep is read back from config.xml.
    [Collection("Terminal")]
    public class SettingsTests
    {
        readonly Terminal terminal;

        public SettingsTests(Terminal terminal)
        {
            this.terminal = terminal;
        }

        /// <summary>
        /// Raw text of the profile's config.xml, used to compare the file before and after a
        /// dialog.
        /// </summary>
        static string ConfigXml
        {
            get { return File.ReadAllText(Path.Combine(Program.UserFilesDir, "config.xml")); }
        }

        [Fact]
        public void SettingsDialog_OkKeepsANewHotkeyBindingTheHistoryServerAndACorrectedNumber()
        {
            // The original values are kept so that finally can write them back and save, leaving
            // config.xml as other tests expect it.
            string historyServer = Config.instance.dataSettings.historyServer;
            int orderLifeTime = Config.instance.tradingSettings.orderLifeTimeDays;
            terminal.Answer = f =>
            {
                if (f is KeyBindForm)
                {
                    ((KeyBindForm)f).keyCombo = new KeyCombo(Keys.F11, Keys.Control | Keys.Shift);
                    f.DialogResult = DialogResult.OK;
                }
                else if (f is SettingsForm)
                    f.BeginInvoke((Action)(() =>
                    {
                        // A double click on the command's press combination opens the key dialog.
                        var keys = (DataGridView)f.Controls.Find("dataGridKeys", true)[0];
                        // The row bound to the buyAtMarket command, found through its bound
                        // KbCommand.
                        int row = keys.Rows.Cast<DataGridViewRow>().First(r => ((KbCommand)r.DataBoundItem).id == "buyAtMarket").Index;
                        // OnCellDoubleClick is protected, so the double click on the keyComboDown
                        // cell is raised through reflection; the KeyBindForm branch above answers
                        // the key dialog it opens.
                        typeof(DataGridView).GetMethod("OnCellDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)
                            .Invoke(keys, new object[] { new DataGridViewCellEventArgs(keys.Columns["keyComboDown"].Index, row) });
                        f.Controls.Find("textBoxHistoryServerAddress", true)[0].Text = "127.0.0.1:4999";
                        var lifeTime = (NumericUpDown)f.Controls.Find("numOrderLifeTime", true)[0];
                        Terminal.type(lifeTime, "5000", true);  // shown as 999, the maximum
                        // 3 is typed without leaving the field, and the test expects 3 saved, so
                        // OK takes the typed edit.
                        Terminal.type(lifeTime, "3");
                        Terminal.click(f, "btnOK");
                    }));
            };
            try
            {
                // The saved config is read right after, so the test relies on this click returning
                // only once the dialog has been answered and closed.
                terminal.OnUi(() => Terminal.click(terminal.MainForm, "menuItemSettings"));

                Config saved = Config.load();
                Assert.Equal("127.0.0.1:4999", saved.dataSettings.historyServer);
                KeyCombo buy = saved.kbCommands.Single(c => c.id == "buyAtMarket").keyComboDown;
                Assert.Equal(new[] { Keys.F11, Keys.Control | Keys.Shift }, new[] { buy.key, buy.modifiers });
                Assert.Equal(3, saved.tradingSettings.orderLifeTimeDays);
            }
            finally
            {
                terminal.Answer = null;
                Config.instance.dataSettings.historyServer = historyServer;
                Config.instance.tradingSettings.orderLifeTimeDays = orderLifeTime;
                Config.instance.save();
            }
        }

        [Fact]
        public void AutomaticsDialog_RefusesAZeroTakeProfitStayingOpen_KeepsTheCorrectedOne()
        {
            // RIH6: no test holds it, so its take profit places no order.
            OrderbookForm book = terminal.OpenOrderbook("RIH6");
            // Saved first, so that the before text is the file an unchanged dialog would leave.
            Config.instance.save();
            string before = ConfigXml;
            var refusals = new List<bool>();  // each: the dialog stayed open and config.xml unchanged
            Form automatics = null;
            NumericUpDown profit = null;
            terminal.Answer = f =>
            {
                if (f is AutomaticsForm)
                {
                    automatics = f;
                    ((CheckBox)f.Controls.Find("checkBoxTakeProfit", true)[0]).Checked = true;
                    ((RadioButton)f.Controls.Find("radioProfitPercent", true)[0]).Checked = true;
                    profit = (NumericUpDown)f.Controls.Find("numProfitPercent", true)[0];
                    // Zero is typed and validated, so OK meets a zero take profit. The press is
                    // posted so that it runs inside the dialog's loop.
                    Terminal.type(profit, "0", true);
                    f.BeginInvoke((Action)(() => Terminal.click(f, "btnOK")));
                }
                else if (f.Text == "Некорректные настройки автоматики")
                {
                    // The refusal box is closed, and the check runs on the automatics dialog.
                    // After the first refusal 2 is typed and OK pressed again; a second refusal
                    // cancels, so the dialog cannot loop forever.
                    f.Close();
                    automatics.BeginInvoke((Action)(() =>
                    {
                        refusals.Add(automatics.Visible && ConfigXml == before);
                        if (refusals.Count == 1)
                            Terminal.type(profit, "2");
                        Terminal.click(automatics, refusals.Count == 1 ? "btnOK" : "btnCancel");
                    }));
                }
            };
            try
            {
                terminal.OnUi(() => Terminal.click(book, "btnAutomatics"));
                // Exactly one refusal: the zero was refused and the 2 accepted.
                Assert.Equal(new[] { true }, refusals);
                // The kept value is read under board "SPBFUT" and code "RIH6".
                AutomaticsModeParams takeProfit = Config.load().getAutomaticsParams("SPBFUT", "RIH6", false).takeProfit;
                Assert.Equal(new object[] { true, 2.0 }, new object[] { takeProfit.enabled, takeProfit.percent });
            }
            finally
            {
                terminal.Answer = null;
                terminal.OnUi(() => book.Close());
            }
        }
    }
}
