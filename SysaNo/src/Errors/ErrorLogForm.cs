using System.Windows.Forms;

namespace SysaNo.Errors
{
    /// <summary>
    /// The "Журнал ошибок" window: one at a time, listing the errors collected by ErrorManager.
    /// </summary>
    partial class ErrorLogForm : Form
    {
        static ErrorLogForm instance;

        /// <summary>
        /// The open window, or a new one once the previous was closed.
        /// </summary>
        public static ErrorLogForm Instance
        {
            get
            {
                if (instance == null || instance.IsDisposed)
                    instance = new ErrorLogForm();
                return instance;
            }
        }

        ErrorLogForm()
        {
            InitializeComponent();
        }

        public static void CloseIfOpen()
        {
            if (instance != null && !instance.IsDisposed)
                instance.Close();
        }

        /// <summary>
        /// Refills the list and shows the window, or raises it when it is already open.
        /// </summary>
        public void ShowOrBringToFront()
        {
            fillList();
            if (!Visible)
            {
                Show();
                return;
            }
            if (WindowState == FormWindowState.Minimized)
                WindowState = FormWindowState.Normal;
            BringToFront();
            Activate();
        }

        void fillList()
        {
            listViewErrors.BeginUpdate();
            listViewErrors.Items.Clear();
            foreach (ApplicationError err in ErrorManager.Errors)
            {
                // A multi-line message is shown on one line; the tooltip keeps its lines.
                var item = new ListViewItem(err.Time.ToString("dd.MM.yyyy HH:mm:ss"));
                item.SubItems.Add(err.Message.Replace("\r\n", " ").Replace('\n', ' '));
                item.ToolTipText = err.Message;
                listViewErrors.Items.Add(item);
            }
            listViewErrors.EndUpdate();
            if (listViewErrors.Items.Count > 0)
                listViewErrors.EnsureVisible(listViewErrors.Items.Count - 1);
        }
    }
}
