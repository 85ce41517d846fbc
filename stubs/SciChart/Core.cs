// Stand-in for the chart component Abt.Controls.SciChart (not served here): ranges, hit-test
// results and coordinate calculators of its root and Numerics namespaces, as PelleTo uses them.
// It draws nothing; it keeps values and points and raises the events PelleTo waits for.
using System;
using System.ComponentModel;

namespace Abt.Controls.SciChart
{
    public interface IRange
    {
        IComparable Min { get; set; }
        IComparable Max { get; set; }
        IComparable Diff { get; }
        DoubleRange AsDoubleRange();
        IRange SetMinMax(double min, double max);
    }

    /// <summary>
    /// Shared part of the two ranges: a change of Min or Max is announced, so an axis notices a
    /// range that is changed in place.
    /// </summary>
    public abstract class RangeBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        internal abstract IRange Copy();

        protected void Changed()
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs("Range"));
        }
    }

    public class DoubleRange : RangeBase, IRange
    {
        double min, max;

        public DoubleRange(double min, double max)
        {
            this.min = min;
            this.max = max;
        }

        public double Min
        {
            get { return min; }
            set { if (min != value) { min = value; Changed(); } }
        }

        public double Max
        {
            get { return max; }
            set { if (max != value) { max = value; Changed(); } }
        }

        IComparable IRange.Min { get { return min; } set { Min = Convert.ToDouble(value); } }
        IComparable IRange.Max { get { return max; } set { Max = Convert.ToDouble(value); } }
        public IComparable Diff { get { return max - min; } }

        public DoubleRange AsDoubleRange() { return new DoubleRange(min, max); }

        public IRange SetMinMax(double min, double max)
        {
            this.min = min;
            this.max = max;
            Changed();
            return this;
        }

        internal override IRange Copy() { return new DoubleRange(min, max); }
    }

    /// <summary>Range of point indexes, as a category axis uses it; Min and Max box ints.</summary>
    public class IndexRange : RangeBase, IRange
    {
        int min, max;

        public IndexRange(int min, int max)
        {
            this.min = min;
            this.max = max;
        }

        public int Min
        {
            get { return min; }
            set { if (min != value) { min = value; Changed(); } }
        }

        public int Max
        {
            get { return max; }
            set { if (max != value) { max = value; Changed(); } }
        }

        IComparable IRange.Min { get { return min; } set { Min = (int)Math.Round(Convert.ToDouble(value)); } }
        IComparable IRange.Max { get { return max; } set { Max = (int)Math.Round(Convert.ToDouble(value)); } }
        public IComparable Diff { get { return max - min; } }

        public DoubleRange AsDoubleRange() { return new DoubleRange(min, max); }

        public IRange SetMinMax(double min, double max)
        {
            this.min = (int)Math.Round(min);
            this.max = (int)Math.Round(max);
            Changed();
            return this;
        }

        internal override IRange Copy() { return new IndexRange(min, max); }
    }

    public enum RenderPriority
    {
        Immediate,
        Normal,
        Low
    }

    public class VisibleRangeChangedEventArgs : EventArgs
    {
        public VisibleRangeChangedEventArgs(IRange oldRange, IRange newRange)
        {
            OldVisibleRange = oldRange;
            NewVisibleRange = newRange;
        }

        public IRange OldVisibleRange { get; private set; }
        public IRange NewVisibleRange { get; private set; }
    }

    /// <summary>Marks this assembly; PelleTo reads the assembly's version through it.</summary>
    public class ChartDataObject
    {
    }

    /// <summary>Result of a hit test: the point nearest to the mouse and its values (boxed doubles).</summary>
    public struct HitTestInfo
    {
        public int DataSeriesIndex { get; set; }
        public bool IsHit { get; set; }
        public Model.DataSeries.DataSeriesType DataSeriesType { get; set; }
        public IComparable XValue { get; set; }
        public IComparable YValue { get; set; }
        public IComparable OpenValue { get; set; }
        public IComparable HighValue { get; set; }
        public IComparable LowValue { get; set; }
        public IComparable CloseValue { get; set; }

        public override string ToString()
        {
            return string.Format("Index={0} IsHit={1} X={2} Y={3} O={4} H={5} L={6} C={7}",
                DataSeriesIndex, IsHit, XValue, YValue, OpenValue, HighValue, LowValue, CloseValue);
        }
    }

    public interface ISciChartSurface
    {
        Visuals.Axes.IAxis XAxis { get; }
        System.Collections.ObjectModel.ObservableCollection<Visuals.RenderableSeries.IRenderableSeries> RenderableSeries { get; }
        Visuals.Annotations.AnnotationCollection Annotations { get; }
        ChartModifiers.IChartModifier ChartModifier { get; set; }
        Visuals.IMainGrid RootGrid { get; }
        void ZoomExtents();
    }
}

