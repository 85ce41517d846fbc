/*
 * Runs one chart panel of a trading view: a SciChart surface with its visual series, axis
 * formatting, theme colours, annotations and a side list of series. The price constructor builds
 * the main candle area with a last-price marker, a horizontal price line and an OHLC caption. The
 * other constructor builds an indicator area whose X visible range is bound two-way to the price
 * area's X axis. Series enter through AddIndicator or CreateViewSeries, which append a renderable
 * series and record its position in ChartSeries.index. UpdateSeries then pushes candles from each
 * node incrementally, using ChartSeries.last as the cursor of what is already drawn. Style, theme
 * and deletion changes replace renderable series in place and carry their DataSeries over, so
 * points are not recomputed.
 */
using System;
using System.Windows.Controls;
using System.Collections.Generic;
using Abt.Controls.SciChart.Visuals.RenderableSeries;
using Abt.Controls.SciChart.Model.DataSeries;
using Abt.Controls.SciChart.Visuals.Annotations;
using Abt.Controls.SciChart.Visuals;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows;
using PelleTo.Series;
using System.Windows.Input;
using System.Linq;
using TradingCoreLib;
using Abt.Controls.SciChart.ChartModifiers;
using Abt.Controls.SciChart.Visuals.Axes;
using Abt.Controls.SciChart;
using System.Windows.Data;

namespace PelleTo
{
    /// <summary>
    /// The index stored in each ChartSeries must equal the position of its renderable series in
    /// ChartControl.RenderableSeries. Creation, restyling, hiding, redrawing and deletion all look
    /// series up through that match.
    /// </summary>
    public class ChartArea : ViewChartComponent
    {
        // Идет программная корректировка видимого диапазона
        bool stacked;
        /// <summary>
        /// Builds the series list UI for this area; ReloadSeriesListPanel puts its GetPanel result
        /// into SeriesListPanel whenever the list is expanded.
        /// </summary>
        public SeriesListViewPanel SeriesPanel;
        // Текущие координаты курсора 
        Point currMouse;
        // Предыдущие координаты курсора
        Point prevMouse;
        // Кнопка для активации/деактивации масштабирования по оси Y
        public Button button_autoY;
        /// <summary>
        /// Белый треугольник, который открывает или закрывает список серий 
        /// </summary>
        // Аннотация белого треугольника
        TextAnnotation CollapseAnnotation;
        // Курсор с названием индикатора
        AxisMarkerAnnotation AxisAnnotation;
        // Горизонтальная линия курсора
        public HorizontalLineAnnotation PriceLine;
        // Заголовок графика цен
        Label PriceSeriesInformationLabel;
        // Надпись отмечающая выключенность автоскроллинга
        Label AutoScrollLabel;
        // Мышь на последней свече.Если область не ценовая, то всегда true
        bool IsMouseAtLastCandle;
        // Область является ценовой 
        bool IsPriceChart;
        // Формат курсоров
        string AxisStringFormat;
        // Стэк панель с индикаторами
        public StackPanel SeriesListPanel;
        // Текущая тема графиков
        Theme CurrentTheme;
        // Стиль для кнопки удаления индикатора
        public Style RemoveSeriesStyleButton;
        // Стиль серий цен текущей области
        public ViewSeriesStyle ChartStyle;
        /// <summary>
        /// График p
        /// </summary>
        public SciChartSurface chartControl;
        /// <summary>
        /// The setter only stores the surface; each constructor assigns it once, before axes,
        /// annotations and handlers are attached to it.
        /// </summary>
        public SciChartSurface ChartControl
        {
            get { return chartControl; }
            set
            {
                chartControl = value;
            }
        }
        // Класс, рисующий линии тренда, фибоначчи
        public AnnotationMaster annotMaster;
        /// <summary>
        /// Текущий модификатор текущей области
        /// </summary>
        public ModifierType CurrentModifier;
        /// <summary>
        /// Серии области
        /// </summary>
        public List<ChartSeries> Series;
        /// <summary>
        /// Обертка серий
        /// </summary>
        public List<ChartSeries> Wrappers;
        /// <summary>
        /// Название области
        /// </summary>
        public string Name;

        /// <summary>
        /// Raised by RedrawSeriesAndChildren with this area and the series passed in; with no
        /// subscriber the call does nothing.
        /// </summary>
        public event RedrawSeriesAndChildrenDelegate OnRedrawSeriesAndChildren;
        /// <summary>
        /// Raised both by Close and by a click on the red X annotation that the indicator
        /// constructor adds.
        /// </summary>
        public event ClosingDelegate OnClose;
        /// <summary>
        /// Raised from SeriesPanel_OnSeriesRemove when the list panel asks to remove a series; the
        /// area itself deletes nothing at that point and leaves it to the subscriber.
        /// </summary>
        public event RemoveSeriesDelegate OnSeriesRemove;
        /// <summary>
        /// Область была свернута
        /// </summary>
        bool PanelHidden = true;

