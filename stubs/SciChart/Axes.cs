// Stand-in for Abt.Controls.SciChart.Visuals.Axes: axes that keep their visible range, range
// themselves to the data (AutoRange) and map values to pixels. They draw no ticks or labels.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Abt.Controls.SciChart.Model.DataSeries;
using Abt.Controls.SciChart.Numerics.CoordinateCalculators;

namespace Abt.Controls.SciChart.Visuals.Axes
{
    public enum AutoRange
    {
        Once,
        Always,
        Never
    }

    public enum AxisAlignment
    {
        Default,
        Right
    }

    public interface IAxis
    {
        IRange VisibleRange { get; set; }
        IRange GrowBy { get; set; }
        AutoRange AutoRange { get; set; }
        Style MajorGridLineStyle { get; set; }
        Style MinorGridLineStyle { get; set; }
        Brush TickTextBrush { get; set; }
        Canvas ModifierAxisCanvas { get; }
        event EventHandler<VisibleRangeChangedEventArgs> VisibleRangeChanged;
        IRange GetMaximumRange();
        double GetCoordinate(IComparable value);
        ICoordinateCalculator<double> GetCurrentCoordinateCalculator();
    }

    public class AxisCollection : ObservableCollection<IAxis>
    {
    }

    /// <summary>
    /// An axis hosts one canvas (ModifierAxisCanvas) for markers. A change of VisibleRange,
    /// whether a new range or one changed in place, raises VisibleRangeChanged and asks the
    /// surface to render again.
    /// </summary>
    public abstract class AxisBase : Control, IAxis
    {
        public static readonly DependencyProperty VisibleRangeProperty = DependencyProperty.Register("VisibleRange", typeof(IRange), typeof(AxisBase),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnVisibleRangePropertyChanged));

        readonly Canvas modifierAxisCanvas = new Canvas();
        IRange lastRange;
        bool autoRangedOnce;
        internal SciChartSurface ParentSurface;

        protected AxisBase()
        {
            AddVisualChild(modifierAxisCanvas);
            AutoRange = AutoRange.Once;
        }

        public event EventHandler<VisibleRangeChangedEventArgs> VisibleRangeChanged;

        public IRange VisibleRange
        {
            get { return (IRange)GetValue(VisibleRangeProperty); }
            set { SetValue(VisibleRangeProperty, value); }
        }

        public IRange GrowBy { get; set; }
        public AutoRange AutoRange { get; set; }
        /// <summary>
        /// AxisAlignment and the two formatting strings are only stored and nothing here reads
        /// them, whereas the library's axis uses them to choose the side it sits on and to format
        /// its tick and cursor labels.
        /// </summary>
        public AxisAlignment AxisAlignment { get; set; }
        public string TextFormatting { get; set; }
        public string CursorTextFormatting { get; set; }
        /// <summary>
        /// The grid line styles and TickTextBrush are also only stored, whereas the library's axis
        /// applies them to the grid lines and tick labels it draws.
        /// </summary>
        public Style MajorGridLineStyle { get; set; }
        public Style MinorGridLineStyle { get; set; }
        public Brush TickTextBrush { get; set; }
        public Canvas ModifierAxisCanvas { get { return modifierAxisCanvas; } }

        internal abstract bool IsHorizontal { get; }

        public abstract IRange GetMaximumRange();

        public abstract ICoordinateCalculator<double> GetCurrentCoordinateCalculator();

        public virtual double GetCoordinate(IComparable value)
        {
            var calc = GetCurrentCoordinateCalculator();
            return calc == null || value == null ? 0 : calc.GetCoordinate(Convert.ToDouble(value));
        }

        /// <summary>Pixel length of the axis: the plot area's width or height.</summary>
        internal double Size
        {
            get
            {
                if (ParentSurface == null)
                    return 0;
                var plot = ParentSurface.ModifierSurfaceCanvas;
                return IsHorizontal ? plot.ActualWidth : plot.ActualHeight;
            }
        }

        /// <summary>Range of the data this axis should show; null while there is none.</summary>
        internal abstract IRange DataRange();

        /// <summary>
        /// Applies AutoRange: Always fits the data on every render, Once on the first render with
        /// data. A range bound to another axis is left to that axis.
        /// </summary>
        internal void ApplyAutoRange()
        {
            if (AutoRange == AutoRange.Never || (AutoRange == AutoRange.Once && autoRangedOnce)
                || BindingOperations.IsDataBound(this, VisibleRangeProperty))
                return;
            var range = DataRange();
            if (range == null)
                return;
            autoRangedOnce = true;
            var current = VisibleRange;
            if (current == null || !Equals(current.Min, range.Min) || !Equals(current.Max, range.Max))
                VisibleRange = range;
        }

