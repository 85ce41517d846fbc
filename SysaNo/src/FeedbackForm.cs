using System;
using System.Windows.Forms;
using BrataTia.ApplicationMessaging;

namespace SysaNo
{
    /// <summary>
    /// "Обратная связь": sends the user's message to the support endpoint, tagged with the login and
    /// server of the window it was opened from. Name and e-mail are remembered in the config.
    /// </summary>
    partial class FeedbackForm : Form
    {
        readonly string login, server;

        public FeedbackForm(string login, string server)
        {
            InitializeComponent();
            this.login = login;
            this.server = server;

            UserFeedbackSettings user = Config.instance.userFeedbackSettings;
            textBoxLastName.Text = user.lastName;
            textBoxFirstName.Text = user.firstName;
            textBoxEmail.Text = user.email;
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            UserFeedbackSettings user = Config.instance.userFeedbackSettings;
            user.lastName = textBoxLastName.Text;
            user.firstName = textBoxFirstName.Text;
            user.email = textBoxEmail.Text;
            Config.instance.save();

            try {
                ApplicationMessageSender.SendFeedbackMessage(new ClientFeedbackMessage("af3:release", user.lastName, user.firstName, user.email,
                    ApplicationMessageSender.PrependMetadata(textBoxMessage.Text, login, server)));
            } catch (Exception ex) {
                MessageBox.Show(this, "Не удалось отправить сообщение: " + ex.Message, "Обратная связь", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
