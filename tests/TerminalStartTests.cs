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
            Assert.Equal(SlotState.Connected, terminal.OnUi(() => terminal.MainForm.Connection.Slot.State));
        }
    }
}
