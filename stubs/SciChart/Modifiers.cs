// Stand-in for Abt.Controls.SciChart.ChartModifiers and Utility.Mouse: modifiers that take the
// surface's mouse input. Zoom, pan and zoom-to-fit change the X axis range; the annotation
// creation modifier builds an annotation from a press, drag and release.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Abt.Controls.SciChart.Utility.Mouse;
using Abt.Controls.SciChart.Visuals;
using Abt.Controls.SciChart.Visuals.Annotations;
using Abt.Controls.SciChart.Visuals.Axes;

namespace Abt.Controls.SciChart.Utility.Mouse
{
    public enum MouseButtons
    {
        None,
        Left,
        Middle,
        Right
    }

    public enum MouseModifier
    {
        None,
        Shift,
        Ctrl,
        Alt
    }

    /// <summary>
    /// Modifiers in the same mouse event group also get the mouse moves of each other's surfaces
    /// (as not master).
    /// </summary>
    public static class MouseManager
    {
        public static readonly DependencyProperty MouseEventGroupProperty = DependencyProperty.RegisterAttached("MouseEventGroup", typeof(string), typeof(MouseManager));

        public static void SetMouseEventGroup(DependencyObject element, string value)
        {
            element.SetValue(MouseEventGroupProperty, value);
        }

        public static string GetMouseEventGroup(DependencyObject element)
        {
            return (string)element.GetValue(MouseEventGroupProperty);
        }
    }
}

namespace Abt.Controls.SciChart.ChartModifiers
{
    public enum ExecuteOn
    {
        MouseLeftButton,
        MouseRightButton,
        MouseDoubleClick
    }

    public class ModifierMouseArgs : EventArgs
    {
        public ModifierMouseArgs(Point mousePoint, MouseButtons mouseButtons, MouseModifier modifier, bool isMaster, object source)
        {
            MousePoint = mousePoint;
            MouseButtons = mouseButtons;
            Modifier = modifier;
            IsMaster = isMaster;
            Source = source;
        }

        public Point MousePoint { get; private set; }
        public MouseButtons MouseButtons { get; private set; }
        public MouseModifier Modifier { get; private set; }
        public bool IsMaster { get; private set; }
        public object Source { get; private set; }
        internal int WheelDelta { get; set; }
    }

    public interface IChartModifier
    {
    }

    public abstract class ChartModifierBase : ContentControl, IChartModifier
    {
        /// <summary>
        /// ReceiveHandledEvents is only stored in this stub. ModifierMouseArgs has no Handled flag,
        /// and a group gives every event to every child. In SciChart, a modifier with this set to
        /// false skips events that an earlier modifier marked handled.
        /// </summary>
        public bool ReceiveHandledEvents { get; set; }
        public ExecuteOn ExecuteOn { get; set; }
        public ISciChartSurface ParentSurface { get; private set; }

        public IChartModifierSurface ModifierSurface
        {
            get { return ParentSurface == null ? null : ((SciChartSurface)ParentSurface).ModifierSurface; }
        }

        public IAxis XAxis
        {
            get { return ParentSurface == null ? null : ParentSurface.XAxis; }
        }

        public IAxis YAxis
        {
            get { return ParentSurface == null ? null : ((SciChartSurface)ParentSurface).FirstYAxis; }
        }

        internal virtual void Attach(SciChartSurface surface)
        {
            ParentSurface = surface;
        }

        public virtual void OnModifierMouseMove(ModifierMouseArgs e) { }
        internal virtual void OnModifierMouseDown(ModifierMouseArgs e) { }
        internal virtual void OnModifierMouseUp(ModifierMouseArgs e) { }
        internal virtual void OnModifierMouseWheel(ModifierMouseArgs e) { }
        internal virtual void OnModifierDoubleClick(ModifierMouseArgs e) { }

        protected virtual void OnParentSurfaceMouseLeave() { }

