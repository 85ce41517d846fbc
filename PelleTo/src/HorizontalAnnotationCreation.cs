/*
 * Lets the user place a horizontal line annotation while a half-transparent preview line follows
 * the mouse. The constructor takes the preview's colour, thickness and label format. Each mouse
 * move attaches the preview if it is detached and moves it to the cursor, and then passes the
 * event to the base creation logic. Creating an annotation or leaving the surface removes the
 * preview, and the next move brings it back.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Abt.Controls.SciChart.ChartModifiers;
using Abt.Controls.SciChart.Visuals;
using Abt.Controls.SciChart.Visuals.Annotations;
using System.Windows.Controls;

namespace PelleTo
{
    public class HorizontalAnnotationCreation : AnnotationCreationModifier
    {
        /// <summary>
        /// Preview line, created once in the constructor and added to or removed from the parent
        /// surface as the mouse moves.
        /// </summary>
        private HorizontalLineAnnotation horLinePreview;

        public HorizontalAnnotationCreation(Color PreviewColor, double PreviewThikness, string textFormating)
        {
            AnnotationCreated += OnAnnotationCreated;

            // The label sits top-left and is formatted with textFormating. Stroke colour and
            // thickness come from the arguments, so the preview matches what the caller draws.
            horLinePreview = new HorizontalLineAnnotation
                                 {
                                     Stroke = new SolidColorBrush(PreviewColor),
                                     Opacity = 0.5,
                                     HorizontalAlignment = HorizontalAlignment.Right,
                                     ShowLabel = true,
                                     LabelPlacement = LabelPlacement.TopLeft,
                                     StrokeThickness = PreviewThikness,
                                     LabelTextFormatting = textFormating,
                                 };
        }

        private void OnAnnotationCreated(object sender, EventArgs e)
        {
            this.ParentSurface.Annotations.Remove(horLinePreview);
        }

        public override void OnModifierMouseMove(ModifierMouseArgs mouseEventArgs)
        {
            // The preview is shown only when AnnotationType is HorizontalLineAnnotation or a base
            // type of it.
            if (this.AnnotationType.IsAssignableFrom(typeof(HorizontalLineAnnotation)))
            {
                if (horLinePreview.ParentSurface == null)
                {
                    this.ParentSurface.Annotations.Add(horLinePreview);
                }

                //The mousePoint is relative to the whole chart, so change this to be relative to the modifier surface
                var currentMousePoint = this.GetPointRelativeTo(mouseEventArgs.MousePoint, this.ModifierSurface);

                // The same point for both ends moves the line to the cursor's height.
                horLinePreview.UpdatePosition(currentMousePoint, currentMousePoint);
            }
            // Exceptions from the base handler are caught and ignored, so the preview keeps
            // updating.
            try
            {
                base.OnModifierMouseMove(mouseEventArgs);
            }
            catch { }
        }

        protected override void OnParentSurfaceMouseLeave()
        {
            // The preview is removed without first checking that it is attached.
            this.ParentSurface.Annotations.Remove(horLinePreview);

            base.OnParentSurfaceMouseLeave();
        }
    }
}
