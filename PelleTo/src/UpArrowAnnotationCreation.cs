/*
 * Lets the user place an up-arrow custom annotation while a half-transparent copy of the arrow
 * follows the mouse. The preview content comes from TemplateFactory.UpArrowTemplate. Mouse moves
 * attach the preview when it is detached and move it to the cursor. A finished creation or the
 * mouse leaving the surface removes it again.
 */
using System;
using System.Collections.Generic;
using Abt.Controls.SciChart.ChartModifiers;
using Abt.Controls.SciChart.Visuals.Annotations;
using System.Windows;
using System.Windows.Shapes;

namespace PelleTo
{
    public class UpArrowAnnotationCreation : AnnotationCreationModifier
    {
        /// <summary>
        /// Reused preview annotation; it is attached to and detached from the parent surface
        /// repeatedly.
        /// </summary>
        private CustomAnnotation verLinePreview;

        public UpArrowAnnotationCreation()
        {
            AnnotationCreated += OnAnnotationCreated;

            var path = new System.Windows.Shapes.Path();
            path.DataContext = "UP";
            path = TemplateFactory.UpArrowTemplate();

            verLinePreview = new CustomAnnotation
            {
                Opacity = 0.5,
                Content =path
            };
        }

        private void OnAnnotationCreated(object sender, EventArgs e)
        {
            this.ParentSurface.Annotations.Remove(verLinePreview);
        }

        public override void OnModifierMouseMove(ModifierMouseArgs mouseEventArgs)
        {
            // True when AnnotationType is CustomAnnotation or a base type of it; otherwise no
            // preview is drawn.
            if (this.AnnotationType.IsAssignableFrom(typeof(CustomAnnotation)))
            {
                if (verLinePreview.ParentSurface == null)
                {
                    this.ParentSurface.Annotations.Add(verLinePreview);
                }

                //The mousePoint is relative to the whole chart, so change this to be relative to the modifier surface
                var currentMousePoint = this.GetPointRelativeTo(mouseEventArgs.MousePoint, this.ModifierSurface);

                // Both corners are given the cursor point, pinning the arrow there.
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
            this.ParentSurface.Annotations.Remove(verLinePreview);

            base.OnParentSurfaceMouseLeave();
        }
    }
}