        internal virtual void OnParentSurfaceMouseLeaveInternal()
        {
            OnParentSurfaceMouseLeave();
        }

        protected Point GetPointRelativeTo(Point point, IHitTestable relativeTo)
        {
            var root = ParentSurface == null ? null : ParentSurface.RootGrid;
            return root == null || relativeTo == null ? point : root.TranslatePoint(point, relativeTo);
        }

        /// <summary>X range after moving by a number of points and scaling around a centre index.</summary>
        internal void ChangeXRange(double shift, double scale, double centre)
        {
            var axis = XAxis;
            if (axis == null || axis.VisibleRange == null)
                return;
            var r = axis.VisibleRange.AsDoubleRange();
            double min = centre + (r.Min - centre) * scale + shift;
            double max = centre + (r.Max - centre) * scale + shift;
            if (max - min >= 1)
                axis.VisibleRange = axis.VisibleRange is IndexRange ? (IRange)new IndexRange((int)Math.Round(min), (int)Math.Round(max)) : new DoubleRange(min, max);
        }

        internal double IndexAt(double x)
        {
            var calc = XAxis == null ? null : XAxis.GetCurrentCoordinateCalculator();
            return calc == null ? 0 : calc.GetDataValue(x);
        }
    }

    /// <summary>Several modifiers on one surface; each mouse event goes to every child.</summary>
    public class ModifierGroup : ChartModifierBase
    {
        readonly List<IChartModifier> children;
        readonly Grid host = new Grid();

        public ModifierGroup(params IChartModifier[] childModifiers)
        {
            children = childModifiers.ToList();
            Content = host;
        }

        public IEnumerable<IChartModifier> ChildModifiers { get { return children; } }

        IEnumerable<ChartModifierBase> Children { get { return children.OfType<ChartModifierBase>(); } }

        // Children are hosted while the group is on a surface, and taken off before the surface is
        // forgotten, so each sees its visual parent change while it still knows the surface.
        internal override void Attach(SciChartSurface surface)
        {
            if (surface == null)
                host.Children.Clear();
            foreach (var child in Children)
                child.Attach(surface);
            if (surface != null)
                foreach (var child in Children)
                    host.Children.Add(child);
            base.Attach(surface);
        }

        public override void OnModifierMouseMove(ModifierMouseArgs e)
        {
            foreach (var child in Children)
                child.OnModifierMouseMove(e);
        }

        internal override void OnModifierMouseDown(ModifierMouseArgs e) { foreach (var c in Children) c.OnModifierMouseDown(e); }
        internal override void OnModifierMouseUp(ModifierMouseArgs e) { foreach (var c in Children) c.OnModifierMouseUp(e); }
        internal override void OnModifierMouseWheel(ModifierMouseArgs e) { foreach (var c in Children) c.OnModifierMouseWheel(e); }
        internal override void OnModifierDoubleClick(ModifierMouseArgs e) { foreach (var c in Children) c.OnModifierDoubleClick(e); }
        internal override void OnParentSurfaceMouseLeaveInternal() { foreach (var c in Children) c.OnParentSurfaceMouseLeaveInternal(); }
    }

    /// <summary>Crosshair cursor; LineOverlayStyle is the style of its lines.</summary>
    public class CursorModifier : ChartModifierBase
    {
        /// <summary>
        /// Only the line style is set up, and this stub draws no crosshair. SciChart's
        /// CursorModifier draws lines through the mouse point, styled by LineOverlayStyle.
        /// </summary>
        public CursorModifier()
        {
            var style = new Style(typeof(Line));
            style.Setters.Add(new Setter(Shape.StrokeProperty, Brushes.Gray));
            style.Setters.Add(new Setter(Shape.StrokeThicknessProperty, 1.0));
            LineOverlayStyle = style;
        }

        public Style LineOverlayStyle { get; set; }
    }