        /// <summary>
        /// Изменяет цвета области на заданную тему
        /// </summary>
        /// <param name="theme">Новая тема</param>
        public void UseTheme(Theme theme)
        {
            // The stored theme is also read later by CreateViewSeries, HideSeries and
            // ChangeSeriesStyle for candle and OHLC brushes, so series built after this call pick
            // up the new colours.
            CurrentTheme = theme;

            // PriceLine, AxisAnnotation and the two labels exist only in an area built by the
            // price constructor, which is why this block is limited to IsPriceChart.
            if (IsPriceChart)
            {
                if (Series.Count > 0)
                {
                    Series[0].Color = theme.PriceSeriesColor;
                    // Rebuilding the price renderable through ChangeSeriesStyle is what applies
                    // the new up and down candle brushes, because those brushes are set only when
                    // a renderable is created. The existing DataSeries is carried over, so no
                    // candles are reloaded.
                    ChangeSeriesStyle(0, Series[0]);
                    AutoScrollLabel.Foreground = PriceSeriesInformationLabel.Foreground = new SolidColorBrush(CurrentTheme.PriceSeriesOHLCLabel);
                }

                PriceLine.Stroke = AxisAnnotation.Background = new SolidColorBrush(CurrentTheme.AxisLabelBackground);
                AxisAnnotation.Foreground = new SolidColorBrush(CurrentTheme.AxisLabelStroke);
            }

            ChartControl.Background = new SolidColorBrush(CurrentTheme.ChartForeground);
            ChartControl.Foreground = new SolidColorBrush(CurrentTheme.ChartForeground);

            // The grid panel background is set through a style because the surface exposes that
            // panel only through GridLinesPanelStyle.
            var styleBackGround = new Style(typeof(GridLinesPanel));
            var setterBackGround = new Setter(Control.BackgroundProperty, new SolidColorBrush(CurrentTheme.ChartBackground));
            styleBackGround.Setters.Add(setterBackGround);
            ChartControl.GridLinesPanelStyle = styleBackGround;

            // One major and one minor Line style are built and shared by the Y and X axes so both
            // grids match. Major lines are drawn 1.5 thick, while minor lines keep their default
            // thickness.
            var styleMajorGrid = new Style(typeof(Line));
            var majorGridSetter = new Setter(Line.StrokeProperty, new SolidColorBrush(CurrentTheme.MajorGridColor));
            var majorGridStrokeThicknessSetter = new Setter(Line.StrokeThicknessProperty, 1.5);
            styleMajorGrid.Setters.Add(majorGridSetter);
            styleMajorGrid.Setters.Add(majorGridStrokeThicknessSetter);

            var styleMinorGrid = new Style(typeof(Line));
            var minorGridSetter = new Setter(Line.StrokeProperty, new SolidColorBrush(CurrentTheme.MinorGridColor));
            styleMinorGrid.Setters.Add(minorGridSetter);

            // Only the first Y axis is themed. ChangeAxisTextFormating replaces that axis with a
            // new one, so a format change made after this call drops these grid styles and the
            // tick brush until UseTheme runs again.
            ChartControl.YAxes[0].MajorGridLineStyle = styleMajorGrid;
            ChartControl.YAxes[0].MinorGridLineStyle = styleMinorGrid;
            ChartControl.YAxes[0].TickTextBrush = new SolidColorBrush(CurrentTheme.AxisTextColor);

            ChartControl.XAxis.MajorGridLineStyle = styleMajorGrid;
            ChartControl.XAxis.TickTextBrush = new SolidColorBrush(CurrentTheme.AxisTextColor);
            ChartControl.XAxis.MinorGridLineStyle = styleMinorGrid;

            // The list colour is set first, and ReloadSeriesListPanel then rebuilds the visible
            // list so it shows the new colour. When the list is collapsed it stays empty.
            SeriesPanel.SetColor(CurrentTheme.SeriesListColor);

            ReloadSeriesListPanel();
        }
        /// <summary>
        /// Очищает область
        /// </summary>
        public void Clear()
        {
            // Annotations are saved before the data is reset, so drawings are kept while the
            // series are emptied.
            annotMaster.Save();
            foreach (ChartSeries series in Series)
            {
                // Resetting last to 0 and clearing the node empties the source candles. The
                // renderable DataSeries on the surface are not touched here.
                series.last = 0;
                series.DataNode.Clear();
            }
        }
        /// <summary>
        /// Находит визуальную серию по индексу (линейной) серии
        /// </summary>
        /// <param name="series">Линейная серия, визуальное представление которой необходимо найти</param>
        /// <returns>Визуальная серия цен</returns>
        public ChartSeries FindSeriesByNode(ISeriesNode series)
        {
            // Matches on the DataNode reference and returns null when no series of this area wraps
            // the node.
            return Series.Find(x => x.DataNode == series);
        }
        /// <summary>
        /// Создает визуальную серию 
        /// </summary>
        /// <param name="series">Серия, по которой необходимо построить новую визуальную серию</param>
        public void CreateViewSeries(ChartSeries series)
        {
            // Binding the node to this area before the renderable is built lets the node reach
            // back to the area during later updates.
            series.DataNode.Area = this;
            // Hidding fires when the series' visibility is toggled. The handler rebuilds the style
            // when the series is shown again and refreshes the side list in both cases.
            series.Hidding += series_Hidding;
            // Each branch appends exactly one renderable series, so the code after the switch
            // reaches it as RenderableSeries.Last(). Candle and OHLC brushes come from
            // CurrentTheme; the other styles use the series' own colours and thickness. An
            // indicator area has a theme only after UseTheme has been called.
            switch (series.Style)
            {
                case ViewSeriesStyle.Candle:
                    {
                        var candleViewSeries = new FastCandlestickRenderableSeries()
                        {
                            UpBodyBrush = new SolidColorBrush(CurrentTheme.UpCandleBody),
                            UpWickColor = CurrentTheme.UpCandleWick,
                            DownBodyBrush = new SolidColorBrush(CurrentTheme.DownCandleBody),
                            DownWickColor = CurrentTheme.DownCandleWick    
                        };
                        chartControl.RenderableSeries.Add(candleViewSeries);
                    }
                    break;
                case ViewSeriesStyle.Column:
                    {
                        var columnViewSeries = new FastColumnRenderableSeries()
                        {
                            SeriesColor = series.Color,
                            StrokeThickness = series.Thickness,
                            FillBrush = new SolidColorBrush(series.Color)
                        };
                        chartControl.RenderableSeries.Add(columnViewSeries);
                    }
                    break;
                case ViewSeriesStyle.Mountain:
                    {
                        var mountainViewSeries = new FastMountainRenderableSeries()
                        {
                            SeriesColor = series.Color,
                            StrokeThickness = series.Thickness,
                            AreaBrush = new SolidColorBrush(series.Color)
                        };
                        chartControl.RenderableSeries.Add(mountainViewSeries);
                    }
                    break;
                case ViewSeriesStyle.Line:
                    {
                        var lineViewSeries = new FastLineRenderableSeries()
                        {
                            SeriesColor = series.Color,
                            StrokeThickness = series.Thickness,
                        };
                        chartControl.RenderableSeries.Add(lineViewSeries);
                    }
                    break;
                case ViewSeriesStyle.OHLC:
                    {
                        FastOhlcRenderableSeries ohlcViewSeries = new FastOhlcRenderableSeries()
                        {
                            AntiAliasing = false,
                            StrokeThickness = 3,
                            UpWickColor = CurrentTheme.UpCandleWick,
                            DownWickColor = CurrentTheme.DownCandleWick
                        };
                        chartControl.RenderableSeries.Add(ohlcViewSeries);
                    }
                    break;
                case ViewSeriesStyle.Scatter:
                    {
                        XyScatterRenderableSeries scatterViewSeries = new XyScatterRenderableSeries()
                        {
                            PointMarkerTemplate = TemplateFactory.ScatterEllipseTemplate(series.Thickness, series.Color)
                        };
                        chartControl.RenderableSeries.Add(scatterViewSeries);
                    }
                    break;
                case ViewSeriesStyle.Band:
                    {
                        // A band takes two line colours and separate up and down fill colours, all
                        // copied from the series.
                        FastBandRenderableSeries viewSeries = new FastBandRenderableSeries()
                        {
                            SeriesColor = series.Color,
                            Series1Color = series.Color2,
                            BandDownColor = series.BandColor,
                            BandUpColor = series.BandColor2                            
                        };
                        chartControl.RenderableSeries.Add(viewSeries);
                    }
                    break;
            }

            IDataSeries newSeries;
            // The data container follows the node, not the style: OHLC nodes get four values per
            // point, band nodes two and all others one. OHLC is tested first, so a node flagged
            // both OHLC and band gets an OHLC series.
            if (series.DataNode.IsOHLCEnabled)
            {
                chartControl.RenderableSeries.Last().DataSeries = new OhlcDataSeries<DateTime, double>();
                newSeries = chartControl.RenderableSeries.Last().DataSeries;
            }
            else if(series.DataNode.band)
            {
                chartControl.RenderableSeries.Last().DataSeries = new XyyDataSeries<DateTime, double>();
                newSeries = chartControl.RenderableSeries.Last().DataSeries;
            }
            else
            {
                chartControl.RenderableSeries.Last().DataSeries = new XyDataSeries<DateTime, double>();
                newSeries = chartControl.RenderableSeries.Last().DataSeries;
            }
            // Setting last to 0 on top of an empty DataSeries makes the next UpdateSeries take its
            // seeding path.
            series.last = 0;
            // The renderable was appended at the end, so its slot is Count - 1. With two series
            // already on the surface, for example, the new one gets index 2.
            series.index = chartControl.RenderableSeries.Count - 1;
            series.DataNode.Area = this;
            Series.Add(series);
        }

