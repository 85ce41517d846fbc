/*
 * Coordinates one price chart and a stack of secondary indicator charts in WPF grids, all sharing
 * one data manager, one theme and one overview scroller bound to the price chart's X axis.
 * CreatePriceChart must run before CreateScroll, and StyleMaster, chartParams and DataManager must
 * be set before either. Loading history first saves the visible X range as a center date plus a
 * half-width in bars, then restores it around the same date after the price chart next renders.
 * Each secondary chart gets a splitter row and a chart row in SecondaryGrid; closing one removes
 * both rows and shifts later children up. Removing a series walks the series node tree, so every
 * descendant's view goes with it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Abt.Controls.SciChart;
using Abt.Controls.SciChart.Numerics.CoordinateCalculators;
using Abt.Controls.SciChart.Visuals;
using Abt.Controls.SciChart.Visuals.RenderableSeries;
using Abt.Controls.SciChart.Visuals.Annotations;
using TradingCoreLib;
using System.Collections.Generic;
using System.Linq;
using Abt.Controls.SciChart.Visuals.Axes;
using PelleTo.Indicators;
using PelleTo.Series;
using BrataTia.ApplicationMessaging;
using BrataTia.Messages;
using Abt.Controls.SciChart.Visuals.Tooltips;
using System.Windows.Media.Effects;
using System.Windows.Threading;

namespace PelleTo
{
    public class ChartAreaMaster
    {
        /// <summary>
        /// Serializes access to DataManager data across tick adds, clears, history reloads and
        /// indicator refreshes.
        /// </summary>
        private object locker = new object();
        /// <summary>
        /// Keeps the saved center and deviation consistent between GetVisibleRange capturing them
        /// and the render handler restoring them.
        /// </summary>
        private object visibleRangeLocker = new object();
        /// <summary>
        /// When false, GetVisibleRange keeps the saved center and deviation instead of reading the
        /// axis. SetVisibleRange clears it after zooming to extents and sets it otherwise, and
        /// LoadHistoricalData forces it on.
        /// </summary>
        public bool NeedToRecalcVisibleRange = true;

        public List<ChartArea> SecondaryCharts;

        /// <summary>
        /// Count of row definitions that secondary charts occupy in SecondaryGrid: two per chart,
        /// one for the splitter and one for the chart.
        /// </summary>
        public int numberOfGridRows;
        /// <summary>
        /// Number of secondary charts laid out; 0 means the next chart is the first and must also
        /// open the secondary area in MainGrid.
        /// </summary>
        public int numberOfCharts;

        public ChartArea PriceChart;
        public ChartCreateParams chartParams;
        public SciChartOverview Scroll_X;
        public MainDataManager DataManager;
        public Grid SecondaryGrid;
        public StyleMaster StyleMaster;
        public Grid MainGrid;
        public Theme CurrentTheme;
        public bool RecalcError;
        protected ISeriesNode PriceNode;
        protected GridSplitter MainSplitter;

        /// <summary>
        /// Date at the middle of the visible range, stored as a date so it can be found again after
        /// the bar indexes shift.
        /// </summary>
        protected DateTime VisibleRangeCenter;
        /// <summary>
        /// Half the visible width in bars.
        /// </summary>
        protected int VisibleRangeDeviation;

        /// <summary>
        /// Reads the category X axis and stores its middle as a date and its half-width in bars. It
        /// then subscribes ChartControl_Rendered so SetVisibleRange runs after the next render.
        /// Example: visible indexes 100..160 give center 130 and deviation 30, and
        /// VisibleRangeCenter becomes the date at bar 130. The subscription is made even when
        /// recalculation is skipped, so a restore still follows.
        /// </summary>
        public void GetVisibleRange()
        {
            lock (visibleRangeLocker)
            {
                if (NeedToRecalcVisibleRange)
                {
                    ICategoryCoordinateCalculator calc = null;
                    try
                    {
                        // The cast assumes a category (index-based) axis; any other calculator
                        // throws here and ends in the catch below.
                        calc = (ICategoryCoordinateCalculator)Scroll_X.ParentSurface.XAxis.GetCurrentCoordinateCalculator();
                        if (calc != null)
                        {
                            // The midpoint is truncated to a whole bar index; 100..161 gives 130.
                            int center = (int)((((IndexRange)Scroll_X.ParentSurface.XAxis.VisibleRange).Max + ((IndexRange)Scroll_X.ParentSurface.XAxis.VisibleRange).Min) * 0.5);
                            VisibleRangeDeviation = (int)((((IndexRange)Scroll_X.ParentSurface.XAxis.VisibleRange).Max - ((IndexRange)Scroll_X.ParentSurface.XAxis.VisibleRange).Min) * 0.5);

                            VisibleRangeCenter = calc.TransformIndexToData(center);
                        }
                    }
                    catch (Exception ex)
                    {
                        // The error is reported as an application message and not rethrown, so the
                        // saved center and deviation keep their previous values.
                        new ApplicationExceptionMessage("PelleTo", "Ошибка в модуле графиков (public void GetVisibleRange()). \n " + ex.ToString() + "\n\n Значение Calc: \n" + (calc == null ? "null" : calc.ToString())).Send();
                    }
                }

                PriceChart.ChartControl.Rendered += ChartControl_Rendered;
            }
        }

        /// <summary>
        /// Unsubscribes before restoring, so each GetVisibleRange call leads to at most one
        /// restore.
        /// </summary>
        void ChartControl_Rendered(object sender, EventArgs e)
        {
            PriceChart.ChartControl.Rendered -= ChartControl_Rendered;
            lock(visibleRangeLocker)
            {
                SetVisibleRange();
            }
        }

        /// <summary>
        /// Maps the saved date back to a bar index in the current data and shows deviation bars on
        /// each side of it. Example: the date now sits at bar 250 with deviation 30, giving
        /// 220..280.
        /// </summary>
        public void SetVisibleRange()
        {
            ICategoryCoordinateCalculator calc = null;
            try
            {
                calc = (ICategoryCoordinateCalculator)Scroll_X.ParentSurface.XAxis.GetCurrentCoordinateCalculator();
                int center = calc.TransformDataToIndex(VisibleRangeCenter);
                int min = center - VisibleRangeDeviation;
                int max = center + VisibleRangeDeviation;
                // An index of 0 is taken to mean there is no usable saved position, so the whole
                // data set is shown and later captures keep the old values until something forces
                // recalculation.
                if(center == 0)
                {
                    NeedToRecalcVisibleRange = false;
                    Scroll_X.ParentSurface.ZoomExtents();
                }
                else
                {
                    NeedToRecalcVisibleRange = true;
                    Scroll_X.ParentSurface.XAxis.VisibleRange = new IndexRange(min, max);
                }
            }
            catch (Exception ex)
            {
                new ApplicationExceptionMessage("PelleTo", "Ошибка в модуле графиков (public void SetVisibleRange()). \n " + ex.ToString() + "\n\n Значение Calc: \n" + (calc == null ? "null" : calc.ToString())).Send();
            }
        }

        /// <summary>
        /// The setter renames secondary charts by replacing the old price chart name inside their
        /// names, so it must run before PriceChart.Name changes. Example: renaming "A-M5" to "B-H1"
        /// turns "A-M5 RSI" into "B-H1 RSI".
        /// </summary>
        public string Name
        {
            get { return PriceChart.Name; }
            set
            {
                foreach (var x in SecondaryCharts)
                    x.Name = x.Name.Replace(PriceChart.Name, value);
                PriceChart.Name = value;
                PriceNode.ChangeName(value, null);
            }
        }

        /// <summary>
        /// The price node is fed the current data before any chart redraws, so every chart draws
        /// from the same data.
        /// </summary>
        public void UpdateCharts()
        {
            PriceNode.UpdateData(DataManager.Data);
            PriceChart.UpdateCharts();
            foreach (var x in SecondaryCharts)
                x.UpdateCharts();
        }

        /// <summary>
        /// Runs under locker so a tick can't interleave with ClearData or a history reload on the
        /// same data.
        /// </summary>
        public void AddTick(DateTime time, double price, double volume, double oi)
        {
            lock (locker)
            {
                DataManager.AddTick(time, price, volume, oi);
            }
        }

        /// <summary>
        /// Empties every series' data on the secondary charts, then on the price chart, and finally
        /// DataManager's data. Only the last step holds locker.
        /// </summary>
        public void ClearData()
        {
            foreach (var x in SecondaryCharts)
            {
                // Each data series is cast by its type before Clear.
                foreach (var d in x.ChartControl.RenderableSeries)
                {
                    if (d.DataSeries.DataSeriesType == Abt.Controls.SciChart.Model.DataSeries.DataSeriesType.Ohlc)
                        (d.DataSeries as Abt.Controls.SciChart.Model.DataSeries.OhlcDataSeries<DateTime, double>).Clear();
                    else if (d.DataSeries.DataSeriesType == Abt.Controls.SciChart.Model.DataSeries.DataSeriesType.Xyy)
                        (d.DataSeries as Abt.Controls.SciChart.Model.DataSeries.XyyDataSeries<DateTime, double>).Clear();
                    else
                        (d.DataSeries as Abt.Controls.SciChart.Model.DataSeries.XyDataSeries<DateTime, double>).Clear();
                }
                // Clears the chart itself once its series data is empty.
                x.Clear();
            }
            foreach (var d in this.PriceChart.ChartControl.RenderableSeries)
            {
                if (d.DataSeries.DataSeriesType == Abt.Controls.SciChart.Model.DataSeries.DataSeriesType.Ohlc)
                    (d.DataSeries as Abt.Controls.SciChart.Model.DataSeries.OhlcDataSeries<DateTime, double>).Clear();
                else if (d.DataSeries.DataSeriesType == Abt.Controls.SciChart.Model.DataSeries.DataSeriesType.Xyy)
                    (d.DataSeries as Abt.Controls.SciChart.Model.DataSeries.XyyDataSeries<DateTime, double>).Clear();
                else
                    (d.DataSeries as Abt.Controls.SciChart.Model.DataSeries.XyDataSeries<DateTime, double>).Clear();
            }
            PriceChart.Clear();
            lock (locker)
            {
                DataManager.Data.Clear();
            }
        }

        /// <summary>
        /// Reloads a chart for new parameters. The visible range is saved first, while the axis
        /// still shows the old data, because the restore happens after the next render. The time
        /// frame is set before RecountMarks, which follows it. When the history is empty, the data
        /// is still reloaded but the charts are not redrawn.
        /// </summary>
        public void LoadHistoricalData(List<TradingCoreLib.Candle> price, ChartCreateParams chartP)
        {
            lock (locker)
            {
                // Forces a fresh read of the axis even if the last restore zoomed to extents.
                NeedToRecalcVisibleRange = true;
                // GetVisibleRange takes visibleRangeLocker inside locker; the render handler takes
                // only visibleRangeLocker.
                GetVisibleRange();
                chartParams = chartP;
                DataManager.TimeFrame = chartParams.TimeFrame;
                DataManager.RecountMarks();
                // The name has the form "SecCode-timeframe", and the Name setter also renames the
                // secondary charts that contain the old name.
                Name = chartP.SecCode + "-" + TradingCoreLib.TimeFrameConverter.ConvertToString(chartParams.TimeFrame);
                foreach (var d in SecondaryCharts)
                    d.ReloadSeriesListPanel();
                PriceChart.ReloadSeriesListPanel();

                DataManager.ReloadHistoryData(price);

                if (price.Count > 0)
                    UpdateCharts();
            }
        }

        public void ChangePriceSeriesStyle(ChartSeries series)
        {
            // Index 0 is the candle series that CreatePriceChart adds first.
            PriceChart.ChangeSeriesStyle(0, series);
        }

        /// <summary>
        /// Adds a secondary chart to SecondaryGrid as a splitter row followed by a star-sized chart
        /// row. The first chart gets a zero-height, disabled splitter, because nothing sits above
        /// it in that grid. It also sets the MainGrid weights of the price row and the secondary
        /// area and enables the main splitter. Later charts get an active 6-pixel splitter. Star
        /// heights are relative weights, so with 120 and 55 the price row gets about 2.2 times the
        /// secondary area's share.
        /// </summary>
        public ChartArea CreateNewChart(string Name, double height, double secondaryChartsHeight, double mainChartHeight)
        {
            StackPanel stackPanel = new StackPanel();
            stackPanel.Margin = new Thickness(15, 20, 0, 0);
            stackPanel.MinHeight = 0;

            ChartArea chartArea = new ChartArea(this.PriceChart, stackPanel, this.StyleMaster.RemoveSeriesButtonStyle);
            chartArea.ChartControl.MinHeight = 0;
            double gridSpliterHeight = 6;
            chartArea.Name = Name;

            Grid grid = SecondaryGrid;
            grid.MinHeight = 0;

            RowDefinition newDef1 = new RowDefinition();
            if (numberOfCharts != 0)
            {
                RowDefinition rowDef = new RowDefinition();

                newDef1.Height = new GridLength(gridSpliterHeight, GridUnitType.Pixel);
                rowDef.Height = new GridLength(height, GridUnitType.Star);
                rowDef.MinHeight = 0;
                newDef1.MinHeight = 0;

                GridSplitter gridSplitter1 = new GridSplitter();
                gridSplitter1.ResizeDirection = GridResizeDirection.Rows;
                // PreviousAndNext resizes the chart row above the splitter against this chart's
                // row.
                gridSplitter1.ResizeBehavior = GridResizeBehavior.PreviousAndNext;
                // A very large width makes the splitter span the grid at any window width.
                gridSplitter1.Width = 100000;
                gridSplitter1.ShowsPreview = true;
                gridSplitter1.Height = gridSpliterHeight;
                gridSplitter1.MinHeight = 0;

                // Example: with two charts already present, numberOfGridRows is 4, so the splitter
                // goes to row 4, the chart to row 5, and the count becomes 6.
                Grid.SetRow(gridSplitter1, numberOfGridRows);
                Grid.SetRow(chartArea.ChartControl, numberOfGridRows + 1);
                // RowNumberList keeps the indices that c_OnClose uses to decide which later
                // children move up. RowList keeps the definitions it removes.
                chartArea.RowNumberList.Add(numberOfGridRows);
                chartArea.RowNumberList.Add(numberOfGridRows + 1);
                chartArea.GridSplitter = gridSplitter1;
                numberOfGridRows += 2;

                grid.RowDefinitions.Add(newDef1);
                grid.RowDefinitions.Add(rowDef);
                grid.Children.Add(gridSplitter1);
                grid.Children.Add(chartArea.ChartControl);
                this.SecondaryCharts.Add(chartArea);
                chartArea.RowList.Add(newDef1);
                chartArea.RowList.Add(rowDef);
                numberOfCharts++;
            }
            else
            {
                // MainGrid row 4 holds the secondary area and row 2 holds the price chart, so
                // MainGrid needs at least five rows.
                this.MainGrid.RowDefinitions[2 + 2].Height = new GridLength(secondaryChartsHeight, GridUnitType.Star);
                this.MainGrid.RowDefinitions[2].Height = new GridLength(mainChartHeight, GridUnitType.Star);

                this.MainSplitter.IsEnabled = true;

                RowDefinition rowDef = new RowDefinition();
                rowDef.Height = new GridLength(height, GridUnitType.Star);
                newDef1.Height = new GridLength(0, GridUnitType.Pixel);
                rowDef.MinHeight = 0;
                newDef1.MinHeight = 0;

                grid.RowDefinitions.Add(newDef1);
                grid.RowDefinitions.Add(rowDef);

                GridSplitter gridSplitter2 = new GridSplitter();
                gridSplitter2.ResizeDirection = GridResizeDirection.Rows;
                gridSplitter2.ResizeBehavior = GridResizeBehavior.PreviousAndNext;
                gridSplitter2.Width = 100000;
                gridSplitter2.ShowsPreview = true;
                gridSplitter2.IsEnabled = false;
                gridSplitter2.Height = gridSpliterHeight;
                gridSplitter2.MinHeight = 0;

                Grid.SetRow(gridSplitter2, numberOfGridRows);
                Grid.SetRow(chartArea.ChartControl, numberOfGridRows + 1);
                chartArea.RowNumberList.Add(numberOfGridRows);
                chartArea.RowNumberList.Add(numberOfGridRows + 1);
                numberOfGridRows += 2;

                grid.Children.Add(gridSplitter2);
                grid.Children.Add(chartArea.ChartControl);
                chartArea.GridSplitter = gridSplitter2;
                this.SecondaryCharts.Add(chartArea);
                chartArea.RowList.Add(newDef1);
                chartArea.RowList.Add(rowDef);
                numberOfCharts++;
            }

            // The series panel shares the row of the chart just added, which is the last row.
            Grid.SetRow(stackPanel, numberOfGridRows - 1);
            grid.Children.Add(stackPanel);

            chartArea.UseTheme(this.CurrentTheme);

            // Wiring close, series removal and redraw lets the master keep the grid and the node
            // tree in step with the chart.
            chartArea.OnClose += new ClosingDelegate(c_OnClose);
            chartArea.OnSeriesRemove += new RemoveSeriesDelegate(c_OnSeriesRemove);
            chartArea.OnRedrawSeriesAndChildren += new RedrawSeriesAndChildrenDelegate(chartArea_OnRedrawSeriesAndChildren);

            return chartArea;
        }

        /// <summary>
        /// Looks for the chart that shows this node, checking the price chart first and then the
        /// first secondary chart with a match, and redraws that view. It then recurses into the
        /// node's children, so derived series redraw too, even when the node itself is not shown
        /// anywhere.
        /// </summary>
        void RedrawSeries(ISeriesNode ser)
        {
            ChartSeries seriesToRemove = PriceChart.FindSeriesByNode(ser);
            ChartArea area = null;
            if (seriesToRemove != null)
                area = PriceChart;
            else
                foreach (var c in SecondaryCharts)
                {
                    seriesToRemove = c.FindSeriesByNode(ser);
                    if (seriesToRemove != null)
                    {
                        area = c;
                        break;
                    }
                }
            if (area != null)
            {
                area.RedrawSeries(seriesToRemove);
            }
            foreach (var child in ser.Children)
            {
                RedrawSeries(child);
            }
        }

        void chartArea_OnRedrawSeriesAndChildren(ChartArea sender, ChartSeries series)
        {
            RedrawSeries(series.DataNode);
        }

        /// <summary>
        /// Uses default weights: 55 for the new chart, 55 for the secondary area and 120 for the
        /// price chart.
        /// </summary>
        public ChartArea CreateNewChart(string Name)
        {
            return CreateNewChart(Name, 55, 55, 120);
        }

        /// <summary>
        /// After adding the series, the price node is refreshed from current data under locker so
        /// the new series is computed. UseTheme runs again because the call inside CreateNewChart
        /// happened before this series was on the chart.
        /// </summary>
        public ChartArea CreateNewChart(ChartSeries series)
        {
            var newChart = CreateNewChart(series.Name, 55, 55, 120);
            newChart.AddIndicator(series, null);
            series.DataNode.Area = newChart;
            lock (locker)
            {
                PriceNode.UpdateData(DataManager.Data);
            }
            newChart.UseTheme(CurrentTheme);
            return newChart;
        }

        /// <summary>
        /// Returns right after the first Close, so the loop never continues over a list that
        /// closing may change. c_OnClose ends by calling this again, so it handles any further
        /// empty chart.
        /// </summary>
        void CheckForEmptyArea()
        {
            foreach(var area in SecondaryCharts)
            {
                if(area.Series.Count == 0)
                {
                    area.Close();
                    return;
                }
            }
        }

        /// <summary>
        /// Removes the views of the node and its descendants from every chart, detaches the node
        /// from its parent, then closes a secondary chart left with no series.
        /// </summary>
        void c_OnSeriesRemove(ChartArea sender, ChartSeries seriestoremove)
        {
            RemoveSeries(seriestoremove.DataNode);
            (seriestoremove.DataNode.Parent as ISeriesNode).RemoveChild(seriestoremove.DataNode);
            CheckForEmptyArea();
        }

        /// <summary>
        /// Removes a closed secondary chart's control, series panel and splitter from
        /// SecondaryGrid, then its rows. Example: closing a chart in rows 2 and 3 while rows 4 and
        /// 5 exist moves the children in rows 4 and 5 up to rows 2 and 3. Finally it removes the
        /// chart's series and their descendants from the node tree.
        /// </summary>
        void c_OnClose(object sender)
        {
            ChartArea area = sender as ChartArea;
            this.SecondaryGrid.Children.Remove(area.ChartControl);
            this.SecondaryGrid.Children.Remove(area.SeriesListPanel);
            if (area.GridSplitter != null) this.SecondaryGrid.Children.Remove(area.GridSplitter);
            // For the last remaining chart no children need to move; the secondary area in
            // MainGrid is collapsed to zero and the main splitter is disabled.
            if (numberOfCharts == 1)
            {
                foreach (var d in area.RowList)
                {
                    this.SecondaryGrid.RowDefinitions.Remove(d);
                    this.numberOfGridRows--;
                }
                MainSplitter.IsEnabled = false;
                numberOfCharts--;
                this.MainGrid.RowDefinitions[2 + 2].Height = new GridLength(0, GridUnitType.Pixel);
            }
            else
            {
                // The highest row index that belonged to the closed chart; every child below it
                // moves up by the two removed rows.
                int maxNumber = area.RowNumberList.Max();

                foreach (var d in area.RowList)
                {
                    this.SecondaryGrid.RowDefinitions.Remove(d);
                    this.numberOfGridRows--;
                }

                foreach (var d in this.SecondaryGrid.Children)
                {
                    int n = Grid.GetRow(d as UIElement);
                    if (n > maxNumber) Grid.SetRow(d as UIElement, n - 2);
                }
                numberOfCharts--;
                foreach(var chart in SecondaryCharts)
                {
                    // A chart row squeezed to zero height by a splitter gets back a default weight
                    // of 55 so it stays visible.
                    if(chart.RowList[1].ActualHeight == 0)
                    {
                        chart.RowList[1].Height = new GridLength(55, GridUnitType.Star);
                    }
                }
            }
            SecondaryCharts.Remove(area);
            foreach(var ar in SecondaryCharts)
            {
                // All splitters are re-enabled, then the topmost chart's splitter is disabled,
                // matching how the first chart is created.
                ar.GridSplitter.IsEnabled = true;
            }
            if(SecondaryCharts.Count > 0)
                SecondaryCharts[0].GridSplitter.IsEnabled = false;

            // Each series listed on the closed chart is removed from every chart together with its
            // descendants, then detached from its parent node.
            foreach (var d in area.SeriesPanel.SeriesList)
            {
                RemoveSeries(d.MainSeries.DataNode);
                (d.MainSeries.DataNode.Parent as ISeriesNode).RemoveChild(d.MainSeries.DataNode);
            }
            CheckForEmptyArea();
        }

        /// <summary>
        /// Deletes at most one view of the node in each chart. Each loop breaks right after
        /// deleting, so enumeration does not go on over a collection the deletion may change. It
        /// then recurses into the children from last to first, so the indexes stay valid should the
        /// list shrink during the walk.
        /// </summary>
        public void RemoveSeries(ISeriesNode series)
        {
            foreach (var d in PriceChart.Series)
                if (d.DataNode == series)
                {
                    PriceChart.DeleteViewSeries(series);
                    break;
                }
            foreach (var c in SecondaryCharts)
                foreach (var d in c.Series)
                    if (d.DataNode == series)
                    {
                        c.DeleteViewSeries(series);
                        break;
                    }
            for (int i = series.Children.Count - 1; i >= 0; i--)
            {
                ISeriesNode d = series.Children[i];
                RemoveSeries(d);
            }
        }

        /// <summary>
        /// Builds the price chart in the given grid row, with its series panel and two red labels
        /// overlaid. The second label is a hidden autoscroll notice. The candle series is added
        /// here first, which makes it series 0.
        /// </summary>
        public void CreatePriceChart(Grid grid, int row)
        {
            StackPanel stackPanel = new StackPanel();
            stackPanel.VerticalAlignment = VerticalAlignment.Top;
            stackPanel.HorizontalAlignment = HorizontalAlignment.Left;
            stackPanel.Margin = new Thickness(15, 20, 0, 0);
            stackPanel.MinHeight = 0;

            Label lbl = new Label();
            lbl.FontSize = 14;
            lbl.FontFamily = new FontFamily("Calibri");
            lbl.FontWeight = FontWeights.Bold;
            lbl.Foreground = new SolidColorBrush(Colors.Red);
            lbl.IsHitTestVisible = false;
            lbl.Margin = new Thickness(30, 0, 0, 0);
            lbl.MinHeight = 0;

            Label lbl2 = new Label();
            lbl2.FontSize = 14;
            lbl2.HorizontalAlignment = HorizontalAlignment.Right;
            lbl2.FontFamily = new FontFamily("Calibri");
            lbl2.FontWeight = FontWeights.Bold;
            lbl2.Foreground = new SolidColorBrush(Colors.Red);
            lbl2.IsHitTestVisible = false;
            lbl2.Margin = new Thickness(0, 0, 80, 0);
            lbl2.MinHeight = 0;
            lbl2.Visibility = Visibility.Hidden;
            lbl2.Content = "Автопрокрутка включена";

            PriceChart = new ChartArea(stackPanel, this.StyleMaster.RemoveSeriesButtonStyle, lbl, lbl2);
            PriceChart.Name = Name;
            PriceChart.ChartControl.MinHeight = 0;
            Grid.SetRow(PriceChart.ChartControl, row);
            grid.Children.Add(PriceChart.ChartControl);
            Grid.SetRow(stackPanel, row);
            grid.Children.Add(stackPanel);

            Grid.SetRow(lbl, row);
            grid.Children.Add(lbl);
            Grid.SetRow(lbl2, row);
            grid.Children.Add(lbl2);
            // The axis label format comes from chartParams, which must be set before this call.
            PriceChart.ChangeAxisTextFormating(chartParams.TextFormat);
            PriceChart.AddIndicator(new ChartSeries() { Style = ViewSeriesStyle.Candle, DataNode = new PriceSeries() }, null);
            // Annotations read bars from the same data manager as the charts.
            this.PriceChart.annotMaster.DataManager = this.DataManager;
            // Only series removal and redraw are wired here, not OnClose, so c_OnClose only ever
            // handles secondary charts.
            PriceChart.OnSeriesRemove += new RemoveSeriesDelegate(c_OnSeriesRemove);
            PriceChart.OnRedrawSeriesAndChildren += new RedrawSeriesAndChildrenDelegate(chartArea_OnRedrawSeriesAndChildren);
        }

        /// <summary>
        /// Stores the theme so CreateNewChart can apply it to charts added later. It recolors the
        /// scroller and its parent surface, then themes the price chart and every secondary chart.
        /// </summary>
        public void ChangeTheme(string themeName)
        {
            Theme theme = MyThemeManager.GetTheme(themeName);
            CurrentTheme = theme;
            Scroll_X.SeriesColor = theme.ScrollSeriesColor;
            Scroll_X.AreaBrush = new SolidColorBrush(theme.ScrollAreaColor);
            Scroll_X.NonSelectedRangeColor = theme.ScrollNonSelectedAreaColor;
            Scroll_X.Background = Scroll_X.Foreground = new SolidColorBrush(theme.ScrollBacground);

            (Scroll_X.ParentSurface as SciChartSurface).Background = (Scroll_X.ParentSurface as SciChartSurface).Foreground = new SolidColorBrush(theme.ScrollBacground);

            PriceChart.UseTheme(theme);
            foreach (var ch in SecondaryCharts)
                ch.UseTheme(theme);
        }

        /// <summary>
        /// Must run after CreatePriceChart, because it binds the scroller to the price chart's
        /// control. GetVisibleRange and SetVisibleRange later reach the X axis through this
        /// binding.
        /// </summary>
        protected void CreateScroll(Grid grid, int row)
        {
            Scroll_X = new SciChartOverview();
            Grid.SetRow(Scroll_X, row);
            grid.Children.Add(Scroll_X);
            Scroll_X.ParentSurface = PriceChart.ChartControl;
        }

        /// <summary>
        /// Applies the same render priority to the price chart and every secondary chart.
        /// </summary>
        public void ChangePriority(RenderPriority priority)
        {
            PriceChart.ChartControl.RenderPriority = priority;
            foreach (var ch in this.SecondaryCharts)
                ch.ChartControl.RenderPriority = priority;
        }
    }
}
