/*
 * Callback type whose handlers receive only the sender object, with no event data.
 */
using Abt.Controls.SciChart.Visuals.Annotations;

namespace PelleTo
{
    public delegate void AnnotationCreatedType(object sender);

}