        /// <summary>
        /// Only a series that is visible again is rebuilt from its own stored colours and style;
        /// when Hidden is true no renderable is replaced here. The list is reloaded either way so
        /// it reflects the new state.
        /// </summary>
        void series_Hidding(ChartSeries sender)
        {
            if (!sender.Hidden)
                ChangeSeriesStyle(sender.index, sender);
            ReloadSeriesListPanel();
        }
        /// <summary>
        /// Скрывает серию с заданным индексом
        /// </summary>
        /// <param name="index">Индекс серии, которую необходимо скрыть</param>
        public void HideSeries(int index)
        {
            // A fresh ChartSeries is used only to get default style and a transparent colour. Only
            // the style it starts with decides which branch runs. The replacement renderable
            // series keeps the current DataSeries so the points survive until it is shown again.
            var prevData = ChartControl.RenderableSeries[index].DataSeries;
            var hiddenSeries=new ChartSeries(){Color=Colors.Transparent};
            switch (hiddenSeries.Style)
            {
                case ViewSeriesStyle.Candle:
                    {
                        ChartControl.RenderableSeries[index] = new FastCandlestickRenderableSeries()
                        {
                            UpBodyBrush = new SolidColorBrush(CurrentTheme.UpCandleBody),
                            UpWickColor = CurrentTheme.UpCandleWick,
                            DownBodyBrush = new SolidColorBrush(CurrentTheme.DownCandleBody),
                            DownWickColor = CurrentTheme.DownCandleWick    
                        };
                    }
                    break;
                case ViewSeriesStyle.Column:
                    {
                        ChartControl.RenderableSeries[index] =  new FastColumnRenderableSeries()
                        {
                            SeriesColor = hiddenSeries.Color,
                            StrokeThickness = hiddenSeries.Thickness,
                            FillBrush = new SolidColorBrush(hiddenSeries.Color)
                        };
                    }
                    break;
                case ViewSeriesStyle.Mountain:
                    {
                        ChartControl.RenderableSeries[index] = new FastMountainRenderableSeries()
                        {
                            SeriesColor = hiddenSeries.Color,
                            StrokeThickness = hiddenSeries.Thickness,
                            AreaBrush = new SolidColorBrush(hiddenSeries.Color)
                        };
                    }
                    break;
                case ViewSeriesStyle.Line:
                    {
                        ChartControl.RenderableSeries[index] = new FastLineRenderableSeries()
                        {
                            SeriesColor = hiddenSeries.Color,
                            StrokeThickness = hiddenSeries.Thickness,
                        };
                    }
                    break;
                case ViewSeriesStyle.OHLC:
                    {
                        ChartControl.RenderableSeries[index] = new FastOhlcRenderableSeries()
                        {
                            AntiAliasing = false,
                            StrokeThickness = 3,
                            UpWickColor = CurrentTheme.UpCandleWick,
                            DownWickColor = CurrentTheme.DownCandleWick
                        };
                    }
                    break;
                case ViewSeriesStyle.Scatter:
                    {
                        ChartControl.RenderableSeries[index] = new XyScatterRenderableSeries()
                        {
                            PointMarkerTemplate = TemplateFactory.ScatterEllipseTemplate(hiddenSeries.Thickness, hiddenSeries.Color)
                        };
                    }
                    break;
                case ViewSeriesStyle.Band:
                    {
                        ChartControl.RenderableSeries[index] = new FastBandRenderableSeries()
                        {
                            SeriesColor = hiddenSeries.Color,
                            Series1Color = hiddenSeries.Color2,
                            BandDownColor = hiddenSeries.BandColor,
                            BandUpColor = hiddenSeries.BandColor2
                        };
                    }
                    break;
            }
            // The captured DataSeries is reattached to the new renderable, so hiding never clears
            // or recomputes points.
            ChartControl.RenderableSeries[index].DataSeries = prevData;
        }
        /// <summary>
        /// Меняет опорную серию визуальной серии 
        /// </summary>
        /// <param name="oldSeries">Старая серия</param>
        /// <param name="newSeries">Новая серия</param>
        public void ChangeSeriesNode(ISeriesNode oldSeries, ISeriesNode newSeries)
        {
            // Only the DataNode reference changes. The series' index, its last cursor and the
            // renderable DataSeries stay as they were. The lookup expects oldSeries to be wrapped
            // by a series of this area.
            Series.Find(x => x.DataNode == oldSeries).DataNode = newSeries;
        }

