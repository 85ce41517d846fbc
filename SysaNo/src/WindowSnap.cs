/*
 * Snaps registered forms to the top and bottom edges of their current screen when a move or resize
 * brings an edge within 8 pixels. Moving shifts the form to align its bottom, while resizing
 * stretches its height instead. Forms are tracked until they close.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SysaNo
{
internal class WindowSnap
{
    /// <summary>
    /// The form is dropped from the list on close. Move events snap by shifting, and Resize events
    /// snap by changing the height.
    /// </summary>
    public static void RegisterForm(Form form)
    {
        forms.Add(form);
        form.FormClosed += delegate { forms.Remove(form); };
        form.Resize += delegate { snap(form, false); };
        form.Move += delegate { snap(form, true); };
    }

    static void snap(Form form, bool move)
    {
        // Only normal-state forms are adjusted. Bounds are assigned only when snapping changed
        // them, so the Move or Resize this raises finds nothing to change.
        if (form.WindowState == FormWindowState.Normal) {
            var bounds = form.Bounds;
            var screen = Screen.FromHandle(form.Handle);
            rectSnap(ref bounds, screen.Bounds, true, move);
            if (form.Bounds != bounds)
                form.Bounds = bounds;
        }
    }

    /// <summary>
    /// Applies only when the rectangle overlaps the other horizontally, widened by SnapDist.
    /// Example: a screen bottom at 1080, with a 300 px tall form whose bottom is 1075 being moved,
    /// puts Y at 780.
    /// </summary>
    private static void rectSnap(ref Rectangle rect, Rectangle other, bool inside, bool move)
    {
        if (rect.Right > other.Left - SnapDist && rect.Left < other.Right + SnapDist) {
            if (Math.Abs(rect.Top - other.Top) < SnapDist)
                rect.Y = other.Y;
            if (Math.Abs(rect.Bottom - other.Bottom) < SnapDist) {
                if (move)
                    rect.Y = other.Bottom - rect.Height;
                else
                    rect.Height = other.Bottom - rect.Top;
            }
        }
    }

    private static List<Form> forms = new List<Form>();
    private const int SnapDist = 8;
}
}
