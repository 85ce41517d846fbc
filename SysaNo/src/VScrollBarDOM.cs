/*
 * A custom-drawn vertical scroll bar keeps Value between Minimum and Maximum and draws a thumb
 * sized by LargeChange. Over the track it paints colored bid and ask bands and horizontal lines
 * for take profit, stop loss and trailing stop levels. Clicks on the buttons or the track, thumb
 * drags and the mouse wheel all change Value through its setter, which clamps the number,
 * recomputes the thumb's pixel position in recalcThumb, repaints, and raises ValueChanged when the
 * stored value changes. Bands and level lines are mapped to pixels against OrdersRangeMax instead
 * of Maximum, so they scale separately from the thumb. Brushes start from field defaults and are
 * replaced from global settings on Load.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;

namespace SysaNo
{
    /// <summary>Это копия ScrollBar, к ней добавлены линии уровня</summary>
    class VScrollBarDOM : UserControl
    {
        /// <summary>
        /// Wires the mouse, resize and load handlers. DoubleBuffered is set because OnPaint redraws
        /// the whole client area on every Invalidate.
        /// </summary>
        public VScrollBarDOM()
        {
            MouseDown += onMouseDown;
            MouseUp += onMouseUp;
            MouseMove += onMouseMove;
            MouseWheel += onMouseWheel;
            Resize += onResize;
            Load += onLoad;
            DoubleBuffered = true;
        }

        /// <summary>
        /// Raised only from the Value setter, and only when the clamped result differs from the
        /// previous value. Assigning the current value, or a value that clamps to it, raises
        /// nothing.
        /// </summary>
        public event EventHandler ValueChanged;

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("ScrollBar")]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        [System.ComponentModel.Bindable(true)]
        public int LargeChange
        {
            get { return largeChange; }
            set
            {
                // LargeChange is at least 1. It is both the page step and the thumb length in
                // logical units, and it also lowers the highest allowed Value to Maximum minus
                // LargeChange.
                largeChange = Math.Max(value, 1);
                recalcThumb();
                Invalidate();
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("ScrollBar")]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        [System.ComponentModel.Bindable(true)]
        public int SmallChange
        {
            get { return smallChange; }
            // Kept at 1 or more, so a button press always asks for a move of at least one unit
            // before clamping.
            set { smallChange = Math.Max(value, 1); }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("ScrollBar")]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        [System.ComponentModel.Bindable(true)]
        public int Minimum
        {
            get { return min; }
            set
            {
                min = value;
                // The value is reassigned through the setter, so the new lower bound takes effect
                // at once and ValueChanged can fire.
                Value = Math.Max(Value, min);
                recalcThumb();
                Invalidate();
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("ScrollBar")]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        [System.ComponentModel.Bindable(true)]
        public int Maximum
        {
            get { return max; }
            set
            {
                max = value;
                // The setter clamps again to Maximum minus LargeChange. For example, Maximum 100
                // with LargeChange 10 caps Value at 90.
                Value = Math.Min(Value, max);
                recalcThumb();
                Invalidate();
            }
        }

        /// <summary>
        /// This is the upper end of the logical scale that logicToPixels uses for bands and level
        /// lines. When it is at or below Minimum, they are not placed on the track.
        /// </summary>
        public int OrdersRangeMax { get; set; }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("ScrollBar")]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        [System.ComponentModel.Bindable(true)]
        public int Value
        {
            get { return val; }
            set
            {
                int oldValue = val;
                // The upper bound is applied first and the lower bound second, so Minimum wins
                // when Maximum minus LargeChange is below it. Example: min 0, max 100, LargeChange
                // 10, and an input of 95 is stored as 90.
                val = Math.Max(min, Math.Min(value, max - LargeChange));
                recalcThumb();
                Invalidate();
                if (oldValue != val && ValueChanged != null)
                    ValueChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// X is the start and Y the end of a band in logical units. A negative X hides the band.
        /// These setters do not call Invalidate, so a change shows at the next repaint.
        /// </summary>
        public Point BidRange { get { return bidRange; } set { bidRange = value; } }
        public Point AskRange { get { return askRange; } set { askRange = value; } }
        /// <summary>
        /// Level positions in logical units. A negative value hides the line.
        /// </summary>
        public int TakeProfitPos { get { return takeProfitPos; } set { takeProfitPos = value; } }
        public int StopLossPos { get { return stopLossPos; } set { stopLossPos = value; } }
        public int TrailingStopPos { get { return trailingStopPos; } set { trailingStopPos = value; } }

        public void onMouseWheel(object sender, MouseEventArgs e)
        {
            // Wheel input is ignored while Maximum is 0.
            if (e.Delta != 0 && Maximum != 0)
            {
                // The step is half the absolute wheel delta, and at least 1. A positive delta
                // lowers Value. Example: a delta of 120 gives a step of 60, so Value 100 becomes
                // 40.
                int delta = Math.Max(1, Math.Abs(e.Delta) / 2), nv = Value - (e.Delta > 0 ? delta : -delta);
                Value = Math.Max(0, Math.Min(Maximum - LargeChange, nv));
            }
        }

        /// <summary>
        /// Replaces the background, band and thumb brushes and the thumb pen from global settings
        /// when Config.instance exists. Otherwise the field defaults stay. The level pens are not
        /// replaced. The thumb fills use the band colors shifted by 0.35.
        /// </summary>
        public void initPaintObjects()
        {
            if (Config.instance != null)
            {
                var g = Config.instance.globalOrderbookSettings;
                brushBg = new SolidBrush(g.scrollBarBg);
                brushBidRange = new SolidBrush(g.scrollBarBid);
                brushAskRange = new SolidBrush(g.scrollBarAsk);
                brushThumbBid = new SolidBrush(Utils.shiftBrightness(g.scrollBarBid, 0.35));
                brushThumbAsk = new SolidBrush(Utils.shiftBrightness(g.scrollBarAsk, 0.35));
                penThumbBorder = new Pen(g.scrollBarThumb, 3);
            }
        }

        /// <summary>
        /// Layers are drawn in this order: background, bid band, ask band, level lines, buttons,
        /// and the thumb border last so it stays on top.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            g.FillRectangle(brushBg, ClientRectangle);
            if (bidRange.X >= 0)
            {
                int l = logicToPixels(bidRange.X), h = logicToPixels(bidRange.Y);
                g.FillRectangle(brushBidRange, 0, l, ClientSize.Width, h - l);
                if (thumbSizePix > 0)
                {
                    // Only the part of the band that overlaps the thumb gets the brighter fill.
                    // Example: a thumb spanning 50 to 80 px over a band spanning 70 to 120 px
                    // fills 70 to 80 px. When th is not above tl, there is no overlap.
                    int tl = Math.Max(thumbOffsPix, l), th = Math.Min(thumbOffsPix + thumbSizePix, h);
                    if (th > tl)
                        g.FillRectangle(brushThumbBid, 0, tl, ClientSize.Width, th - tl);
                }
            }
            if (askRange.X >= 0)
            {
                int l = logicToPixels(askRange.X), h = logicToPixels(askRange.Y);
                g.FillRectangle(brushAskRange, 0, l, ClientSize.Width, h - l);
                if (thumbSizePix > 0)
                {
                    int tl = Math.Max(thumbOffsPix, l), th = Math.Min(thumbOffsPix + thumbSizePix, h);
                    if (th > tl)
                        g.FillRectangle(brushThumbAsk, 0, tl, ClientSize.Width, th - tl);
                }
            }
            // Levels and pens are paired by index.
            int[] lvl = new int[] { takeProfitPos, stopLossPos, trailingStopPos };
            Pen[] lvlp = new Pen[] { penTakeProfitLevel, penStopLossLevel, penTrailingLevel };
            for (int i = 0, n = lvl.Count(); i < n; i++)
                if (lvl[i] >= 0)
                {
                    int pi = logicToPixels(lvl[i]);
                    g.DrawLine(lvlp[i], 0, pi, ClientSize.Width, pi);
                }
            // A button is drawn flat while it is the pressed element.
            ControlPaint.DrawScrollButton(g, 0, 0, ClientSize.Width, buttonSizePix, ScrollButton.Up, curElem == Element.BtnUp ? ButtonState.Flat : 0);
            ControlPaint.DrawScrollButton(g, 0, ClientSize.Height - buttonSizePix, ClientSize.Width, buttonSizePix, ScrollButton.Down, curElem == Element.BtnDown ? ButtonState.Flat : 0);
            // Only the thumb's outline is drawn, so the band shading shows through inside it.
            if (thumbSizePix > 0)
                g.DrawRectangle(penThumbBorder, 0, thumbOffsPix, ClientSize.Width - 1, thumbSizePix);
        }

        void onLoad(object sender, EventArgs e)
        {
            initPaintObjects();
        }

        /// <summary>
        /// Hit-tests a client y coordinate against the top button, the bottom button, then above,
        /// on or below the thumb. With no thumb (empty range), the track returns None.
        /// </summary>
        Element elemForMouse(int y)
        {
            if (y < buttonSizePix) 
                return Element.BtnUp;
            // The comparison is strict, so the pixel row at Height minus buttonSizePix counts as
            // track.
            if (y > ClientSize.Height - buttonSizePix) 
                return Element.BtnDown;
            if (thumbSizePix > 0)
            {
                if (y < thumbOffsPix)
                    return Element.PageUp;
                else if (y < thumbOffsPix + thumbSizePix)
                    return Element.Thumb;
                return Element.PageDown;
            }
            return Element.None;
        }

        /// <summary>
        /// A press on the thumb records the start point for dragging. Any other element steps Value
        /// once per press, with no auto-repeat. Capture keeps move and up events coming while the
        /// pointer is outside the control.
        /// </summary>
        void onMouseDown(object sender, MouseEventArgs e)
        {
            curElem = elemForMouse(e.Y);
            if (curElem == Element.Thumb)
            {
                thumbMouseStartY = e.Y;
                thumbStartVal = val;
            }
            else if (curElem != Element.None)
            {
                switch (curElem)
                {
                    case Element.BtnUp: Value -= SmallChange; break;
                    case Element.BtnDown: Value += SmallChange; break;
                    case Element.PageUp: Value -= LargeChange; break;
                    case Element.PageDown: Value += LargeChange; break;
                }
                recalcThumb();
                Invalidate();
            }
            Capture = true;
        }

        /// <summary>
        /// Clearing curElem ends a drag and lets a pressed button repaint raised.
        /// </summary>
        void onMouseUp(object sender, MouseEventArgs e)
        {
            if (curElem != Element.None)
                Invalidate();
            curElem = Element.None;
            Capture = false;
        }

        void onMouseMove(object sender, MouseEventArgs e)
        {
            if (curElem == Element.Thumb && thumbSizePix > 0)
            {
                // The drag maps pixel offsets to logical units over the track between the buttons.
                // It measures from the press point and the value at press time, so rounding does
                // not build up during a drag.
                int totalPix = ClientSize.Height - 2 * buttonSizePix, totalLog = Maximum - Minimum;
                if (totalPix > 0 && totalLog > 0)
                {
                    double ratio = (totalLog) / (double)(totalPix);
                    // Example: range 0 to 100 over a 200 px track gives a ratio of 0.5. Dragging
                    // 40 px down from a start value of 10 asks for 30. The cast truncates toward
                    // zero.
                    Value = (int)(thumbStartVal + ratio * (e.Y - thumbMouseStartY));
                    recalcThumb();
                    Invalidate();
                }
            }
        }

        void recalcThumb()
        {
            // With no range, a zero-size thumb hides it and makes track clicks return None.
            if (Maximum <= Minimum)
            {
                thumbOffsPix = thumbSizePix = 0;
                return;
            }
            // Example: a 240 px height with 17 px buttons leaves a 206 px track. With a range of
            // 100 and LargeChange 10, the thumb is 20 px, and Value 45 places it at 17 + 92 = 109.
            int totalPix = ClientSize.Height - 2 * buttonSizePix, totalLog = Maximum - Minimum;
            // LargeChange is capped at the range so the thumb never exceeds the track before the 6
            // px floor.
            int realLargeChange = Math.Min(LargeChange, totalLog);
            thumbSizePix = Math.Min(Math.Max(6, (totalPix * realLargeChange) / totalLog), totalPix); // не меньше 6 пикс
            // Offsets are counted from Value minus Minimum.
            thumbOffsPix = buttonSizePix + (totalPix * (Value - Minimum)) / totalLog;
        }

        void onResize(object sender, EventArgs e)
        {
            // Buttons are the system scroll bar width tall, but no more than half the control
            // height and at least 1 px. The thumb is recomputed because the track length depends
            // on the button size.
            buttonSizePix = Math.Max(1, Math.Min(SystemInformation.VerticalScrollBarWidth, ClientSize.Height / 2));
            recalcThumb();
        }

        /// <summary>
        /// Maps a logical position linearly from Minimum through OrdersRangeMax onto the track
        /// between the buttons. It returns -1 when the control is shorter than two system-width
        /// buttons or the range is empty. Example: min 0, OrdersRangeMax 1000, a 206 px track and
        /// 17 px buttons map 500 to 120. Positions outside the range land outside the track.
        /// </summary>
        int logicToPixels(int pos)
        {
            if (ClientRectangle.Height < 2 * SystemInformation.VerticalScrollBarWidth)
                return -1;
            if (OrdersRangeMax <= min)
                return -1;
            int totalPix = ClientSize.Height - 2 * buttonSizePix;
            return buttonSizePix + ((pos - min) * totalPix) / (OrdersRangeMax - min);
        }

        /// <summary>
        /// val and min start at 0, and max starts at 100.
        /// </summary>
        int val, min, buttonSizePix, thumbSizePix, thumbOffsPix;
        int max = 100, largeChange = 1, smallChange = 1;
        /// <summary>
        /// Drag anchors, meaningful only while curElem is Thumb.
        /// </summary>
        int thumbMouseStartY = -1, thumbStartVal = -1;
        /// <summary>
        /// -1 in X marks a hidden band, and -1 marks a hidden level.
        /// </summary>
        Point bidRange = new Point(-1, -1), askRange = new Point(-1, -1);
        int takeProfitPos = -1, stopLossPos = -1, trailingStopPos = -1;
        /// <summary>
        /// These defaults are used until initPaintObjects replaces them.
        /// </summary>
        Brush brushBg = SystemBrushes.ScrollBar, brushBidRange = Brushes.LightGreen, brushAskRange = Brushes.LightCoral;
        Brush brushThumbBid = new SolidBrush(Utils.shiftBrightness(Color.LightGreen, 0.35));
        Brush brushThumbAsk = new SolidBrush(Utils.shiftBrightness(Color.LightCoral, 0.35));
        Pen penThumbBorder = new Pen(Color.FromArgb(64, 64, 64), 3);
        Pen penTakeProfitLevel = new Pen(Color.Green, 3);
        Pen penStopLossLevel = new Pen(Color.Red, 3);
        Pen penTrailingLevel = new Pen(Color.Violet, 3);
        /// <summary>
        /// The element under the current press, or None when no button is held. It drives button
        /// rendering and thumb dragging.
        /// </summary>
        Element curElem = Element.None;

        enum Element { None, Thumb, BtnUp, BtnDown, PageUp, PageDown };
    }
}