        /// <summary>
        /// Изменяет стиль визуальной серии
        /// </summary>
        /// <param name="series">Серия, визуальную серию которой необходимо изменить</param>
        /// <param name="seriesTemplate">Визуальная серия со свойствами, на которые необходимо заменить текущие</param>
        public void ChangeSeriesStyle(ISeriesNode series, ChartSeries seriesTemplate)
        {
            // The position in the Series list is passed on as the renderable index. This holds
            // because CreateViewSeries appends to both lists together and DeleteViewSeries shifts
            // later indexes down by one. A node that is not found gives -1, and the call is
            // ignored.
            var changedSeries = Series.Find(x => x.DataNode == series);
            int index = Series.IndexOf(changedSeries);
            if (index < 0)
                return;
            ChangeSeriesStyle(index, seriesTemplate);
        }
        /// <summary>
        /// Изменяет стиль визуальной серии
        /// </summary>
        /// <param name="index">Порядковый номер визуальной серии</param>
        /// <param name="series">Визуальная серия со свойствами, на которые необходимо заменить текущие</param>
        public void ChangeSeriesStyle(int index, ChartSeries series)
        {
            // The stored series is found by its renderable index so its settings can be merged
            // from the template before the slot is rebuilt.
            var currentStyle = Series.Find(x => x.index == index);

            // The price series at slot 0 of the price area keeps its stored colours, which
            // UseTheme sets, because its candles are coloured by the theme. Thickness and style
            // are still copied from the template.
            if (!(IsPriceChart && index == 0))
            {
                currentStyle.Color = series.Color;
                currentStyle.Color2 = series.Color2;
                currentStyle.BandColor = series.BandColor;
                currentStyle.BandColor2 = series.BandColor2;
            }
            currentStyle.Thickness = series.Thickness;
            currentStyle.Style = series.Style;

            // The DataSeries is captured before the slot is replaced and reattached at the end, so
            // a style change does not rebuild any points.
            var prevData = ChartControl.RenderableSeries[index].DataSeries;

            // Column, Mountain, Line and Scatter draw from currentStyle after the merge above,
            // while Band takes its four colours straight from the template. Candle and OHLC take
            // theirs from the theme.
            switch (series.Style)
            {
                 case ViewSeriesStyle.Candle:
                    {
                        ChartControl.RenderableSeries[index] = new FastCandlestickRenderableSeries()
                        {
                            UpBodyBrush = new SolidColorBrush(CurrentTheme.UpCandleBody),
                            UpWickColor = CurrentTheme.UpCandleWick,
                            DownBodyBrush = new SolidColorBrush(CurrentTheme.DownCandleBody),
                            DownWickColor = CurrentTheme.DownCandleWick    
                        };
                    }
                    break;
                case ViewSeriesStyle.Column:
                    {
                        ChartControl.RenderableSeries[index] =  new FastColumnRenderableSeries()
                        {
                            SeriesColor = currentStyle.Color,
                            StrokeThickness = currentStyle.Thickness,
                            FillBrush = new SolidColorBrush(currentStyle.Color)
                        };
                    }
                    break;
                case ViewSeriesStyle.Mountain:
                    {
                        ChartControl.RenderableSeries[index] = new FastMountainRenderableSeries()
                        {
                            SeriesColor = currentStyle.Color,
                            StrokeThickness = currentStyle.Thickness,
                            AreaBrush = new SolidColorBrush(currentStyle.Color)
                        };
                    }
                    break;
                case ViewSeriesStyle.Band:
                    {
                        ChartControl.RenderableSeries[index] = new FastBandRenderableSeries()
                        {
                            SeriesColor = series.Color,
                            Series1Color = series.Color2,
                            BandDownColor = series.BandColor,
                            BandUpColor = series.BandColor2
                        };
                    }
                    break;
                case ViewSeriesStyle.Line:
                    {
                        ChartControl.RenderableSeries[index] = new FastLineRenderableSeries()
                        {
                            SeriesColor = currentStyle.Color,
                            StrokeThickness = currentStyle.Thickness,
                        };
                    }
                    break;
                case ViewSeriesStyle.OHLC:
                    {
                        ChartControl.RenderableSeries[index] = new FastOhlcRenderableSeries()
                        {
                            AntiAliasing = false,
                            StrokeThickness = 3,
                            UpWickColor = CurrentTheme.UpCandleWick,
                            DownWickColor = CurrentTheme.DownCandleWick
                        };
                    }
                    break;
                case ViewSeriesStyle.Scatter:
                    {
                        ChartControl.RenderableSeries[index] = new XyScatterRenderableSeries()
                        {
                            PointMarkerTemplate = TemplateFactory.ScatterEllipseTemplate(currentStyle.Thickness, currentStyle.Color)
                        };
                    }
                    break;
            }
            ChartControl.RenderableSeries[index].DataSeries = prevData;
        }
        public void UpdateCharts()
        {
            // Each series is passed its node's full candle list. The cursor in UpdateSeries means
            // only the last drawn candle and any newer ones are actually touched.
            foreach (var s in Series)
            {
                var data = s.DataNode.Data;
                UpdateSeries(data, s);
            }
        }
        public void RedrawSeriesAndChildren(ChartSeries ser)
        {
            if (OnRedrawSeriesAndChildren != null)
            {
                OnRedrawSeriesAndChildren(this, ser);
            }
        }
        public void RedrawSeries(ChartSeries series)
        {
            // Emptying the DataSeries sends UpdateSeries down its seeding path, so the whole node
            // is redrawn from candle 0. The cast type has to match the one CreateViewSeries picked
            // with the same OHLC-then-band test.
            if (series.DataNode.IsOHLCEnabled)
            {
                (chartControl.RenderableSeries[series.index].DataSeries as OhlcDataSeries<DateTime, double>).Clear();
                UpdateSeries(series.DataNode.Data, series);
            }
            else if (series.DataNode.band)
            {
                (chartControl.RenderableSeries[series.index].DataSeries as XyyDataSeries<DateTime, double>).Clear();
                UpdateSeries(series.DataNode.Data, series);
            }
            else 
            {
                (chartControl.RenderableSeries[series.index].DataSeries as XyDataSeries<DateTime, double>).Clear();
                UpdateSeries(series.DataNode.Data, series);
            }
        }
        /// <summary>
        /// Новые данные для серии
        /// Добавлет и обновляет точки в графике
        /// </summary>
        /// <param name="candles">data - массив свечек</param>
        /// <param name="series">Визуальная серия, данные которой обновляются/добавляются</param>
        public void UpdateSeries(List<Candle> candles, ChartSeries series)
        {
            // Empty input leaves both the chart and the cursor unchanged, and the GrowBy below is
            // not recomputed.
            if (candles.Count <= 0)
                return;

            // Вычисление маскимального смешения по Х
            double setout = (double)(candles.Count + 3) / (double)candles.Count - 1d;
            double now_setout;
            // Leading nodes need futureOffset + 2 bars of room instead. For example, 100 candles
            // with futureOffset 10 give 112 / 100 - 1 = 0.12. The largest value over all leading
            // series wins, so every area reserves the same room for the series that shifts
            // furthest.
            foreach (var s in Series.Where(s => s.DataNode.leading && s.DataNode.Data.Count > 0))
            {
                now_setout = (double)(s.DataNode.Data.Count + s.DataNode.futureOffset + 2) / (double)s.DataNode.Data.Count - 1d;
                if (now_setout > setout)
                    setout = now_setout;
            }

            // Zero on the left keeps the first bar at the left edge; only the right side grows.
            chartControl.XAxis.GrowBy =
                new DoubleRange(0, setout);

            // Band nodes store High as the upper line and Low as the lower line of each point.
            if (series.DataNode.band)
            {
                XyyDataSeries<DateTime, double> viewseries = chartControl.RenderableSeries[series.index].DataSeries as XyyDataSeries<DateTime, double>;
                if (viewseries == null)
                    return;

                // Seeding first adds a NaN point one timeframe before the first candle, which
                // gives the axis an empty slot on the left. Leading series then get futureOffset
                // NaN placeholders, and the first real candle follows with last set to 0.
                // TimeFrameType is cast to int and passed to AddSeconds, so a value of 60 puts the
                // blank point 60 seconds before the first candle.
                if (viewseries.Count == 0)
                {
                    viewseries.Append(candles[0].BeginTime.AddSeconds(-(int)candles[0].TimeFrameType), double.NaN, double.NaN);
                    if (series.DataNode.leading)
                    {
                        for (int i = 0; i < series.DataNode.futureOffset; i++)
                            viewseries.Append(candles[0].BeginTime.AddSeconds((int)candles[0].TimeFrameType * i), double.NaN, double.NaN);
                    }
                    viewseries.Append(candles[0].BeginTime, candles[0].High, candles[0].Low);
                    series.last = 0;
                }
                else
                {
                    // For a series that is already seeded, the point at candles[last] is updated
                    // in place, because the last drawn candle may have changed since the previous
                    // call.
                    viewseries.Update(candles[series.last].BeginTime, candles[series.last].High, candles[series.last].Low);
                }

                List<DateTime> newxDate = new List<DateTime>();
                List<double> newHighValues = new List<double>();
                List<double> newCloseValues = new List<double>();
                List<double> newOpenValues = new List<double>();
                List<double> newLowValues = new List<double>();
                // New points from last + 1 onward are collected and appended in one batch. The
                // loop stops at the first null slot, so empty slots at the end of the list are not
                // plotted.
                for (int i = series.last + 1; i < candles.Count && candles[i] != null; i++)
                {
                    newxDate.Add(candles[i].BeginTime);
                    newOpenValues.Add(candles[i].High);
                    newLowValues.Add(candles[i].Low);
                }

                if (newxDate.Count > 0)
                {
                    viewseries.Append(newxDate, newOpenValues, newLowValues);
                }
                // The cursor is read from the node's own list, not from the candles argument. For
                // example, with last 5 and eight non-null candles, candle 5 is updated, candles 6
                // and 7 are appended, and last becomes 7.
                series.last = series.DataNode.Data.FindLastIndex(c => c != null);

                // Band points are finished here, and the OHLC and single-value paths below are
                // skipped.
                return;
            }
            
            if (series.DataNode.IsOHLCEnabled)
            {
                OhlcDataSeries<DateTime, double> viewseries = chartControl.RenderableSeries[series.index].DataSeries as OhlcDataSeries<DateTime, double>;
                if (viewseries == null)
                    return;

                if (viewseries.Count == 0)
                {
                    // This is the same seeding as the band path but with four NaN values and no
                    // future placeholders, so an OHLC series is never shifted by futureOffset.
                    viewseries.Append(candles[0].BeginTime.AddSeconds(-(int)candles[0].TimeFrameType), double.NaN, double.NaN, double.NaN, double.NaN);
                    viewseries.Append(candles[0].BeginTime, candles[0].Open, candles[0].High, candles[0].Low, candles[0].Close);
                    series.last = 0;
                }
                else
                {
                    // The newest drawn candle is rewritten with its current open, high, low and
                    // close.
                    viewseries.Update(candles[series.last].BeginTime, candles[series.last].Open, candles[series.last].High, candles[series.last].Low, candles[series.last].Close);
                }

                List<DateTime> newxDates = new List<DateTime>();
                List<double> newOpenValues = new List<double>();
                List<double> newCloseValues = new List<double>();
                List<double> newHighValues = new List<double>();
                List<double> newLowValues = new List<double>();
                // This loop has no null check, so the OHLC path expects every candle after last to
                // be present.
                for (int i = series.last + 1; i < candles.Count; i++)
                {
                    newxDates.Add(candles[i].BeginTime);
                    newOpenValues.Add(candles[i].Open);
                    newCloseValues.Add(candles[i].Close);
                    newHighValues.Add(candles[i].High);
                    newLowValues.Add(candles[i].Low);
                }

                if (newxDates.Count > 0)
                {
                    viewseries.Append(newxDates, newOpenValues, newHighValues, newLowValues, newCloseValues);
                    // Если пользователь следит за графиком и осуществляется добавление новой свечи
                    if ((int)ChartControl.XAxis.VisibleRange.Max + 2 >= (int)ChartControl.XAxis.GetMaximumRange().Max &&
                        (int)ChartControl.XAxis.GetMaximumRange().Max > (int)ChartControl.XAxis.VisibleRange.Min)
                    {
                        // The window keeps its width and slides right. For example, visible 80..99
                        // with a new maximum of 101 passes 99 + 2 >= 101 and becomes 82..101. If
                        // the user has scrolled further back, the range is left alone. Values on
                        // this category axis are bar indexes, and indicator areas follow through
                        // their binding.
                        int differenceValue = (int)ChartControl.XAxis.VisibleRange.Diff;
                        ChartControl.XAxis.VisibleRange.Max = (int)ChartControl.XAxis.GetMaximumRange().Max;
                        ChartControl.XAxis.VisibleRange.Min = (int)ChartControl.XAxis.GetMaximumRange().Max - differenceValue;
                    }
                }

                // From here on, last points at the newest candle, which the caption and marker
                // below read.
                series.last = series.DataNode.Data.FindLastIndex(c => c != null);

                
                // The caption follows the newest candle only while the mouse is not over an older
                // bar. ChartControl_MouseMove and ChartControl_MouseLeave set this flag.
                if (IsPriceChart && IsMouseAtLastCandle)
                {
                    this.PriceSeriesInformationLabel.Content =
                        string.Format("O: {0}   H: {1}   L: {2}   C: {3}   D: {4} ",
                        candles[series.last].Open.ToString(AxisStringFormat), candles[series.last].High.ToString(AxisStringFormat), candles[series.last].Low.ToString(AxisStringFormat), candles[series.last].Close.ToString(AxisStringFormat), candles[series.last].BeginTime);
                }
                // Обновление значения цены для крайней свечи
                if (AxisAnnotation != null)
                {
                   // AxisAnnotation is created only by the price constructor, so an indicator area
                   // skips this step. Otherwise the marker and the price line both move to the
                   // latest close.
                   PriceLine.Y1 = AxisAnnotation.Y1 = candles[series.last].Close;
                   AxisAnnotation.FormattedValue = candles[series.last].Close.ToString();
                }
            }
            else
            {
                // Single-value series plot Close only, so any node that is neither OHLC nor band
                // is drawn as its close prices.
                XyDataSeries<DateTime, double> viewseries = chartControl.RenderableSeries[series.index].DataSeries as XyDataSeries<DateTime, double>;
                if (viewseries == null)
                    return;

                if (viewseries.Count == 0)
                {
                    // The seeding matches the band path: a leading blank slot, futureOffset
                    // placeholders for leading nodes, then the first close with last reset to 0.
                    viewseries.Append(candles[0].BeginTime.AddSeconds(-(int)candles[0].TimeFrameType), double.NaN);
                    if (series.DataNode.leading)
                    {
                        for (int i = 0; i < series.DataNode.futureOffset; i++)
                            viewseries.Append(candles[0].BeginTime.AddSeconds((int)candles[0].TimeFrameType * i), double.NaN);
                    }
                    viewseries.Append(candles[0].BeginTime, candles[0].Close);
                    series.last = 0;
                }
                else
                {
                    viewseries.Update(candles[series.last].BeginTime, candles[series.last].Close);
                }

                List<DateTime> newxDate = new List<DateTime>();
                List<double> newCloseValues = new List<double>();
                List<double> newOpenValues = new List<double>();
                List<double> newHighValues = new List<double>();
                List<double> newLowValues = new List<double>();
                // The batch stops at the first null candle, the same as the band path.
                for (int i = series.last + 1; i < candles.Count && candles[i] != null; i++)
                {
                    newxDate.Add(candles[i].BeginTime);
                    newCloseValues.Add(candles[i].Close);
                }

                if (newxDate.Count > 0)
                {
                    viewseries.Append(newxDate, newCloseValues);
                }
                // The cursor again comes from the node's data, so the next call starts by
                // refreshing this candle.
                series.last = series.DataNode.Data.FindLastIndex(c => c != null);
            }


        }