    /// <summary>
    /// The body is empty, so no markers or tooltips follow the mouse here. SciChart's
    /// RolloverModifier draws a vertical line and shows the series values at the mouse X.
    /// </summary>
    public class RolloverModifier : ChartModifierBase
    {
    }

    /// <summary>The wheel zooms the X range around the mouse: out for a turn back, in for one forward.</summary>
    public class MouseWheelZoomModifier : ChartModifierBase
    {
        internal override void OnModifierMouseWheel(ModifierMouseArgs e)
        {
            if (e.IsMaster)
                ChangeXRange(0, e.WheelDelta > 0 ? 0.9 : 1 / 0.9, IndexAt(e.MousePoint.X));
        }
    }

    /// <summary>Dragging with the left button moves the X range along with the mouse.</summary>
    public class ZoomPanModifier : ChartModifierBase
    {
        Point? last;

        internal override void OnModifierMouseDown(ModifierMouseArgs e)
        {
            if (e.MouseButtons == MouseButtons.Left)
                last = e.MousePoint;
        }

        public override void OnModifierMouseMove(ModifierMouseArgs e)
        {
            if (last == null || !e.IsMaster)
                return;
            double shift = IndexAt(last.Value.X) - IndexAt(e.MousePoint.X);
            if (Math.Abs(shift) >= 1)
            {
                ChangeXRange(Math.Round(shift), 1, 0);
                last = e.MousePoint;
            }
        }

        internal override void OnModifierMouseUp(ModifierMouseArgs e)
        {
            last = null;
        }
    }

    public class ZoomExtentsModifier : ChartModifierBase
    {
        internal override void OnModifierDoubleClick(ModifierMouseArgs e)
        {
            if (ExecuteOn == ExecuteOn.MouseDoubleClick && ParentSurface != null)
                ParentSurface.ZoomExtents();
        }
    }

    /// <summary>
    /// Only SelectedSeriesStyle is kept, and a click selects nothing here. SciChart's
    /// SeriesSelectionModifier selects the series under a click and applies this style to it.
    /// </summary>
    public class SeriesSelectionModifier : ChartModifierBase
    {
        public Style SelectedSeriesStyle { get; set; }
    }

    /// <summary>
    /// Draws one annotation of AnnotationType: the left button press puts both its points at the
    /// mouse, moving drags the second point, the release finishes it and raises AnnotationCreated.
    /// </summary>
    public class AnnotationCreationModifier : ChartModifierBase
    {
        bool creating;

        public Type AnnotationType { get; set; }
        public Style AnnotationStyle { get; set; }
        public string MouseEventGroup { get; set; }
        public IAnnotation Annotation { get; private set; }

        public event EventHandler AnnotationCreated;

        internal override void OnModifierMouseDown(ModifierMouseArgs e)
        {
            if (e.MouseButtons != MouseButtons.Left || AnnotationType == null || ParentSurface == null)
                return;
            var annotation = (AnnotationBase)Activator.CreateInstance(AnnotationType);
            if (AnnotationStyle != null)
                annotation.Style = AnnotationStyle;
            Annotation = annotation;
            ParentSurface.Annotations.Add(annotation);
            var point = GetPointRelativeTo(e.MousePoint, ModifierSurface);
            annotation.UpdatePosition(point, point);
            creating = true;
        }

        public override void OnModifierMouseMove(ModifierMouseArgs e)
        {
            var annotation = Annotation as AnnotationBase;
            if (!creating || annotation == null)
                return;
            var surface = (SciChartSurface)ParentSurface;
            var first = new Point(surface.XAxis.GetCoordinate(annotation.X1), surface.FirstYAxis.GetCoordinate(annotation.Y1));
            annotation.UpdatePosition(first, GetPointRelativeTo(e.MousePoint, ModifierSurface));
        }

        internal override void OnModifierMouseUp(ModifierMouseArgs e)
        {
            if (!creating)
                return;
            creating = false;
            if (AnnotationCreated != null)
                AnnotationCreated(this, EventArgs.Empty);
        }
    }
}
