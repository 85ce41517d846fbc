using System.Diagnostics;
using System.Windows.Forms;

namespace SysaNo
{
    /// <summary>
    /// "О программе": the program name, its version and the broker's site.
    /// </summary>
    partial class AboutForm : Form
    {
        public AboutForm()
        {
            InitializeComponent();
            labelVersion.Text = "Версия " + Application.ProductVersion;
            linkLabelSite.Text = Config.instance.indexURL;
        }

        private void linkLabelSite_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try {
                // As with the help link, a failure to open the browser is ignored.
                Process.Start(Config.instance.indexURL);
            } catch { }
        }
    }
}
