/*
 * Collects connection parameters in one or more vertically stacked ConnectParamsCtrl panels,
 * prefilled from saved window settings, and on Connect merges the typed server names into the
 * configured server list and saves it. Load fills the designer panel from the first settings
 * entry, then, when multiple connections are enabled, appends one panel for each further entry.
 * Adding or closing a panel grows or shrinks the form and moves the three buttons by the panel
 * height plus spacing. Close handlers are kept in events so DisposeEx can detach them, and the
 * keyboard hook is removed on activation and set again on close.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace SysaNo
{
    internal partial class ConnectForm : Form
    {
        /// <summary>
        /// Each panel's close-button delegate, stored so DisposeEx can unsubscribe exactly the
        /// delegate that was attached.
        /// </summary>
        Dictionary<ConnectParamsCtrl, EventHandler> events = new Dictionary<ConnectParamsCtrl, EventHandler>();
        /// <summary>
        /// Pixel gap between stacked panels; every shift is this plus one panel height.
        /// </summary>
        const int spacing = 8;
        readonly List<MainWindowSettings> initialWindowSettings;
        readonly bool enableMultipleConn;

        /// <summary>
        /// These properties read only the designer panel, connParamsDef; other panels are reached
        /// through connParamsList.
        /// </summary>
        public string server { get { return connParamsDef.comboBoxServer.Text; } }
        public int port { get { return (int)connParamsDef.numPort.Value; } }
        public string username { get { return connParamsDef.textBoxUserName.Text; } }
        public string password { get { return connParamsDef.textBoxPassword.Text; } }
        public string pubKey { get { return connParamsDef.textBoxPubKey.Text; } }
        /// <summary>
        /// Every panel currently shown, mapped to the settings it was filled from, or null for
        /// panels added with the plus button.
        /// </summary>
        public readonly Dictionary<ConnectParamsCtrl, MainWindowSettings> connParamsList = new Dictionary<ConnectParamsCtrl, MainWindowSettings>();

        public ConnectForm(List<MainWindowSettings> initial_window_settings, bool enable_multiple_conn)
        {
            initialWindowSettings = initial_window_settings;
            enableMultipleConn = enable_multiple_conn;
            InitializeComponent();
        }

        private void ConnectForm_Load(object sender, EventArgs e)
        {
            // With a single panel there is nothing to close; addConnParamsControl shows the button
            // again.
            connParamsDef.btnClose.Hide();
            // FirstOrDefault gives null for an empty list, so fillParams falls back to port 7800.
            var sett = initialWindowSettings.FirstOrDefault();
            connParamsList.Add(connParamsDef, sett);
            fillParams(connParamsDef, sett?.connectionSettings);
            EventHandler evt_h = delegate { onCloseParams(connParamsDef); };
            connParamsDef.btnClose.Click += evt_h;
            events.Add(connParamsDef, evt_h);
            
            btnAddConnection.Visible = enableMultipleConn;
            // Entry 0 already filled the designer panel, so the loop starts at 1; three saved
            // entries give two extra panels.
            if (enableMultipleConn && initialWindowSettings.Count > 1)
            {
                SuspendLayout();
                for (int i = 1, leni = initialWindowSettings.Count; i < leni; i++)
                    addConnParamsControl(initialWindowSettings[i]);
                ResumeLayout();
            }
        }

        /// <summary>
        /// Every call adds all configured servers to this panel's combo box, and a -pwd
        /// command-line value overwrites the password in each panel filled.
        /// </summary>
        static void fillParams(ConnectParamsCtrl connPar, ConnectionSettings saved_sett)
        {
            var cb_sours = connPar.comboBoxServer.Items;
            cb_sours.AddRange(Config.instance.settings.servers.ToArray());
            if (saved_sett != null)
            {
                connPar.textBoxUserName.Text = saved_sett.login;
                connPar.comboBoxServer.Text = saved_sett.server;
                connPar.numPort.Value = saved_sett.port;
                connPar.textBoxPubKey.Text = saved_sett.pubKey;
            }
            else
                connPar.numPort.Value = 7800;

            if (connPar.textBoxUserName.Text.Length > 0)
            {
                // A prefilled user name moves focus to the password box.
                connPar.textBoxPassword.Select();
                connPar.textBoxPassword.Focus();
            }

            var cmd_pwd = Utils.getCmdLineArgValue("-pwd");
            if (cmd_pwd != null) connPar.textBoxPassword.Text = cmd_pwd;
        }

        /// <summary>
        /// Merges every combo item and each panel's typed server into the config list, skipping
        /// empty and duplicate strings, then saves once.
        /// </summary>
        private void btnConnect_Click(object sender, EventArgs e)
        {
            var config = Config.instance.settings;
            foreach (var par in connParamsList)
            {
                foreach (string it in par.Key.comboBoxServer.Items)
                    if (it.Length > 0 && config.servers.IndexOf(it) < 0)
                        config.servers.Add(it);
                var server = par.Key.comboBoxServer.Text;
                if (server.Length > 0 && config.servers.IndexOf(server) < 0)
                    config.servers.Add(server);
            }
            Config.instance.save();
        }

        void onCloseParams(ConnectParamsCtrl ctrl)
        {
            // The last remaining panel cannot be removed.
            if (connParamsList.Count < 2)
                return;
            SuspendLayout();
            // Measured before removal; a 146-pixel panel gives 146 + 8 = 154.
            int delta_Y = spacing + ctrl.Height;
            connParamsList.Remove(ctrl);
            Controls.Remove(ctrl);
            // Close buttons are hidden again once one panel remains.
            bool show_close = connParamsList.Count > 1;
            foreach (var par in connParamsList)
                par.Key.btnClose.Visible = show_close;
            Height -= delta_Y;

            foreach (var c in new Button[] { btnAddConnection, btnConnect, btnCancel })
                c.Top -= delta_Y;
            foreach (var par in connParamsList)
            {
                var ctrl2 = par.Key;
                // Only panels lying below the removed one move up.
                if (ctrl2 == ctrl || ctrl2.Top <= ctrl.Bottom)
                    continue;
                ctrl2.Top -= delta_Y;
            }
            ResumeLayout();
        }

        void addConnParamsControl(MainWindowSettings ws)
        {
            var par_ctrl = new ConnectParamsCtrl();
            ConnectParamsCtrl par_ctrl_first = null;
            // Finds the lowest panel (largest Top) so the new one is appended under it.
            foreach (var par in connParamsList)
                if (par_ctrl_first == null || par.Key.Top > par_ctrl_first.Top)
                    par_ctrl_first = par.Key;
            if (par_ctrl_first == null) return;
                
            foreach (var par in connParamsList)
                par.Key.btnClose.Show();

            par_ctrl.Left = par_ctrl_first.Left;
            // A panel at Top 6 with height 146 has Bottom 152, so the new one gets Top 160.
            par_ctrl.Top = par_ctrl_first.Bottom + spacing;
            EventHandler evt_h = delegate { onCloseParams(par_ctrl); };
            par_ctrl.btnClose.Click += evt_h;
            events.Add(par_ctrl, evt_h);
            int delta_Y = spacing + par_ctrl.Height;
            Height += delta_Y;
            foreach (var c in new Button[] { btnAddConnection, btnConnect, btnCancel })
                c.Top += delta_Y;
            fillParams(par_ctrl, ws?.connectionSettings);
            Controls.Add(par_ctrl);
            connParamsList.Add(par_ctrl, ws);
        }
        
        private void btnAddConnection_Click(object sender, EventArgs e)
        {
            SuspendLayout();
            addConnParamsControl(null);
            ResumeLayout();
        }

        private void ConnectForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Reinstalls the keyboard hook that Activated removed.
            KbHookHandler.setHook();
        }

        private void ConnectForm_Activated(object sender, EventArgs e)
        {
            KbHookHandler.removeHook();
        }

        public void DisposeEx()
        {
            // Includes handlers of panels already closed, since onCloseParams leaves their entries
            // here.
            foreach (var par in events)
                par.Key.btnClose.Click -= par.Value;
            Dispose(true);
        }
    }
}
