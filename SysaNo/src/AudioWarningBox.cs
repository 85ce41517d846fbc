using System;
using System.Windows.Forms;
using System.Diagnostics;

namespace SysaNo
{
    /// <summary>
    /// Диалог, отображаемый при проблемах с воспроизведением звука.
    /// </summary>
    public partial class AudioWarningBox : Form
    {
        /// <summary>
        /// Конструктор диалога.
        /// </summary>
        public AudioWarningBox()
        {
            // The OK button closes the dialog through the DialogResult set on it, so its click
            // handler does nothing.
            InitializeComponent();
        }

        /// <summary>
        /// Обработчик нажатия на кнопку OK.
        /// </summary>
        /// <param name="sender">Отправитель сообщения</param>
        /// <param name="e">Событие</param>
        private void acceptButton_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Обработчик нажатия на ссылку недостающей библиотеки.
        /// </summary>
        /// <param name="sender">Отправитель сообщения</param>
        /// <param name="e">Событие</param>
        private void cppRedistributablePacketLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The shell opens the package download page in the default browser. The call does not
            // wait for the browser.
            Process.Start("http://www.microsoft.com/en-us/download/details.aspx?id=5555");
        }
    }
}
