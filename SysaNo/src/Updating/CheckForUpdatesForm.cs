/*
 * Shows progress of an update check. Load subscribes to two static UpdateManager events, which
 * move the bar to 50 and then 100. Shown sets formLoaded, so another thread can wait until the
 * form is on screen before it starts checking.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace SysaNo.Updating
{
    public partial class CheckForUpdatesForm : Form
    {
        /// <summary>
        /// Starts unset and is set only in the Shown handler, so a thread waiting on it resumes
        /// only after the form has been displayed.
        /// </summary>
        public ManualResetEvent formLoaded = new ManualResetEvent(false);

        public CheckForUpdatesForm()
        {
            InitializeComponent();
        }

        private void CheckForUpdatesForm_Load(object sender, EventArgs e)
        {
            UpdateManager.GetLastVersion += UpdateManager_GetLastVersion;
            UpdateManager.GetChangelog += UpdateManager_GetChangelog;
        }

        // A check that found nothing never raises the events, so a closed form detaches here.
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            UpdateManager.GetLastVersion -= UpdateManager_GetLastVersion;
            UpdateManager.GetChangelog -= UpdateManager_GetChangelog;
            base.OnFormClosed(e);
        }

        

        private void UpdateManager_GetChangelog()
        {
            UpdateManager.GetChangelog -= UpdateManager_GetChangelog;
            // The event may be raised off the UI thread, so the bar is set through Invoke. Each
            // handler detaches itself first, so one subscription runs at most once.
            if (InvokeRequired) Invoke(new Action(() => { checkForUpdatesProgressBar.Value = 100; }));
            else checkForUpdatesProgressBar.Value = 100;
        }

        private void UpdateManager_GetLastVersion()
        {
            UpdateManager.GetLastVersion -= UpdateManager_GetLastVersion;
            if (InvokeRequired) Invoke(new Action(() => checkForUpdatesProgressBar.Value = 50));
            else checkForUpdatesProgressBar.Value = 50;
        }

        private void CheckForUpdatesForm_Shown(object sender, EventArgs e)
        {
            PerformLayout();
            formLoaded.Set();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal form closes it and makes ShowDialog return Cancel.
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }
    }
}
