using System.Windows.Forms;

namespace SysaNo
{
    /// <summary>
    /// Log window of the "-log:window" switch. NLog's RichTextBox target finds it by the form name
    /// "LogForm" and writes coloured lines into "richTextBoxLog".
    /// </summary>
    partial class LogForm : Form
    {
        public LogForm()
        {
            InitializeComponent();
        }
    }
}
