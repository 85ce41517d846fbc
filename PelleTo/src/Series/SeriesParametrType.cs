/*
 * Three parameter value kinds; Double, being zero, is the default of an unset field.
 */
using System;

namespace PelleTo.Series
{
    public enum SeriesParametrType
    {
        Double,
        Int,
        MAType
    }
}
