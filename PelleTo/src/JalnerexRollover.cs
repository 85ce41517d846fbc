using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Abt.Controls.SciChart;
using Abt.Controls.SciChart.ChartModifiers;
using Abt.Controls.SciChart.Model.DataSeries;
using Abt.Controls.SciChart.Visuals;
using Abt.Controls.SciChart.Visuals.Annotations;
using Abt.Controls.SciChart.Visuals.RenderableSeries;

namespace PelleTo
{
    // Класс взят из примера Chart Modifiers
    /// <summary>
    /// Скопированный из SciChart класс, который необходим для корректного вывода и вычислений по мере исполнения
    /// функции мыши
    /// </summary>
    public class JalnerexRollover : ChartModifierBase
    {
        /// <summary>
        /// Vertical line that follows the cursor. It is added to the surface on the first mouse
        /// move, not in the constructor.
        /// </summary>
        VerticalLineAnnotation verLinePreview;
        TextAnnotation textAnnotation;

        // Callback hittest
        HitTestInfo hitTestTmp;

        /// <summary>
        /// Конструктор должен принять на вход цвет линии
        /// </summary>
        /// <param name="color">Цвет линии</param>
        public JalnerexRollover(Brush color)
        {
            // Инициализация линии на графике - заметна при подсвечивании 
            verLinePreview = new VerticalLineAnnotation
            {
                Stroke = color,
                Opacity = 0.5,
                LabelPlacement = LabelPlacement.Axis,
                StrokeThickness = 5,
                IsHitTestVisible = false,
                Focusable = false,
            };

            // Инициализация тени точки на серии - при вызове заметна только тогда, когда
            // отмечается график
            // Хранит в себе кастомные аннотации, по одной для каждой серии.
            seriesAnnotaion = new List<CustomAnnotation>();

            // Данная аннотация отображает текстовую информацию из точки на графике относящейся к свече
            textAnnotation = new TextAnnotation
            {
                Visibility = Visibility.Hidden,
                Background = new SolidColorBrush(Color.FromArgb(255 - 85, 81, 81, 81)),
                BorderBrush = new SolidColorBrush(Color.FromArgb(255 - 55, 48, 48, 48)),
                BorderThickness = new Thickness(3),
                FontSize = 12,
                CornerRadius = new CornerRadius(10, 10, 10, 10),
                Focusable = false,
            };

           // Tracks whether the box is currently on screen. Its Y1 is only moved when this flag
           // changes, not on every mouse move.
           isTextAnnotationVisible = false;
        }

        /// <summary>
        /// Removes every annotation this modifier added from the current surface before the base
        /// class changes the parent. Without this, the line, box and markers would stay on the old
        /// chart after the modifier is detached.
        /// </summary>
        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            // Remove the annotations from the Surface when the modifier is detached
            if (ParentSurface != null)
            {
                ParentSurface.Annotations.Remove(verLinePreview);
                ParentSurface.Annotations.Remove(textAnnotation);
                if (seriesAnnotaion.Count > 0)
                {
                    foreach (CustomAnnotation item in seriesAnnotaion)
                    {
                        ParentSurface.Annotations.Remove(item);
                    }
                }
                
            }
            base.OnVisualParentChanged(oldParent);
        }

