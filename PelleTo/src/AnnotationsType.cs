/*
 * Serializable list of eight annotation kinds; LineAnnotation, being zero, is the default of an
 * unset field.
 */
using System;
using PelleTo.ChartPanels;

namespace PelleTo
{
    [Serializable]
    public enum AnnotationsType
    {
        LineAnnotation,
        LineArrowAnnotation,
        TextAnnotation,
        BoxAnnotation,
        HorizontalLineAnnotation,
        VerticalLineAnnotation,
        AxisMarkerAnnotation,
        CustomAnnotation
    }
}
