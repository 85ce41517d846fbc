/*
 * Drives one chart window. It builds the price chart and scroll strip, loads saved annotations and
 * indicator trees into the price chart or the secondary charts, and switches the mouse modifier
 * used by every chart area. Indicators from a TreeElement tree are made through SeriesFactory,
 * linked to a parent data node, wrapped in ChartSeries and handed to the area chosen by AreaIndex,
 * where 0 is the price chart and n is SecondaryCharts[n-1]. Drawing an annotation installs a
 * creation modifier on each area; its handler styles the result with the current colour and
 * thickness, adds a copy/delete menu and restores CurrentModifier on all areas. The
 * AnnotationCreated event is raised on every mode switch and after each finished drawing.
 */
using Abt.Controls.SciChart;
using Abt.Controls.SciChart.ChartModifiers;
using Abt.Controls.SciChart.Visuals;
using Abt.Controls.SciChart.Visuals.Annotations;
using Abt.Controls.SciChart.Visuals.RenderableSeries;
using BrataTia.ApplicationMessaging;
using PelleTo.Series;
using System;
using System.Collections.Generic;
using System.Linq;
using TradingCoreLib;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Abt.Controls.SciChart.Model;
using Abt.Controls.SciChart.Model.DataSeries;


namespace PelleTo
{
    #region Вспомогательные классы
    /// <summary>
    /// Window-level controller over the inherited PriceChart, SecondaryCharts and DataManager
    /// members; every public switch method touches the price chart first and then each secondary
    /// chart in list order.
    /// </summary>
    public class FunctionalityMaster : ChartAreaMaster
    {
        #region События
        /// <summary>
        /// Raised with this window as the argument when a mode switch drops pending drawing state
        /// and after a drawn annotation is finished, so listeners can refresh tool buttons.
        /// </summary>
        public event AnnotationCreatedType AnnotationCreated;
        #endregion
        #region Поля класса
        private ModifierGroup crosshair;
        private ModifierGroup simpleModifier;
        private ModifierGroup rollover;
        /// <summary>
        /// The creation modifier last assigned; after a tool-switch loop it holds the modifier of
        /// the last secondary area, and ChartControl_MouseDown repoints it at the modifier on the
        /// clicked area, which is the one ClearAnnotationModifiers inspects.
        /// </summary>
        private AnnotationCreationModifier AnnotationCreater;
        /// <summary>
        /// Mode that AllToCurrentModifier restores after a drawing ends; only the crosshair, simple
        /// and rollover switches change it, each also copying it into PriceChart.CurrentModifier.
        /// </summary>
        public ModifierType CurrentModifier;
        /// <summary>
        /// Colour and thickness for new drawings and for restyling selected annotations; until
        /// ChangeColorOfAnnotation or ChangeThicknessOfAnnotation runs they hold the type defaults,
        /// a fully transparent Color and 0.
        /// </summary>
        private Color selectedColor;
        private double selectedThickness;
        /// <summary>
        /// Copied from the static counter below, which is then incremented, so windows built one
        /// after another get 0, 1, 2 and so on; every ModifierFactory call for this window's areas
        /// receives it.
        /// </summary>
        private int windowIndetificator;
        /// <summary>
        /// Maps each tree element to the data node already created for it, so elements reached both
        /// through a Wrapper and through normal recursion are added to a chart only once; recreated
        /// on each public AddSeries call.
        /// </summary>
        private Dictionary<TreeElement, Series.ISeriesNode> UsedElements;
        private static int numberOfWindow = 0;
        /// <summary>
        /// Creation modifiers installed by the line, box and text tools, one per area, so the first
        /// click can keep the one on the clicked area and turn the others back to the simple
        /// modifier.
        /// </summary>
        private List<AnnotationCreationModifier> AnnotationCreatorsList = new List<AnnotationCreationModifier>();
        #endregion
        //Создание окна графика с основной областью цены и полосой прокрутки
        public FunctionalityMaster(ChartCreateParams chartParam, Grid mainGrid, Grid secondaryGrid, GridSplitter splitter, int PriceChartRow, int ScrollChartRow, StyleMaster styles)
        {
            this.StyleMaster = styles;
            SecondaryGrid = secondaryGrid;
            chartParams = chartParam;
            MainSplitter = splitter;
            // The data manager receives the timeframe and this window; its Trades list is later
            // handed to SeriesFactory before each indicator is made.
            DataManager = new MainDataManager(chartParams.TimeFrame, this);
            CreatePriceChart(mainGrid, PriceChartRow);
            CreateScroll(mainGrid, ScrollChartRow);
            // Starts empty, so the initial ChangeToSimpleModifier call only touches the price
            // chart.
            SecondaryCharts = new List<ChartArea>();
            windowIndetificator = numberOfWindow;
            numberOfWindow++;
            crosshair = ModifierFactory.Crosshair(windowIndetificator, Brushes.Gray);
            rollover = ModifierFactory.Rollover(windowIndetificator, chartParams.TextFormat, Brushes.Gray);
            simpleModifier = ModifierFactory.SimpleModifier(windowIndetificator);
            AnnotationCreater = new AnnotationCreationModifier()
            {
                AnnotationType = typeof(LineAnnotation),
                MouseEventGroup = "MyGroup"
            };
            // Data node of the first price series; top-level indicators loaded by AddSeries use it
            // as their parent.
            PriceNode = PriceChart.Series[0].DataNode;
            MainGrid = mainGrid;
            // Puts the window into simple mode and sets CurrentModifier to Simple, which is what
            // drawing handlers later return to until another mode is chosen.
            ChangeToSimpleModifier();
            // Window name is the security code, a dash and the timeframe text, e.g. SecCode "ABC"
            // gives "ABC-" followed by ConvertToString's result.
            Name = chartParam.SecCode + "-" + TimeFrameConverter.ConvertToString(chartParam.TimeFrame);
        }
        //Вспомогательный метод, проверяет пуст ли график
        public bool IsEmptyArea()
        {
            int count = 0;
            // The count is read through Dispatcher.Invoke, which runs synchronously on the chart's
            // UI thread, so the method can be called from other threads such as the loop in
            // AddAnnotation.
            PriceChart.ChartControl.Dispatcher.Invoke(new Action(() => { count = PriceChart.ChartControl.RenderableSeries[0].DataSeries.Count; }));
            // Empty means the first renderable series of the price chart has zero points;
            // secondary charts are not checked.
            if (count > 0)
            {
                return false;
            }
            else { return true; }
        }
        #region Методы добавления информации в окно
        //Метод добавляет аннотации
        public void AddAnnotation(SerializeMaster master)
        {
            // Blocks the calling thread, checking every 100 ms, until the price series holds at
            // least one point, so saved annotations are placed against loaded data.
            while (IsEmptyArea())
            {
                System.Threading.Thread.Sleep(100);
            }
            //Проходим по всем сохраненным окнам с аннотациями
            foreach (AreaElement area in master.Areas)
            {
                // Saved area index: 0 targets the price chart and n targets SecondaryCharts[n-1],
                // e.g. 2 places the annotations on SecondaryCharts[1].
                int ind = area.indexInAreaList;
                //Проходим по всем сохраненным аннотациям в данном окне
                foreach (AnnotationElement anno in area.Annotations)
                {
                    if (ind == 0)
                    {
                        IAnnotation newAnnotation = null;
                        // Building the annotation, attaching its menu and registering it with the
                        // area's annotMaster all happen in one UI-thread call, since they create
                        // and modify WPF objects.
                        PriceChart.ChartControl.Dispatcher.Invoke(new Action(() =>
                        {
                            newAnnotation = anno.GetChartAnnotation(PriceChart.ChartControl);
                            AddContextMenuToAnnotation(newAnnotation as AnnotationBase);
                            PriceChart.annotMaster.AddAnnotation(anno.X1.Value, anno.X2.Value, newAnnotation, PriceChart);
                        }));
                        continue;
                    }
                    else
                    {
                        IAnnotation newAnnotation = null;
                        PriceChart.ChartControl.Dispatcher.Invoke(new Action(() =>
                        {
                            // Rebuilt against the secondary chart's own control so its coordinates
                            // relate to that chart's axes.
                            newAnnotation = anno.GetChartAnnotation(SecondaryCharts[ind - 1].ChartControl);
                            AddContextMenuToAnnotation(newAnnotation as AnnotationBase);
                            SecondaryCharts[ind - 1].annotMaster.AddAnnotation(anno.X1.Value, anno.X2.Value, newAnnotation, SecondaryCharts[ind - 1]);
                        }));
                    }
                }
                // Runs once per saved area, after all of its annotations are registered, so the
                // coordinate recalculation happens once rather than per annotation; focus then
                // goes back to the price chart.
                PriceChart.ChartControl.Dispatcher.Invoke(new Action(() =>
                {//После добавления всех аннотаций необходимо пересчитать их координаты и ренедерить
                    if (ind == 0)
                    {
                        PriceChart.annotMaster.Recalc();
                    }
                    else
                    {
                        SecondaryCharts[ind - 1].annotMaster.Recalc();
                    }
                    PriceChart.ChartControl.Focus();
                }));
            }

        }
        //Метод добавляет индикаторы; создает РеиндерныеСерии и DataSeries для них
        public void AddSeries(TreeElement seriesElement)
        {
            // Recreated per call, so duplicate detection covers only the tree being loaded now and
            // not series added by earlier calls.
            UsedElements = new Dictionary<TreeElement, Series.ISeriesNode>();//Хэш необходим для учета повторений в соответствиях 
            // Indicator и Wrapper
            // По сути в TreeElement, в котором данные обертки лежит Wrapper
            // Также ISeriesNode лежит в ChartSeries, тот что описывает RenderableSeries
            // Для Indicator находим соответсвующий RenderableSeries, а с ним и ChartSeries
            // Для Wrapper не очевидно к какому RenderableSeries будет относиться Wrapper, если данные будут содержать,
            // Indicator, относящиеся к разным областям. Для решения этого добавлен HashTable в котором учитываются 
            // какие данные добавлены, в случае повторение Wrapper считается  elements TreeElements Children с использованием ChartSeries
            // которе на даным этапе обязан залезть в хэш и вытащить соответствующий к нему wrapper, что позволит добавить дочерний Indicator.

            foreach (TreeElement element in seriesElement.Children)
            {
                // The root element itself becomes no series; each of its children is built as a
                // top-level indicator under the price data node.
                AddSeries(element, PriceNode);
            }
        }
        //Рекурсивный подметод AddSeries
        private void AddSeries(TreeElement seriesElement, ISeriesNode parent)
        {
            #region SeriesFactory config
            // SeriesFactory is static, so the trades list is set again before every MakeSeries
            // call to make it refer to this window's data.
            SeriesFactory.trades = DataManager.Trades;
            #endregion
            // A fresh node is made for every element; whether it is a Wrapper decides which branch
            // below configures and places it.
            ISeriesNode node = SeriesFactory.MakeSeries(seriesElement.IndicatorID);
            #region Wrapper
            Wrapper wrapper = node as Wrapper;
            // Plain indicator branch; an element already present in UsedElements was registered by
            // AddChildrenToWrapper as a wrapper's inner node, so the fresh node is neither
            // configured nor parented here.
            if (wrapper == null)//Не Wrapper
            {
                {
                    bool isWrapper = UsedElements.ContainsKey(seriesElement);
                    if (!isWrapper)
                    {
                        node.Param = seriesElement.Parameters;
                        node.OHLC = seriesElement.OHLC;
                        node.ReloadOption();
                        node.SetParent(parent);
                    }
                }
                // Checked again after the block above: for a new element both checks give false
                // and the element is added to a chart below; for a wrapper's inner element both
                // give true and only its children are walked.
                bool isWrapper2 = UsedElements.ContainsKey(seriesElement);
                ChartSeries series = new ChartSeries(node)
                {
                    Color = seriesElement.Color,
                    Color2 = seriesElement.Color2,
                    BandColor = seriesElement.BandColor,
                    BandColor2 = seriesElement.BandColor2,
                    Name = node.Name,
                    Style = seriesElement.Style,
                    Thickness = seriesElement.Thickness
                };
                // Any index of 0 or below goes to the price chart; a positive index n goes to
                // SecondaryCharts[n-1].
                int index = (int)seriesElement.AreaIndex;
                if (index > 0)
                {
                    if (!isWrapper2)
                    {
                        SecondaryCharts[index - 1].AddIndicator(series, null);
                        // Registering after adding lets a later visit of the same element skip
                        // both configuration and the second AddIndicator call.
                        UsedElements.Add(seriesElement, series.DataNode);
                    }
                }
                else
                {
                    if (!isWrapper2)
                    {
                        PriceChart.AddIndicator(series, null);
                        UsedElements.Add(seriesElement, series.DataNode);
                    }

                }
                // A new element's children hang under its own fresh node; children of a wrapper's
                // inner element hang under the node stored for it in UsedElements, so they follow
                // the wrapper's own node tree.
                foreach (TreeElement child in seriesElement.Children)
                {
                    if (!isWrapper2) AddSeries(child, node);
                    else AddSeries(child, UsedElements[seriesElement]);
                }
            }
            else
            {
                // Wrapper branch: the wrapper is always configured and parented, since it is not
                // itself recorded before this point.
                wrapper.Param = seriesElement.Parameters;
                wrapper.OHLC = seriesElement.OHLC;
                wrapper.ReloadOption();
                wrapper.SetParent(parent);
                wrapper.SetParentToAll(wrapper);
                ChartSeries series = new ChartSeries(node)
                {
                    Color = seriesElement.Color,
                    Color2 = seriesElement.Color2,
                    BandColor = seriesElement.BandColor,
                    BandColor2 = seriesElement.BandColor2,
                    Name = node.Name,
                    Style = seriesElement.Style,
                    Thickness = seriesElement.Thickness
                };
                // Must run before the children loop at 237: it registers every tree child paired
                // with an inner node of the wrapper, which makes those children take the skip path
                // when recursion reaches them.
                List<ChartSeries> elements = GetTreeElementsToWrapper(wrapper, seriesElement);
                // Guards against Dictionary.Add throwing ArgumentException when this element is
                // already recorded.
                if (!UsedElements.ContainsKey(seriesElement))
                {
                    UsedElements.Add(seriesElement, series.DataNode);
                }
                int index = (int)seriesElement.AreaIndex;
                if (index > 0)
                {
                    // The wrapper's own series and the ChartSeries for all its inner nodes go to
                    // the same area in one call.
                    SecondaryCharts[index - 1].AddIndicator(series, elements);
                }
                else
                {
                    PriceChart.AddIndicator(series, elements);
                }
                foreach (TreeElement child in seriesElement.Children)
                {
                    AddSeries(child, node);
                }
            }
            #endregion
        }
        //Метод конфигурации ChartSeries для Wrapper
        private void AddChildrenToWrapper(ISeriesNode series, List<ChartSeries> result, TreeElement seriesElement)
        {
            try
            {
                // Inner nodes and tree children are paired by position, node from the wrapper and
                // styling from the tree; e.g. a wrapper with two inner nodes and a tree element
                // with two children yields two ChartSeries and two new UsedElements entries.
                for (int n = 0; n < series.Children.Count; ++n)
                {
                    ISeriesNode node = series.Children[n];
                    ChartSeries seriesNode = new ChartSeries(node)
                    {
                        Color = seriesElement.Children[n].Color,
                        Color2 = seriesElement.Children[n].Color2,
                        BandColor = seriesElement.Children[n].BandColor,
                        BandColor2 = seriesElement.Children[n].BandColor2,
                        Name = node.Name,
                        Style = seriesElement.Children[n].Style,
                        Thickness = seriesElement.Children[n].Thickness
                    };
                    // Dictionary.Add throws ArgumentException if this tree child is already
                    // recorded; like an index past the tree element's children, that ends the walk
                    // in the catch below.
                    UsedElements.Add(seriesElement.Children[n], node);
                    result.Add(seriesNode);
                    // Depth-first, so result holds a child, then all its descendants, then the
                    // next child.
                    if (node.Children.Count > 0) AddChildrenToWrapper(node, result, seriesElement.Children[n]);
                }
            }
            catch (Exception e)
            {
                // Both values are written as text, or "null", and sent with the exception through
                // ApplicationExceptionMessage; nothing is rethrown, so the caller continues with
                // whatever ChartSeries were added before the failure.
                string message = "\n\n Значение series: \n" + (series == null ? "null" : series.ToString());
                message += "\n Значение seriesElement: \n" + ((seriesElement == null) ? "null" : seriesElement.ToString());
                new ApplicationExceptionMessage("PelleTo", "Ошибка в модуле графиков (void AddChildrenToWrapper(ISeriesNode series, List<ChartSeries> result, TreeElement seriesElement)). \n " + e.ToString() + message).Send();
            }

        }
        //Перегруженный метод для сокращения использования
        private List<ChartSeries> GetTreeElementsToWrapper(Wrapper wrap, TreeElement seriesElement)
        {
            // Fills a new list from the wrapper's inner nodes paired with the tree element's
            // children, registering each pair in UsedElements on the way.
            List<ChartSeries> elements = new List<ChartSeries>();
            AddChildrenToWrapper(wrap, elements, seriesElement);
            return elements;
        }
        #endregion
        #region Методы переключения Modifiers
        //Все области переключаются в выбранные ранее модификаторы
        public void AllToCurrentModifier()
        {
            // Leaves drawing mode: drops the creator's unfinished non-editable annotation, forgets
            // the per-area creators and gives every area a new modifier of the kind in
            // CurrentModifier, which itself is not changed.
            ClearAnnotationModifiers();
            AnnotationCreatorsList.Clear();
            if (AnnotationCreated != null) AnnotationCreated(this);
            PriceChart.ChartControl.ChartModifier = ModifierFactory.GetModifier(CurrentModifier, windowIndetificator, chartParams.TextFormat);
            foreach (ChartArea subchart in SecondaryCharts)
            {
                subchart.ChartControl.ChartModifier = ModifierFactory.GetModifier(CurrentModifier, windowIndetificator, chartParams.TextFormat);
            }
        }
        //Модификатор крестик
        public void ChangeToCrosshairModifier()
        {
            // Unlike the other switches, listeners are notified before the pending annotation is
            // cleared.
            if (AnnotationCreated != null) AnnotationCreated(this);
            ClearAnnotationModifiers();
            AnnotationCreatorsList.Clear();

            // Child modifiers of the price chart's current ModifierSurface group that implement
            // IDisposable are disposed before the modifier is replaced.
            if (PriceChart.ChartControl.ModifierSurface is ModifierGroup)
            {
                foreach (IChartModifier iM in (PriceChart.ChartControl.ModifierSurface as ModifierGroup).ChildModifiers)
                {
                    if (iM is IDisposable)
                        (iM as IDisposable).Dispose();
                }
            }
            if (PriceChart.ChartControl.ModifierSurface is ModifierGroup)
            {
                foreach (IChartModifier iM in (PriceChart.ChartControl.ModifierSurface as ModifierGroup).ChildModifiers)
                {
                    if (iM is IDisposable)
                        (iM as IDisposable).Dispose();
                }
            }

            // Each area gets its own crosshair and its own brush built from
            // CurrentTheme.ModifierColor, all sharing this window's identifier.
            PriceChart.ChartControl.ChartModifier = ModifierFactory.Crosshair(windowIndetificator, new SolidColorBrush(CurrentTheme.ModifierColor));
            foreach (ChartArea subchart in SecondaryCharts)
            {
                subchart.ChartControl.ChartModifier = ModifierFactory.Crosshair(windowIndetificator, new SolidColorBrush(CurrentTheme.ModifierColor));
            }
            // The chained assignment stores Crosshair both here and in the price chart, so
            // AllToCurrentModifier brings the crosshair back after a drawing.
            CurrentModifier = PriceChart.CurrentModifier = ModifierType.Crosshair;
        }
        //Простой модификатор
        public void ChangeToSimpleModifier()
        {
            ClearAnnotationModifiers();
            AnnotationCreatorsList.Clear();
            if (AnnotationCreated != null) AnnotationCreated(this);
            // The simple modifier takes only the window identifier, with no brush or text format.
            PriceChart.ChartControl.ChartModifier = ModifierFactory.SimpleModifier(windowIndetificator);
            foreach (ChartArea subchart in SecondaryCharts)
            {
                subchart.ChartControl.ChartModifier = ModifierFactory.SimpleModifier(windowIndetificator);
            }
            CurrentModifier = PriceChart.CurrentModifier = ModifierType.Simple;
        }
        //Модификатор с выводом информации о ценах и времени на каждом графике
        public void ChangeToRolloverModifier()
        {
            ClearAnnotationModifiers();
            AnnotationCreatorsList.Clear();
            if (AnnotationCreated != null) AnnotationCreated(this);
            // Rollover labels use the chart's text format and the theme's modifier colour.
            PriceChart.ChartControl.ChartModifier = ModifierFactory.Rollover(windowIndetificator, chartParams.TextFormat, new SolidColorBrush(CurrentTheme.ModifierColor));
            foreach (ChartArea subchart in SecondaryCharts)
            {
                subchart.ChartControl.ChartModifier = ModifierFactory.Rollover(windowIndetificator, chartParams.TextFormat, new SolidColorBrush(CurrentTheme.ModifierColor));
            }
            CurrentModifier = PriceChart.CurrentModifier = ModifierType.Rollover;
        }
        //Вспомогательный метод, не мешать
        private ISciChartSurface FindAreaByGrid(IMainGrid grid)
        {
            // Surfaces are matched by reference to the grid that raised the mouse event.
            if (PriceChart.ChartControl.RootGrid == grid)
            {
                return PriceChart.ChartControl;
            }

            // Single throws InvalidOperationException if no secondary chart, or more than one,
            // owns the grid.
            return SecondaryCharts.Single(x => x.ChartControl.RootGrid == grid).ChartControl;
        }
        //Метод очищает все модификаторы для создания аннотации
        private void ClearAnnotationModifiers()
        {
            // Handlers set IsEditable to true on finished annotations, so those stay; an
            // annotation the creator still holds that is not editable is removed from the surface
            // it was placed on.
            if ((AnnotationCreater.Annotation as AnnotationBase) != null)
            {
                if (!(AnnotationCreater.Annotation as AnnotationBase).IsEditable)
                    if (AnnotationCreater.ParentSurface != null)
                    {
                        AnnotationCreater.ParentSurface.Annotations.Remove(AnnotationCreater.Annotation as AnnotationBase);
                    }
            }
        }
        //Метод создания аннотаций
        private void ChartControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Unsubscribing from every area first makes this a one-time handler: only the first
            // click after a tool is chosen picks the active area.
            PriceChart.ChartControl.RootGrid.MouseLeftButtonDown -= ChartControl_MouseDown;
            foreach (ChartArea ar in SecondaryCharts)
            {
                ar.ChartControl.RootGrid.MouseLeftButtonDown -= ChartControl_MouseDown;
            }
            if (e.ChangedButton == MouseButton.Left)
            {
                IMainGrid grid = sender as IMainGrid;
                // Maps the clicked grid back to its chart surface so it can be compared with each
                // creator's ParentSurface.
                ISciChartSurface area = FindAreaByGrid(grid);
                foreach (AnnotationCreationModifier item in AnnotationCreatorsList)
                {
                    // The creator on the clicked surface becomes AnnotationCreater; every other
                    // creator releases mouse capture and its area goes back to the simple
                    // modifier, so drawing goes on only where the user clicked.
                    if (item.ParentSurface == area)
                    {
                        AnnotationCreater = item;
                    }
                    else
                    {
                        item.ReleaseMouseCapture();
                        item.ParentSurface.ChartModifier = ModifierFactory.SimpleModifier(windowIndetificator);
                    }
                }
                // Emptied so later mode switches do not act on these creators again.
                AnnotationCreatorsList.Clear();

            }
        }
        #region Методы для создания аннотаций на графике
        //Модификатор создания Линии(прямой) на графике
        public void ChangeToLineAnotationCreaterModifier()
        {
            // With no price data no tool is installed; listeners are still notified so the UI can
            // drop its tool selection.
            if (IsEmptyArea())
            {
                if (AnnotationCreated != null) AnnotationCreated(this);
                return;
            }
            AnnotationCreatorsList.Clear();
            ClearAnnotationModifiers();
            // A separate creator is made for each area, since a chart takes one modifier of its
            // own; all share the same completion handler.
            AnnotationCreater = new AnnotationCreationModifier();

            AnnotationCreater.AnnotationType = typeof(LineAnnotation);
            AnnotationCreater.AnnotationCreated += AnnotationCreater_LineAnnotationCreated;

            PriceChart.ChartControl.ChartModifier = AnnotationCreater;
            // The price chart and each secondary grid get the one-time mouse-down hook, and each
            // creator is listed so the hook can keep the one on the clicked area.
            PriceChart.ChartControl.RootGrid.MouseLeftButtonDown += ChartControl_MouseDown;
            AnnotationCreatorsList.Add(AnnotationCreater);
            foreach (ChartArea subchart in SecondaryCharts)
            {
                AnnotationCreater = new AnnotationCreationModifier();
                AnnotationCreater.AnnotationType = typeof(LineAnnotation);
                AnnotationCreater.AnnotationCreated += AnnotationCreater_LineAnnotationCreated;
                subchart.ChartControl.RootGrid.MouseLeftButtonDown += ChartControl_MouseDown;
                subchart.ChartControl.ChartModifier = AnnotationCreater;
                AnnotationCreatorsList.Add(AnnotationCreater);
            }
        }
        //Модификатор создания вертикальной прямой на графике
        public void ChangeToVerticalLineAnotationCreaterModifier()
        {
            if (IsEmptyArea())
            {
                if (AnnotationCreated != null) AnnotationCreated(this);
                return;
            }
            AnnotationCreatorsList.Clear();
            ClearAnnotationModifiers();
            // Vertical-line creators are built with the current colour and thickness and are
            // neither listed nor hooked to mouse-down, so every area keeps its creator until a
            // drawing finishes.
            AnnotationCreater = new VerticalAnnotationCreation(selectedColor, selectedThickness);
            AnnotationCreater.AnnotationType = typeof(VerticalLineAnnotation);
            AnnotationCreater.AnnotationCreated += AnnotationCreater_VerticalAnnotationCreated;
            PriceChart.ChartControl.ChartModifier = AnnotationCreater;
            foreach (ChartArea subchart in SecondaryCharts)
            {
                AnnotationCreater = new VerticalAnnotationCreation(selectedColor, selectedThickness);
                AnnotationCreater.AnnotationType = typeof(VerticalLineAnnotation);
                AnnotationCreater.AnnotationCreated += AnnotationCreater_VerticalAnnotationCreated;
                subchart.ChartControl.ChartModifier = AnnotationCreater;
            }
        }
        //Модификатор создания Горизонтальной прямой на графике
        public void ChangeToHorizontalAnotationCreaterModifier()
        {
            if (IsEmptyArea())
            {
                if (AnnotationCreated != null) AnnotationCreated(this);
                return;
            }
            AnnotationCreatorsList.Clear();
            ClearAnnotationModifiers();
            // Horizontal-line creators also receive the chart's text format, besides colour and
            // thickness.
            AnnotationCreater = new HorizontalAnnotationCreation(selectedColor, selectedThickness, chartParams.TextFormat);
            AnnotationCreater.AnnotationType = typeof(HorizontalLineAnnotation);
            AnnotationCreater.AnnotationCreated += AnnotationCreater_HorizontalLineAnnotationCreated;
            PriceChart.ChartControl.ChartModifier = AnnotationCreater;
            foreach (ChartArea subchart in SecondaryCharts)
            {
                AnnotationCreater = new HorizontalAnnotationCreation(selectedColor, selectedThickness, chartParams.TextFormat);
                AnnotationCreater.AnnotationType = typeof(HorizontalLineAnnotation);
                AnnotationCreater.AnnotationCreated += AnnotationCreater_HorizontalLineAnnotationCreated;
                subchart.ChartControl.ChartModifier = AnnotationCreater;
            }
        }
        //Модификатор создания аннотации в виде Зеленой синей стрелки на графике
        public void ChangeToUpArrowAnotationCreaterModifier()
        {
            if (IsEmptyArea())
            {
                if (AnnotationCreated != null) AnnotationCreated(this);
                return;
            }
            AnnotationCreatorsList.Clear();
            ClearAnnotationModifiers();
            // Arrow tools draw CustomAnnotation objects; the completion handler fills in the arrow
            // shape.
            AnnotationCreater = new UpArrowAnnotationCreation();
            AnnotationCreater.AnnotationType = typeof(CustomAnnotation);
            AnnotationCreater.AnnotationCreated += AnnotationCreater_UpArrowAnnotationCreated;
            PriceChart.ChartControl.ChartModifier = AnnotationCreater;
            foreach (ChartArea subchart in SecondaryCharts)
            {
                AnnotationCreater = new UpArrowAnnotationCreation();
                AnnotationCreater.AnnotationType = typeof(CustomAnnotation);
                AnnotationCreater.AnnotationCreated += AnnotationCreater_UpArrowAnnotationCreated;
                subchart.ChartControl.ChartModifier = AnnotationCreater;
            }
        }
        //Модификатор создания аннотации в виде Красной стрелки на графике
        public void ChangeToDownArrowAnotationCreaterModifier()
        {
            if (IsEmptyArea())
            {
                if (AnnotationCreated != null) AnnotationCreated(this);
                return;
            }
            AnnotationCreatorsList.Clear();
            ClearAnnotationModifiers();

            AnnotationCreater = new DownArrowAnnotationCreation();

            AnnotationCreater.AnnotationType = typeof(CustomAnnotation);
            AnnotationCreater.AnnotationCreated += AnnotationCreater_DownArrowAnnotationCreated;
            PriceChart.ChartControl.ChartModifier = AnnotationCreater;

            foreach (ChartArea subchart in SecondaryCharts)
            {
                AnnotationCreater = new DownArrowAnnotationCreation();
                AnnotationCreater.AnnotationType = typeof(CustomAnnotation);
                AnnotationCreater.AnnotationCreated += AnnotationCreater_DownArrowAnnotationCreated;
                subchart.ChartControl.ChartModifier = AnnotationCreater;

            }
        }
        //Модификатор создания аннотации в виде Прямоугольника на графике
        public void ChangeToBoxAnotationCreaterModifier()
        {
            if (IsEmptyArea())
            {
                if (AnnotationCreated != null) AnnotationCreated(this);
                return;
            }
            AnnotationCreatorsList.Clear();
            ClearAnnotationModifiers();
            // One Style shared by every area's creator, with border brush and thickness taken from
            // the selection at this moment; later colour or thickness changes do not alter it.
            Style BoxStyle = new Style();
            BoxStyle.TargetType = typeof(BoxAnnotation);
            Setter setter1 = new Setter(BoxAnnotation.BorderBrushProperty, new SolidColorBrush(selectedColor));
            Setter setter2 = new Setter(BoxAnnotation.BorderThicknessProperty, new Thickness(selectedThickness));
            BoxStyle.Setters.Add(setter1);
            BoxStyle.Setters.Add(setter2);
            AnnotationCreater = new AnnotationCreationModifier()
            {
                AnnotationType = typeof(BoxAnnotation),
                AnnotationStyle = BoxStyle
            };
            AnnotationCreater.AnnotationCreated += AnnotationCreater_BoxAnnotationCreated;
            PriceChart.ChartControl.ChartModifier = AnnotationCreater;
            PriceChart.ChartControl.RootGrid.MouseLeftButtonDown += ChartControl_MouseDown;
            AnnotationCreatorsList.Add(AnnotationCreater);
            foreach (ChartArea subchart in SecondaryCharts)
            {
                AnnotationCreater = new AnnotationCreationModifier()
                {
                    AnnotationType = typeof(BoxAnnotation),
                    AnnotationStyle = BoxStyle
                };
                AnnotationCreater.AnnotationCreated += AnnotationCreater_BoxAnnotationCreated;
                subchart.ChartControl.RootGrid.MouseLeftButtonDown += ChartControl_MouseDown;
                subchart.ChartControl.ChartModifier = AnnotationCreater;
                AnnotationCreatorsList.Add(AnnotationCreater);
            }
        }
        //Модификатор создания аннотации в виде Текста на графике
        public void ChangeToTextAnotationCreaterModifier()
        {
            if (IsEmptyArea())
            {
                if (AnnotationCreated != null) AnnotationCreated(this);
                return;
            }
            AnnotationCreatorsList.Clear();
            ClearAnnotationModifiers();
            // Text creators are listed per area, but no mouse-down hook is added for them.
            AnnotationCreater = new AnnotationCreationModifier()
            {
                AnnotationType = typeof(TextAnnotation)
            };
            AnnotationCreater.AnnotationCreated += AnnotationCreater_TextAnnotationCreated;
            PriceChart.ChartControl.ChartModifier = AnnotationCreater;
            AnnotationCreatorsList.Add(AnnotationCreater);
            foreach (ChartArea subchart in SecondaryCharts)
            {
                AnnotationCreater = new AnnotationCreationModifier()
                {
                    AnnotationType = typeof(TextAnnotation)
                };
                AnnotationCreater.AnnotationCreated += AnnotationCreater_TextAnnotationCreated;
                subchart.ChartControl.ChartModifier = AnnotationCreater;
                AnnotationCreatorsList.Add(AnnotationCreater);
            }
        }
        //Метод добавления возможности удаления и копирования созданий Аннотаций
        private void AddContextMenuToAnnotation(AnnotationBase newAnnotation)
        {
            // Each menu item carries the annotation in DataContext, which the click handlers read
            // back to know which annotation to remove or copy; the copy item is placed above the
            // delete item.
            var contextMenu = new ContextMenu();
            MenuItem item = new MenuItem();
            item.DataContext = newAnnotation;
            item.Header = "Удалить";
            item.Click += new RoutedEventHandler(removeMenuItem_Click);
            MenuItem item2 = new MenuItem();
            item2.DataContext = newAnnotation;
            item2.Header = "Создать копию";
            item2.Click += new RoutedEventHandler(CloneMenuItem_Click);
            contextMenu.Items.Add(item2);
            contextMenu.Items.Add(item);
            newAnnotation.ContextMenu = contextMenu;
        }
        //Обработчик события создания Текстовой аннотации
        private void AnnotationCreater_TextAnnotationCreated(object sender, EventArgs e)
        {
            var textAnnotation = (sender as AnnotationCreationModifier).Annotation as AnnotationBase;
            TextAnnotation st = textAnnotation as TextAnnotation;
            if (st != null)
            {
                // Font size grows with thickness: thickness 2 gives (2 + 4) * 3 = 18, and the
                // default 0 gives 12.
                st.FontSize = (selectedThickness + 4) * 3;
                st.Foreground = new SolidColorBrush(selectedColor);
                // X2 is set equal to X1, so the text is anchored at the single clicked point.
                textAnnotation.X2 = textAnnotation.X1;
                st.IsEditable = true;
                st.CanEditText = true;
            }
            AddContextMenuToAnnotation(textAnnotation);
            textAnnotation.ReleaseMouseCapture();
            // Completion leaves drawing mode at once, so each tool activation draws one
            // annotation.
            AllToCurrentModifier();
            if (AnnotationCreated != null) AnnotationCreated(this);
        }
        //Обработчик события создания аннотации в виде Прямоугольника
        private void AnnotationCreater_BoxAnnotationCreated(object sender, EventArgs e)
        {
            var annotationCreater = sender as AnnotationCreationModifier;
            var boxAnnotation = annotationCreater.Annotation as AnnotationBase;
            BoxAnnotation st = boxAnnotation as BoxAnnotation;
            if (st != null)
            {
                // Border thickness and colour are applied to the finished box from the current
                // selection as well.
                st.BorderThickness = new Thickness(selectedThickness);
                st.BorderBrush = new SolidColorBrush(selectedColor);
                st.IsEditable = true;
                st.CanEditText = true;
            }
            AddContextMenuToAnnotation(boxAnnotation);
            annotationCreater.Annotation.ReleaseMouseCapture();
            AllToCurrentModifier();
            if (AnnotationCreated != null) AnnotationCreated(this);
        }
        //Обработчик события создания аннотации в виде Прямой
        private void AnnotationCreater_LineAnnotationCreated(object sender, EventArgs e)
        {
            var annotationCreater = sender as AnnotationCreationModifier;
            var lineAnnotation = annotationCreater.Annotation as AnnotationBase;
            LineAnnotation st = lineAnnotation as LineAnnotation;
            if (st != null)
            {
                // Stroke colour and thickness come from the current selection; IsEditable set to
                // true keeps the line from being removed by ClearAnnotationModifiers.
                st.StrokeThickness = selectedThickness;
                st.Stroke = new SolidColorBrush(selectedColor);
                st.IsEditable = true;
                st.CanEditText = true;
            }
            AddContextMenuToAnnotation(lineAnnotation);
            annotationCreater.Annotation.ReleaseMouseCapture();
            AllToCurrentModifier();
            if (AnnotationCreated != null) AnnotationCreated(this);
        }
        //Метод удаления аннотаций. Обработчик события Меню для Аннотации
        private void removeMenuItem_Click(object sender, RoutedEventArgs e)
        {
            AnnotationBase an = (sender as MenuItem).DataContext as AnnotationBase;
            if (an != null)
            {
                // Removal uses the annotation's own ParentSurface, so the same handler serves
                // annotations on any area.
                an.ParentSurface.Annotations.Remove(an);

            }
        }
        // Метод создания копии аннотации. Обработчик события Меню для Аннотации
        private void CloneMenuItem_Click(object sender, RoutedEventArgs e)
        {
            AnnotationBase an = (sender as MenuItem).DataContext as AnnotationBase;
            // AnnotationElement snapshots the annotation and GetClone builds a new instance, which
            // gets its own context menu and is added to the same surface as the source.
            AnnotationElement anE = new AnnotationElement();
            anE.CloneAnnotation(an);
            if (an != null)
            {
                IAnnotation ani = anE.GetClone();
                AddContextMenuToAnnotation(ani as AnnotationBase);
                an.ParentSurface.Annotations.Add(ani);
            }
        }

