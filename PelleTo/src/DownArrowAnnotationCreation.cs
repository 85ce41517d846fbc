/*
 * Lets the user place a down-arrow custom annotation on a SciChart surface while a
 * half-transparent copy of the arrow follows the mouse. The constructor builds the preview from
 * TemplateFactory.DownArrowTemplate. Mouse moves attach and move the preview, and both a finished
 * creation and the mouse leaving the surface take it off the chart again.
 */
using System;
using System.Collections.Generic;
using Abt.Controls.SciChart.ChartModifiers;
using Abt.Controls.SciChart.Visuals.Annotations;
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Media;

namespace PelleTo
{
    public class DownArrowAnnotationCreation : AnnotationCreationModifier
    {
        /// <summary>
        /// Single preview instance that is reused: it is added to and removed from the parent
        /// surface's annotations as the mouse moves, leaves and creates annotations.
        /// </summary>
        private CustomAnnotation verLinePreview;

        public DownArrowAnnotationCreation()
        {
            AnnotationCreated += OnAnnotationCreated;


            Path path = new Path();
            path.Stroke = Brushes.DarkRed;
            path.Fill = Brushes.MediumSlateBlue;
            path.StrokeThickness = 2;
            path = TemplateFactory.DownArrowTemplate();

            verLinePreview = new CustomAnnotation
            {
                Opacity = 0.5,
                Content = path
            };
        }

        private void OnAnnotationCreated(object sender, EventArgs e)
        {
            this.ParentSurface.Annotations.Remove(verLinePreview);
        }

        public override void OnModifierMouseMove(ModifierMouseArgs mouseEventArgs)
        {
            // True when AnnotationType is CustomAnnotation or one of its base types, so the
            // preview appears only while the modifier creates that kind of annotation.
            if (this.AnnotationType.IsAssignableFrom(typeof(CustomAnnotation)))
            {
                // A preview that was taken off after a creation or a mouse leave is attached again
                // on the next move.
                if (verLinePreview.ParentSurface == null)
                {
                    this.ParentSurface.Annotations.Add(verLinePreview);
                }

                //The mousePoint is relative to the whole chart, so change this to be relative to the modifier surface
                var currentMousePoint = this.GetPointRelativeTo(mouseEventArgs.MousePoint, this.ModifierSurface);

                // Both corners get the same point, which pins the arrow to the cursor.
                verLinePreview.UpdatePosition(currentMousePoint, currentMousePoint);
            }
            // Any exception from the base creation logic is caught and dropped, so a mouse move
            // never raises an error.
            try
            {
                base.OnModifierMouseMove(mouseEventArgs);
            }
            catch { }
        }

        protected override void OnParentSurfaceMouseLeave()
        {
            this.ParentSurface.Annotations.Remove(verLinePreview);

            base.OnParentSurfaceMouseLeave();
        }
    }
}
