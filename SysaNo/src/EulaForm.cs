using System.Windows.Forms;

namespace SysaNo
{
    /// <summary>
    /// The licence agreement. At first start it asks for acceptance: "Принимаю" returns OK, while
    /// "Не принимаю" or closing the window returns Cancel and the program exits. Opened from the
    /// Help menu (viewOnly) it only shows the text.
    /// </summary>
    partial class EulaForm : Form
    {
        public EulaForm(bool viewOnly)
        {
            InitializeComponent();
            richTextBoxEula.Text = Properties.Resources.EULA;
            if (viewOnly)
            {
                btnAccept.Visible = false;
                btnDecline.Text = "Закрыть";
            }
        }
    }
}