        //Обработчик событий создания аннотации в виде горизонтальной прямой
        private void AnnotationCreater_HorizontalLineAnnotationCreated(object sender, EventArgs e)
        {
            var annotationCreater = sender as AnnotationCreationModifier;
            var lineAnnotation = annotationCreater.Annotation as AnnotationBase;
            HorizontalLineAnnotation ha = lineAnnotation as HorizontalLineAnnotation;
            if (ha != null)
            {
                // The label sits at the left and shows the price formatted with the chart's text
                // format.
                ha.HorizontalAlignment = HorizontalAlignment.Right;
                ha.Stroke = new SolidColorBrush(selectedColor);
                ha.StrokeThickness = selectedThickness;
                ha.LabelPlacement = LabelPlacement.Left;
                ha.ShowLabel = true;
                ha.LabelTextFormatting = chartParams.TextFormat;
                ha.IsEditable = true;
                ha.CanEditText = true;
            }
            AddContextMenuToAnnotation(lineAnnotation);
            annotationCreater.Annotation.ReleaseMouseCapture();
            AllToCurrentModifier();
            if (AnnotationCreated != null) AnnotationCreated(this);
        }
        //Обработчик событий создания аннотации в виде вертикальной прямой
        private void AnnotationCreater_VerticalAnnotationCreated(object sender, EventArgs e)
        {
            var annotationCreater = sender as AnnotationCreationModifier;
            var verticalLineAnnotation = annotationCreater.Annotation as AnnotationBase;
            VerticalLineAnnotation verticalLine = verticalLineAnnotation as VerticalLineAnnotation;
            if (verticalLine != null)
            {
                verticalLine.ShowLabel = true;
                // The label shows the time as hours without a leading zero and two-digit minutes,
                // e.g. 9:05.
                verticalLine.LabelTextFormatting = "H:mm";
                verticalLine.StrokeThickness = selectedThickness;
                verticalLine.VerticalAlignment = VerticalAlignment.Stretch;
                verticalLine.Stroke = new SolidColorBrush(selectedColor);
                // X2 is set equal to X1 so the line marks one time value; Stretch makes it span
                // the full chart height.
                verticalLine.X2 = verticalLine.X1;
                verticalLine.IsEditable = true;
                verticalLine.CanEditText = true;
            }
            AddContextMenuToAnnotation(verticalLineAnnotation);
            annotationCreater.Annotation.ReleaseMouseCapture();
            AllToCurrentModifier();
            if (AnnotationCreated != null) AnnotationCreated(this);
        }
        //Обработчик событий создания аннотации в виде красной стрелки
        private void AnnotationCreater_DownArrowAnnotationCreated(object sender, EventArgs e)
        {
            var annotationCreater = sender as AnnotationCreationModifier;
            var Arrow = annotationCreater.Annotation as AnnotationBase;

            CustomAnnotation st = Arrow as CustomAnnotation;

            if (st != null)
            {
                Path p = new Path();
                p.Stroke = Brushes.DarkRed;
                p.Fill = Brushes.DarkRed;
                p.StrokeThickness = 2;
                p = TemplateFactory.DownArrowTemplate();

                // Both corners are set to the clicked point, so the arrow is anchored at one
                // position and its look comes from TemplateFactory.DownArrowTemplate.
                st.X2 = st.X1;
                st.Y2 = st.Y1;
                st.Content = p;
                st.IsEditable = true;
                st.CanEditText = true;
            }
            annotationCreater.Annotation.ReleaseMouseCapture();
            AllToCurrentModifier();
            AddContextMenuToAnnotation(Arrow);
            if (AnnotationCreated != null) AnnotationCreated(this);
        }
        //Обработчик событий создания аннотации в виде синей стрелки
        private void AnnotationCreater_UpArrowAnnotationCreated(object sender, EventArgs e)
        {
            var annotationCreater = sender as AnnotationCreationModifier;
            var Arrow = annotationCreater.Annotation as AnnotationBase;

            CustomAnnotation st = Arrow as CustomAnnotation;

            if (st != null)
            {
                Path p = new Path();
                p.Stroke = Brushes.Green;
                p.Fill = Brushes.Green;
                p.StrokeThickness = 2;
                p = TemplateFactory.UpArrowTemplate();

                // Same single-point anchoring as the down arrow, using
                // TemplateFactory.UpArrowTemplate for the shape.
                st.X2 = st.X1;
                st.Y2 = st.Y1;
                st.Content = p;
                st.IsEditable = true;
                st.CanEditText = true;
            }
            annotationCreater.Annotation.ReleaseMouseCapture();


            AllToCurrentModifier();
            AddContextMenuToAnnotation(Arrow);
            if (AnnotationCreated != null) AnnotationCreated(this);
        }
        #endregion
        #endregion
        #region Методы работы с аннотациями
        //Метод удаления выделенных пользователем аннотаций
        public void RemoveSelectedAnnotation()
        {
            // ToList takes a snapshot first, since removing items from the collection while the
            // Where query enumerates it would throw InvalidOperationException.
            foreach (var item in PriceChart.ChartControl.Annotations.Where(annotation => annotation.IsSelected).ToList())
            {
                PriceChart.ChartControl.Annotations.Remove(item);
            }
            foreach (var subchart in SecondaryCharts)
            {
                foreach (var item in subchart.ChartControl.Annotations.Where(annotation => annotation.IsSelected).ToList())
                {
                    subchart.ChartControl.Annotations.Remove(item);
                }
            }
        }
        //Метод  смены цвета аннотаций
        public void ChangeColorOfAnnotation(Color color)
        {
            // The colour is stored for future drawings even when nothing is selected; selected
            // annotations that are not Line, Box or Text annotations are left as they are.
            selectedColor = color;

            foreach (var item in PriceChart.ChartControl.Annotations.Where(annotation => annotation.IsSelected).ToList())
            {
                LineAnnotation line = item as LineAnnotation;
                if (line != null) line.Stroke = new SolidColorBrush(color);

                BoxAnnotation box = item as BoxAnnotation;
                if (box != null) box.BorderBrush = new SolidColorBrush(color);

                TextAnnotation text = item as TextAnnotation;
                if (text != null) text.Foreground = new SolidColorBrush(color);
            }
            foreach (var subchart in SecondaryCharts)
            {
                foreach (var item in subchart.ChartControl.Annotations.Where(annotation => annotation.IsSelected).ToList())
                {
                    LineAnnotation line = item as LineAnnotation;
                    if (line != null) line.Stroke = new SolidColorBrush(color);

                    BoxAnnotation box = item as BoxAnnotation;
                    if (box != null) box.BorderBrush = new SolidColorBrush(color);

                    TextAnnotation text = item as TextAnnotation;
                    if (text != null) text.Foreground = new SolidColorBrush(color);
                }
            }
        }