        /// <summary>
        /// Функция вызывается только в том случае, когда курсор находится над графиком
        /// </summary>
        /// <param name="mouseEventArgs">Данные об координатах</param>
        public override void OnModifierMouseMove(ModifierMouseArgs mouseEventArgs)
        {
            // Отрисовка на графике вертикальной линии - для понимания с какой свечой мы работает
            if (verLinePreview.ParentSurface == null)
            {
                // Added lazily because ParentSurface is not available in the constructor. The null
                // check makes sure it is added only once.
                ParentSurface.Annotations.Add(verLinePreview);
            }

            // Отрисовка на канваса и скрытие текста по умолчанию

            if (!ParentSurface.Annotations.Contains(textAnnotation))
            {
                // Starts far outside any normal visible range, so the box does not flash at the
                // origin before the first hit.
                textAnnotation.X1 = -500;
                textAnnotation.Y1 = -500;
                ParentSurface.Annotations.Add(textAnnotation);
            }

            // Вычисление координат на графике
            double y1Tmp = 0;
            // Converts the mouse point into ModifierSurface coordinates, which the vertical line
            // uses for its position.
            Point point = ((IHitTestable)ParentSurface.RootGrid).TranslatePoint(mouseEventArgs.MousePoint, ModifierSurface);

            // Position of the current series in RenderableSeries. It must stay in step with
            // seriesAnnotaion, one marker per series.
            int pointTmp = 0;

            // Markers are rebuilt only when there are more series than markers. For example, 2
            // markers and 3 series means 2 are removed and 3 are created. If series are removed,
            // the existing markers are kept.
            if (ParentSurface.RenderableSeries.Count > seriesAnnotaion.Count)
            {
                if (seriesAnnotaion.Count > 0)
                {
                    foreach (CustomAnnotation item in seriesAnnotaion)
                    {
                        ParentSurface.Annotations.Remove(item);
                    }
                }
                seriesAnnotaion.Clear();
                foreach (IRenderableSeries series in ParentSurface.RenderableSeries)
                {
                    // Добавления кружочка, отображения ценового уровня, в котором находится курсор
                    CustomAnnotation annot = new CustomAnnotation
                    {
                        Content = TemplateFactory.RolloverCircle(),
                        IsHitTestVisible = false,
                        Focusable = false,
                    };
                    seriesAnnotaion.Add(annot);
                    this.ParentSurface.Annotations.Add(annot);
                }
            }

            // Переключатель отображения текста на холсте
            bool canShow = false;

            // Пройтись по всем сериям графика
            foreach (IRenderableSeries renderableSeries in ParentSurface.RenderableSeries)
            {
                // Series that are not BaseRenderableSeries, or have no DataSeries, are skipped.
                // pointTmp still advances below, so each later series keeps its own marker.
                BaseRenderableSeries series = renderableSeries as BaseRenderableSeries;
                if (series != null && series.DataSeries != null)
                {
                    // Проверяем наличие ватнервала над курсором (даже при наведении на пустое пространство возращает
                    // семплы, когда курсор далеко - это поймано экспериментально)
                    HitTestInfo seriesElement = series.HitTest(mouseEventArgs.MousePoint, false);

                    // Если это свечка
                    if (seriesElement.DataSeriesType == DataSeriesType.Ohlc)
                    {
                        // Размещение линии на графике
                        seriesAnnotaion[pointTmp].X1 = seriesElement.DataSeriesIndex;
                        // A candle's marker sits on its close value.
                        seriesAnnotaion[pointTmp].Y1 = seriesElement.CloseValue;

                        if (seriesElement.IsHit)
                        {
                            // Candle text is only updated for master mouse events. The line-series
                            // branch below does not check IsMaster.
                            if (mouseEventArgs.IsMaster)
                            {
                                canShow = true;
                                hitTestTmp = seriesElement;
                                textAnnotation.Text = string.Format("Open = {0}\nHigh = {1}\nLow = {2}\nClose = {3}\n{4}",
                                    seriesElement.OpenValue,
                                    seriesElement.HighValue,
                                    seriesElement.LowValue,
                                    seriesElement.CloseValue,
                                    seriesElement.XValue);

                                // Расчёт на какую из сторон необходимо поменять якорь у текста
                                int x1 = seriesElement.DataSeriesIndex;
                                double y2 = (double)seriesElement.CloseValue;

                                double maxXRange = XAxis.VisibleRange.AsDoubleRange().Max; // Максимальное значение
                                double minXRange = XAxis.VisibleRange.AsDoubleRange().Min; // видимого пространства
                                double maxYRange = YAxis.VisibleRange.AsDoubleRange().Max; //графика  ось y
                                double minYRange = YAxis.VisibleRange.AsDoubleRange().Min;

                                // The box opens toward the middle of the visible area. With a
                                // visible X range of 0..100 the midpoint is 50, so index 30 gets a
                                // Left anchor and the box extends to the right of the point.
                                if ((maxXRange + minXRange) * 0.5 > x1)
                                {
                                    textAnnotation.HorizontalAnchorPoint = HorizontalAnchorPoint.Left;
                                }
                                else
                                {
                                    textAnnotation.HorizontalAnchorPoint = HorizontalAnchorPoint.Right;
                                }

                                // In the lower half of the visible Y range the anchor is Bottom,
                                // so the box extends upward. Otherwise it is Top and extends
                                // downward.
                                if ((maxYRange + minYRange) * 0.5 > y2)
                                {
                                    textAnnotation.VerticalAnchorPoint = VerticalAnchorPoint.Bottom;
                                }
                                else
                                {
                                    textAnnotation.VerticalAnchorPoint = VerticalAnchorPoint.Top;
                                }

                                textAnnotation.X1 = seriesElement.DataSeriesIndex;

                                // This is stored rather than assigned, because Y1 is only applied
                                // when the box turns visible.
                                y1Tmp = (double)seriesElement.CloseValue;
                            }
                        }
                    }
                    else
                    {
                        // Размещение линии на графике
                        seriesAnnotaion[pointTmp].X1 = seriesElement.DataSeriesIndex;
                        seriesAnnotaion[pointTmp].Y1 = seriesElement.YValue;

                        if (seriesElement.IsHit)
                        {
                            canShow = true;
                            hitTestTmp = seriesElement;
                            textAnnotation.Text = string.Format("Close = {0}",
                                ((double)seriesElement.YValue).ToString(ContentStringFormat));

                            // Расчёт на какую из сторон необходимо поменять якорь у текста
                            int x1 = seriesElement.DataSeriesIndex;
                            double y2 = (double)seriesElement.YValue;

                            // Экстремумы видимой области
                            double maxXRange = XAxis.VisibleRange.AsDoubleRange().Max; // Максимальное значение
                            double minXRange = XAxis.VisibleRange.AsDoubleRange().Min; // видимого пространства
                            double maxYRange = YAxis.VisibleRange.AsDoubleRange().Max; //графика  ось y
                            double minYRange = YAxis.VisibleRange.AsDoubleRange().Min;

                            if ((maxXRange + minXRange) * 0.5 > x1)
                            {
                                textAnnotation.HorizontalAnchorPoint = HorizontalAnchorPoint.Left;
                            }
                            else
                            {
                                textAnnotation.HorizontalAnchorPoint = HorizontalAnchorPoint.Right;
                            }

                            if ((maxYRange + minYRange) * 0.5 > y2)
                            {
                                textAnnotation.VerticalAnchorPoint = VerticalAnchorPoint.Bottom;
                            }
                            else
                            {
                                textAnnotation.VerticalAnchorPoint = VerticalAnchorPoint.Top;
                            }

                            textAnnotation.X1 = seriesElement.DataSeriesIndex;

                            y1Tmp = (double)seriesElement.YValue;
                        }
                    }
                }

                pointTmp++;
            }

            // Отображаем или скрываем annotation в зависимости от того, что над графиком, а что нет
            if (canShow)
            {
                // Y1 is set only on the change from hidden to visible. While the box stays
                // visible, later hits change its X1 and text but not its Y1.
                if (!isTextAnnotationVisible)
                {
                    textAnnotation.Y1 = y1Tmp;
                    textAnnotation.Visibility = Visibility.Visible;
                    isTextAnnotationVisible = true;
                }
            }
            else
            {
                if (isTextAnnotationVisible)
                {
                    // Перекрыть заметки
                    textAnnotation.Y1 = -50000000000;
                    isTextAnnotationVisible = false;
                }
            }

            // Размещение вторичной линии на графике
            verLinePreview.UpdatePosition(point, point);
            // Any exception from the base handler is discarded, so a mouse move never fails
            // because of it.
            try
            {
                base.OnModifierMouseMove(mouseEventArgs);
            }
            catch
            {
                // Ничего
            }
        }

        /// <summary>
        /// Флаг видимости информации над свечкой
        /// </summary>
        private bool isTextAnnotationVisible;

        /// <summary>
        /// One rollover marker per renderable series, in the same order as
        /// ParentSurface.RenderableSeries.
        /// </summary>
        private List<CustomAnnotation> seriesAnnotaion;
    }
}
