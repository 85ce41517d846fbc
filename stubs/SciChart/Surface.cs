// Stand-in for Abt.Controls.SciChart.Visuals: the chart surface. It lays out a plot area with
// its axes, keeps series, annotations and one chart modifier, passes mouse input to the modifier,
// and after each change "renders": it ranges the axes, places the annotations and raises Rendered.
// No series is drawn.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Abt.Controls.SciChart.ChartModifiers;
using Abt.Controls.SciChart.Utility.Mouse;
using Abt.Controls.SciChart.Visuals.Annotations;
using Abt.Controls.SciChart.Visuals.Axes;
using Abt.Controls.SciChart.Visuals.RenderableSeries;

namespace Abt.Controls.SciChart.Visuals
{
    public interface IHitTestable
    {
        Point TranslatePoint(Point point, IHitTestable relativeTo);
    }

    public interface IMainGrid : IHitTestable
    {
        event MouseButtonEventHandler MouseLeftButtonDown;
    }

    public interface IChartModifierSurface : IHitTestable
    {
        UIElementCollection Children { get; }
    }

    internal class MainGrid : Grid, IMainGrid
    {
        Point IHitTestable.TranslatePoint(Point point, IHitTestable relativeTo)
        {
            return TranslatePoint(point, relativeTo as UIElement);
        }
    }

    internal class ChartModifierSurface : Canvas, IChartModifierSurface
    {
        Point IHitTestable.TranslatePoint(Point point, IHitTestable relativeTo)
        {
            return TranslatePoint(point, relativeTo as UIElement);
        }
    }

    /// <summary>Background of the plot area; styled through SciChartSurface.GridLinesPanelStyle.</summary>
    public class GridLinesPanel : Control
    {
    }

    public static class SciChartGroup
    {
        public static readonly DependencyProperty VerticalChartGroupProperty = DependencyProperty.RegisterAttached("VerticalChartGroup", typeof(string), typeof(SciChartGroup));

        /// <summary>
        /// The group name is only stored, and nothing here reads it. SciChart gives the Y axes of
        /// surfaces in one vertical chart group the same width, so that their plot areas line up.
        /// </summary>
        public static void SetVerticalChartGroup(DependencyObject element, string value)
        {
            element.SetValue(VerticalChartGroupProperty, value);
        }
    }

    /// <summary>Scroll bar under a chart; it follows ParentSurface and keeps its colours.</summary>
    public class SciChartOverview : Control
    {
        /// <summary>
        /// This overview only holds these values and draws nothing. SciChart's overview draws the
        /// parent surface's data and lets the user drag the visible X range.
        /// </summary>
        public ISciChartSurface ParentSurface { get; set; }
        public Color SeriesColor { get; set; }
        public Brush AreaBrush { get; set; }
        public Color NonSelectedRangeColor { get; set; }
    }

    public class SciChartSurface : Control, ISciChartSurface
    {
        public static readonly DependencyProperty RenderableSeriesProperty = DependencyProperty.Register("RenderableSeries",
            typeof(ObservableCollection<IRenderableSeries>), typeof(SciChartSurface));

        // Surfaces alive now, for passing mouse moves to the other surfaces of a mouse event group.
        static readonly List<WeakReference> surfaces = new List<WeakReference>();

        readonly MainGrid rootGrid = new MainGrid();
        readonly GridLinesPanel gridLinesPanel = new GridLinesPanel();
        readonly ChartModifierSurface modifierSurface = new ChartModifierSurface { Background = Brushes.Transparent };
        readonly Canvas annotationCanvas = new Canvas();
        readonly Grid modifierHost = new Grid { Visibility = Visibility.Collapsed };
        readonly ObservableCollection<IRenderableSeries> renderableSeries = new ObservableCollection<IRenderableSeries>();
        readonly AnnotationCollection annotations;
        IAxis xAxis;
        AxisCollection yAxes;
        IChartModifier chartModifier;
        bool renderPending, rendering;

        public SciChartSurface()
        {
            rootGrid.ColumnDefinitions.Add(new ColumnDefinition());
            rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition());
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.Children.Add(gridLinesPanel);
            rootGrid.Children.Add(modifierSurface);
            rootGrid.Children.Add(annotationCanvas);
            rootGrid.Children.Add(modifierHost);
            AddVisualChild(rootGrid);

            annotations = new AnnotationCollection(this);
            renderableSeries.CollectionChanged += RenderableSeries_CollectionChanged;
            SetValue(RenderableSeriesProperty, renderableSeries);
            YAxes = new AxisCollection();