        /// <summary>
        /// Меняет формат курсоров
        /// </summary>
        /// <param name="textformat">Формат курсора</param>
        public void ChangeAxisTextFormating(string textformat)
        {
            // The format is stored so the OHLC captions written by UpdateSeries and
            // ChartControl_MouseMove format prices the same way as the axis.
            AxisStringFormat = textformat;
            //Удаляем старые стили
            ChartControl.YAxes.Clear();
            //Добавляем новые стили
            ChartControl.YAxes.Add(new NumericAxis()
            {
                AxisAlignment = AxisAlignment.Right,
                Visibility = Visibility.Visible,
                TextFormatting = textformat,
                CursorTextFormatting = textformat,
                GrowBy = new DoubleRange(0.07, 0.07),
                AutoRange = Abt.Controls.SciChart.Visuals.Axes.AutoRange.Always
            });
            // Only the price area has a marker to reformat; indicator areas have no
            // AxisAnnotation.
            if (IsPriceChart)
            {
                AxisAnnotation.ContentStringFormat = textformat;
            }
        }
        /// <summary>
        /// Создает аннотацию сворачивания списка серий
        /// </summary>
        void CreateCollapseSeriesList()
        {
            // Relative coordinates pin the toggle to the top-left corner whatever the data range.
            // It starts as ▼ because PanelHidden starts true, so the list begins collapsed.
            var ann = new TextAnnotation()
            {
                Foreground = new SolidColorBrush(Colors.White),
                Background = new SolidColorBrush(Colors.DarkCyan),
                CoordinateMode = AnnotationCoordinateMode.Relative,
                Text = "▼",
                VerticalAnchorPoint = Abt.Controls.SciChart.Visuals.Annotations.VerticalAnchorPoint.Top,
                HorizontalAnchorPoint = Abt.Controls.SciChart.Visuals.Annotations.HorizontalAnchorPoint.Left,
                FontSize = 8,
                X1 = 0,
                Y1 = 0,
                MinHeight = 0,
            };
            this.CollapseAnnotation = ann;
            CollapseAnnotation.MouseDown += CollapseAnnotation_MouseDown;
            ChartControl.Annotations.Add(CollapseAnnotation);
        }

