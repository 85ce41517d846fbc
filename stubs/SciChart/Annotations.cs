// Stand-in for Abt.Controls.SciChart.Visuals.Annotations: annotations keep their coordinates
// (X as point indexes, Y as values) and settings. A surface places them at their coordinates on
// each render; their look is only what WPF shows of their content (text, a path).
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Abt.Controls.SciChart.Visuals.Axes;

namespace Abt.Controls.SciChart.Visuals.Annotations
{
    public enum AnnotationCoordinateMode
    {
        Absolute,
        Relative
    }

    public enum HorizontalAnchorPoint
    {
        Left,
        Right
    }

    public enum VerticalAnchorPoint
    {
        Top,
        Center,
        Bottom
    }

    // Saved layouts store this enum by member name.
    public enum LabelPlacement
    {
        Auto,
        Axis,
        Bottom,
        BottomLeft,
        BottomRight,
        Left,
        Right,
        Top,
        TopLeft,
        TopRight
    }

    public interface IAnnotation
    {
        IComparable X1 { get; set; }
        IComparable X2 { get; set; }
        IComparable Y1 { get; set; }
        IComparable Y2 { get; set; }
        string YAxisId { get; }
        bool IsEditable { get; set; }
        bool IsSelected { get; }
        ISciChartSurface ParentSurface { get; }
        void ReleaseMouseCapture();
    }

    /// <summary>Annotations of one surface: adding one ties it to the surface, removing unties it.</summary>
    public class AnnotationCollection : ObservableCollection<IAnnotation>
    {
        readonly SciChartSurface owner;

        internal AnnotationCollection(SciChartSurface owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, IAnnotation item)
        {
            base.InsertItem(index, item);
            Attach(item);
        }

        protected override void SetItem(int index, IAnnotation item)
        {
            Detach(this[index]);
            base.SetItem(index, item);
            Attach(item);
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            Detach(item);
        }

        protected override void ClearItems()
        {
            var items = this.ToList();
            base.ClearItems();
            foreach (var item in items)
                Detach(item);
        }

        void Attach(IAnnotation item)
        {
            var annotation = item as AnnotationBase;
            if (annotation == null)
                return;
            annotation.ParentSurface = owner;
            owner.AddAnnotationElement(annotation);
        }

        void Detach(IAnnotation item)
        {
            var annotation = item as AnnotationBase;
            if (annotation == null)
                return;
            owner.RemoveAnnotationElement(annotation);
            annotation.ParentSurface = null;
            annotation.IsSelected = false;
        }
    }

    public abstract class AnnotationBase : ContentControl, IAnnotation
    {
        // Shows the content on the background and border of the annotation.
        static readonly ControlTemplate template = CreateTemplate();

        protected AnnotationBase()
        {
            Template = template;
        }

        static ControlTemplate CreateTemplate()
        {
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            border.SetValue(Border.BorderBrushProperty, new TemplateBindingExtension(BorderBrushProperty));
            border.SetValue(Border.BorderThicknessProperty, new TemplateBindingExtension(BorderThicknessProperty));
            border.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            var result = new ControlTemplate(typeof(AnnotationBase)) { VisualTree = border };
            result.Seal();
            return result;
        }

        IComparable x1, y1;

        // A new first point moves the annotation at once.
        public IComparable X1
        {
            get { return x1; }
            set { x1 = value; Reposition(); }
        }

        public IComparable Y1
        {
            get { return y1; }
            set { y1 = value; Reposition(); }
        }

        /// <summary>
        /// Setting X2 or Y2 does not move the annotation here, and Place reads only the first
        /// point; SciChart re-renders on a change of either point.
        /// </summary>
        public IComparable X2 { get; set; }
        public IComparable Y2 { get; set; }
        public string YAxisId { get; set; }
        public bool IsEditable { get; set; }
        public bool IsSelected { get; internal set; }
        public bool IsHidden { get; private set; }
        public bool CanEditText { get; set; }
        public ISciChartSurface ParentSurface { get; set; }
        public AnnotationCoordinateMode CoordinateMode { get; set; }

        public void Show()
        {
            IsHidden = false;
            Visibility = Visibility.Visible;
        }

        public void Hide()
        {
            IsHidden = true;
            Visibility = Visibility.Collapsed;
        }

