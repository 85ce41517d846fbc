// Stand-in for Blue.Windows.StickyWindow (not served on NuGet): while a registered form is moved,
// its edges stick to the screen's working area and to the edges of the other registered forms
// within StickGap pixels (the rule of the terminal's WindowSnap, extended to windows).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Blue.Windows
{
    public class StickyWindow
    {
        private const int StickGap = 20;
        private static readonly List<Form> forms = new List<Form>();
        private readonly Form form;

        public StickyWindow(Form form)
        {
            this.form = form;
            forms.Add(form);
            form.FormClosed += delegate { forms.Remove(form); };
            form.Move += delegate { stick(); };
        }

        private void stick()
        {
            if (form.WindowState != FormWindowState.Normal)
                return;
            var r = form.Bounds;
            var area = Screen.FromControl(form).WorkingArea;
            int dx = StickGap, dy = StickGap;
            closer(ref dx, area.Left - r.Left);
            closer(ref dx, area.Right - r.Right);
            closer(ref dy, area.Top - r.Top);
            closer(ref dy, area.Bottom - r.Bottom);
            foreach (var other in forms)
            {
                if (other == form || !other.Visible || other.WindowState != FormWindowState.Normal)
                    continue;
                var o = other.Bounds;
                if (r.Bottom >= o.Top && r.Top <= o.Bottom)
                {
                    closer(ref dx, o.Right - r.Left);
                    closer(ref dx, o.Left - r.Right);
                }
                if (r.Right >= o.Left && r.Left <= o.Right)
                {
                    closer(ref dy, o.Bottom - r.Top);
                    closer(ref dy, o.Top - r.Bottom);
                }
            }
            if (dx == StickGap) dx = 0;
            if (dy == StickGap) dy = 0;
            if (dx != 0 || dy != 0)
                form.Location = new Point(r.X + dx, r.Y + dy);
        }

        private static void closer(ref int best, int shift)
        {
            if (Math.Abs(shift) < Math.Abs(best))
                best = shift;
        }
    }
}
