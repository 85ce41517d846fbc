/*
 * Lets the user place a vertical line annotation while a half-transparent preview line follows the
 * mouse. The constructor sets the preview's colour and thickness. Each mouse move attaches the
 * preview if needed and moves it to the cursor before the base creation logic runs. A finished
 * creation removes the preview, and leaving the surface removes it only while it is attached.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Abt.Controls.SciChart.ChartModifiers;
using Abt.Controls.SciChart.Visuals;
using Abt.Controls.SciChart.Visuals.Annotations;

namespace PelleTo
{
    public class VerticalAnnotationCreation : AnnotationCreationModifier
    {
        /// <summary>
        /// Preview line created once and then attached to or detached from the parent surface as
        /// needed.
        /// </summary>
        private VerticalLineAnnotation verLinePreview;

        public VerticalAnnotationCreation(Color PreviewColor, double PreviewThikness)
        {
            AnnotationCreated += OnAnnotationCreated;

            // The label uses the .NET format "H:mm", 24-hour hours without padding plus minutes,
            // so 09:05 shows as 9:05.
            verLinePreview = new VerticalLineAnnotation
                                {
                                    Stroke = new SolidColorBrush(PreviewColor),
                                    Opacity = 0.5,
                                    ShowLabel = true,
                                    LabelPlacement = LabelPlacement.TopLeft,
                                    StrokeThickness = PreviewThikness,
                                    LabelTextFormatting = "H:mm"
                                };
        }

        private void OnAnnotationCreated(object sender, EventArgs e)
        {
            this.ParentSurface.Annotations.Remove(verLinePreview);
        }

        public override void OnModifierMouseMove(ModifierMouseArgs mouseEventArgs)
        {
            // The preview is shown only when AnnotationType is VerticalLineAnnotation or a base
            // type of it.
            if (this.AnnotationType.IsAssignableFrom(typeof(VerticalLineAnnotation)))
            {
                if (verLinePreview.ParentSurface == null)
                {
                    this.ParentSurface.Annotations.Add(verLinePreview);
                }

                //The mousePoint is relative to the whole chart, so change this to be relative to the modifier surface
                var currentMousePoint = this.GetPointRelativeTo(mouseEventArgs.MousePoint, this.ModifierSurface);

                // The same point for both ends moves the line to the cursor's X position.
                verLinePreview.UpdatePosition(currentMousePoint, currentMousePoint);
            }
            // Exceptions from the base handler are caught and ignored.
            try
            {
                base.OnModifierMouseMove(mouseEventArgs);
            }
            catch { }
        }

        protected override void OnParentSurfaceMouseLeave()
        {
            // Removal happens only while the preview is attached; the base leave handling runs
            // either way.
            if (verLinePreview.ParentSurface != null)
            {
                this.ParentSurface.Annotations.Remove(verLinePreview);
            }
            base.OnParentSurfaceMouseLeave();
        }
    }
}