        /// <summary>Moves the annotation to two pixel points of the plot area.</summary>
        public void UpdatePosition(Point point1, Point point2)
        {
            var surface = ParentSurface as SciChartSurface;
            if (surface == null || surface.XAxis == null || surface.FirstYAxis == null)
                return;
            var x = surface.XAxis.GetCurrentCoordinateCalculator();
            var y = surface.FirstYAxis.GetCurrentCoordinateCalculator();
            if (x == null || y == null)
                return;
            X1 = (int)Math.Round(x.GetDataValue(point1.X));
            X2 = (int)Math.Round(x.GetDataValue(point2.X));
            Y1 = y.GetDataValue(point1.Y);
            Y2 = y.GetDataValue(point2.Y);
            Place(surface);
        }

        /// <summary>A click selects an editable annotation and unselects the others of its surface.</summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            var surface = ParentSurface;
            if (!IsEditable || surface == null)
                return;
            foreach (var other in surface.Annotations.OfType<AnnotationBase>())
                other.IsSelected = false;
            IsSelected = true;
        }

        void Reposition()
        {
            var surface = ParentSurface as SciChartSurface;
            if (surface != null && surface.Annotations.Contains(this))
                Place(surface);
        }

        /// <summary>Puts the annotation at its first point (relative coordinates in 0..1) by its anchor.</summary>
        internal virtual void Place(SciChartSurface surface)
        {
            var plot = surface.ModifierSurfaceCanvas;
            bool relative = CoordinateMode == AnnotationCoordinateMode.Relative;
            double x = Coordinate(X1, relative, plot.ActualWidth, surface.XAxis);
            double y = Coordinate(Y1, relative, plot.ActualHeight, surface.FirstYAxis);
            Canvas.SetLeft(this, x - HorizontalOffset);
            Canvas.SetTop(this, y - VerticalOffsetValue);
        }

        internal virtual double HorizontalOffset { get { return 0; } }
        internal virtual double VerticalOffsetValue { get { return 0; } }

        static double Coordinate(IComparable value, bool relative, double size, IAxis axis)
        {
            if (value == null)
                return 0;
            if (relative)
                return Convert.ToDouble(value) * size;
            return axis == null ? 0 : axis.GetCoordinate(value);
        }
    }

    /// <summary>Annotation placed by an anchor point of its own box.</summary>
    public abstract class AnchorPointAnnotation : AnnotationBase
    {
        public HorizontalAnchorPoint HorizontalAnchorPoint { get; set; }
        public VerticalAnchorPoint VerticalAnchorPoint { get; set; }

        public double VerticalOffset
        {
            get { return VerticalAnchorPoint == VerticalAnchorPoint.Top ? 0 : VerticalAnchorPoint == VerticalAnchorPoint.Center ? ActualHeight / 2 : ActualHeight; }
        }

        internal override double HorizontalOffset
        {
            get { return HorizontalAnchorPoint == HorizontalAnchorPoint.Left ? 0 : ActualWidth; }
        }
        internal override double VerticalOffsetValue { get { return VerticalOffset; } }
    }

    public class TextAnnotation : AnchorPointAnnotation
    {
        public string Text
        {
            get { return Content as string; }
            set { Content = value; }
        }

        /// <summary>
        /// Stored only: the template draws a square border, while SciChart rounds the corners of
        /// the text box by it.
        /// </summary>
        public CornerRadius CornerRadius { get; set; }
    }

    public class CustomAnnotation : AnchorPointAnnotation
    {
    }

    /// <summary>Value marker on an axis; shows FormattedValue.</summary>
    public class AxisMarkerAnnotation : AnchorPointAnnotation
    {
        public AxisMarkerAnnotation()
        {
            VerticalAnchorPoint = VerticalAnchorPoint.Center;
        }

        public string FormattedValue
        {
            get { return Content as string; }
            set { Content = value; }
        }
    }

    public class BoxAnnotation : AnnotationBase
    {
    }

    public class LineAnnotation : AnnotationBase
    {
        public LineAnnotation()
        {
            StrokeThickness = 1;
        }

        /// <summary>
        /// Stroke and StrokeThickness are only stored and no line is drawn in this stub, unlike
        /// SciChart, which strokes the line with them.
        /// </summary>
        public Brush Stroke { get; set; }
        public double StrokeThickness { get; set; }
    }

    public class LineArrowAnnotation : AnnotationBase
    {
    }

    /// <summary>Line across the plot area with an optional label of its value.</summary>
    public abstract class LabelledLineAnnotation : LineAnnotation
    {
        /// <summary>
        /// These label settings are stored only and no label is shown here, while SciChart draws
        /// one when ShowLabel is true.
        /// </summary>
        public bool ShowLabel { get; set; }
        public LabelPlacement LabelPlacement { get; set; }
        public string LabelTextFormatting { get; set; }
    }

    public class HorizontalLineAnnotation : LabelledLineAnnotation
    {
    }

    public class VerticalLineAnnotation : LabelledLineAnnotation
    {
    }
}