        static void OnVisibleRangePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var axis = (AxisBase)d;
            var oldRange = e.OldValue as RangeBase;
            var newRange = e.NewValue as RangeBase;
            if (oldRange != null)
                oldRange.PropertyChanged -= axis.Range_PropertyChanged;
            if (newRange != null)
                newRange.PropertyChanged += axis.Range_PropertyChanged;
            axis.OnRangeChanged((IRange)e.OldValue ?? (IRange)e.NewValue);
        }

        void Range_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnRangeChanged(lastRange ?? VisibleRange);
        }

        void OnRangeChanged(IRange oldRange)
        {
            var range = VisibleRange;
            lastRange = range is RangeBase ? ((RangeBase)range).Copy() : range;
            if (ParentSurface != null)
                ParentSurface.InvalidateElement();
            if (VisibleRangeChanged != null && range != null && oldRange != null)
                VisibleRangeChanged(this, new VisibleRangeChangedEventArgs(oldRange, range));
        }

        protected override int VisualChildrenCount { get { return 1; } }

        protected override Visual GetVisualChild(int index) { return modifierAxisCanvas; }

        /// <summary>
        /// The axis takes a fixed thickness here, 20 pixels tall when horizontal and 60 wide when
        /// vertical, whatever the content, whereas the library's axis measures itself to fit its
        /// tick labels.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            modifierAxisCanvas.Measure(constraint);
            return IsHorizontal ? new Size(0, 20) : new Size(60, 0);
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            modifierAxisCanvas.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }

        internal IEnumerable<Model.DataSeries.IPointSource> SeriesData
        {
            get
            {
                if (ParentSurface == null)
                    return Enumerable.Empty<IPointSource>();
                return ParentSurface.RenderableSeries.Where(r => r.IsVisible).Select(r => r.DataSeries).OfType<IPointSource>();
            }
        }
    }

    /// <summary>Value axis (vertical here): its data range is the Y values within the visible X window.</summary>
    public class NumericAxis : AxisBase
    {
        public NumericAxis()
        {
            VisibleRange = new DoubleRange(0, 1);
        }

        internal override bool IsHorizontal { get { return false; } }

        public override IRange GetMaximumRange()
        {
            return Fit(0, int.MaxValue) ?? new DoubleRange(0, 1);
        }

        internal override IRange DataRange()
        {
            var x = ParentSurface == null ? null : ParentSurface.XAxis == null ? null : ParentSurface.XAxis.VisibleRange;
            if (x == null)
                return Fit(0, int.MaxValue);
            var window = x.AsDoubleRange();
            return Fit((int)Math.Floor(window.Min), (int)Math.Ceiling(window.Max));
        }

        /// <summary>Min and max of every Y value in points from..to, widened by GrowBy.</summary>
        DoubleRange Fit(int from, int to)
        {
            double min = double.MaxValue, max = double.MinValue;
            foreach (var s in SeriesData)
                for (int i = Math.Max(0, from); i < s.Count && i <= to; i++)
                    for (int c = 0; c < s.Columns; c++)
                    {
                        double v = s.GetY(c, i);
                        if (double.IsNaN(v) || double.IsInfinity(v))
                            continue;
                        min = Math.Min(min, v);
                        max = Math.Max(max, v);
                    }
            if (min > max)
                return null;
            double diff = max - min;
            if (diff == 0)
                diff = Math.Abs(max) > 0 ? Math.Abs(max) * 0.01 : 1;
            var grow = GrowBy == null ? new DoubleRange(0, 0) : GrowBy.AsDoubleRange();
            return new DoubleRange(min - diff * grow.Min, max + diff * grow.Max);
        }

        public override ICoordinateCalculator<double> GetCurrentCoordinateCalculator()
        {
            var range = (VisibleRange ?? new DoubleRange(0, 1)).AsDoubleRange();
            return new LinearCalculator(range.Min, range.Max, Size, true);
        }
    }

    /// <summary>
    /// Category axis over the dates of the first data series: positions are point indexes, and
    /// the visible range is an IndexRange.
    /// </summary>
    public class CategoryDateTimeAxis : AxisBase
    {
        public CategoryDateTimeAxis()
        {
            VisibleRange = new IndexRange(0, 0);
        }

        internal override bool IsHorizontal { get { return true; } }

        /// <summary>The X values of the first series, which the axis indexes.</summary>
        IList<DateTime> Dates
        {
            get
            {
                var first = ParentSurface == null ? null : ParentSurface.RenderableSeries.Select(r => r.DataSeries).FirstOrDefault() as IPointSource;
                if (first == null || first.Count == 0 || !(first.GetX(0) is DateTime))
                    return new DateTime[0];
                return Enumerable.Range(0, first.Count).Select(i => (DateTime)first.GetX(i)).ToList();
            }
        }

        public override IRange GetMaximumRange()
        {
            int count = Dates.Count;
            if (count == 0)
                return new IndexRange(0, 0);
            var grow = GrowBy == null ? new DoubleRange(0, 0) : GrowBy.AsDoubleRange();
            return new IndexRange(-(int)Math.Round(count * grow.Min), count - 1 + (int)Math.Round(count * grow.Max));
        }

        internal override IRange DataRange()
        {
            return Dates.Count == 0 ? null : GetMaximumRange();
        }

        public override ICoordinateCalculator<double> GetCurrentCoordinateCalculator()
        {
            var dates = Dates;
            if (dates.Count == 0)
                return null;
            var range = (VisibleRange ?? new IndexRange(0, 0)).AsDoubleRange();
            return new CategoryCalculator(dates, range.Min, range.Max, Size);
        }

        public override double GetCoordinate(IComparable value)
        {
            var calc = GetCurrentCoordinateCalculator() as ICategoryCoordinateCalculator;
            if (calc == null || value == null)
                return 0;
            double index = value is DateTime ? calc.TransformDataToIndex((DateTime)value) : Convert.ToDouble(value);
            return calc.GetCoordinate(index);
        }
    }
}
