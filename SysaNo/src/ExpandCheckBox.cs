/*
 * Draws a check box as an expand/collapse toggle: the checked state picks the expanded or
 * collapsed image, painted at the left over a scroll-bar-colored fill, and mouse enter and leave
 * set a flag and repaint so a border shows only while the pointer is over it.
 */
using System.Drawing;
using System.Windows.Forms;
using SysaNo.Properties;

namespace SysaNo
{
    class ExpandCheckBox: CheckBox
    {
        static Image imgCollapsed = Resources.collapsed;
        static Image imgExpanded = Resources.expanded;

        bool mouseIn;

        public bool Expanded
        {
            get { return Checked; }
            set { Checked = value; }
        }

        public ExpandCheckBox()
        {
            MouseEnter += (s, e) => { mouseIn = true; Invalidate(); };
            MouseLeave += (s, e) => { mouseIn = false; Invalidate(); };
        }

        protected override void OnPaint( PaintEventArgs e )
        {
            Graphics gr = e.Graphics;
            gr.FillRectangle( SystemBrushes.ScrollBar, ClientRectangle );
            Image img = Checked ? imgExpanded : imgCollapsed;
            // The image is centered vertically: a 20-pixel-high control with a 16-pixel image puts
            // it at y = 2.
            Point pt = new Point( 2, ( ClientSize.Height - img.Height ) / 2 );
            gr.DrawImage( img, pt );

            if ( mouseIn )
            {
                ControlPaint.DrawBorder( gr, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid );
            }
        }
    }
}
