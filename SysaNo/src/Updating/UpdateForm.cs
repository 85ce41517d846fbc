/*
 * Shows an RTF changelog and offers to launch the update. Closing the form by any path records the
 * current time as the last update time and saves the config.
 */
using System;
using System.Windows.Forms;

namespace SysaNo.Updating
{
    public partial class UpdateForm : Form
    {
        public UpdateForm(string _changelog)
        {
            InitializeComponent();
            this.changelogRichTextBox.SelectionHangingIndent = 58;
            this.changelogRichTextBox.SelectionIndent = 0;
            // Existing \line breaks become \par first, and only then do plain newlines become
            // \line, so the two kinds of break don't merge.
            this.changelogRichTextBox.Rtf = _changelog.Replace("\\line","\\par").Replace(Environment.NewLine, "\\line ");
        }

        private void cancelUpdateButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void startUpdateButton_Click(object sender, EventArgs e)
        {
            UpdateManager.LaunchUpdate();
        }

        private void UpdateForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            Config.instance.autoupdateSettings.lastUpdateTime = DateTime.Now;
            Config.instance.save();
        }
    }
}