            rootGrid.MouseMove += (s, e) => ToModifiers(e, (m, a) => m.OnModifierMouseMove(a), true);
            rootGrid.MouseDown += RootGrid_MouseDown;
            rootGrid.MouseUp += (s, e) => { rootGrid.ReleaseMouseCapture(); ToModifiers(e, (m, a) => m.OnModifierMouseUp(a), false); };
            rootGrid.MouseWheel += (s, e) => ToModifiers(e, (m, a) => { a.WheelDelta = e.Delta; m.OnModifierMouseWheel(a); }, false);
            rootGrid.MouseLeave += (s, e) => { if (chartModifier != null) ((ChartModifierBase)chartModifier).OnParentSurfaceMouseLeaveInternal(); };
            rootGrid.SizeChanged += (s, e) => InvalidateElement();

            lock (surfaces)
            {
                surfaces.RemoveAll(w => !w.IsAlive);
                surfaces.Add(new WeakReference(this));
            }
        }

        public event EventHandler<EventArgs> Rendered;

        public IAxis XAxis
        {
            get { return xAxis; }
            set
            {
                Place(xAxis as UIElement, null, 0, 0);
                xAxis = value;
                Place(xAxis as UIElement, this, 1, 0);
                InvalidateElement();
            }
        }

        public AxisCollection YAxes
        {
            get { return yAxes; }
            set
            {
                if (yAxes != null)
                {
                    yAxes.CollectionChanged -= YAxes_CollectionChanged;
                    foreach (var a in yAxes)
                        Place(a as UIElement, null, 0, 0);
                }
                yAxes = value;
                yAxes.CollectionChanged += YAxes_CollectionChanged;
                YAxes_CollectionChanged(null, null);
            }
        }

        public ObservableCollection<IRenderableSeries> RenderableSeries { get { return renderableSeries; } }
        public AnnotationCollection Annotations { get { return annotations; } }
        public IMainGrid RootGrid { get { return rootGrid; } }
        public IChartModifierSurface ModifierSurface { get { return modifierSurface; } }
        internal Canvas ModifierSurfaceCanvas { get { return modifierSurface; } }
        public object GridLinesPanel { get { return gridLinesPanel; } }
        public RenderPriority RenderPriority { get; set; }

        public Style GridLinesPanelStyle
        {
            get { return gridLinesPanel.Style; }
            set { gridLinesPanel.Style = value; }
        }

        /// <summary>
        /// The one modifier that takes the mouse. The one it replaces is taken off the surface
        /// while it still knows the surface, so it can remove what it added.
        /// </summary>
        public IChartModifier ChartModifier
        {
            get { return chartModifier; }
            set
            {
                var old = chartModifier as ChartModifierBase;
                if (old != null)
                {
                    modifierHost.Children.Remove(old);
                    old.Attach(null);
                }
                chartModifier = value;
                var modifier = value as ChartModifierBase;
                if (modifier != null)
                {
                    modifier.Attach(this);
                    modifierHost.Children.Add(modifier);
                }
            }
        }

        /// <summary>Shows all data: the X axis takes its whole range and the Y axes fit it.</summary>
        public void ZoomExtents()
        {
            if (xAxis != null)
                xAxis.VisibleRange = xAxis.GetMaximumRange();
            foreach (var axis in yAxes.OfType<AxisBase>())
            {
                var range = axis.DataRange();
                if (range != null)
                    axis.VisibleRange = range;
            }
        }

        /// <summary>Asks for a render pass; several changes in a row give one pass.</summary>
        internal void InvalidateElement()
        {
            if (rendering || renderPending)
                return;
            renderPending = true;
            var priority = RenderPriority == RenderPriority.Immediate ? DispatcherPriority.Render
                : RenderPriority == RenderPriority.Low ? DispatcherPriority.ApplicationIdle : DispatcherPriority.Background;
            Dispatcher.BeginInvoke(new Action(Render), priority);
        }

        void Render()
        {
            renderPending = false;
            rendering = true;
            try
            {
                foreach (var axis in new[] { xAxis }.Concat(yAxes).OfType<AxisBase>())
                    axis.ApplyAutoRange();
                foreach (var annotation in annotations.OfType<AnnotationBase>())
                    annotation.Place(this);
            }
            finally
            {
                rendering = false;
            }
            if (Rendered != null)
                Rendered(this, EventArgs.Empty);
        }

        internal IAxis FirstYAxis { get { return yAxes.FirstOrDefault(); } }

        internal void AddAnnotationElement(UIElement element)
        {
            var parent = VisualTreeHelper.GetParent(element) as Panel;
            if (parent != null)
                parent.Children.Remove(element);
            annotationCanvas.Children.Add(element);
            InvalidateElement();
        }

        internal void RemoveAnnotationElement(UIElement element)
        {
            annotationCanvas.Children.Remove(element);
            InvalidateElement();
        }

