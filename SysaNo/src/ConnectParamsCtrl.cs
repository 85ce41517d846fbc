using System;
using System.Windows.Forms;

namespace SysaNo
{
    /// <summary>
    /// One connection block of the connect dialog: server, port, login, password and the server's
    /// public key file. ConnectForm fills the fields and hides btnClose while it is the only
    /// block; Program reads the fields to open the connection.
    /// </summary>
    partial class ConnectParamsCtrl : UserControl
    {
        public ConnectParamsCtrl()
        {
            InitializeComponent();
        }

        private void btnPubKey_Click(object sender, EventArgs e)
        {
            using (var dlg = new OpenFileDialog())
            {
                dlg.Title = "Файл открытого ключа сервера";
                dlg.Filter = "Все файлы (*.*)|*.*";
                dlg.FileName = textBoxPubKey.Text;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    textBoxPubKey.Text = dlg.FileName;
            }
        }
    }
}