namespace Abt.Controls.SciChart.Model
{
    // PelleTo imports this namespace (AnnotationElement.cs, FunctionalityMaster.cs,
    // ModifierFactory.cs) without using a type of it; a namespace exists only if it holds a type.
    static class NamespacePlaceholder { }
}

namespace Abt.Controls.SciChart.Numerics.CoordinateCalculators
{
    using System.Collections.Generic;

    public interface ICoordinateCalculator<T>
    {
        double GetCoordinate(T dataValue);
        T GetDataValue(double coordinate);
    }

    public interface ICategoryCoordinateCalculator : ICoordinateCalculator<double>
    {
        DateTime TransformIndexToData(int index);
        int TransformDataToIndex(DateTime dataValue);
    }

    /// <summary>
    /// Linear map between data values and pixels of an axis: min lies at pixel 0 (or at the
    /// bottom, when flipped for a vertical axis) and max at the far end.
    /// </summary>
    internal class LinearCalculator : ICoordinateCalculator<double>
    {
        readonly double min, max, size;
        readonly bool flip;

        public LinearCalculator(double min, double max, double size, bool flip)
        {
            this.min = min;
            this.max = max;
            this.size = size;
            this.flip = flip;
        }

        public double GetCoordinate(double dataValue)
        {
            if (max == min)
                return 0;
            double c = (dataValue - min) / (max - min) * size;
            return flip ? size - c : c;
        }

        public double GetDataValue(double coordinate)
        {
            if (size <= 0)
                return min;
            double c = flip ? size - coordinate : coordinate;
            return min + c / size * (max - min);
        }
    }

    /// <summary>
    /// Category axis calculator: pixels map to point indexes, and indexes to the X dates of the
    /// first data series. A date that lies before the first point gives index 0.
    /// </summary>
    internal class CategoryCalculator : LinearCalculator, ICategoryCoordinateCalculator
    {
        readonly IList<DateTime> dates;

        public CategoryCalculator(IList<DateTime> dates, double min, double max, double size)
            : base(min, max, size, false)
        {
            this.dates = dates;
        }

        public DateTime TransformIndexToData(int index)
        {
            if (index < 0)
                index = 0;
            if (index < dates.Count)
                return dates[index];
            // Past the last point the dates go on with the spacing of the last two points.
            TimeSpan step = dates.Count > 1 ? dates[dates.Count - 1] - dates[dates.Count - 2] : TimeSpan.Zero;
            return dates[dates.Count - 1] + new TimeSpan(step.Ticks * (index - dates.Count + 1));
        }

        public int TransformDataToIndex(DateTime dataValue)
        {
            int lo = 0, hi = dates.Count - 1;
            if (hi < 0 || dataValue < dates[0])
                return 0;
            // The last point whose date is not later than the value.
            while (lo < hi)
            {
                int mid = (lo + hi + 1) / 2;
                if (dates[mid] <= dataValue)
                    lo = mid;
                else
                    hi = mid - 1;
            }
            return lo;
        }
    }
}
