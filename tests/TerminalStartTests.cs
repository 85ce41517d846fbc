/*
 * Checks the terminal fixture shared by the Terminal collection after startup. Declining the
 * agreement showed only the agreement form. Accepting it then went through the update check, the
 * connect dialog and the main form, saved the acceptance to config, and left a connected account
 * with securities and boards loaded.
 */
using System.Linq;
using Atentis.Connection;
using SysaNo;
using Xunit;

namespace SuiteTests
{
    [Collection("Terminal")]
    public class TerminalStartTests
    {
        readonly Terminal terminal;

        public TerminalStartTests(Terminal terminal)
        {
            this.terminal = terminal;
        }

        [Fact]
        public void StartsBehindTheAgreementAndConnectsFromTheConnectDialog()
        {
            Assert.Equal(new[] { "EulaForm" }, terminal.FormsSeenWhenDeclined);
            Assert.False(terminal.AcceptedAfterDecline);
            Assert.Equal(new[] { "EulaForm", "CheckForUpdatesForm", "ConnectForm", "MainForm", "Не выбраны инструменты" }, terminal.FormsSeen.Take(5));
            Assert.Contains("SecuritiesSelectForm", terminal.FormsSeen);
            Assert.True(Config.load().licenseAgreementAccepted);
            Connection own = terminal.MainForm.Connection;
            // The slot state is read through OnUi, on the terminal's UI thread, rather than from
            // the test thread.
            Assert.Equal(SlotState.Connected, terminal.OnUi(() => own.Slot.State));
            Assert.Equal("L01-00000F01", own.AccountId);
            Assert.Equal(0.01, own.Securities.getSecInfo("TQBR", "SBER").priceStep);
            Assert.Contains(own.Boards, b => b.boardId == "TQBR" && b.boardName == "Т+: Акции");
        }
    }
}
