using System;
using System.Windows.Forms;

namespace SysaNo
{
    /// <summary>
    /// Tool strip whose buttons react to the first click even when the window is not active.
    /// </summary>
    class ToolStripEx : ToolStrip
    {
        const int WM_MOUSEACTIVATE = 0x21;
        const int MA_ACTIVATE = 1;
        const int MA_ACTIVATEANDEAT = 2;

        /// <summary>
        /// When set, the click that activates the window also reaches the button under the cursor.
        /// </summary>
        public bool ClickThrough { get; set; }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            // The strip answers "activate and discard the click"; the click is kept instead.
            if (ClickThrough && m.Msg == WM_MOUSEACTIVATE && m.Result == (IntPtr)MA_ACTIVATEANDEAT)
                m.Result = (IntPtr)MA_ACTIVATE;
        }
    }
}