        public void ReloadSeriesListPanel()
        {
            // Clearing first keeps the panel from being added twice. When the list is collapsed,
            // the host stack panel is left empty.
            this.SeriesListPanel.Children.Clear();

            if (PanelHidden)
                return;
            this.SeriesListPanel.Children.Add(this.SeriesPanel.GetPanel(this.RemoveSeriesStyleButton));
        }
        /// <summary>
        /// Открывает или закрывает список серий
        /// </summary>
        void CollapseAnnotation_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The flag is flipped before the reload so the panel is added or removed to match, and
            // the arrow then shows the new state.
            PanelHidden = !PanelHidden;
            ReloadSeriesListPanel();
            if (PanelHidden)
            {
                CollapseAnnotation.Text = "▼";
            }
            else
            {
                CollapseAnnotation.Text = "▲";
            }
        }

        /// <summary>
        /// Добавляет индикатор в текущую область
        /// </summary>
        /// <param name="indicator">Индикатор, которых необходимо включить в область</param>
        /// <param name="children">Серии, которых отображают результаты построения</param>
        public void AddIndicator(ChartSeries series, List<ChartSeries> children = null)
        {

            // The parent node is bound to this area even when only its children are drawn.
            series.DataNode.Area = this;
            // With children, the parent is listed in the side panel together with them, but only
            // the children get renderable series. Without children, the series itself is both
            // listed and drawn.
            if (children != null)
            {
                SeriesPanel.AddSeries(series, children);
                foreach (var child in children)
                {
                    addIndicator(child);
                    
                }
            }
            else
            {
                SeriesPanel.AddSeries(series, null);
                addIndicator(series);
            }           
            
        }
        void addIndicator(ChartSeries series)
        {
            // CreateViewSeries runs first, so the renderable and its DataSeries exist before
            // UpdateSeries looks them up by index.
            CreateViewSeries(series);
            // Построения индикатора
            series.DataNode.ReloadOption();
            series.DataNode.Area = this;
            // A node with a parent recomputes its data from the parent's candles before drawing; a
            // root node is drawn from the data it already holds.
            if (series.DataNode.Parent != null)
            {
                series.DataNode.UpdateData(series.DataNode.Parent.Data);
            }
            var candles = series.DataNode.Data;
            UpdateSeries(candles, series);
            ReloadSeriesListPanel();
        }
        /// <summary>
        /// Удаление индикатора из списка серий и самого индикатора с помощью кнопки
        /// </summary>
        /// <param name="series">Индикатор, который удаляется</param>
        public void DeleteViewSeries(ISeriesNode series)
        {
            // The series is removed from the panel and from the list before its renderable, whose
            // slot is taken from the series' index.
            ChartSeries s = Series.Find(x => x.DataNode == series);
            SeriesPanel.RemoveSeries(s);
            Series.Remove(s);
            int delindex = s.index;
            ChartControl.RenderableSeries.RemoveAt(delindex);
            // Later series move down one slot to match RemoveAt. With indexes 0..3 and 1 deleted,
            // 2 becomes 1 and 3 becomes 2, and each is rebuilt at its new slot with its DataSeries
            // kept.
            foreach (ChartSeries ser in Series)
            {
                if (ser.index > delindex)
                {
                    ser.index--;
                    ChangeSeriesStyle(ser.index, ser);
                }
            }
            ReloadSeriesListPanel();
        }
        public void ChangeTheme(string theme_name)
        {
        }
        /// <summary>
        /// Закрывает область
        /// </summary>
        public void Close()
        {
            // Closing is left to subscribers; the area does not detach itself from the UI here.
            if (OnClose != null)
                OnClose(this);
        }
        /// <summary>
        /// Закрывает область
        /// </summary>
        void CloseAnnotation_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The close annotation does the same as Close, so both routes reach the same
            // subscribers.
            if (OnClose != null)
                OnClose(this);
        }
        /// <summary>
        /// Выполняет привязку для графиков
        /// </summary>
        void Bind()
        {
            Binding bindingVisibleRangeToZoomAll = new Binding()
            {
                Source = ChartControl.RenderableSeries,
                Mode = BindingMode.OneWay
            };
            ChartControl.SetBinding(SciChartSurface.RenderableSeriesProperty, bindingVisibleRangeToZoomAll);
        }
        /// <summary>
        /// Инициализирует область
        /// </summary>
        /// <param name="PriceChart">Ценовая область</param>
        /// <param name="stackpanel">Стэк панель индикаторов</param>
        /// <param name="removebuttonstyle">Стиль кнопки удаления</param>
        public ChartArea(ChartArea PriceChart, StackPanel stackpanel, Style removebuttonstyle)
        {
            #region SeriesListPanel(left side)
            this.RemoveSeriesStyleButton = removebuttonstyle;
            // The list panel is given this area, and its collapse and remove requests are routed
            // back through the handlers below.
            SeriesPanel = new SeriesListViewPanel(this);
            SeriesPanel.CollapsedButtonClick += new CollapsedChanged(SeriesPanel_CollapsedButtonClick);
            SeriesPanel.OnSeriesRemove += SeriesPanel_OnSeriesRemove;
            SeriesListPanel = stackpanel;
            #endregion

            Series = new List<ChartSeries>();
            // An indicator area hides its own X axis and shows the price area's bars through the
            // binding below. Its Y axis auto-ranges with a 10% margin at the top and bottom.
            ChartControl = new SciChartSurface() { XAxis = new CategoryDateTimeAxis() { Visibility= Visibility.Hidden}, YAxes = new AxisCollection() 
            { 
                new NumericAxis() 
                {
                    AxisAlignment = AxisAlignment.Right,
                    Visibility = Visibility.Visible, 
                    TextFormatting = "0.##", 
                    CursorTextFormatting = "0.#",
                    GrowBy = new DoubleRange(0.1,0.1),
                    AutoRange = Abt.Controls.SciChart.Visuals.Axes.AutoRange.Always
                } 
            } };

            Padding();

            // Привязка графиков по вертикали между собой
            SciChartGroup.SetVerticalChartGroup(ChartControl, "MyGroup");
            // Привязка крайних точек к окну

            ChartControl.XAxis.VisibleRange.SetMinMax(((IndexRange)PriceChart.ChartControl.XAxis.VisibleRange).Min, ((IndexRange)PriceChart.ChartControl.XAxis.VisibleRange).Max);
            // Copying the price area's current window and then binding two-way keeps both surfaces
            // on the same bars, so scrolling either one moves the other. The cast to IndexRange
            // relies on the price area's X axis being the CategoryDateTimeAxis that the price
            // constructor creates.
            var bindingVisibleRangeToZoomAll = new Binding()
            {
                Source = PriceChart.ChartControl.XAxis,
                Path = new PropertyPath("VisibleRange"),
                Mode = BindingMode.TwoWay
            };

            ((AxisBase)ChartControl.XAxis).SetBinding(AxisBase.VisibleRangeProperty, bindingVisibleRangeToZoomAll);

            #region Кнопка/аннотация закрытия области
            // Relative (1, 0) with a right and top anchor places the X in the top-right corner. A
            // click on it raises OnClose.
            var ann = new TextAnnotation()
            {
                Foreground = new SolidColorBrush(Colors.White),
                Background = new SolidColorBrush(Colors.Red),
                CoordinateMode = AnnotationCoordinateMode.Relative,
                FontWeight = FontWeights.Bold,
                Text = "X",
                FontFamily = new FontFamily("Arial"),
                VerticalAnchorPoint = Abt.Controls.SciChart.Visuals.Annotations.VerticalAnchorPoint.Top,
                HorizontalAnchorPoint = Abt.Controls.SciChart.Visuals.Annotations.HorizontalAnchorPoint.Right,
                FontSize = 10,
                X1 = 1,
                Y1 = 0,
                MinHeight = 0,
            };
            ann.MouseDown += CloseAnnotation_MouseDown;
            ChartControl.Annotations.Add(ann);
            #endregion
            // Drawing tools work on this area's own surface.
            annotMaster = new AnnotationMaster(ChartControl);
            CreateCollapseSeriesList();
            // Because IsPriceChart is false, PriceLine, AxisAnnotation and the labels stay null,
            // and UseTheme, UpdateSeries and ChangeAxisTextFormating skip them.
            IsPriceChart = false;
            LoadContextMenu();
        }
        /// <summary>
        /// Инициализирует область
        /// </summary>
        /// <param name="stackpanel">Стэк панель индикаторов</param>
        /// <param name="removebuttonstyle">Стиль кнопки удаления</param>
        /// <param name="inforamtionLabel">Заголовок графика цен</param>
        /// <param name="autoScrollLabel">Надпись отмечающая выключенность автоскроллинга</param>
        public ChartArea(StackPanel stackpanel, Style removebuttonstyle, Label inforamtionLabel, Label autoScrollLabel)
        {
            #region Переменные ценовой области
            // Заполняем свечи цветами на случай, если цвета отключены
            CurrentTheme = new Theme()
            {
                UpCandleBody = Colors.Green,
                DownCandleBody = Colors.Red,
                UpCandleWick = Colors.Green,
                DownCandleWick = Colors.Red
            };
            // These labels are owned by the host. UpdateSeries, UseTheme, ChartControl_MouseMove
            // and XAxis_VisibleRangeChanged write to them.
            PriceSeriesInformationLabel = inforamtionLabel;
            AutoScrollLabel = autoScrollLabel;
            #endregion

            #region SeriesListPanel(left side)
            this.RemoveSeriesStyleButton = removebuttonstyle;
            SeriesPanel = new SeriesListViewPanel(this);
            SeriesPanel.CollapsedButtonClick += new CollapsedChanged(SeriesPanel_CollapsedButtonClick);
            SeriesPanel.OnSeriesRemove += SeriesPanel_OnSeriesRemove;
            SeriesListPanel = stackpanel;
            #endregion

            // Серии области
            Series = new List<ChartSeries>();

            // Candle is the default style of the price series in this area.
            ChartStyle = ViewSeriesStyle.Candle;

            // The price X axis reserves 2% on the right until the first UpdateSeries replaces
            // GrowBy.
            ChartControl = new SciChartSurface()
            {
                XAxis = new CategoryDateTimeAxis()
                {
                    GrowBy = new DoubleRange(0, 0.02)
                }
            };

            // Only the price area watches its visible range; indicator areas follow it through
            // their binding.
            ChartControl.XAxis.VisibleRangeChanged += XAxis_VisibleRangeChanged;

            // This Y axis sets no AutoRange of its own, unlike the one in the indicator
            // constructor.
            ChartControl.YAxes = new AxisCollection()
            {
                new NumericAxis() 
                {
                    AxisAlignment = AxisAlignment.Right,
                    Visibility = Visibility.Visible, 
                    TextFormatting = "0", 
                    // Типо этот атрибут указывает количество отображаемых символов после запятой в курсоре (так по идее)
                    CursorTextFormatting = "0",
                    Padding = new Thickness(100),
                    GrowBy = new DoubleRange(0.1,0.1)
                } 
            };

            RowList = new List<RowDefinition>();
            // The group name is the same as the one used by the indicator areas, so the axes of
            // all areas are sized together.
            SciChartGroup.SetVerticalChartGroup(ChartControl, "MyGroup");

            CreateCollapseSeriesList();

            #region Цена крайней точки(курсор)
            // The marker and the line are handed to annotMaster rather than added to Annotations
            // here. UpdateSeries moves both to the latest close.
            AxisAnnotation = new AxisMarkerAnnotation() { ParentSurface = ChartControl };
            AxisAnnotation.MouseLeftButtonDown += new MouseButtonEventHandler(AxisAnnotation_MouseLeftButtonDown);
            #endregion
            #region Горизонтальная линия цен
            // The line stretches horizontally with a fixed width of 2560 so it spans the plot.
            this.PriceLine = new HorizontalLineAnnotation()
            {
                ParentSurface = ChartControl,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Width = 2560,
                StrokeThickness = 1
            };
            #endregion

            annotMaster = new AnnotationMaster(ChartControl);
            annotMaster.PriceMarker = AxisAnnotation;
            annotMaster.PriceLine = PriceLine;

            Padding();

            // The mouse handlers drive the OHLC caption and manual Y scaling, and only the price
            // area has them.
            ChartControl.MouseMove += ChartControl_MouseMove;
            ChartControl.MouseLeave += ChartControl_MouseLeave;


            IsPriceChart = true;
            // This stays true until the mouse moves over an older bar.
            IsMouseAtLastCandle = true;

            LoadContextMenu();
        }
        /// <summary>
        /// Включает/выключает горизонтальную линию цен
        /// </summary>
        void AxisAnnotation_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the last-price marker toggles only the line; the marker itself stays.
            if (PriceLine.Visibility == Visibility.Visible)
                PriceLine.Visibility = Visibility.Hidden;
            else
                PriceLine.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Переключает надпись автоскроллинга и корректирует видимый диапазон
        /// </summary>
        void XAxis_VisibleRangeChanged(object sender, VisibleRangeChangedEventArgs e)
        {
            // stacked is true while this handler sets the range itself, so the change events
            // caused by those assignments are ignored.
            if (stacked)
                return;
            int max = (int)e.NewVisibleRange.Max;
            int min = (int)e.NewVisibleRange.Min;
            int oldmax = (int)e.OldVisibleRange.Max;
            int oldmin = (int)e.OldVisibleRange.Min;
            // The label is shown while the right edge sits on the last bar index and hidden
            // otherwise.
            if (max == (int)ChartControl.XAxis.GetMaximumRange().Max)
            {
                AutoScrollLabel.Visibility = Visibility.Visible;                
            }
            else
            {
                AutoScrollLabel.Visibility = Visibility.Hidden;
            }
            // Мелкий фикс залипания при приближения/отаделения графика
            if ((int)ChartControl.XAxis.VisibleRange.Diff < 10 && oldmin >= 0 &&oldmax > oldmin &&oldmax-oldmin >= 10)
            {
                max = oldmax;
                min = oldmin;
            }
            // The right edge may not pass the last bar. For example, a maximum of 200 with a
            // visible max of 205 clamps max to 200.
            if ((int)ChartControl.XAxis.VisibleRange.Max > (int)ChartControl.XAxis.GetMaximumRange().Max)
            {
                max = (int)ChartControl.XAxis.GetMaximumRange().Max;
            }
            if (max != (int)e.NewVisibleRange.Max || min != (int)e.NewVisibleRange.Min)
            {
                stacked = true;
                // The assignment order keeps Min below Max between the two steps. When the new Max
                // is above the current Min it goes first; otherwise Min is lowered first.
                if (max > (int)ChartControl.XAxis.VisibleRange.Min)
                {
                    ChartControl.XAxis.VisibleRange.Max = max;
                    ChartControl.XAxis.VisibleRange.Min = min;
                }
                else
                {
                    ChartControl.XAxis.VisibleRange.Min = min;
                    ChartControl.XAxis.VisibleRange.Max = max;
                }
                stacked = false;
            }
        }
        /// <summary>
        /// Возвращает информацию цены к последней свече
        /// </summary>
        void ChartControl_MouseLeave(object sender, MouseEventArgs e)
        {
            // The next UpdateSeries then shows the newest candle in the caption again.
            IsMouseAtLastCandle = true;
        }
        /// <summary>
        /// Символьная информация цены приобретает значения свечи под курсором, а так же выполняется ручное масштабирование по оси Y
        /// </summary>
        void ChartControl_MouseMove(object sender, MouseEventArgs e)
        {
            // The position is taken relative to the right-hand Y axis, so X > 0 means the cursor
            // is over the axis rather than the plot.
            currMouse = e.GetPosition(this.ChartControl.YAxes.First() as UIElement);
            if (e.LeftButton == MouseButtonState.Pressed && currMouse.X > 0)
            {
                Mouse.SetCursor(Cursors.ScrollNS);
                // Dragging down, where Y grows, widens every Y range; dragging up narrows it.
                int min_or_max = (currMouse.Y - prevMouse.Y) > 0 ? 1 : -1;
                //маштабирование осциллятора
                var def = 0.9995;
                // button_autoY is not created in this class, so the owner assigns it before a drag
                // can reach this line.
                this.button_autoY.Content = "P";
                this.button_autoY.ToolTip = "Ручное масштабирование";
                foreach (var yaxis in this.chartControl.YAxes)
                {
                    // AutoRange Never keeps the manual range from being recomputed on the next
                    // data update.
                    yaxis.AutoRange = AutoRange.Never;
                    if (min_or_max == 1)
                    {
                        // Each move scales the bounds by 0.05%, so 100..200 becomes 99.95..200.1.
                        yaxis.VisibleRange.Min = yaxis.VisibleRange.AsDoubleRange().Min * def;
                        yaxis.VisibleRange.Max = yaxis.VisibleRange.AsDoubleRange().Max * (2 - def);
                    }
                    else
                    {
                        // Narrowing turns 100..200 into 100.05..199.9 and is skipped once the
                        // bounds would cross.
                        double dif = yaxis.VisibleRange.AsDoubleRange().Max * def;
                        double mif = yaxis.VisibleRange.AsDoubleRange().Min * (2 - def);
                        if (mif < dif)
                        {
                            yaxis.VisibleRange.Max = dif;
                            yaxis.VisibleRange.Min = mif;
                        }
                    }
                }
            }
            // prevMouse is updated on every move, so the direction is measured between consecutive
            // mouse events.
            prevMouse = currMouse;
            // Series[0] is the price series; the caption is refreshed only once it has candles.
            if (Series[0].DataNode.Data.Count > 0)
            {
                Point mousePoint = new Point();
                HitTestInfo seriesElement = new HitTestInfo();
                try
                {
                    var mainSeries = ChartControl.RenderableSeries[0] as BaseRenderableSeries;
                    mousePoint = e.GetPosition(ChartControl.GridLinesPanel as UIElement);
                    if (mainSeries != null)
                    {
                        // The hit index is compared with Series[0].last: at or past it, the
                        // caption is handed back to UpdateSeries; before it, the caption keeps the
                        // values of the bar under the cursor.
                        seriesElement = mainSeries.HitTest(mousePoint, false);
                        if (seriesElement.DataSeriesIndex >= Series[0].last)
                        {
                            IsMouseAtLastCandle = true;
                        }
                        else
                        {
                            IsMouseAtLastCandle = false;
                        }
                        // The caption uses the same AxisStringFormat as the last-candle caption in
                        // UpdateSeries, so both views look alike.
                        this.PriceSeriesInformationLabel.Content =
                           string.Format("O: {0}   H: {1}   L: {2}   C: {3}   D: {4} ",
                              ((double)seriesElement.OpenValue).ToString(AxisStringFormat), ((double)seriesElement.HighValue).ToString(AxisStringFormat), ((double)seriesElement.LowValue).ToString(AxisStringFormat), ((double)seriesElement.CloseValue).ToString(AxisStringFormat), seriesElement.XValue);
                    }
                }
                catch (Exception ex)
                {
                    // A failure in the hit test is reported with the mouse point and the hit
                    // result through the application messaging, instead of escaping the mouse
                    // handler.
                    string errorDescription = "\n\n Значение mousePoint: \n" + mousePoint.ToString();
                    errorDescription += "\n Значение seriesElement: \n" + seriesElement.ToString();
                    new BrataTia.ApplicationMessaging.ApplicationExceptionMessage("PelleTo", "Ошибка в модуле графиков (void ChartControl_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)). \n " + ex.ToString() + errorDescription).Send();
                }
            }
        }
        /// <summary>
        /// Отображает/Скрывает серии в области
        /// </summary>
        void SeriesPanel_CollapsedButtonClick()
        {
            // Toggling from the list panel rebuilds the shown list in the same way as the collapse
            // arrow.
            ReloadSeriesListPanel();

        }
        /// <summary>
        /// Передает запрос на удаление серии из области
        /// </summary>
        public void SeriesPanel_OnSeriesRemove(ChartArea sender, ChartSeries sertoremove)
        {
            // The request is forwarded with this area as sender. The event is invoked directly, so
            // the owner subscribes before the panel can ask for a removal.
            OnSeriesRemove(this, sertoremove);
        }
        private void LoadContextMenu()
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();
            System.Windows.Controls.MenuItem removeMenuItem = new System.Windows.Controls.MenuItem();
            // DataContext carries the surface, so the click handler can find it through the menu
            // item.
            removeMenuItem.DataContext = ChartControl;
            removeMenuItem.Header = "Очистить область";
            removeMenuItem.Click += removeMenuItem_Click;
            contextMenu.Items.Add(removeMenuItem);
            ChartControl.ContextMenu = contextMenu;
        }
        /// <summary>
        /// Задает отступы графика
        /// </summary>
        void Padding()
        {
            // The padding is 10 left, 5 top, 30 right and 5 bottom, in device-independent units;
            // both constructors call this.
            ChartControl.Padding = new Thickness(10, 5, 30, 5);
        }

        void removeMenuItem_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var chartSurface = (sender as System.Windows.Controls.MenuItem).DataContext as SciChartSurface;
            // Editable annotations are collected first and removed in a second pass, because
            // removing from the collection while enumerating it would break the foreach.
            // Annotations with IsEditable left false, such as the close and collapse buttons, are
            // kept.
            var editableElements = new List<IAnnotation>();
            foreach (var a in chartSurface.Annotations)
            {
                if (a.IsEditable)
                    editableElements.Add(a);
            }
            foreach (var el in editableElements)
            {
                chartSurface.Annotations.Remove(el);
            }
        }
    }
}
