using System.Drawing;
using System.Windows.Forms;

namespace SysaNo
{
    /// <summary>
    /// Label whose text runs from bottom to top, for the narrow captions at the left of the main
    /// window's tables.
    /// </summary>
    class RotatedLabel : Label
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics gr = e.Graphics;
            using (var brush = new SolidBrush(ForeColor))
            using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                // After the turn by -90 degrees the label's height is the line length and its
                // width the line height; the origin moves to the bottom left corner.
                gr.TranslateTransform(0, ClientSize.Height);
                gr.RotateTransform(-90);
                gr.DrawString(Text, Font, brush, new RectangleF(0, 0, ClientSize.Height, ClientSize.Width), format);
                gr.ResetTransform();
            }
        }
    }
}
