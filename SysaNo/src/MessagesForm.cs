using System;
using System.Windows.Forms;

namespace SysaNo
{
    /// <summary>
    /// Окно сообщений: список сообщений сервера и текст выбранного.
    /// </summary>
    partial class MessagesForm : AFWorkingForm
    {
        private Connection connection = null;
        private Blue.Windows.StickyWindow stickyWindow = null;

        public MessagesForm()
        {
            InitializeComponent();
        }

        public override void assignConnection(Connection conn)
        {
            connection = conn;
            // Refills at once, so the list shows the new connection's messages; with a null
            // connection the list empties and the text box is cleared.
            OnMessagesUpdated(null);
        }

        public void initWindowSettings(MessagesWindowSettings ws)
        {
            if (ws != null)
                ws.applyRectTo(this);
        }

        /// <summary>
        /// Refills the list; the given message (or, without one, the newest) is selected and shown.
        /// </summary>
        public void OnMessagesUpdated(InfoMessage active)
        {
            Utils.assertMainThread();

            // Repainting is suspended while the list is rebuilt and rows are selected.
            listView.BeginUpdate();
            listView.Items.Clear();
            if (connection != null)
            {
                foreach (InfoMessage m in connection.Messages.getMessages())
                {
                    ListViewItem item = new ListViewItem(new string[] {
                        m.MsgTime.ToString("dd.MM.yyyy HH:mm:ss"),
                        m.FromUser.Trim(),
                        m.MsgText.Trim().Replace("\r", " ").Replace("\n", " ")
                    });
                    item.Tag = m;
                    listView.Items.Add(item);
                    // Without a message to match, nothing is selected here and the fallback below
                    // picks a row.
                    if (m == active)
                        item.Selected = true;
                }
            }
            // The fallback is the last row, which the summary calls the newest.
            if (listView.SelectedItems.Count == 0 && listView.Items.Count > 0)
                listView.Items[listView.Items.Count - 1].Selected = true;
            listView.EndUpdate();

            if (listView.SelectedItems.Count > 0)
                listView.SelectedItems[0].EnsureVisible();
            else
                textBoxMessage.Text = "";
        }

        private void listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listView.SelectedItems.Count > 0)
                textBoxMessage.Text = ((InfoMessage)listView.SelectedItems[0].Tag).MsgText.Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
        }

        private void MessagesForm_Load(object sender, EventArgs e)
        {
            if (Utils.isSnappingEnabled())
                stickyWindow = new Blue.Windows.StickyWindow(this);
        }
    }
}