        void Place(UIElement axis, SciChartSurface owner, int row, int column)
        {
            if (axis == null)
                return;
            var axisBase = axis as AxisBase;
            if (axisBase != null)
                axisBase.ParentSurface = owner;
            if (owner == null)
            {
                rootGrid.Children.Remove(axis);
                return;
            }
            if (!rootGrid.Children.Contains(axis))
                rootGrid.Children.Add(axis);
            Grid.SetRow(axis, row);
            Grid.SetColumn(axis, column);
        }

        void YAxes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e != null && e.OldItems != null)
                foreach (var a in e.OldItems)
                    Place(a as UIElement, null, 0, 0);
            if (e != null && e.Action == NotifyCollectionChangedAction.Reset)
                foreach (var a in rootGrid.Children.OfType<NumericAxis>().ToList())
                    Place(a, null, 0, 0);
            // Every Y axis goes into the same cell to the right of the plot area, whatever its
            // alignment, so several Y axes overlap here. SciChart lays them out side by side on
            // the side that their AxisAlignment gives.
            foreach (var a in yAxes)
                Place(a as UIElement, this, 0, 1);
            InvalidateElement();
        }

        void RenderableSeries_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (var s in e.OldItems.OfType<BaseRenderableSeries>())
                    s.ParentSurface = null;
            foreach (var s in renderableSeries.OfType<BaseRenderableSeries>())
                s.ParentSurface = this;
            InvalidateElement();
        }

        void RootGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left && e.ClickCount == 2)
            {
                ToModifiers(e, (m, a) => m.OnModifierDoubleClick(a), false);
                return;
            }
            if (e.ChangedButton == MouseButton.Left)
                rootGrid.CaptureMouse();
            ToModifiers(e, (m, a) => m.OnModifierMouseDown(a), false);
        }

        /// <summary>
        /// Gives a mouse event to this surface's modifier as master; a move also goes to the
        /// modifiers of the other surfaces in the same mouse event group, not as master.
        /// </summary>
        void ToModifiers(MouseEventArgs e, Action<ChartModifierBase, ModifierMouseArgs> action, bool toGroup)
        {
            var modifier = chartModifier as ChartModifierBase;
            if (modifier == null)
                return;
            var point = e.GetPosition(rootGrid);
            var buttons = e.LeftButton == MouseButtonState.Pressed ? MouseButtons.Left
                : e.RightButton == MouseButtonState.Pressed ? MouseButtons.Right
                : e.MiddleButton == MouseButtonState.Pressed ? MouseButtons.Middle : MouseButtons.None;
            var button = e as MouseButtonEventArgs;
            if (button != null)
                buttons = button.ChangedButton == MouseButton.Left ? MouseButtons.Left
                    : button.ChangedButton == MouseButton.Right ? MouseButtons.Right : MouseButtons.Middle;
            var keys = Keyboard.Modifiers;
            var mouseModifier = (keys & ModifierKeys.Control) != 0 ? MouseModifier.Ctrl
                : (keys & ModifierKeys.Shift) != 0 ? MouseModifier.Shift
                : (keys & ModifierKeys.Alt) != 0 ? MouseModifier.Alt : MouseModifier.None;
            action(modifier, new ModifierMouseArgs(point, buttons, mouseModifier, true, this));
            if (!toGroup)
                return;
            string group = MouseManager.GetMouseEventGroup(modifier);
            if (string.IsNullOrEmpty(group))
                return;
            List<SciChartSurface> others;
            lock (surfaces)
                others = surfaces.Select(w => w.Target as SciChartSurface).Where(s => s != null && s != this).ToList();
            foreach (var other in others)
            {
                var otherModifier = other.chartModifier as ChartModifierBase;
                if (otherModifier != null && MouseManager.GetMouseEventGroup(otherModifier) == group)
                    action(otherModifier, new ModifierMouseArgs(point, buttons, mouseModifier, false, this));
            }
        }

        protected override int VisualChildrenCount { get { return 1; } }

        protected override Visual GetVisualChild(int index) { return rootGrid; }

        protected override Size MeasureOverride(Size constraint)
        {
            rootGrid.Measure(constraint);
            return rootGrid.DesiredSize;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            rootGrid.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }
    }
}

namespace Abt.Controls.SciChart.Visuals.Tooltips
{
    // PelleTo imports this namespace (ChartAreaMaster.cs) without using a type of it; a namespace
    // exists only if it holds a type.
    static class NamespacePlaceholder { }
}

namespace Abt.Controls.SciChart.Visuals.CustomModifiers
{
    // PelleTo imports this namespace (AnnotationElement.cs) without using a type of it.
    static class NamespacePlaceholder { }
}
