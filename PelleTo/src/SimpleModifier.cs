/*
 * Shows a rounded text box with the Open, High, Low and Close values and the X value of the candle
 * under the cursor on the chart surface this modifier is attached to. On each mouse move the box
 * is added to the surface if absent, and every series that has data is hit-tested at the cursor.
 * Only a hit on an OHLC series in the chart that raised the event fills the text, picks the
 * anchors and moves the box. The isTextAnnotationVisible flag carries state between moves, so
 * showing and hiding happen only when it changes. Exceptions from one series are reported as
 * application messages, and the loop goes on to the next series.
 */
using Abt.Controls.SciChart.ChartModifiers;
using Abt.Controls.SciChart.Visuals.Annotations;
using Abt.Controls.SciChart.Visuals.RenderableSeries;
using System;
using System.Windows;
using System.Windows.Media;
using BrataTia.ApplicationMessaging;
using Abt.Controls.SciChart.Visuals;
using Abt.Controls.SciChart;
using Abt.Controls.SciChart.Model.DataSeries;

namespace PelleTo
{
    /// <summary>
    /// Без всех этих добавлений проблемы с модификатором возникали эпизодически, а здесь возникают всегда.
    /// </summary>
    class SimpleModifier : ChartModifierBase
    {
        // Информация на холсте
        TextAnnotation textAnnotation;
        /// <summary>
        /// Tracks whether the box is currently shown, so the show and hide branches run only when
        /// this changes.
        /// </summary>
        bool isTextAnnotationVisible;

        // Callback hittest
        HitTestInfo hitTestTmp;

        public SimpleModifier()
        {
            // Создание и настройка наличия текста о свече над свечкой
            textAnnotation = new TextAnnotation
            {
                Visibility = Visibility.Hidden,
                Background = new SolidColorBrush(Color.FromArgb(255 - 85, 81, 81, 81)),
                BorderBrush = new SolidColorBrush(Color.FromArgb(255 - 55, 48, 48, 48)),
                BorderThickness = new Thickness(3),
                FontSize = 12,
                CornerRadius = new CornerRadius(10, 10, 10, 10),
                X1 = -500,
                Focusable = false,
            };

            isTextAnnotationVisible = false;
        }

        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            // Remove the annotation from the Surface when the modifier is detached
            if (ParentSurface != null)
            {
                // The box is re-added on the next mouse move by the Contains check, so removing it
                // here is enough when the parent changes.
                ParentSurface.Annotations.Remove(textAnnotation);
            }
            base.OnVisualParentChanged(oldParent);
        }

        public override void OnModifierMouseMove(ModifierMouseArgs mouseEventArgs)
        {
            // Вычисление координат
            Point point = ((IHitTestable)ParentSurface.RootGrid).TranslatePoint(mouseEventArgs.MousePoint, ModifierSurface);

            // Вычисление TooltipInformation
            bool canShow = false;

            // Отрисовка холста для аннотаций
            if (!ParentSurface.Annotations.Contains(textAnnotation))
            {
                // The box starts at a far-negative data point, so it stays away from the plotted
                // data until a hit moves it.
                textAnnotation.X1 = -500;
                textAnnotation.Y1 = -500;
                ParentSurface.Annotations.Add(textAnnotation);
            }

            // Пройтись по всем сериям графика
            foreach (IRenderableSeries renderableSeries in ParentSurface.RenderableSeries)
            {
                BaseRenderableSeries series = renderableSeries as BaseRenderableSeries;
                // Only series of this base type that have a DataSeries are hit-tested; the others
                // are skipped.
                if (series != null && series.DataSeries != null)
                {
                    // Проверяем наличие ватнервала над курсором (даже при наведении на пустое пространство возращает
                    // семплы, когда курсор далеко - это поймано экспериментально)
                    HitTestInfo seriesElement = default(HitTestInfo);
                    try
                    {
                        // The hit test uses the cursor point translated from the root grid into
                        // ModifierSurface coordinates.
                        seriesElement = series.HitTest(point, false);

                        // Если это свечка
                        if (seriesElement.DataSeriesType == DataSeriesType.Ohlc)
                        {
                            if (seriesElement.IsHit)
                            {
                                // Only the chart where the mouse event started fills the box, so
                                // charts that share mouse events do not each show one.
                                if (mouseEventArgs.IsMaster)
                                {
                                    canShow = true;
                                    hitTestTmp = seriesElement;
                                    // If more than one OHLC series is hit, the last one in the
                                    // loop sets the text and position.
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

                                    // The anchor is placed on the side facing the middle of the
                                    // view. With a visible X range of 0 to 100 the middle is 50,
                                    // so candle 30 gets a Left anchor and the box extends to the
                                    // right, toward the centre.
                                    if ((maxXRange + minXRange) * 0.5 > x1)
                                    {
                                        textAnnotation.HorizontalAnchorPoint = HorizontalAnchorPoint.Left;
                                    }
                                    else
                                    {
                                        textAnnotation.HorizontalAnchorPoint = HorizontalAnchorPoint.Right;
                                    }

                                    // With a visible Y range of 10 to 20 the middle is 15, so a
                                    // close of 12 gets a Bottom anchor and the box extends upward.
                                    if ((maxYRange + minYRange) * 0.5 > y2)
                                    {
                                        textAnnotation.VerticalAnchorPoint = VerticalAnchorPoint.Bottom;
                                    }
                                    else
                                    {
                                        textAnnotation.VerticalAnchorPoint = VerticalAnchorPoint.Top;
                                    }

                                    textAnnotation.X1 = seriesElement.DataSeriesIndex;
                                    // Unlike JalnerexRollover, Y1 follows the candle's close on
                                    // every hit.
                                    textAnnotation.Y1 = seriesElement.CloseValue;
                                }
                            }
                        }
                    }
                    catch(Exception err)
                    {
                        // Сообщение об ошибке и подробности в логах
                        string str = "\n\n Значение mousePoint: \n";
                        str += mouseEventArgs.MousePoint.ToString();
                        str += "\n Значение seriesElement: \n" + seriesElement.ToString();
                        // The report includes the mouse point and the hit result, then processing
                        // continues with the next series.
                        ApplicationMessageBase message = new ApplicationExceptionMessage("PelleTo", "Ошибка в модуле графиков (void OnModifierMouseMove(object sender, System.Windows.Input.MouseEventArgs e)). \n " + err.ToString() + str);
                        message.Send();
                    }
                }
            }

            // Отображаем или скрываем annotation в зависимости от того, что над графиком, а что нет
            if (canShow)
            {
                // The box is made visible when the flag is set.
                if (!isTextAnnotationVisible)
                {
                    // Visibility is set only here and never set back to Hidden; later hides move
                    // the box instead.
                    textAnnotation.Visibility = Visibility.Visible;
                    isTextAnnotationVisible = true;
                }
            }
            else
            {
                if (isTextAnnotationVisible)
                {
                    // Перекрыть заметки
                    textAnnotation.Y1 = -500000000;
                    // Moving Y1 far below any plotted value takes the box out of view while it
                    // stays Visible. The next hit restores Y1 to the candle's close.
                    isTextAnnotationVisible = false;
                }
            }
            // Any exception from the base handler is dropped without a report.
            try
            {
                // Пробросить дальше
                base.OnModifierMouseMove(mouseEventArgs);
            }
            catch
            {
                // ничего
            }
        }
    }
}