        /// <summary>
        /// Stores the thickness for future drawings and applies it to the selected Line and Box
        /// annotations in every area; selected text gets font size (thickness + 4) * 3, e.g. 1
        /// gives 15.
        /// </summary>
        public void ChangeThicknessOfAnnotation(double thickness)
        {
            selectedThickness = thickness;

            foreach (var item in PriceChart.ChartControl.Annotations.Where(annotation => annotation.IsSelected).ToList())
            {
                LineAnnotation line = item as LineAnnotation;
                if (line != null) line.StrokeThickness = thickness;

                BoxAnnotation box = item as BoxAnnotation;
                if (box != null) box.BorderThickness = new Thickness(thickness);

                TextAnnotation text = item as TextAnnotation;
                if (text != null) text.FontSize = (selectedThickness + 4) * 3;
            }
            foreach (var subchart in SecondaryCharts)
            {
                foreach (var item in subchart.ChartControl.Annotations.Where(annotation => annotation.IsSelected).ToList())
                {
                    LineAnnotation line = item as LineAnnotation;
                    if (line != null) line.StrokeThickness = thickness;

                    BoxAnnotation box = item as BoxAnnotation;
                    if (box != null) box.BorderThickness = new Thickness(thickness);

                    TextAnnotation text = item as TextAnnotation;
                    if (text != null) text.FontSize = (selectedThickness + 4) * 3;
                }
            }
        }
        #endregion
    }
    #endregion
}
