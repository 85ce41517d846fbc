using System;
using System.Windows.Forms;

namespace SysaNo
{
    /// <summary>
    /// Назначение сочетания клавиш команде: диалог ждёт нажатия клавиши с модификаторами и
    /// закрывается с OK, записав сочетание в keyCombo.
    /// </summary>
    partial class KeyBindForm : Form
    {
        public KeyCombo keyCombo;

        public KeyBindForm(string commandText)
        {
            InitializeComponent();
            labelCommand.Text = commandText;
        }

        /// <summary>
        /// Every key comes here before the dialog's own keys, so Enter, Escape, Tab and the arrows
        /// can be bound too. A modifier alone is not a combination: the dialog waits for the key.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            Keys key = keyData & Keys.KeyCode;
            if (key != Keys.ShiftKey && key != Keys.ControlKey && key != Keys.Menu)
            {
                keyCombo = new KeyCombo(key, keyData & Keys.Modifiers);
                DialogResult = DialogResult.OK;
            }
            return true;
        }

        /// <summary>
        /// As in ConnectForm, the hotkeys are off while the dialog has the keyboard, so pressing a
        /// combination to bind it does not run the command it already belongs to.
        /// </summary>
        private void KeyBindForm_Activated(object sender, EventArgs e)
        {
            KbHookHandler.removeHook();
        }

        private void KeyBindForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            KbHookHandler.setHook();
        }
    }
}
